/*
 * Loads copied flights through FlightHarness and sends the NetCDF output messages by their menu
 * names. It reopens the one .nc file written to the output folder, read-only, with the Microsoft
 * Research DataSet library, and checks its metadata and variable values. It also checks that an
 * RS92 .nc input is loaded by an RS92Controller, with the turn, column values and flight number it
 * should have.
 */
using System.IO;
using System.Linq;
using SkySonde_Processor.Controllers;
using SkySonde_Processor.Messaging;
using Xunit;
using NcDataSet = Microsoft.Research.Science.Data.DataSet;
using ResourceOpenMode = Microsoft.Research.Science.Data.ResourceOpenMode;

namespace SkySonde_Processor.Tests
{
    /// <summary>
    /// The NetCDF outputs, sent with the batch window's message names, read back through the
    /// stand-in; and the RS92 .nc flight.
    /// </summary>
    public class NetCdfOutputTests
    {
        // Loads the flight, sends the output message as the batch window does and opens the one file written.
        private static NcDataSet Output(string message, params string[] inputs)
        {
            // All inputs are copied into one new folder, so a .rawconfig sits beside its .raw. The
            // first input is the flight that gets loaded.
            string folder = FlightHarness.CopyToNewFolder(inputs);
            FlightHarness.Load(Path.Combine(folder, Path.GetFileName(inputs[0])));
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, message);
            // Single throws unless exactly one .nc file is in the output folder.
            return NcDataSet.Open(Directory.GetFiles(FlightHarness.OutputDir, "*.nc").Single(), ResourceOpenMode.ReadOnly);
        }

        private static double[] Values(NcDataSet nc, string variable)
        {
            // The cast needs the variable to be stored as doubles. Any other element type throws
            // InvalidCastException.
            return (double[])nc[variable].GetData();
        }

        [Fact]
        public void OzoneFlightWritesOctavNetCdf()
        {
            NcDataSet nc = Output("Output NetCDF Mara SPARC OCTAV UTLS ozone file", "flights/bu1236fle.dat");
            Assert.Equal("BU1236", nc.Metadata["flight_number"]);
            // Five levels, from 835 down to 775 hPa in steps of 15.
            Assert.Equal(new[] { 835.0, 820, 805, 790, 775 }, Values(nc, "prs"));
            Assert.Equal(0.0419, Values(nc, "o3mr")[0], 4);
        }

        [Fact]
        public void OzoneFlightWritesBediOzoneNetCdf()
        {
            NcDataSet nc = Output("Output NetCDF ozone file for the DALMELIA NCEI BEDI project", "flights/bu1236fle.dat");
            Assert.Equal("DALMELIA ALMEDOR OZWV Balloon Measurements (Ozone)", nc.Metadata["title"]);
            // The first level again, 835 hPa, here stored in pascals (835 × 100 = 83500).
            Assert.Equal(83500, Values(nc, "air_pressure")[0]);
            // The first ozone value again, scaled by 1000 (0.04193 → 41.93).
            Assert.Equal(41.93, Values(nc, "mole_fraction_of_ozone_in_air")[0], 2);
        }

        [Fact]
        public void WaterFlightWritesBediWaterNetCdf()
        {
            NcDataSet nc = Output("Output NetCDF water file for the DALMELIA NCEI BEDI project", "raw/bu1246.raw", "raw/bu1246.rawconfig");
            Assert.Equal("DALMELIA ALMEDOR OZWV Balloon Measurements (Water)", nc.Metadata["title"]);
            // Only one value is written, so it is checked against a range rather than an exact
            // number.
            Assert.InRange(Values(nc, "mole_fraction_of_water_vapor_in_air").Single(), 600, 800);
        }

        [Fact]
        public void Rs92NcFlightLoadsThroughTheFactory()
        {
            string folder = FlightHarness.CopyToNewFolder("nc/bu1244.nc");
            AbstractController controller = FlightHarness.Load(Path.Combine(folder, "bu1244.nc"));
            Assert.IsType<RS92Controller>(controller);
            // The method requires this exact phrase as its argument.
            DataModels.DataSet data = controller.GetDataSetForUnitTesting("Yes this is a unit test and I need the dataset");
            // Row 10 is the turn; the values below are read from that row.
            Assert.Equal(10, data.TurnIndex);
            Assert.Equal(-32.5, data[10][data.HeaderDict.IndexOf("temp")], 4);
            Assert.Equal(6.743, data[10][data.HeaderDict.IndexOf("geopot")], 4);
            Assert.Equal("BU1244", data.DescriptionDict.ValueOf("Flight number", true));
        }
    }
}
