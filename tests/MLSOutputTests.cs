using System;
using System.IO;
using System.Linq;
using System.Threading;
using SkySonde_Processor.DataModels;
using SkySonde_Processor.Messaging;
using Xunit;

namespace SkySonde_Processor.Tests
{
    /// <summary>
    /// The MLS jobs on a LEV flight with a hygrometer column (data/mls/bu1245.lev, Boulder 2024-03-05 17:00 UTC),
    /// with the MLS stand-in reading data/mls: four profiles, three inside the default window (24 h, 2 deg lat,
    /// 10 deg lon), the fourth 7 degrees of latitude away.
    /// </summary>
    public class MLSOutputTests : IDisposable
    {
        private readonly string previousMlsFolder = Environment.GetEnvironmentVariable("MLS_DATA_DIR");
        private readonly string previousServer = Properties.Settings.Default.mlsDataServer;
        private readonly AllenLib.ErrorStatusHandler.StatusErrorUpdateDelegate previousReporter;

        public MLSOutputTests()
        {
            // The reports kept as FlightHarness keeps them, but taken on the reporting thread (the MLS reading runs
            // on a worker thread, whose reports otherwise wait for the window's thread).
            GC.KeepAlive(FlightHarness.Window);  // the harness takes the reporter first
            previousReporter = AllenLib.ErrorStatusHandler.StatusErrorUpdate_NOT_TREAD_SAFE;
            AllenLib.ErrorStatusHandler.InitializeLogging("SkySonde Processor", null);
            AllenLib.ErrorStatusHandler.StatusErrorUpdate_NOT_TREAD_SAFE = (shortMessage, longMessage, box, isError) =>
            {
                lock (FlightHarness.Reports) FlightHarness.Reports.Add((isError ? "ERROR: " : "") + shortMessage);
            };
        }

        public void Dispose()
        {
            Environment.SetEnvironmentVariable("MLS_DATA_DIR", previousMlsFolder);
            Properties.Settings.Default.mlsDataServer = previousServer;
            AllenLib.ErrorStatusHandler.StatusErrorUpdate_NOT_TREAD_SAFE = previousReporter;
            AllenLib.ErrorStatusHandler.InitializeLogging("SkySonde Processor", FlightHarness.Window.Controls.OfType<System.Windows.Forms.StatusStrip>().Single());
        }

        /// <summary> Loads the LEV flight and sends what the batch window sends when "MLS Water CSV" is ticked. </summary>
        private static void LoadLevAndDownload(string mlsFolder)
        {
            Environment.SetEnvironmentVariable("MLS_DATA_DIR", mlsFolder);
            // the default server, whatever a saved settings file on this machine says
            Properties.Settings.Default.mlsDataServer = (string)Properties.Settings.Default.Properties["mlsDataServer"].DefaultValue;
            string folder = FlightHarness.CopyToNewFolder("mls/bu1245.lev");
            FlightHarness.Load(Path.Combine(folder, "bu1245.lev"));
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Start MLS Water Download");
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Start MLS Ozone Download");
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Wait for MLS Download Completion");
        }

        /// <summary> Draws a plot from the menu, again while it reports that the download still runs (as its message asks). </summary>
        private static PlottableData[] Plot(string name)
        {
            for (int attempt = 0; ; attempt++)
            {
                lock (FlightHarness.Reports) FlightHarness.Reports.Clear();
                FlightHarness.Send(MessageCategory.PLOTS_MENU, name, null, true);
                lock (FlightHarness.Reports)
                    if (attempt == 50 || !FlightHarness.Reports.Any(r => r.StartsWith("Still downloading")))
                        return FlightHarness.Window.GetPlotControl().PlottableDataList.ToArray();
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void MlsWaterCsvHoldsTheCoincidentProfilesAndTheirMedian()
        {
            LoadLevAndDownload(FlightHarness.Data("mls"));
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Output water vapor MLS satellite CSV file");

            string[] csv = File.ReadAllLines(Path.Combine(FlightHarness.OutputDir, "BU1245_2024_03_05_MLS_V5_WVMR.csv"));
            Assert.Equal("num header lines, 25", csv[0]);
            Assert.Contains("number of mls profiles, 3", csv);
            // the first data row is the 316.228 hPa level: median of 48, 52 and 61 ppmv, then the three profiles
            string[] row = csv[25].Split(',').Select(f => f.Trim()).ToArray();
            Assert.Equal(316.228, double.Parse(row[0]), 3);
            Assert.Equal(new[] { 52.0, 48, 52, 61 }, row.Skip(3).Select(double.Parse));
            Assert.StartsWith("2.154430E-003", csv.Last());
        }

        [Fact]
        public void LevMlsComparisonPlotDrawsTheMedianProfile()
        {
            LoadLevAndDownload(FlightHarness.Data("mls"));
            PlottableData[] series = Plot("MLS WVMR (Strat, Linear) Satellite/LEV Comparison");

            // one curve per coincident profile, named by its place and time
            Assert.Equal(3, series.Count(s => s.Settings.Name.EndsWith("2024/03/05 08:47:12") || s.Settings.Name.Contains("2024/03/05 20:2")));
            PlottableData median = series.Single(s => s.Settings.Name == "MLS Median");
            Assert.Equal(new[] { 52, 4.3, 4.6, 5.1, 5.6, 6.1, 6.6, 6.1, 4.1, 1.1 }, median.GoodListAscent.Select(p => Math.Round(p.X, 3)));
        }

        [Fact]
        public void WithNoMlsFilesTheJobsReportAndGoOn()
        {
            string empty = Path.Combine(Path.GetTempPath(), "mls-none-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(empty);
            LoadLevAndDownload(empty);
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Output water vapor MLS satellite CSV file");

            Assert.Contains(FlightHarness.Reports, r => r.StartsWith("ERROR: MLS WATER_VAPOR data reading failed"));
            Assert.Contains("ERROR: No MLS pressure data available, outputting empty MLS file", FlightHarness.Reports);
            string[] csv = File.ReadAllLines(Path.Combine(FlightHarness.OutputDir, "BU1245_2024_03_05_MLS_V5_WVMR.csv"));
            Assert.Contains("number of mls profiles, 0", csv);
            Assert.StartsWith("2.154430E-003", csv.Last());

            // the comparison still draws the sonde's own profile
            PlottableData[] series = Plot("MLS WVMR (Full, Log) Satellite/LEV Comparison");
            Assert.Contains("ERROR: No MLS satellite water vapor data found", FlightHarness.Reports);
            Assert.Equal(7, series.Single(s => s.Settings.Name == "Hygrometer WVMR").GoodListAscent.Count);
            Directory.Delete(empty);
        }
    }
}
