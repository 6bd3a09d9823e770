using System;
using System.IO;
using System.Linq;
using SkySonde_Processor.DataModels;
using SkySonde_Processor.Messaging;
using Xunit;

namespace SkySonde_Processor.Tests
{
    /// <summary>
    /// Hand-made .raw flights (tests/data/raw, 12 s of 1 Hz packets each) loaded as the batch window
    /// loads them: bu1244 radiosonde only (GPS + PTUX), bu1245 ozonesonde (GPSX + PTU + ozone XDATA),
    /// bu1246 hygrometer (GPS + PTU + hygrometer data, calibration, PID and PID gain XDATA), bu1247
    /// COBALD (GPS + PTUX + COBALD XDATA).
    /// </summary>
    public class RawFlightTests
    {
        private static DataSet Load(string flight)
        {
            string copy = FlightHarness.CopyToNewFolder("raw/" + flight + ".raw", "raw/" + flight + ".rawconfig");
            // A folder name with capitals, as users' folders have: the rawconfig must be found by its real path.
            string folder = Directory.CreateDirectory(Path.Combine(copy, "Flights")).FullName;
            foreach (string f in Directory.GetFiles(copy))
                File.Move(f, Path.Combine(folder, Path.GetFileName(f)));
            return FlightHarness.Load(Path.Combine(folder, flight + ".raw")).GetDataSetForUnitTesting("Yes this is a unit test and I need the dataset");
        }

        // The row count, then the first value each named column holds.
        private static DataSet AssertRowsAndFirstValues(string flight, int rows, params (string column, double value)[] expected)
        {
            DataSet data = Load(flight);
            Assert.Equal(rows, data.Count);
            foreach (var (column, value) in expected)
                Assert.Equal(value, ExtraCalculations.FirstGoodValue(data, 0, data.HeaderDict.IndexOf(column), false), 3);
            return data;
        }

        [Fact]
        public void RadiosondeRawFlightWritesFle2()
        {
            Load("bu1244");
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Output fle2.dat file");
            string[] fle2 = File.ReadAllLines(Path.Combine(FlightHarness.OutputDir, "bu1244fle2.dat"));
            Assert.Contains(fle2, l => l.Contains("Flight number = BU1244"));
            Assert.Contains(fle2, l => l.Contains("Original File Source = raw"));
            int unitsLine = int.Parse(fle2[1].Split('=')[1]);
            string[] names = fle2[unitsLine - 2].Split(',').Select(n => n.Trim()).ToArray();
            string[] row3 = fle2[unitsLine + 3].Split(',').Select(v => v.Trim()).ToArray();
            Assert.Equal("824.20", row3[Array.IndexOf(names, "Press")]);
            Assert.Equal("39.94913", row3[Array.IndexOf(names, "GPS lat")]);
            Assert.Equal("18.70", row3[Array.IndexOf(names, "RS U Temp")]);
        }

        [Fact]
        public void OzoneXdataFillsTheOzoneColumns()
        {
            AssertRowsAndFirstValues("bu1245", 12, ("Ozonesonde Cell Current", 1.2), ("Ozonesonde Pump Temperature", 28.0),
                ("Ozonesonde Pump Current", 95), ("Ozonesonde Battery Voltage", 14.5), ("GPS East Velocity", 1.5));
        }

        // Rows come from the hygrometer data packets once they arrive (1 PTU row, then 12 hygrometer rows);
        // calibration and PID values ride on the next row; the frost point comes from calibration 0001.
        [Fact]
        public void HygrometerXdataFillsTheHygrometerColumns()
        {
            DataSet data = AssertRowsAndFirstValues("bu1246", 13, ("Hygrometer Frostpoint ADC", 50000), ("Hygrometer Pressure", 826.0),
                ("Hygrometer AVR-Averaged Frostpoint", -25), ("Hygrometer Battery Voltage", 14.5), ("Hygrometer Mirror Number", 1),
                ("Hygrometer Calibration at 0 deg C", 16812), ("Hygrometer Calibration at -79 deg C", 12080000),
                ("Hygrometer Proportional Value", 1.5), ("Hygrometer Proportional Gain", 40), ("Hygrometer Differential Gain", 0.5));
            Assert.InRange(ExtraCalculations.FirstGoodValue(data, 0, data.HeaderDict.IndexOf("Hygrometer Frostpoint Temperature"), false), -30, -20);
        }

        [Fact]
        public void CobaldXdataFillsTheCobaldColumns()
        {
            AssertRowsAndFirstValues("bu1247", 12, ("COBALD Sonde Number", 18), ("COBALD Internal Temperature", 25.0),
                ("COBALD Red Backscatter Signal", 150000), ("COBALD Blue Backscatter Signal", 90000), ("COBALD Integration Time", 1.0));
        }
    }
}
