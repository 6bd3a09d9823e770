using System;
using System.IO;
using System.Linq;
using SkySonde_Processor.Messaging;
using Xunit;

namespace SkySonde_Processor.Tests
{
    /// <summary>
    /// An ozone + hygrometer flight through the FLE2 output the batch window sends; reads back the
    /// written file's header and a data value. The hygrometer flight's outputs are in BatchWindowTests.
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

        [Fact]
        public void OzoneAndHygrometerFle2HasBothInstrumentsColumns()
        {
            Assert.Equal(new[] { "bu1251fle2.dat" }, LoadAndSend("bu1251fle.dat", "Output fle2.dat file"));
            string[] fle2 = FlightHarness.ReadOutput("bu1251fle2.dat");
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
    }
}
