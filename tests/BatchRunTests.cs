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
    }
}
