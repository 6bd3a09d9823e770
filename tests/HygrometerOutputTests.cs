using System;
using System.IO;
using System.Linq;
using SkySonde_Processor.Messaging;
using Xunit;

namespace SkySonde_Processor.Tests
{
    /// <summary>
    /// Hygrometer ("Water Vapor Sonde") and ozone + hygrometer flights through the outputs the
    /// batch window sends; each reads back the written file's header and a data value.
    /// </summary>
    public class HygrometerOutputTests
    {
        private static string[] LoadAndSend(string flight, string output)
        {
            string folder = FlightHarness.CopyToNewFolder("hygro/" + flight);
            FlightHarness.Load(Path.Combine(folder, flight));
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, output);
            return Directory.GetFiles(FlightHarness.OutputDir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal).ToArray();
        }

        /// <summary> The lines of a written file, trimmed. </summary>
        private static string[] Read(string name)
        {
            return File.ReadAllLines(Path.Combine(FlightHarness.OutputDir, name)).Select(l => l.Trim()).ToArray();
        }

        [Fact]
        public void OzoneAndHygrometerFle2HasBothInstrumentsColumns()
        {
            Assert.Equal(new[] { "bu1251fle2.dat" }, LoadAndSend("bu1251fle.dat", "Output fle2.dat file"));
            string[] fle2 = Read("bu1251fle2.dat");
            Assert.Contains("Instrument Type = Water Vapor and Ozone Sonde", fle2);
            // "001" is padded to 0001, the thermistor calibration in thermistor_calibrations.xml.
            Assert.Contains("Hygrometer number = 0001", fle2);
            Assert.Contains("Resistance,   0øC = 33624", fle2);
            int names = Array.FindIndex(fle2, l => l.StartsWith("Time,"));
            string[] columns = fle2[names].Split(',').Select(c => c.Trim()).ToArray();
            string[] first = fle2[names + 2].Split(',').Select(c => c.Trim()).ToArray();
            Assert.Equal("-2.000", first[Array.IndexOf(columns, "TFp Hyg")]);
            Assert.Equal("6240", first[Array.IndexOf(columns, "H2O Mr")]);
            Assert.Equal("3.5012", first[Array.IndexOf(columns, "O3 P")]);
        }

        [Fact]
        public void WaterVaporNdaccAmes()
        {
            Assert.Equal(new[] { "BU1250_20240305.txt" }, LoadAndSend("bu1250fle2.dat", "Output Water Vapor NDACC Ames file"));
            string[] ames = Read("BU1250_20240305.txt");
            Assert.StartsWith("DOE J.              WVSONDE     BOULDER     WATERVAPOR  05-MAR-2024 17:00:00", ames[0]);
            Assert.Contains("Hygrometer number : 0001", ames);
            // Launch row: 835 hPa, 288.15 K; frost point 271.15 K, RH over water 30.4 %, 6240 ppmv.
            Assert.Contains(ames, l => l.StartsWith("0.0  835.00  1.7430 288.15") && l.EndsWith("271.15   30.4   6240"));
        }

        [Fact]
        public void HygrometerBinnedUncertainty()
        {
            Assert.Equal(new[] { "BU1250_2024_03_05_hygro_uncertainty.csv" }, LoadAndSend("bu1250fle2.dat", "Output hygrometer binned uncertainty file"));
            string[] csv = Read("BU1250_2024_03_05_hygro_uncertainty.csv");
            Assert.Equal("bin alt [km], avg press [mb], avg fpt [deg C], std err est [deg C], avg wvmr [ppmv], std err est [ppmv]", csv[0]);
            // The 1.75 km bin holds the rows at 835, 830 and 824 hPa (frost points -2, -2.5, -3).
            Assert.StartsWith("1.750, 829.67, -2.500, ", csv[1]);
        }

        [Fact]
        public void StandardFiles()
        {
            Assert.Equal(new[] { "bu1250_2024_03_05_17.l100", "bu1250_2024_03_05_fleout.dat", "bu1250fle2.dat", "bu20240305.lev2" },
                LoadAndSend("bu1250fle2.dat", "Output standard files"));
            string[] lev = Read("bu20240305.lev2");
            Assert.StartsWith("Water Vapor Sonde Vertical Profile Data: ", lev[2]);
            Assert.Contains("Hygrometer ID  : 0001", lev);
            Assert.Contains("8   810.5   2.000   304.0   13.1     1.0     44   -4.03  5.41E+03", lev);
        }
    }
}
