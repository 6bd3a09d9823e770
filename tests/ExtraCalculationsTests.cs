/*
 * Checks the ExtraCalculations helpers against hand-worked numbers. It covers the humidity and
 * frostpoint formulas, hypsometric altitude and pressure, great-circle geometry, bin averages, and
 * the first-good-value and time-window lookups over small data sets built by MakeDataSet. It also
 * covers the XDATA packet scanners run over an in-memory text stream. Rows from MakeDataSet are
 * one second apart, so a time window can be counted in rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SkySonde_Processor.DataModels;
using Xunit;

namespace SkySonde_Processor.Tests
{
    public class ExtraCalculationsTests
    {
        // Rows of (altitude km, value) one second apart; the value column is GPS flagged.
        private static DataSet MakeDataSet(params double[][] rows)
        {
            DataSet dataSet = new DataSet();
            // Column 0 is the altitude the binning reads; column 1 carries the GPS flag type, so
            // setting a row's GoodGPSFlag to false drops that row's value.
            dataSet.HeaderDict.AddHeaderField("Alt", "[km]", DataRow.FlagType.NONE, false);
            dataSet.HeaderDict.AddHeaderField("X", "[]", DataRow.FlagType.GPS_FLAG, false);
            for (int i = 0; i < rows.Length; i++)
            {
                DataRow row = dataSet.AddRow();
                row.AddRange(rows[i]);
                // Seconds count from 0, so row i sits i seconds after row 0; the centred-window
                // test relies on this spacing.
                row.DateTime = new DateTime(2024, 3, 5, 17, 0, i);
            }
            return dataSet;
        }

        [Fact]
        public void HumidityFormulasMatchTableValues()
        {
            // Saturation over water at 20 deg C and over ice at -20 deg C, as tabulated.
            Assert.Equal(23.39, ExtraCalculations.VaporPressLiquid(20), 2);
            Assert.Equal(1.0326, ExtraCalculations.VaporPressIce(-20), 4);
            // Air saturated over ice has its frostpoint at the air temperature.
            double iceSaturatedRH = 100 * ExtraCalculations.VaporPressIce(-20) / ExtraCalculations.VaporPressLiquid(-20);
            // Getting -20 back to 6 places shows CalculateFrostpoint inverts VaporPressIce through
            // that humidity.
            Assert.Equal(-20.0, ExtraCalculations.CalculateFrostpoint(-20, iceSaturatedRH), 6);
            // 50% RH at -20 deg C: e = 0.5 * 1.256 = 0.628 hPa, just under ice saturation at -25 (0.632).
            Assert.Equal(-25.1, ExtraCalculations.CalculateFrostpoint(-20, 50), 1);
        }

        [Fact]
        public void HypsometricAltitudeAndPressureAgree()
        {
            // 287.05 * 288.15 / 9.80665 * ln(1000 / 900) = 888.66 m for dry air at 15 deg C.
            Assert.Equal(888.66, ExtraCalculations.CalculateGeopotentialAltitude(900, 1000, 15, 15, 0, 0, 0), 2);
            // Moist air is lighter (virtual temperature), so the layer is thicker.
            Assert.True(ExtraCalculations.CalculateGeopotentialAltitude(900, 1000, 15, 15, 50, 50, 0) > 890);
            // Geometric altitude of the 1000 to 900 hPa layer at latitude 45, fed back with a 1000
            // hPa base, must return 900 hPa under the same temperatures and humidities.
            double geometric = ExtraCalculations.CalculateGeometricAltitude(900, 1000, 15, 15, 0, 0, 0, 45);
            Assert.Equal(900, ExtraCalculations.CalculateGeopotentialPressure(geometric, 0, 15, 15, 0, 0, 1000, 45), 6);
        }

        [Fact]
        public void GreatCircleDistanceBearingAndDestination()
        {
            // A quarter meridian is pi / 2 * 6371 km.
            Assert.Equal(10007.54, ExtraCalculations.DistanceBetweenLatLonPoints(0, 0, 90, 0), 2);
            // Due east along the equator has bearing 90.
            Assert.Equal(90, ExtraCalculations.BearingBetweenLatLonPoints(0, 0, 0, 1), 9);
            // Due south has bearing 180.
            Assert.Equal(180, ExtraCalculations.BearingBetweenLatLonPoints(0, 0, -1, 0), 9);
            // Goes 100 km at bearing 45 from 40, -105; distance and initial bearing from the start
            // to the end point must give the inputs back.
            ExtraCalculations.LatLon end = ExtraCalculations.DestinationGivenDistanceAndBearingFromStartLatLon(100, 45, 40, -105);
            Assert.Equal(100, ExtraCalculations.DistanceBetweenLatLonPoints(40, -105, end.latitude, end.longitude), 6);
            Assert.Equal(45, ExtraCalculations.BearingBetweenLatLonPoints(40, -105, end.latitude, end.longitude), 6);
            // One degree east across the date line.
            end = ExtraCalculations.DestinationGivenDistanceAndBearingFromStartLatLon(111.19493, 90, 0, 179.5);
            // 111.19493 km is 6371 * pi / 180, one degree of arc, so 179.5 + 1 = 180.5 must wrap
            // to -179.5.
            Assert.Equal(-179.5, end.longitude, 4);
            // -90 + 360 = 270.
            Assert.Equal(270, ExtraCalculations.NormalizeAngleDegrees(-90));
        }

        [Fact]
        public void BinAveragesSkipBadValuesAndAverageAnglesAsVectors()
        {
            // Bin 0 (0.1 km bins): 10 and 30 good, 99999 outside the limits, 20 in a GPS-flagged row.
            DataSet dataSet = MakeDataSet(new[] { 0.01, 10.0 }, new[] { 0.02, 20.0 }, new[] { 0.03, 99999.0 }, new[] { 0.04, 30.0 }, new[] { 0.12, 5.0 });
            dataSet[1].GoodGPSFlag = false;
            // Three bins of 0.1 km over column 1, binned by column 0; the limits 0 to 100 reject
            // 99999.
            ExtraCalculations.BinAverageColumn(dataSet, new FileHelper.GoodLimit(0, 100, 99999), out List<double> averages, 3, 1, 0, 0.1, dataSet.TurnIndex, row => true);
            // Bin 0 is (10 + 30) / 2 = 20 and bin 1 holds only 5; bin 2 gets no rows and is NaN,
            // which double.Equals treats as equal to NaN.
            Assert.Equal(new[] { 20.0, 5.0, double.NaN }, averages);
            // The row test drops rows too.
            ExtraCalculations.BinAverageColumn(dataSet, new FileHelper.GoodLimit(0, 100, 99999), out averages, 3, 1, 0, 0.1, dataSet.TurnIndex, row => row[1] != 30);
            // With 30 excluded by the row test, only 10 is left in bin 0.
            Assert.Equal(10.0, averages[0]);

            DataSet angles = MakeDataSet(new[] { 0.01, 350.0 }, new[] { 0.02, 10.0 });
            // 350 and 10 averaged as unit vectors point to 0, where a plain mean would give 180.
            ExtraCalculations.BinAverageAngleColumn(angles, new FileHelper.GoodLimit(-360, 720, 99999), out averages, 1, 1, 0, 0.1, angles.TurnIndex, row => true);
            Assert.Equal(0.0, averages[0], 9);
        }

        [Fact]
        public void FirstGoodValueAndTimeWindowHonourFlagsAndNaN()
        {
            DataSet dataSet = MakeDataSet(new[] { 0.0, double.NaN }, new[] { 0.0, 20.0 }, new[] { 0.0, 30.0 }, new[] { 0.0, 40.0 }, new[] { 0.0, 50.0 });
            dataSet[1].GoodGPSFlag = false;
            // Row 0 is NaN and row 1 is flagged bad, so the first good value is row 2's 30.
            Assert.Equal(30.0, ExtraCalculations.FirstGoodValue(dataSet, 0, 1));
            // With the flag check turned off only the NaN is skipped, giving row 1's 20.
            Assert.Equal(20.0, ExtraCalculations.FirstGoodValue(dataSet, 0, 1, false));
            // Looking up by GPS_FLAG gives the same value and reports row 2 as its index.
            Assert.Equal(30.0, ExtraCalculations.GetFirstGoodValue(dataSet, 1, DataRow.FlagType.GPS_FLAG, out int rowIndex));
            Assert.Equal(2, rowIndex);

            // 2 s centred on row 2 takes rows 1 to 3; row 1 is flagged out.
            List<double> values = ExtraCalculations.GetCenteredTimeWindow(dataSet, 2, 1, 2, row => true, out List<DateTime> dateTimes, out List<int> indices);
            // Rows 2 and 3 remain once flagged row 1 is left out.
            Assert.Equal(new[] { 30.0, 40.0 }, values);
            Assert.Equal(new[] { 2, 3 }, indices);
            // The times line up with the values and indices, so the second entry is row 3's time.
            Assert.Equal(dataSet[3].DateTime, dateTimes[1]);
        }

        [Fact]
        public void RawPacketScannersFindXDATAPacketsAndRewind()
        {
            const string first = "2024/03/05,17:00:00,01FF00";
            string raw = first + "\n"
                + "2024/03/05,17:00:01,01030801" + new string('0', 18) + "\n"        // ozone, N = 8, 26 characters
                + "2024/03/05,17:00:02,{PKT0}01030F100005" + new string('0', 28) + "\n"  // hygrometer PID values, 40 characters
                + "2024/03/05,17:00:03,01030F1800" + new string('0', 28) + "\n";  // N = 15 but 38 characters: not a packet
            StreamReader reader = new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(raw)));
            // The first line is consumed before any scan, so the later ReadLine returning it again
            // shows the scanners rewind to the stream's start.
            reader.ReadLine();

            Assert.True(ExtraCalculations.ContainsXDATAInstrumentPacket(1, reader));
            Assert.True(ExtraCalculations.ContainsXDATAInstrumentPacket(16, reader));
            // Nothing yields a packet for 24; the last line's length disagrees with its N.
            Assert.False(ExtraCalculations.ContainsXDATAInstrumentPacket(24, reader));
            Assert.True(ExtraCalculations.ContainsHygroPIDValPacket(reader));
            // The raw text holds a PID value line but no PID gain line.
            Assert.False(ExtraCalculations.ContainsHygroPIDGainPacket(reader));
            Assert.Equal(first, reader.ReadLine());
        }
    }
}
