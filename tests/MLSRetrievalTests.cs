using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using MLSSatelliteWVMRLibrary;
using Xunit;

namespace SkySonde_Processor.Tests
{
    public class MLSRetrievalTests : IDisposable
    {
        private static readonly DateTime flight = new DateTime(2024, 3, 5, 12, 0, 0);
        private readonly string folder = Path.Combine(Path.GetTempPath(), "mls_" + Guid.NewGuid().ToString("N"));
        private readonly List<string> errors = new List<string>();
        private int callbacks;

        public MLSRetrievalTests()
        {
            Directory.CreateDirectory(folder);
            Environment.SetEnvironmentVariable("MLS_DATA_DIR", folder);
        }

        public void Dispose()
        {
            Directory.Delete(folder, true);
        }

        private static string Profile(int hours, double lat, double lon, int status, double v100, double v10, double precision10 = 0.1)
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture,
                "profile, {0:yyyy-MM-ddTHH:mm:ss}Z, {1}, {2}, {3}\n100, {4}, 0.1\n10, {5}, {6}\n",
                flight.AddHours(hours), lat, lon, status, v100, v10, precision10);
        }

        private MLSRetrieval Retrieve(MLSRetrieval.MLSDataServer server)
        {
            MLSRetrieval retrieval = new MLSRetrieval();
            retrieval.ReportError = errors.Add;
            retrieval.DownloadFinishedCallback = () => callbacks++;
            // Station at 40 N, 178 E; window +/- 12 h, 5 deg lat, 5 deg lon.
            retrieval.StartMLSDownloading(flight, 12, 40, 178, 5, 5, MLSDataType.OZONE, MLSVersion.V5, server, "", new SecureString());
            retrieval.WaitOnMLSDownloadFinishing();
            Assert.True(retrieval.IsMLSDownloadingFinished());
            Assert.Equal(1, callbacks);
            return retrieval;
        }

        [Fact]
        public void SelectsTheCoincidentProfilesSortedByTimeAndTakesTheMedianOfTheGoodValues()
        {
            File.WriteAllText(Path.Combine(folder, "OZONE_V5.csv"), "# test profiles\n"
                + Profile(1, 41, 179, 0, 1, 10)
                + Profile(13, 40, 178, 0, 50, 50)          // 13 h away
                + Profile(-2, 39, -178, 0, 3, 30)          // 4 deg across the date line
                + Profile(0, 45.5, 178, 0, 50, 50)         // 5.5 deg lat away
                + Profile(0, 40, -176, 0, 50, 50)          // 6 deg lon across the date line
                + Profile(3, 42, 176, 0, 2, 1000, -0.1)    // 10 hPa value with negative precision
                + Profile(4, 40, 178, 1, 50, 50));         // odd status: every value bad

            MLSCoincidentData data = Retrieve(MLSRetrieval.MLSDataServer.GesDisc_LAADS_DAAC).MLSData;

            Assert.Empty(errors);
            Assert.Equal(new[] { -2.0, 1, 3, 4 }, data.MLSProfileList.Select(p => (p.ProfileDateTime - flight).TotalHours));
            Assert.Equal(new[] { false, false }, data.MLSProfileList[3].FlagList);
            Assert.Equal(new[] { true, false }, data.MLSProfileList[2].FlagList);
            Assert.True(data.MLSProfileList.All(p => p.AreDataFinal && p.Version == MLSVersion.V5));
            Assert.Equal(new[] { 100.0, 10 }, data.MLSMedianPressureList);
            Assert.Equal(new[] { 2.0, 20 }, data.MLSMedianValueList);
        }

        [Fact]
        public void NearRealTimeReadsItsOwnFileAndAMissingFileIsReported()
        {
            File.WriteAllText(Path.Combine(folder, "OZONE_V5_NRT.csv"), Profile(0, 40, 178, 0, 1, 10));

            MLSRetrieval nrt = Retrieve(MLSRetrieval.MLSDataServer.NEAR_REAL_TIME);
            Assert.False(nrt.MLSData.MLSProfileList.Single().AreDataFinal);

            callbacks = 0;
            MLSRetrieval final = Retrieve(MLSRetrieval.MLSDataServer.RELIABLE_FAST_HDF);
            Assert.Empty(final.MLSData.MLSProfileList);
            Assert.Contains("OZONE_V5.csv", errors.Single());
        }

        [Fact]
        public void SondeOnMLSLevelsCoversOnlyTheLayersTheSondeSpans()
        {
            // Sonde from 150 to 15 hPa, wvmr = ln p; MLS levels 100, 46.4, 21.5 and 10 hPa (equal steps in ln p).
            List<double> pressures = Enumerable.Range(0, 301).Select(i => 150 * Math.Pow(0.1, i / 300.0)).ToList();
            FPHOnMLS fph = new FPHOnMLS(null, new List<double> { 100, 46.4159, 21.5443, 10 }, 40, 178,
                pressures.Select(p => Math.Log(p)).ToList(), pressures, null, null, MLSVersion.V5);

            Assert.Equal(new[] { 46.4159, 100 }, fph.FPHOnMLSPressureValues);
            // A profile linear in ln p keeps its level values under both weightings.
            Assert.Equal(Math.Log(46.4159), fph.FPHOnMLSWVMRLSValues[0], 0.01);
            Assert.Equal(Math.Log(46.4159), fph.FPHOnMLSWVMRAKValues[0], 0.01);
            Assert.Equal(Math.Log(100), fph.FPHOnMLSWVMRLSValues[1], 0.01);
            // The sonde does not reach 215 hPa, the neighbour level below 100 hPa.
            Assert.True(double.IsNaN(fph.FPHOnMLSWVMRAKValues[1]));
        }
    }
}
