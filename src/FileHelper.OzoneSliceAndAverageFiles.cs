/*
 * Writes comma-separated text files for one sonde flight, each with one header line followed by
 * one data line, built from radiosonde rows joined to the ozonesonde's total-column-ozone column.
 * Two writers cut the total column into 1 km altitude slices, either at fixed heights or offset
 * from the first tropopause. They do this by sorting altitude–column pairs, linearly interpolating
 * the column at each bin edge and differencing the two edge values. The other two writers scan
 * ascent rows inside fixed altitude ranges and report the change in total column between the first
 * and last valid row, along with range metadata. Each method checks its inputs and throws before
 * any output is produced, except for the checks that need the opened file, which close and delete
 * it before throwing.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

using System.Linq;
using SkySonde_Processor.DataModels;

using MathNet.Numerics;
using MathNet.Numerics.Statistics;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.Interpolation;

namespace SkySonde_Processor
{
    public partial class FileHelper
    {

        #region OzoneTxtFileWriters

        /// <summary>
        /// Rows from launch up to, but not including, TotalOzoneStopRowIndex supply the points. A
        /// bin's DU is the interpolated column at its top minus the column at its bottom. Bins that
        /// are poorly sampled compared with the typical bin are written as NaN.
        /// </summary>
        public static void WriteCysalix1kmOzoneDUSlicesFile(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData)
        {
            // Both sonde objects are dereferenced below, so a missing one stops the method before
            // any file is created.
            if (radiosondeData == null || ozonesondeData == null)
                throw new Exception("Radiosonde or ozonesonde data missing for cysalix 1m ozone du slice output");

            // A stop index of zero or less would leave the row loop empty, so it is rejected up
            // front.
            if (!(ozonesondeData.TotalOzoneStopRowIndex > 0))
                throw new Exception("Total ozone stop row index required for cysalix 1m ozone du slice output");

            DataSet dataSet = radiosondeData.DataSet;
            HeaderDictionary headerDict = dataSet.HeaderDict;

            List<CysalixOzoneAltitudePair> combinedList = new List<CysalixOzoneAltitudePair>();

            // Only rows where both altitude and column ozone are numbers become points, so the
            // lists below stay aligned index for index.
            for (int row = dataSet.LaunchIndex; row < ozonesondeData.TotalOzoneStopRowIndex; row++)
            {
                DataRow dr = dataSet[row];

                CysalixOzoneAltitudePair p = new CysalixOzoneAltitudePair();
                p.Altitude = dr[radiosondeData.AltitudeIndex];
                p.TotalOzoneDU = dr[ozonesondeData.TotalColumnOzoneIndex];
                if (!double.IsNaN(p.Altitude) && !double.IsNaN(p.TotalOzoneDU))
                    combinedList.Add(p);
            }

            // Sorting by altitude means the interpolation receives x values in ascending order,
            // whatever order the rows were recorded in.
            combinedList.Sort((a, b) => a.Altitude.CompareTo(b.Altitude));

            List<double> combinedAltitudeList = combinedList.Select(o => o.Altitude).ToList();
            List<double> combinedTotalOzoneDUList = combinedList.Select(o => o.TotalOzoneDU).ToList();

            // Fewer than three valid points are rejected before the interpolation is built.
            if (combinedAltitudeList.Count < 3 || combinedTotalOzoneDUList.Count < 3)
                throw new Exception("Not enough good altitudes or DU values to make cysalix 1 km file");

            // Create linear interpolation between altitude and DU
            IInterpolation interpolByAntitude = Interpolate.Linear(combinedAltitudeList, combinedTotalOzoneDUList);

            // Find where the data starts and where it ends
            double minAlt = combinedAltitudeList.Min();
            // minAlt and maxAlt bound the interpolation. A bin is used only if it lies wholly
            // inside them, so values are never extrapolated.
            double maxAlt = combinedAltitudeList.Max();

            // Iterate in 1km bins
            List<double> altCounts = new List<double>();
            // Bins are whole kilometres from 0–1 up to 44–45. Altitude is compared directly with
            // these integers, so the data are treated as kilometres.
            for (int binStartAlt = 0; binStartAlt < 45; binStartAlt++)
            {
                double binEndAlt = binStartAlt + 1;
                // This gathers per-bin point counts only for bins fully covered by the data, so
                // partial edge bins do not pull down the median used as the sampling reference.
                if (binStartAlt < minAlt || binEndAlt > maxAlt)
                    continue;

                int altCount = combinedAltitudeList.Where(a => a >= binStartAlt && a < binEndAlt).Count();

                altCounts.Add(altCount);
            } // binStartAlt / binEndAlt

            // The median count stands for a normally sampled bin. For example, counts 18, 20 and
            // 25 give a median of 20.
            double altCountMedian = altCounts.Median();

            // Generate file
            StreamWriter sw = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));
            // The header always carries all 45 bin columns, including bins the flight never
            // reached, so files from different flights line up column for column.
            sw.Write("launch date [yyyy/mm/dd UTC], launch time [hh:mm:ss UTC], flight number");
            for (int binStartAlt = 0; binStartAlt < 45; binStartAlt++)
            {
                sw.Write(", {0:d}-{1:d} km", binStartAlt, binStartAlt + 1);
            } // binStartAlt
            sw.WriteLine();
            sw.Write("{0:d4}/{1:d2}/{2:d2}, {3:d2}:{4:d2}:{5:d2}, {6}",
                radiosondeData.LaunchDateTime.Year,
                radiosondeData.LaunchDateTime.Month,
                radiosondeData.LaunchDateTime.Day,
                radiosondeData.LaunchDateTime.Hour,
                radiosondeData.LaunchDateTime.Minute,
                radiosondeData.LaunchDateTime.Second,
                radiosondeData.FlightNumber
                );
            // This loop repeats the first loop's bin tests so that each written value matches its
            // header column. Bins that fail a test keep NaN.
            for (int binStartAlt = 0; binStartAlt < 45; binStartAlt++)
            {
                double y = double.NaN;

                double binEndAlt = binStartAlt + 1;
                if (binStartAlt >= minAlt && binEndAlt <= maxAlt)
                {
                    int altCount = combinedAltitudeList.Where(a => a >= binStartAlt && a < binEndAlt).Count();
                    // altCount is an int but the median is a double, so this is floating-point
                    // division. For example, 9 points against a median of 20 gives 45 percent, and
                    // that bin stays NaN, while 10 points gives 50 percent and the bin is filled.
                    double altCountPercent = (altCount / altCountMedian) * 100.0;

                    if (altCountPercent >= 50.0)
                    {
                        // The difference of the interpolated column at the two edges is the ozone
                        // contained in that 1 km layer.
                        y = interpolByAntitude.Interpolate(binEndAlt)
                            - interpolByAntitude.Interpolate(binStartAlt);
                    } // altCountPercent
                } // min/max

                sw.Write(", {0:0.000}", y);
            } // binStartAlt / binEndAlt            
            sw.WriteLine();
            // Closing the writer flushes the header and data lines to disk.
            sw.Close();
        }

        /// <summary>
        /// This works like the fixed-height writer, but its 60 bins are placed relative to the
        /// first tropopause height, rounded to a whole kilometre. The tropopause height and
        /// pressure are written after the flight number.
        /// </summary>
        public static void WriteCysalix1kmTropRelativeOzoneDUSlicesFile(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData)
        {
            if (radiosondeData == null || ozonesondeData == null)
                throw new Exception("Radiosonde or ozonesonde data missing for cysalix 1km trop relative ozone du slice output");

            // A negative index means no tropopause was found. Index 0 passes this check.
            if (radiosondeData.FirstTropopauseRowIndex < 0)
                throw new Exception("Tropopause missing for cysalix 1 km trop relative ozone file");

            if (!(ozonesondeData.TotalOzoneStopRowIndex > 0))
                throw new Exception("Total ozone stop row index required for cysalix 1km trop relative ozone du slice output");

            DataSet dataSet = radiosondeData.DataSet;
            HeaderDictionary headerDict = dataSet.HeaderDict;

            List<CysalixOzoneAltitudePair> combinedList = new List<CysalixOzoneAltitudePair>();

            for (int row = dataSet.LaunchIndex; row < ozonesondeData.TotalOzoneStopRowIndex; row++)
            {
                DataRow dr = dataSet[row];

                CysalixOzoneAltitudePair p = new CysalixOzoneAltitudePair();
                p.Altitude = dr[radiosondeData.AltitudeIndex];
                p.TotalOzoneDU = dr[ozonesondeData.TotalColumnOzoneIndex];
                if (!double.IsNaN(p.Altitude) && !double.IsNaN(p.TotalOzoneDU))
                    combinedList.Add(p);
            }

            combinedList.Sort((a, b) => a.Altitude.CompareTo(b.Altitude));

            List<double> combinedAltitudeList = combinedList.Select(o => o.Altitude).ToList();
            List<double> combinedTotalOzoneDUList = combinedList.Select(o => o.TotalOzoneDU).ToList();

            if (combinedAltitudeList.Count < 3 || combinedTotalOzoneDUList.Count < 3)
                throw new Exception("Not enough good altitudes or DU values to make cysalix 1 km file");

            // Create linear interpolation between altitude and DU
            IInterpolation interpolByAntitude = Interpolate.Linear(combinedAltitudeList, combinedTotalOzoneDUList);

            // Find where the data starts and where it ends
            double minAlt = combinedAltitudeList.Min();
            double maxAlt = combinedAltitudeList.Max();

            // Iterate in 1km bins
            List<double> altCounts = new List<double>();
            for (int binStartAlt = 0; binStartAlt < 45; binStartAlt++)
            {
                double binEndAlt = binStartAlt + 1;
                if (binStartAlt < minAlt || binEndAlt > maxAlt)
                    continue;

                int altCount = combinedAltitudeList.Where(a => a >= binStartAlt && a < binEndAlt).Count();

                altCounts.Add(altCount);
            } // binStartAlt / binEndAlt

            // The reference median still comes from the absolute 0–45 km bins, not from the
            // tropopause-relative bins written below.
            double altCountMedian = altCounts.Median();

            // Generate file
            StreamWriter sw = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));
            sw.Write("launch date [yyyy/mm/dd UTC], launch time [hh:mm:ss UTC], flight number, tropopause height [km], tropopause pressure [mb]");
            // The column labels are offsets from the tropopause, running from -25 <=> -24 km up to
            // 34 <=> 35 km.
            for (int binStartTropAlt = -25; binStartTropAlt < 35; binStartTropAlt++)
            {
                sw.Write(", {0:d} <=> {1:d} km", binStartTropAlt, binStartTropAlt + 1);
            } // binStartTropAlt
            sw.WriteLine();
            sw.Write("{0:d4}/{1:d2}/{2:d2}, {3:d2}:{4:d2}:{5:d2}, {6}",
                radiosondeData.LaunchDateTime.Year,
                radiosondeData.LaunchDateTime.Month,
                radiosondeData.LaunchDateTime.Day,
                radiosondeData.LaunchDateTime.Hour,
                radiosondeData.LaunchDateTime.Minute,
                radiosondeData.LaunchDateTime.Second,
                radiosondeData.FlightNumber
                );

            // Tropopause height and pressure are read from the radiosonde row found at
            // FirstTropopauseRowIndex.
            double firstTropAlt = dataSet[radiosondeData.FirstTropopauseRowIndex][radiosondeData.AltitudeIndex];
            double firstTropPress = dataSet[radiosondeData.FirstTropopauseRowIndex][radiosondeData.PressureIndex];
            // The header line is already written at this point, so the partial file is closed and
            // deleted before throwing, and no file without the tropopause fields is left behind.
            if (double.IsNaN(firstTropAlt) || double.IsNaN(firstTropPress))
            {
                sw.Close();
                File.Delete(filename);
                throw new Exception("Missing tropopause information for cysalix 1 km trop relative file");
            }

            sw.Write(", {0:0.000}, {1:0.000}", firstTropAlt, firstTropPress);

            for (int binStartTropAlt = -25; binStartTropAlt < 35; binStartTropAlt++)
            {
                // Math.Round with no mode rounds a midpoint to the even number. So 11.5 gives 12,
                // 12.5 also gives 12, and 11.6 gives 12.
                int firstTropAltWholeKM = (int)Math.Round(firstTropAlt, 0);
                // Offsets move the rounded tropopause into an absolute bin. With a tropopause of
                // 12 km, offset 0 covers 12–13 km, and offset -25 covers -13 to -12 km, which
                // fails the minAlt test and is written as NaN.
                int binStartAlt = firstTropAltWholeKM + binStartTropAlt;
                double y = double.NaN;                

                double binEndAlt = binStartAlt + 1;
                // The coverage and 50-percent-of-median tests are the same as in the fixed-height
                // writer, applied to the shifted absolute bin.
                if (binStartAlt >= minAlt && binEndAlt <= maxAlt)
                {
                    int altCount = combinedAltitudeList.Where(a => a >= binStartAlt && a < binEndAlt).Count();
                    double altCountPercent = (altCount / altCountMedian) * 100.0;

                    if (altCountPercent >= 50.0)
                    {
                        y = interpolByAntitude.Interpolate(binEndAlt)
                            - interpolByAntitude.Interpolate(binStartAlt);
                    } // altCountPercent
                } // min/max

                sw.Write(", {0:0.000}", y);
            } // binStartAlt / binEndAlt            
            sw.WriteLine();
            sw.Close();
        }

        /// <summary>
        /// This is for quiet days only! Calculates the 2-5 km over trop (and 5-8 km over trop) average
        /// of the sum of O3 over that range.
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="radiosondeData"></param>
        /// <param name="ozonesondeData"></param>
        public static void WriteCysalixTropRelativeOzoneAverageFile(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData)
        {
            // This writer takes two ranges above the first tropopause, 2–5 km and 5–8 km. For each
            // range it reports the change in total column across the range, together with the
            // bounds, pressures, point count and average humidity, temperature and theta.
            if (radiosondeData == null || ozonesondeData == null)
                throw new Exception("Radiosonde or ozonesonde data missing for hugo output");

            DataSet dataSet = radiosondeData.DataSet;
            int tropIndex = radiosondeData.FirstTropopauseRowIndex;
            // Index 0 is rejected here, unlike the sliced writer, which only rejects negative
            // indices.
            if (!(tropIndex > 0))
                throw new Exception("Missing tropopause for Cysalix trop relative ozone average file");

            double tropAlt = dataSet[tropIndex][radiosondeData.AltitudeIndex];
            if (double.IsNaN(tropAlt))
                throw new Exception("Invalid first tropopause height for Cysalix trop relative ozone average file");

            HeaderDictionary headerDict = dataSet.HeaderDict;

            List<double> rangeStartAltList = new List<double>();
            List<double> rangeEndAltList = new List<double>();
            // The ranges share the 5 km boundary. Altitudes are tested inclusively at both ends,
            // so a row at exactly tropopause plus 5 km counts in both ranges. For example, a
            // tropopause at 10.4 km gives ranges of 12.4–15.4 and 15.4–18.4 km.
            rangeStartAltList.Add((tropAlt + 2.0));
            rangeEndAltList.Add((tropAlt + 5.0));
            rangeStartAltList.Add((tropAlt + 5.0));
            rangeEndAltList.Add((tropAlt + 8.0));

            // Generate file
            StreamWriter sw = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));
            sw.Write("date [yyyy/mm/dd UTC], flight number, trop height [km]");
            foreach (double rangeStartAlt in rangeStartAltList)
            {
                // One block of 11 columns is written per range, and the data line below writes 11
                // values per range in the same order.
                sw.Write(", bin start alt [km], bin end alt [km], actual start alt [km], actual end alt [km], bin start press [mb], bin end press [mb], data point count, bin avg rh [%], bin avg temp [deg C], bin avg theta [K], ozone column slice [DU]");
            } // rangeStartAlt
            sw.WriteLine();
            sw.Write("{0:d4}/{1:d2}/{2:d2}, {3}, {4:0.000}",
                radiosondeData.LaunchDateTime.Year,
                radiosondeData.LaunchDateTime.Month,
                radiosondeData.LaunchDateTime.Day,
                radiosondeData.FlightNumber,
                tropAlt
                );
            for (int binN = 0; binN < rangeStartAltList.Count; binN++)
            {
                double minAlt = rangeStartAltList[binN];
                double maxAlt = rangeEndAltList[binN];

                List<double> totalColumnOzone = new List<double>();
                List<double> totalColumnAlt = new List<double>();
                List<double> totalColumnPress = new List<double>();
                List<double> humidityList = new List<double>();
                List<double> tempList = new List<double>();
                List<double> thetaList = new List<double>();

                // Rows run from launch up to, but not including, TurnIndex, which keeps the scan
                // to rows before that index.
                for (int row = dataSet.LaunchIndex; row < dataSet.TurnIndex; row++)
                {
                    DataRow dr = dataSet[row];

                    double altitude = dr[radiosondeData.AltitudeIndex];
                    if (altitude < minAlt || altitude > maxAlt)
                        continue;

                    double totalO3 = dr[ozonesondeData.TotalColumnOzoneIndex, true, true];
                    if (!double.IsNaN(totalO3))
                    {
                        // Altitude and pressure are stored only alongside a valid ozone value, so
                        // the first and last entries of these three lists come from the same rows.
                        totalColumnOzone.Add(totalO3);
                        totalColumnAlt.Add(altitude);
                        totalColumnPress.Add(dr[radiosondeData.PressureIndex]);
                    } // totalO3

                    // Humidity, temperature and theta are collected from every row in the range,
                    // whether or not that row has ozone, and each list skips only its own NaN
                    // values.
                    double humidity = dr[radiosondeData.RadiosondeHumidityIndex];
                    if (!double.IsNaN(humidity))
                        humidityList.Add(humidity);

                    double temp = dr[radiosondeData.RadiosondeCorrTemperatureIndex];
                    if (!double.IsNaN(temp))
                        tempList.Add(temp);

                    double theta = dr[radiosondeData.RadiosondeThetaIndex];
                    if (!double.IsNaN(theta))
                        thetaList.Add(theta);

                } // row
                // If a range has no ozone points, the file already holds its header and possibly
                // earlier range values, so it is closed and deleted before the exception.
                if (totalColumnOzone.Count == 0 || totalColumnAlt.Count == 0 || totalColumnPress.Count == 0)
                {
                    sw.Close();
                    File.Delete(filename);
                    throw new Exception("Not enough data points in slice to make Cysalix total column file");
                } // error check: 0 data points

                // The slice is the last minus the first column value in row order, not after
                // sorting. It is the change in total column between the lowest-index and
                // highest-index valid rows in the range.
                double totalColumnOzoneDeltaSum = totalColumnOzone[totalColumnOzone.Count - 1] - totalColumnOzone[0];
                double actualStartAlt = totalColumnAlt[0];
                double actualEndAlt = totalColumnAlt[totalColumnAlt.Count - 1];
                double actualStartPress = totalColumnPress[0];
                double actualEndPress = totalColumnPress[totalColumnPress.Count - 1];
                int dataPointCount = totalColumnOzone.Count();

                sw.Write(", {0:0.000}, {1:0.000}, {2:0.000}, {3:0.000}, {4:0.00}, {5:0.00}, {6:d}, {7:0.00}, {8:0.00}, {9:0.00}, {10:0.00}",
                    minAlt, maxAlt, actualStartAlt, actualEndAlt, actualStartPress, actualEndPress,
                    dataPointCount,
                    (humidityList.Count > 1 ? humidityList.Average() : double.NaN),
                    (tempList.Count > 1 ? tempList.Average() : double.NaN), 
                    (thetaList.Count > 1 ? thetaList.Average() : double.NaN),
                    totalColumnOzoneDeltaSum);

            } // rangeStartAlt
            sw.WriteLine();
            sw.Close();
        }

        #endregion OzoneTxtFileWriters

        /// <summary>
        /// This is specifically for O3 over GPS location for trop/stt stratospheric intrusion ID (quiet days only!)
        /// </summary>
        /// <param name="filename"></param>
        /// <param name="radiosondeData"></param>
        /// <param name="ozonesondeData"></param>
        public static void WriteDaleLowerStratOzoneAverageFile(string filename, RadiosondeData radiosondeData, OzonesondeData ozonesondeData)
        {
            // This writer reports one lower-stratosphere slice whose altitude range depends on
            // station latitude. The slice value is the change in total column across the range,
            // written with the mean GPS position of the contributing rows and the tropopause
            // height and pressure.
            if (radiosondeData == null || ozonesondeData == null)
                throw new Exception("Radiosonde or ozonesonde data missing for hugo output");

            DataSet dataSet = radiosondeData.DataSet;
            HeaderDictionary headerDict = dataSet.HeaderDict;
            int tropIndex = radiosondeData.FirstTropopauseRowIndex;
            if (!(tropIndex > 0))
                throw new Exception("Missing tropopause for Cysalix trop relative ozone average file");

            double tropAlt = dataSet[tropIndex][radiosondeData.AltitudeIndex];
            double tropPress = dataSet[tropIndex][radiosondeData.PressureIndex];
            // Only the height is checked. A NaN tropopause pressure is passed through and written
            // as is.
            if (double.IsNaN(tropAlt))
                throw new Exception("Invalid first tropopause height for Cysalix trop relative ozone average file");

            double minAlt, maxAlt;
            double latAbs = Math.Abs(radiosondeData.StationLatitude);
            // Absolute latitudes from 30 to 60 degrees use 13–24 km, and those below 30 use 17–24
            // km. Anything else, including a NaN latitude, where every comparison is false,
            // reaches the throw.
            if (latAbs >= 30.0 && latAbs <= 60.0)
            {
                minAlt = 13.0;
                maxAlt = 24.0;
            }
            else if (latAbs < 30.0)
            {
                minAlt = 17;
                maxAlt = 24;
            }
            else
            {
                throw new Exception("Unsupported latitude band for hugo file");
            }

            List<double> totalColumnOzone = new List<double>();
            List<double> totalColumnAlt = new List<double>();
            List<double> gpsLatList = new List<double>();
            List<double> gpsLonList = new List<double>();

            // The same launch-to-turn row span and inclusive altitude test are used as in the
            // trop-relative average writer.
            for (int row = dataSet.LaunchIndex; row < dataSet.TurnIndex; row++)
            {
                DataRow dr = dataSet[row];

                double altitude = dr[radiosondeData.AltitudeIndex];
                if (altitude < minAlt || altitude > maxAlt)
                    continue;

                double totalO3 = dr[ozonesondeData.TotalColumnOzoneIndex, true, true];
                if (!double.IsNaN(totalO3))
                {
                    totalColumnOzone.Add(totalO3);
                    totalColumnAlt.Add(altitude);
                    // GPS positions are kept only for rows that have valid ozone and pass
                    // IsGPSGood, so the position averages the rows that produced the slice, minus
                    // rows with bad GPS.
                    if (ExtraCalculations.IsGPSGood(radiosondeData, row))
                    {
                        double gpsLat = dr[radiosondeData.GPSLatitudeIndex];
                        double gpsLon = dr[radiosondeData.GPSLongitudeIndex];
                        gpsLatList.Add(gpsLat);
                        gpsLonList.Add(gpsLon);
                    } // gps good
                } // totalO3
            } // row

            // This check runs before the file is opened, so nothing has to be deleted when it
            // fails.
            if (totalColumnOzone.Count == 0)
            {
                throw new Exception("Not enough data points in slice to make Hugo total column file");
            } // error check: 0 data points

            // Here too the slice is the last minus the first valid column value in row order.
            double totalColumnOzoneDeltaSum = totalColumnOzone[totalColumnOzone.Count - 1] - totalColumnOzone[0];
            double actualStartAlt = totalColumnAlt[0];
            double actualEndAlt = totalColumnAlt[totalColumnAlt.Count - 1];
            int dataPointCount = totalColumnOzone.Count();

            // Generate file
            StreamWriter sw = new StreamWriter(new FileStream(filename, FileMode.Create, FileAccess.Write));
            sw.WriteLine("launch date [utc], launch time [utc], flight number, ozone du slice, bin min alt, bin max alt, num points, lat, lon, trop alt [km], trop press [mb]");
            string launchDateStr = String.Format("{0:d4}/{1:d2}/{2:d2}", radiosondeData.LaunchDateTime.Year, radiosondeData.LaunchDateTime.Month, radiosondeData.LaunchDateTime.Day);
            string launchTimeStr = String.Format("{0:d2}:{1:d2}:{2:d2}", radiosondeData.LaunchDateTime.Hour, radiosondeData.LaunchDateTime.Minute, radiosondeData.LaunchDateTime.Second);
            double lat = double.NaN;
            if (gpsLatList.Count > 0)
                lat = gpsLatList.Average();
            // An average of exactly 0.0 is written as NaN, and the same goes for longitude below.
            // With no good GPS rows, both values stay NaN.
            if (lat == 0.0)
                lat = double.NaN;
            double lon = double.NaN;
            if (gpsLonList.Count > 0)
                lon = gpsLonList.Average();
            if (lon == 0.0)
                lon = double.NaN;
            sw.Write("{0}, {1}, {2}, ", launchDateStr, launchTimeStr, radiosondeData.FlightNumber);
            // WriteLine after an explicit "\r\n" ends the data line with two line breaks, so the
            // file finishes with an empty line.
            sw.WriteLine("{0:0.00}, {1:0.000}, {2:0.000}, {3:d}, {4:0.00000}, {5:0.00000}, {6:0.000}, {7:0.00}\r\n",
                totalColumnOzoneDeltaSum, actualStartAlt, actualEndAlt, dataPointCount,
                lat, lon,
                tropAlt, tropPress);
            sw.Close();
        }
    }
}
