/*
 * Each test copies a sample flight into a fresh folder, loads it through the harness, and sends
 * the options-menu message that writes an fle2 file to the harness's output folder, then reads
 * that file back. The COBALD test finds the "Co Red S" column by its name in the header row rather
 * than by a fixed position.
 */
using System.IO;
using SkySonde_Processor.Messaging;
using Xunit;

namespace SkySonde_Processor.Tests
{
    public class BatchRunTests
    {
        [Fact]
        public void RadiosondeFle2WritesFle2()
        {
            string folder = FlightHarness.CopyToNewFolder("flights/bu1234fle2.dat");
            FlightHarness.Load(Path.Combine(folder, "bu1234fle2.dat"));
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Output fle2.dat file");
            string[] fle2 = File.ReadAllLines(Path.Combine(FlightHarness.OutputDir, "bu1234fle2.dat"));
            Assert.Contains(fle2, l => l.Contains("Flight number = BU1234"));
        }

        [Fact]
        public void CobaldFle2WritesFle2WithCobaldColumns()
        {
            string folder = FlightHarness.CopyToNewFolder("flights/bu1243fle2.dat");
            FlightHarness.Load(Path.Combine(folder, "bu1243fle2.dat"));
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Output fle2.dat file");
            // The sample carries flight number BU1234.
            string[] fle2 = File.ReadAllLines(Path.Combine(FlightHarness.OutputDir, "bu1234fle2.dat"));
            Assert.Contains(fle2, l => l.Trim() == "COBALD serial number = 17");
            // Index 32 holds the column names; the checked value sits two lines below, at index
            // 34, in the same column position.
            string[] names = fle2[32].Split(',');
            int red = System.Array.FindIndex(names, n => n.Trim() == "Co Red S");
            Assert.Equal("12000", fle2[34].Split(',')[red].Trim());
        }
    }
}
