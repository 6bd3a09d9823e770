using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Research.Science.Data;
using Xunit;

namespace SkySonde_Processor.Tests
{
    public class NetCdfTests : IDisposable
    {
        private readonly string folder = Path.Combine(Path.GetTempPath(), "NetCdfTests_" + Guid.NewGuid().ToString("N"));

        public NetCdfTests()
        {
            Directory.CreateDirectory(folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        // Fills an array straight from the NetCDF library.
        private static T[] Get<T>(int length, Func<IntPtr, int> call)
        {
            T[] data = new T[length];
            GCHandle handle = GCHandle.Alloc(data, GCHandleType.Pinned);
            try { NetCdf.Check(call(handle.AddrOfPinnedObject())); }
            finally { handle.Free(); }
            return data;
        }

        [Fact]
        public void AWrittenFileHoldsTheDimensionValuesAndAttributesForTheLibraryAndTheReader()
        {
            string path = Path.Combine(folder, "profile.nc");
            DataSet ds = DataSet.Open(path, ResourceOpenMode.Create);
            ds.Metadata["title"] = "Balloon Measurements (Ozone)";
            Variable<double> written = ds.AddVariable<double>("air_pressure", new[] { 850.5, 700.25, 500.0 }, "alt_bin");
            written.Metadata["standard_name"] = written.Metadata["Name"];
            written.Metadata["Units"] = "Pa";

            int ncid = NetCdf.Open(path, false);
            try
            {
                NetCdf.Check(NetCdf.nc_inq_dimid(ncid, "alt_bin", out int dimid));
                NetCdf.Check(NetCdf.nc_inq_dimlen(ncid, dimid, out IntPtr length));
                Assert.Equal(3, (int)length);
                NetCdf.Check(NetCdf.nc_inq_varid(ncid, "air_pressure", out int varid));
                Assert.Equal(new[] { 850.5, 700.25, 500.0 }, Get<double>(3, p => NetCdf.nc_get_var(ncid, varid, p)));
                NetCdf.Check(NetCdf.nc_inq_att(ncid, NetCdf.Global, "title", out int type, out IntPtr titleLength));
                Assert.Equal("Balloon Measurements (Ozone)", Encoding.UTF8.GetString(Get<byte>((int)titleLength, p => NetCdf.nc_get_att(ncid, NetCdf.Global, "title", p))));
            }
            finally { NetCdf.nc_close(ncid); }

            DataSet read = DataSet.Open(path, ResourceOpenMode.ReadOnly);
            Assert.Equal("Balloon Measurements (Ozone)", read.Metadata["title"]);
            Variable variable = Assert.Single(read.Variables);
            Assert.Equal(new[] { 850.5, 700.25, 500.0 }, (double[])variable.GetData());
            Assert.Equal("air_pressure", variable.Metadata["standard_name"]);
            Assert.Equal("Pa", variable.Metadata["Units"]);
        }

        [Fact]
        public void OpenOrCreateAddsToTheVariablesAlreadyInTheFile()
        {
            string path = Path.Combine(folder, "octav.nc");
            DataSet.Open(path, ResourceOpenMode.OpenOrCreate).AddVariable<double>("gph", new[] { 1.5, 2.0 }, "alt_bin");
            DataSet.Open(path, ResourceOpenMode.OpenOrCreate).AddVariable<double>("sec", new[] { 60.0, 120.0 }, "alt_bin");

            Assert.Equal(new[] { "gph", "sec" }, DataSet.Open(path, ResourceOpenMode.ReadOnly).Variables.Select(v => v.Name));
        }

        [Fact]
        public void AVariableOfAnotherLengthOnAnExistingDimensionIsRefused()
        {
            DataSet ds = DataSet.Open(Path.Combine(folder, "bedi.nc"), ResourceOpenMode.Create);
            ds.AddVariable<double>("air_pressure", new[] { 850.5, 700.25 }, "alt_bin");

            Assert.Throws<ArgumentException>(() => ds.AddVariable<double>("altitude", new[] { 1.5 }, "alt_bin"));
        }

        [Fact]
        public void TheRs92FlightGivesItsGlobalAttributesAndFloatColumns()
        {
            DataSet ds = DataSet.Open(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "nc", "bu1244.nc"), ResourceOpenMode.ReadOnly);

            Assert.Equal("radiosonde", ds.Metadata["Instrument type"]);
            Assert.Equal(1743f, ds.Metadata["Station altitude [m]"]);
            Assert.Equal(12, ds.Variables.Count());
            Assert.All(ds.Variables, v => Assert.Equal(14, ((float[])ds[v.Name].GetData()).Length));
            Assert.Equal("K", ds["temp"].Metadata["units"]);
            Assert.Equal(240.65f, ((float[])ds["temp"].GetData())[10]);
        }
    }
}
