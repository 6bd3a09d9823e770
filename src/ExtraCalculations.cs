using System;
using System.Collections.Generic;
using System.IO;
using SkySonde_Processor;
using SkySonde_Processor.DataModels;

/// <summary>
/// Calculations shared by the data models, the file writers and the windows: humidity and
/// altitude formulas, great-circle geometry, column searches and averages, radiosonde types and
/// the .raw packet scanners. Unless a name says otherwise, temperatures are in deg C, pressures
/// in hPa (mb), humidities in % RH over liquid water, distances in km and angles in degrees.
/// </summary>
public class ExtraCalculations
{
    public enum RadiosondeTypeEnum
    {
        UNKNOWN,
        IMET1,
        IMET4,
        IMET54,
        RS80,
        OTHER,
    }

    /// <summary>
    /// Decides whether a row takes part in a time window or a bin average.
    /// </summary>
    public delegate bool RowTestDelegate(DataRow row);

    /// <summary>
    /// Row test for the GPS columns of one radiosonde data set, handed on as GPSRowTest.
    /// </summary>
    public class GPSRowTester
    {
        private RadiosondeData radiosondeData;

        public GPSRowTester(RadiosondeData radiosondeData)
        {
            this.radiosondeData = radiosondeData;
        }

        /// <summary>
        /// Good when latitude and longitude read as numbers through the GPS flag, are not both 0,
        /// and the satellite count is unknown or at least 6 (the good lock the position and angle
        /// calculations ask for). A data set without GPS columns has no good row.
        /// </summary>
        public bool GPSRowTest(DataRow row)
        {
            double latitude = row.GetValue(radiosondeData.GPSLatitudeIndex, true, false);
            double longitude = row.GetValue(radiosondeData.GPSLongitudeIndex, true, false);
            double numSats = row.GetValue(radiosondeData.GPSNumSatsIndex, true, false);
            if (double.IsNaN(latitude) || double.IsNaN(longitude) || (latitude == 0 && longitude == 0))
                return false;
            return double.IsNaN(numSats) || numSats >= 6;
        }
    }

    public class LatLon
    {
        public double latitude;
        public double longitude;
    }

    /// <summary>
    /// One satellite profile position, as marked on the trajectory map.
    /// </summary>
    public class SatelliteCoincidenceForMapping
    {
        public double Lat { get; }
        public double Lon { get; }
        public DateTime DateTimeUTC { get; }

        public SatelliteCoincidenceForMapping(double lat, double lon, DateTime dateTimeUTC)
        {
            Lat = lat;
            Lon = lon;
            DateTimeUTC = dateTimeUTC;
        }
    }

    private const double EARTH_RADIUS_KM = 6371.0;     // mean radius
    private const double DRY_AIR_GAS_CONSTANT = 287.05; // J/(kg K)
    private const double STANDARD_GRAVITY = 9.80665;   // m/s^2, defines the geopotential metre
    private const double EPSILON = 0.622;              // molar mass of water over that of dry air

    /// <summary>
    /// Hex digits, most significant first, as a non-negative number: "0A28" gives 2600. Callers
    /// cast to short or sbyte for signed fields.
    /// </summary>
    public static int IntFromMSBHexString(string hexString)
    {
        return Convert.ToInt32(hexString, 16);
    }

    /// <summary>
    /// The first value of the column at or after startRowIndex that is a number. With checkFlag
    /// the column's instrument flag must be good too (as the row indexer reads it); without it
    /// the raw value counts. NaN when no row has one.
    /// </summary>
    public static double FirstGoodValue(DataSet dataSet, int startRowIndex, int columnIndex, bool checkFlag = true)
    {
        for (int i = startRowIndex; i < dataSet.Count; i++)
        {
            double value = dataSet[i][columnIndex, checkFlag, true];
            if (!double.IsNaN(value))
                return value;
        }
        return double.NaN;
    }

    public static double GetFirstGoodValue(DataSet dataSet, int columnIndex, DataRow.FlagType flagType)
    {
        return GetFirstGoodValue(dataSet, columnIndex, flagType, out int rowIndex);
    }

    /// <summary>
    /// The first raw value of the column, from row 0 on, that is a number in a row whose flagType
    /// is good (NONE takes every row), and its row index. NaN and -1 when there is none.
    /// </summary>
    public static double GetFirstGoodValue(DataSet dataSet, int columnIndex, DataRow.FlagType flagType, out int rowIndex)
    {
        for (rowIndex = 0; rowIndex < dataSet.Count; rowIndex++)
        {
            double value = dataSet[rowIndex][columnIndex, false, true];
            if (dataSet[rowIndex].GetFlag(flagType) && !double.IsNaN(value))
                return value;
        }
        rowIndex = -1;
        return double.NaN;
    }

    /// <summary>
    /// Saturation vapour pressure over liquid water in hPa (Hyland and Wexler 1983), also used
    /// below 0 deg C for supercooled water. 20 deg C gives 23.39 hPa.
    /// </summary>
    public static double VaporPressLiquid(double temperature)
    {
        double t = temperature + 273.15;
        return Math.Exp(-5800.2206 / t + 1.3914993 - 0.048640239 * t + 4.1764768e-5 * t * t
            - 1.4452093e-8 * t * t * t + 6.5459673 * Math.Log(t)) / 100.0;
    }

    /// <summary>
    /// Saturation vapour pressure over ice in hPa (Hyland and Wexler 1983). -20 deg C gives
    /// 1.033 hPa.
    /// </summary>
    public static double VaporPressIce(double temperature)
    {
        double t = temperature + 273.15;
        return Math.Exp(-5674.5359 / t + 6.3925247 - 9.677843e-3 * t + 6.2215701e-7 * t * t
            + 2.0747825e-9 * t * t * t - 9.484024e-13 * t * t * t * t + 4.1635019 * Math.Log(t)) / 100.0;
    }

    /// <summary>
    /// The angle brought into [0, 360): -90 gives 270 and 370 gives 10.
    /// </summary>
    public static double NormalizeAngleDegrees(double angleDegrees)
    {
        double angle = angleDegrees % 360.0;
        if (angle < 0)
            angle += 360.0;
        // A tiny negative angle rounds up to 360 when 360 is added.
        return angle >= 360.0 ? 0.0 : angle;
    }

    /// <summary>
    /// Great-circle (haversine) distance in km on a sphere of the Earth's mean radius.
    /// </summary>
    public static double DistanceBetweenLatLonPoints(double lat1, double lon1, double lat2, double lon2)
    {
        double sinHalfDLat = Math.Sin(DegreesToRadians(lat2 - lat1) / 2);
        double sinHalfDLon = Math.Sin(DegreesToRadians(lon2 - lon1) / 2);
        double a = sinHalfDLat * sinHalfDLat + Math.Cos(DegreesToRadians(lat1)) * Math.Cos(DegreesToRadians(lat2)) * sinHalfDLon * sinHalfDLon;
        return 2 * EARTH_RADIUS_KM * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
    }

    /// <summary>
    /// Initial great-circle bearing from point 1 to point 2, clockwise from north in [0, 360).
    /// </summary>
    public static double BearingBetweenLatLonPoints(double lat1, double lon1, double lat2, double lon2)
    {
        double phi1 = DegreesToRadians(lat1), phi2 = DegreesToRadians(lat2), dLambda = DegreesToRadians(lon2 - lon1);
        double y = Math.Sin(dLambda) * Math.Cos(phi2);
        double x = Math.Cos(phi1) * Math.Sin(phi2) - Math.Sin(phi1) * Math.Cos(phi2) * Math.Cos(dLambda);
        return NormalizeAngleDegrees(RadiansToDegrees(Math.Atan2(y, x)));
    }

    /// <summary>
    /// The point distanceKm along the great circle leaving the start at bearingDegrees; the
    /// longitude comes back in [-180, 180).
    /// </summary>
    public static LatLon DestinationGivenDistanceAndBearingFromStartLatLon(double distanceKm, double bearingDegrees, double startLat, double startLon)
    {
        double delta = distanceKm / EARTH_RADIUS_KM, theta = DegreesToRadians(bearingDegrees), phi1 = DegreesToRadians(startLat);
        double phi2 = Math.Asin(Math.Sin(phi1) * Math.Cos(delta) + Math.Cos(phi1) * Math.Sin(delta) * Math.Cos(theta));
        double dLambda = Math.Atan2(Math.Sin(theta) * Math.Sin(delta) * Math.Cos(phi1), Math.Cos(delta) - Math.Sin(phi1) * Math.Sin(phi2));
        return new LatLon { latitude = RadiansToDegrees(phi2), longitude = NormalizeAngleDegrees(startLon + RadiansToDegrees(dLambda) + 180.0) - 180.0 };
    }

    /// <summary>
    /// Averages one column over altitude bins of binSizeKm, binned as FileHelper.BinAverageData
    /// bins (FileHelper.AltitudeToBinIndex of the altitude column) over the rows from the launch
    /// row to turnIndex. A value counts when its row passes rowTest and it reads as a number,
    /// lies strictly inside the good limit and is not its bad value. Empty bins give NaN.
    /// </summary>
    public static void BinAverageColumn(DataSet dataSet, FileHelper.GoodLimit goodLimit, out List<double> averages, int numBins, int columnIndex, int altitudeIndex, double binSizeKm, int turnIndex, RowTestDelegate rowTest)
    {
        BinAverage(dataSet, goodLimit, out averages, numBins, columnIndex, altitudeIndex, binSizeKm, turnIndex, rowTest, false);
    }

    /// <summary>
    /// As BinAverageColumn for an angle column: the mean of the unit vectors, in [0, 360), so 350
    /// and 10 average to 0.
    /// </summary>
    public static void BinAverageAngleColumn(DataSet dataSet, FileHelper.GoodLimit goodLimit, out List<double> averages, int numBins, int columnIndex, int altitudeIndex, double binSizeKm, int turnIndex, RowTestDelegate rowTest)
    {
        BinAverage(dataSet, goodLimit, out averages, numBins, columnIndex, altitudeIndex, binSizeKm, turnIndex, rowTest, true);
    }

    private static void BinAverage(DataSet dataSet, FileHelper.GoodLimit goodLimit, out List<double> averages, int numBins, int columnIndex, int altitudeIndex, double binSizeKm, int turnIndex, RowTestDelegate rowTest, bool angles)
    {
        double[] sums = new double[numBins], cosineSums = new double[numBins];
        int[] counts = new int[numBins];
        for (int i = dataSet.LaunchIndex; i <= turnIndex; i++)
        {
            DataRow row = dataSet[i];
            double altitude = row[altitudeIndex];
            double value = row[columnIndex];
            if (double.IsNaN(altitude) || double.IsNaN(value) || value <= goodLimit.Low || value >= goodLimit.High || value == goodLimit.BadValue || !rowTest(row))
                continue;
            int binIndex = FileHelper.AltitudeToBinIndex(altitude, binSizeKm);
            if (binIndex < 0 || binIndex >= numBins)
                continue;
            sums[binIndex] += angles ? Math.Sin(DegreesToRadians(value)) : value;
            cosineSums[binIndex] += angles ? Math.Cos(DegreesToRadians(value)) : 0;
            counts[binIndex]++;
        }
        averages = new List<double>();
        for (int binIndex = 0; binIndex < numBins; binIndex++)
        {
            if (counts[binIndex] == 0)
                averages.Add(double.NaN);
            else if (angles)
                averages.Add(NormalizeAngleDegrees(RadiansToDegrees(Math.Atan2(sums[binIndex], cosineSums[binIndex]))));
            else
                averages.Add(sums[binIndex] / counts[binIndex]);
        }
    }

    /// <summary>
    /// Virtual temperature in K, with the vapour pressure from the relative humidity over liquid
    /// water.
    /// </summary>
    private static double VirtualTemperature(double temperature, double humidity, double pressure)
    {
        double vaporPressure = humidity / 100.0 * VaporPressLiquid(temperature);
        return (temperature + 273.15) / (1 - vaporPressure / pressure * (1 - EPSILON));
    }

    /// <summary>
    /// Normal gravity at sea level for the latitude (international gravity formula) less the
    /// free-air decrease with height, in m/s^2.
    /// </summary>
    private static double Gravity(double latitude, double altitudeMeters)
    {
        double sinPhi = Math.Sin(DegreesToRadians(latitude)), sin2Phi = Math.Sin(DegreesToRadians(2 * latitude));
        return 9.780327 * (1 + 0.0053024 * sinPhi * sinPhi - 0.0000058 * sin2Phi * sin2Phi) - 3.086e-6 * altitudeMeters;
    }

    /// <summary>
    /// Hypsometric equation over the layer from the previous level to this one, with the mean of
    /// the two levels' virtual temperatures: returns the geopotential altitude in metres.
    /// 1000 to 900 hPa at 15 deg C and 0% RH is 888.7 m thick.
    /// </summary>
    public static double CalculateGeopotentialAltitude(double pressure, double prevPressure, double temperature, double prevTemperature, double humidity, double prevHumidity, double prevAltitudeMeters)
    {
        double meanVirtualTemperature = (VirtualTemperature(temperature, humidity, pressure) + VirtualTemperature(prevTemperature, prevHumidity, prevPressure)) / 2;
        return prevAltitudeMeters + DRY_AIR_GAS_CONSTANT * meanVirtualTemperature / STANDARD_GRAVITY * Math.Log(prevPressure / pressure);
    }

    /// <summary>
    /// As CalculateGeopotentialAltitude, with the gravity of the latitude at the previous
    /// altitude in place of standard gravity: returns the geometric altitude in metres.
    /// </summary>
    public static double CalculateGeometricAltitude(double pressure, double prevPressure, double temperature, double prevTemperature, double humidity, double prevHumidity, double prevAltitudeMeters, double latitude)
    {
        double meanVirtualTemperature = (VirtualTemperature(temperature, humidity, pressure) + VirtualTemperature(prevTemperature, prevHumidity, prevPressure)) / 2;
        return prevAltitudeMeters + DRY_AIR_GAS_CONSTANT * meanVirtualTemperature / Gravity(latitude, prevAltitudeMeters) * Math.Log(prevPressure / pressure);
    }

    /// <summary>
    /// The hypsometric equation solved for the pressure at a geometric altitude (metres) from
    /// the previous level; the vapour pressure of both levels is taken against the previous
    /// pressure. Returns hPa.
    /// </summary>
    public static double CalculateGeopotentialPressure(double altitudeMeters, double prevAltitudeMeters, double temperature, double prevTemperature, double humidity, double prevHumidity, double prevPressure, double latitude)
    {
        double meanVirtualTemperature = (VirtualTemperature(temperature, humidity, prevPressure) + VirtualTemperature(prevTemperature, prevHumidity, prevPressure)) / 2;
        return prevPressure * Math.Exp(-Gravity(latitude, prevAltitudeMeters) * (altitudeMeters - prevAltitudeMeters) / (DRY_AIR_GAS_CONSTANT * meanVirtualTemperature));
    }

    /// <summary>
    /// The temperature at which the air's vapour pressure (relative humidity over liquid water at
    /// the air temperature) saturates over ice, found by Newton steps on ln VaporPressIce.
    /// </summary>
    public static double CalculateFrostpoint(double temperature, double relativeHumidity)
    {
        double logVaporPressure = Math.Log(relativeHumidity / 100.0 * VaporPressLiquid(temperature));
        double frostpoint = temperature;
        for (int i = 0; i < 10; i++)
        {
            double logIce = Math.Log(VaporPressIce(frostpoint));
            double slope = (Math.Log(VaporPressIce(frostpoint + 0.01)) - logIce) / 0.01;
            frostpoint -= (logIce - logVaporPressure) / slope;
        }
        return frostpoint;
    }

    /// <summary>
    /// Values of the column in the rows within windowSize seconds centred on the time of the
    /// centre row, in row order, keeping the rows that pass rowTest and whose value reads as a
    /// number; their times and row indices go to dateTimes and validIndices.
    /// </summary>
    public static List<double> GetCenteredTimeWindow(DataSet dataSet, int centerRowIndex, int columnIndex, int windowSize, RowTestDelegate rowTest, out List<DateTime> dateTimes, out List<int> validIndices)
    {
        List<double> values = new List<double>();
        dateTimes = new List<DateTime>();
        validIndices = new List<int>();
        DateTime centerDateTime = dataSet[centerRowIndex].DateTime;
        int i = centerRowIndex;
        while (i > 0 && (centerDateTime - dataSet[i - 1].DateTime).TotalSeconds <= windowSize / 2.0)
            i--;
        for (; i < dataSet.Count && (dataSet[i].DateTime - centerDateTime).TotalSeconds <= windowSize / 2.0; i++)
        {
            double value = dataSet[i][columnIndex];
            if (double.IsNaN(value) || !rowTest(dataSet[i]))
                continue;
            values.Add(value);
            dateTimes.Add(dataSet[i].DateTime);
            validIndices.Add(i);
        }
        return values;
    }

    /// <summary>
    /// Index of the entry nearest to value, NaN entries skipped; -1 when there is none.
    /// </summary>
    public static int FindClosestNumberIndex(List<double> list, double value)
    {
        int closestIndex = -1;
        for (int i = 0; i < list.Count; i++)
        {
            if (!double.IsNaN(list[i]) && (closestIndex < 0 || Math.Abs(list[i] - value) < Math.Abs(list[closestIndex] - value)))
                closestIndex = i;
        }
        return closestIndex;
    }

    /// <summary>
    /// 0.0123456 to 3 digits gives 0.0123 and 98765 to 2 gives 99000. 0, NaN and infinities
    /// come back unchanged.
    /// </summary>
    public static double RoundToSignificantDigits(double value, int digits)
    {
        if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
            return value;
        double scale = Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(value))) + 1);
        return scale * Math.Round(value / scale, digits);
    }

    public static double RadiansToDegrees(double radians)
    {
        return radians * 180.0 / Math.PI;
    }

    public static double DegreesToRadians(double degrees)
    {
        return degrees * Math.PI / 180.0;
    }

    public static bool IsGPSGood(RadiosondeData radiosondeData, int rowIndex)
    {
        return new GPSRowTester(radiosondeData).GPSRowTest(radiosondeData.DataSet[rowIndex]);
    }

    /// <summary>
    /// The spelling the description files use, which GetRadiosondeTypeFromString reads back.
    /// </summary>
    public static string GetStringFromRadiosondeType(RadiosondeTypeEnum radiosondeType)
    {
        switch (radiosondeType)
        {
            case RadiosondeTypeEnum.IMET1: return "iMet-1";
            case RadiosondeTypeEnum.IMET4: return "iMet-4";
            case RadiosondeTypeEnum.IMET54: return "iMet-54";
            case RadiosondeTypeEnum.RS80: return "RS80";
            case RadiosondeTypeEnum.OTHER: return "Other";
            default: return "Unknown";
        }
    }

    /// <summary>
    /// Case, hyphens and spaces are ignored ("iMet-1", "IMET 1", "RS-80"). Empty or "Unknown"
    /// gives UNKNOWN and any other name OTHER.
    /// </summary>
    public static RadiosondeTypeEnum GetRadiosondeTypeFromString(string radiosondeType)
    {
        switch (radiosondeType.Replace("-", "").Replace(" ", "").ToUpperInvariant())
        {
            case "IMET1": return RadiosondeTypeEnum.IMET1;
            case "IMET4": return RadiosondeTypeEnum.IMET4;
            case "IMET54": return RadiosondeTypeEnum.IMET54;
            case "RS80": return RadiosondeTypeEnum.RS80;
            case "":
            case "UNKNOWN": return RadiosondeTypeEnum.UNKNOWN;
            default: return RadiosondeTypeEnum.OTHER;
        }
    }

    /// <summary>
    /// For files that name no type. A Vaisala number (the "Vaisala number" of the older files) is
    /// digits only and means RS80; a number with letters (InterMet numbers start with a letter
    /// such as E or H) cannot tell the iMet model and gives OTHER; no number gives UNKNOWN.
    /// </summary>
    public static RadiosondeTypeEnum GetRadiosondeTypeFromSerialNumber(string serialNumber)
    {
        string number = serialNumber.Trim();
        if (number == "")
            return RadiosondeTypeEnum.UNKNOWN;
        foreach (char c in number)
            if (!char.IsDigit(c))
                return RadiosondeTypeEnum.OTHER;
        return RadiosondeTypeEnum.RS80;
    }

    /// <summary>
    /// Boxcar mean of each point over the indices i - windowSize/2 to i + windowSize/2 - 1, cut
    /// at the ends of the list (the window MovingAverageWRTTropopauses uses); same length as
    /// values.
    /// </summary>
    public static List<double> MovingAverage(List<double> values, int windowSize)
    {
        List<double> averages = new List<double>();
        int halfWindow = windowSize / 2;
        for (int i = 0; i < values.Count; i++)
        {
            double sum = 0;
            int count = 0;
            for (int j = Math.Max(0, i - halfWindow); j < Math.Min(values.Count, i + halfWindow); j++)
            {
                sum += values[j];
                count++;
            }
            averages.Add(sum / count);
        }
        return averages;
    }

    /// <summary>
    /// Whether the .raw file holds an XDATA packet from this instrument (1 ozone, 3 ozone X1, 16
    /// hygrometer, 24 COBALD).
    /// </summary>
    public static bool ContainsXDATAInstrumentPacket(int instrumentId, StreamReader streamReader)
    {
        return ContainsXDATAPacket(streamReader, packet => IntFromMSBHexString(packet.Substring(6, 2)) == instrumentId);
    }

    /// <summary>
    /// Whether the .raw file holds a hygrometer PID value packet (sub-packet type 5 in byte 5, 20
    /// bytes long), the packet that fills the PID value columns.
    /// </summary>
    public static bool ContainsHygroPIDValPacket(StreamReader streamReader)
    {
        return ContainsXDATAPacket(streamReader, packet => IsHygroPacket(packet, 5, 40));
    }

    /// <summary>
    /// Whether the .raw file holds a hygrometer PID gain packet (sub-packet type 7, 32 bytes).
    /// </summary>
    public static bool ContainsHygroPIDGainPacket(StreamReader streamReader)
    {
        return ContainsXDATAPacket(streamReader, packet => IsHygroPacket(packet, 7, 64));
    }

    private static bool IsHygroPacket(string packet, int hygroPacketType, int length)
    {
        return packet.Length == length && IntFromMSBHexString(packet.Substring(6, 2)) == 16 && IntFromMSBHexString(packet.Substring(10, 2)) == hygroPacketType;
    }

    /// <summary>
    /// Reads the .raw lines (date,time,packet in hex) until an XDATA packet (SOH 01, id 03, then
    /// N, 2N + 10 hex characters in all, a six-character receiver tag "{PKT..." removed as the
    /// main loop removes it) passes packetTest, then rewinds the reader for the main loop.
    /// </summary>
    private static bool ContainsXDATAPacket(StreamReader streamReader, Predicate<string> packetTest)
    {
        bool found = false;
        while (!found && !streamReader.EndOfStream)
        {
            string[] splitLine = streamReader.ReadLine().Split(',');
            if (splitLine.Length != 3)
                continue;
            string packet = splitLine[2].Trim();
            if (packet.StartsWith("{"))
                packet = packet.Remove(0, 6);
            found = packet.Length >= 10 && packet.StartsWith("0103")
                && packet.Length == 2 * IntFromMSBHexString(packet.Substring(4, 2)) + 10 && packetTest(packet);
        }
        streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
        streamReader.DiscardBufferedData();
        return found;
    }

    /// <summary>
    /// lowIndex is the last entry at or below value and highIndex the one after it, in a list
    /// sorted ascending; -1 where there is none, so a value below the list gives (-1, 0), one at
    /// or above its last entry (last, -1) and an empty list (-1, -1).
    /// </summary>
    public static void FindSurroundingIndices(double value, List<double> sortedList, out int lowIndex, out int highIndex)
    {
        lowIndex = -1;
        while (lowIndex + 1 < sortedList.Count && sortedList[lowIndex + 1] <= value)
            lowIndex++;
        highIndex = lowIndex + 1 < sortedList.Count ? lowIndex + 1 : -1;
    }

    /// <summary>
    /// The value at x on the straight line through (x0, y0) and (x1, y1).
    /// </summary>
    public static double LinearInterpolate(double x, double x0, double y0, double x1, double y1)
    {
        return y0 + (x - x0) * (y1 - y0) / (x1 - x0);
    }

    /// <summary>
    /// Bilinear interpolation at (x, y) inside the cell of the four corner values.
    /// </summary>
    public static double BilinearInterpolate(double x, double y, double xLow, double yLow, double xHigh, double yHigh, double zXLowYHigh, double zXHighYHigh, double zXHighYLow, double zXLowYLow)
    {
        double zYLow = LinearInterpolate(x, xLow, zXLowYLow, xHigh, zXHighYLow);
        double zYHigh = LinearInterpolate(x, xLow, zXLowYHigh, xHigh, zXHighYHigh);
        return LinearInterpolate(y, yLow, zYLow, yHigh, zYHigh);
    }
}

namespace SkySonde_Processor
{
    /// <summary>
    /// Common.ExtraCalculations is the name the solar radiation correction uses for the
    /// interpolation helpers of the global ExtraCalculations.
    /// </summary>
    public class Common
    {
        public class ExtraCalculations : global::ExtraCalculations
        {
        }
    }
}
