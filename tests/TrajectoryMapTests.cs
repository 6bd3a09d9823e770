using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using GMap.NET.WindowsForms;
using SkySonde_Processor.Messaging;
using Xunit;
using ZedGraph;

namespace SkySonde_Processor.Tests
{
    /// <summary>
    /// "Show Flight Trajectory on Map" opens its window, owned by the batch window. The map's connection test
    /// looks up a host name: the tests point it at this machine.
    /// </summary>
    public class TrajectoryMapTests : IDisposable
    {
        private readonly string previousHost = Properties.Settings.Default.mapConnectionTestHost;

        public TrajectoryMapTests()
        {
            Properties.Settings.Default.mapConnectionTestHost = "localhost";
        }

        public void Dispose()
        {
            Properties.Settings.Default.mapConnectionTestHost = previousHost;
            foreach (Form form in FlightHarness.Window.OwnedForms)
                form.Close();
        }

        private static T ShowMap<T>(string flight) where T : Form
        {
            string folder = FlightHarness.CopyToNewFolder(flight);
            FlightHarness.Load(Path.Combine(folder, Path.GetFileName(flight)));
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Show Flight Trajectory on Map");
            return FlightHarness.Window.OwnedForms.OfType<T>().Single();
        }

        [Fact]
        public void MapWindowDrawsTheFlightTrackAndZooms()
        {
            GMapControl map = ShowMap<TrajectoryMap>("flights/bu1234fle2.dat").Controls.OfType<GMapControl>().Single();

            // the five GPS fixes of the flight: the ascent up to the turn (the last row), then the descent
            GMapOverlay overlay = map.Overlays.Single();
            Assert.Equal(new[] { "ascent", "descent" }, overlay.Routes.Select(r => r.Name));
            Assert.Equal(new[] { 39.9491, 39.9495, 39.95, 39.9506, 39.9512 }, overlay.Routes.SelectMany(r => r.Points).Select(p => p.Lat));
            Assert.Equal(-105.1973, overlay.Routes[0].Points[0].Lng);
            Assert.Empty(overlay.Markers);

            Button zoomIn = map.Parent.Controls.OfType<Button>().Single(b => b.Name == "zoomInButton");
            Button zoomOut = map.Parent.Controls.OfType<Button>().Single(b => b.Name == "zoomOutButton");
            double zoom = map.Zoom;
            zoomIn.PerformClick();
            Assert.Equal(zoom + 1, map.Zoom);
            zoomOut.PerformClick();
            zoomOut.PerformClick();
            Assert.Equal(zoom - 1, map.Zoom);
        }

        [Fact]
        public void SouthPoleWindowOpensForAPolarLaunch()
        {
            ZedGraphControl graph = ShowMap<TrajectoryMapSouthPole>("map/sp1247fle2.dat").Controls.OfType<ZedGraphControl>().Single();

            CurveItem ascent = graph.GraphPane.CurveList["ascent"];
            Assert.Equal(5, ascent.Points.Count);
            Assert.Equal(1, graph.GraphPane.CurveList["descent"].Points.Count);
            // launch at -89 deg, -24.8 deg: one degree of arc (110.95 km) from the pole, towards -24.8 deg
            Assert.Equal(110.95 * Math.Sin(-24.8 * Math.PI / 180), ascent.Points[0].X, 1);
            Assert.Equal(110.95 * Math.Cos(-24.8 * Math.PI / 180), ascent.Points[0].Y, 1);
        }
    }
}
