using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using SkySonde_Processor.DataModels;
using SkySonde_Processor.Messaging;
using Xunit;
using ZedGraph;

namespace SkySonde_Processor.Tests
{
    /// <summary>
    /// Plot messages, sent as a Plots menu sends them, draw their series on the window's PlotControl.
    /// </summary>
    public class PlotTests
    {
        private static PlotControl Plot(string name)
        {
            FlightHarness.Send(MessageCategory.PLOTS_MENU, name, null, true);
            return FlightHarness.Window.GetPlotControl();
        }

        private static PlottableData Series(PlotControl plot, string name)
        {
            return plot.PlottableDataList.Single(d => d.Settings.Name == name);
        }

        [Fact]
        public void RadiosondeOzonesondeAndMultiPlotsDrawTheirSeriesAndMarkers()
        {
            // 14 ascent rows to 28 km, temperature constant above 12 km: one tropopause.
            FlightHarness.LoadCopy("plots/bu1246fle2.dat");

            PlotControl plot = Plot("Radiosonde Air Temperature");
            Assert.Equal("Radiosonde Air Temperature", plot.PlotTitle);
            Assert.Equal("Altitude [km]", plot.YTitle);
            Assert.Equal(14, Series(plot, "Radiosonde Temperature").GoodListAscent.Count);
            PlottableMarker tropopause = Assert.IsType<PlottableTropopauseMarker>(Assert.Single(plot.PlottableMarkerList));
            Assert.InRange(tropopause.MarkerLocation.Y, 11.5, 13.5);

            plot = Plot("Ozone Partial Pressure");
            Assert.Equal("Partial Pressure [mPa]", plot.XTitle);
            PointPairList ozone = Series(plot, "Ozone Partial Pressure").GoodListAscent;
            Assert.Equal(14, ozone.Count);
            Assert.Equal(14, Series(plot, "Total Column Ozone with Extrap").GoodListAscent.Count);
            Assert.True(plot.X2AxisVisible);
            Assert.Equal("Total Column Ozone [DU]", plot.X2Title);
            // The extrapolation marker sits on the total ozone stop row, the top one here.
            Assert.Equal(ozone.Last().Y, Assert.IsType<PlottableO3ExtrapMarker>(Assert.Single(plot.PlottableMarkerList)).MarkerLocation.Y);

            plot = Plot("Pressure Comparison");
            Assert.Equal(14, Series(plot, "Radiosonde Pressure").GoodListAscent.Count);
            Assert.Equal(14, Series(plot, "GPS Geopot Pressure").GoodListAscent.Count);
        }

        [Fact]
        public void HygrometerAndMultiPlotsDrawOnLogAxes()
        {
            // Water vapor and ozone sonde, 5 rows. The MLS tables are looked up by the flight number
            // the loader finds in the path (a Linux one here); an earlier load's must not stand in.
            DataLoader.flightNumber = null;
            FlightHarness.LoadCopy("plots/bu1245fle2.dat");

            PlotControl plot = Plot("Water Vapor Mixing Ratio (Log)");
            Assert.Equal(AxisType.Log, plot.XType);
            Assert.Equal(5, Series(plot, "Water Vapor Mixing Ratio").GoodListAscent.Count);
            Assert.Equal(5, Series(plot, "Total Column Water").GoodListAscent.Count);
            Assert.Equal("Total Column Water [mm]", plot.X2Title);

            plot = Plot("O3MR vs Hygrometer WVMR");
            Assert.Equal(AxisType.Log, plot.YType);
            Assert.Equal(5, Series(plot, "O3MR vs Hygrometer WVMR").GoodListAscent.Count);
        }

        [Fact]
        public void CobaldLabInstrumentAndRS92PlotsDrawTheirSeries()
        {
            FlightHarness.LoadCopy("flights/bu1243fle2.dat");
            PlotControl plot = Plot("COBALD Backscatter Signal (log)");
            Assert.Equal(AxisType.Log, plot.XType);
            Assert.Equal(5, Series(plot, "COBALD Red Backscatter Signal").GoodListAscent.Count);
            Assert.Equal(5, Series(plot, "COBALD Blue Backscatter Signal").GoodListAscent.Count);

            // Two rows; the second has no mixing ratio.
            FlightHarness.LoadCopy("flights/aquavit_bu1241.nas");
            plot = Plot("Hyg Lab Water Vapor Mixing Ratio (Log)");
            Assert.Equal(AxisType.Log, plot.YType);
            Assert.Equal(1, Series(plot, "Water Vapor Mixing Ratio").GoodListAscent.Count);

            // 11 rows up to the turn, 3 after it.
            FlightHarness.LoadCopy("nc/bu1244.nc");
            plot = Plot(MessageNames.PLOT_RS92_TEMPERATURE);
            Assert.Equal("RS-92 Temperature", plot.PlotTitle);
            Assert.Equal(11, Series(plot, "Temperature").GoodListAscent.Count);
            Assert.Equal(3, Series(plot, "Temperature").GoodListDescent.Count);
        }

        [Fact]
        public void LevPlotWhoseDataIsMissingIsReportedAndTheNextPlotDraws()
        {
            // Three levels, no ozone mixing ratio, no hygrometer, no MLS download started.
            FlightHarness.LoadCopy("flights/bu1238.lev");
            Plot("LEV Ozone Mixing Ratio");
            Plot("MLS WVMR (Strat, Linear) Satellite/LEV Comparison");
            Assert.Equal(2, FlightHarness.Reports.Count(r => r == "ERROR: LEV / L100 Plots Menu Error"));

            PlotControl plot = Plot("LEV Temperature");
            Assert.Equal("LEV / L100 Temperature", plot.PlotTitle);
            Assert.Equal(3, Series(plot, "Temperature").GoodListAscent.Count);
        }
    }
}
