/*
 * Points the three download URL settings at a free loopback port and loads the ozone flight. It
 * then starts a local data server that serves files from the test output folder, sends the plot
 * messages and checks the series that are drawn. The last test starts no server, so every download
 * fails, and it checks the reports and the plots that still appear. The settings are read when the
 * test object is built and restored in Dispose, so later tests see the values they had before.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using SkySonde_Processor.DataModels;
using SkySonde_Processor.Messaging;
using Xunit;
using Settings = SkySonde_Processor.Properties.Settings;

namespace SkySonde_Processor.Tests
{
    /// <summary>
    /// The three downloads (UWyo sounding, OMI/OMPS total ozone, Dobson file) through the program's
    /// own plot handlers, against the stand-in data server started here on a free local port.
    /// </summary>
    public class NetworkDataTests : IDisposable
    {
        /// <summary>
        /// Field initializers run before any test body, so these are the values from before
        /// LoadFlight changes them.
        /// </summary>
        private readonly string[] saved = { Settings.Default.uwyoSoundingURL, Settings.Default.satelliteOzoneURL, Settings.Default.dobsonDataURL };

        public void Dispose()
        {
            Settings.Default.uwyoSoundingURL = saved[0];
            Settings.Default.satelliteOzoneURL = saved[1];
            Settings.Default.dobsonDataURL = saved[2];
        }

        private static PlotControl Plot { get { return FlightHarness.Window.GetPlotControl(); } }

        /// <summary> Loads the ozone flight (Boulder, 2024-03-05 17Z) with the settings pointed at 127.0.0.1:port. </summary>
        private static int LoadFlight()
        {
            // Binding to port 0 makes the OS pick a free port. The listener is stopped at once so
            // the data server can bind that port later.
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            // All three URLs share one base, so a single server answers all three downloads.
            string b = "http://127.0.0.1:" + port;
            Settings.Default.uwyoSoundingURL = b + "/cgi-bin/sounding";
            Settings.Default.satelliteOzoneURL = b + "/gmd/grad/neubrew/servlet/SatO3DataServlet";
            Settings.Default.dobsonDataURL = b + "/aftp/data/ozwv/Dobson";
            string folder = FlightHarness.CopyToNewFolder("flights/bu1236fle.dat");
            FlightHarness.Load(Path.Combine(folder, "bu1236fle.dat"));
            return port;
        }

        /// <summary> Starts the NWS download and re-sends the plot until the download has finished (the window's thread is pumped meanwhile). </summary>
        private static void NwsTemperaturePlot()
        {
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Start All Downloads");
            // The loop gives the download up to 30 seconds.
            DateTime end = DateTime.Now.AddSeconds(30);
            do
            {
                // Pumps the window's thread, so reports and results posted by the download worker
                // are handled.
                Application.DoEvents();
                Thread.Sleep(100);
                // Old "Still downloading" reports are removed before the plot is sent again. The
                // loop condition then sees only the reply to the latest send.
                lock (FlightHarness.Reports) FlightHarness.Reports.RemoveAll(r => r.StartsWith("Still downloading"));
                FlightHarness.Send(MessageCategory.PLOTS_MENU, "NWS Temperature Comparison", null, true);
            } while (FlightHarness.Reports.Any(r => r.StartsWith("Still downloading")) && DateTime.Now < end);
        }

        private static PlottableData Series(string name)
        {
            // Returns null when the series is missing. The failure test relies on this.
            return Plot.PlottableDataList.FirstOrDefault(p => p.Settings.Name == name);
        }

        [Fact]
        public void NwsTemperatureComparisonDrawsTheNearestSitesSounding()
        {
            int port = LoadFlight();
            // The server can start only after LoadFlight has found the port. It is stopped in
            // finally, even if the plot throws.
            var server = DataServer.LocalDataServer.Start(port, AppDomain.CurrentDomain.BaseDirectory);
            try { NwsTemperaturePlot(); }
            finally { server.Stop(); }

            // Boulder's nearest site is Denver (1611 m); 17Z asks for the 12Z sounding.
            Assert.Equal("NWS (Denver on 2024/03/05 at 12z) Temperature Comparison", Plot.PlotTitle);
            var nws = Series("NWS Temperature");
            Assert.True(nws.GoodListAscent.Count > 100);
            Assert.Equal(1.611, nws.GoodListAscent[0].Y, 3);   // HGHT column, m -> km
            Assert.Equal(0.1, nws.GoodListAscent[0].X, 1);     // TEMP column
        }

        [Fact]
        public void SatelliteTotalOzoneComparisonDrawsOmiOmpsAndDobson()
        {
            int port = LoadFlight();
            var server = DataServer.LocalDataServer.Start(port, AppDomain.CurrentDomain.BaseDirectory);
            try { FlightHarness.Send(MessageCategory.PLOTS_MENU, "Satellite Total Ozone Comparison", null, true); }
            finally { server.Stop(); }

            // Plot X values are OLE Automation dates, so the launch-day point is found by exact
            // equality with this value.
            double launch = new DateTime(2024, 3, 5, 12, 0, 0).ToOADate();
            foreach (string name in new[] { "OMI Total Ozone (Interpolated)", "OMPS Total Ozone (Interpolated)" })
            {
                var sat = Series(name);
                Assert.Equal(15, sat.GoodListAscent.Count);          // 2024-02-27 .. 2024-03-12
                Assert.Equal(316, sat.GoodListAscent.Single(p => p.X == launch).Y);
            }
            var dobson = Series("Dobson (BDR) Total Ozone");
            double boulderNoon = new DateTime(2024, 3, 5, 19, 1, 0).ToOADate();   // GMT date and time columns
            Assert.Equal(316.0, dobson.GoodListAscent.Single(p => p.X == boulderNoon).Y, 1);
        }

        [Fact]
        public void FailedDownloadsAreReportedAndThePlotsGoOn()
        {
            // Nothing listens on the port, so every download's connection is refused.
            LoadFlight();   // nothing listens on the port
            NwsTemperaturePlot();
            FlightHarness.Send(MessageCategory.PLOTS_MENU, "Satellite Total Ozone Comparison", null, true);

            Assert.Contains("ERROR: Could not retrieve NWS balloon profile data", FlightHarness.Reports);
            Assert.Contains("ERROR: Error plotting MLS data", FlightHarness.Reports);     // the OMI/OMPS download's report
            // The satellite series is missing, yet the sonde's own total ozone series is still
            // drawn.
            Assert.Null(Series("OMI Total Ozone (Interpolated)"));
            Assert.NotNull(Series("Ozonesonde Total Ozone with Extrapolation"));
        }
    }
}
