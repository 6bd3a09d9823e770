/*
 * Loads the batch window's other input formats and the lab hygrometer files through FlightHarness
 * and checks what comes out. The dat-like files are sent the fle2 output message and read back for
 * one header line and one first-row value. An AMES NDF file from another originator must be
 * refused, a flt file is merged with its fle flags and condensate, and LEV files must show their
 * missing-value markers as NaN. Each test first copies its data into a fresh folder, which also
 * points the output setting there and clears the collected reports. One test drives the window's
 * private batch worker by reflection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using SkySonde_Processor.Controllers;
using SkySonde_Processor.DataModels;
using SkySonde_Processor.DataModels.Names;
using SkySonde_Processor.Messaging;
using Xunit;

namespace SkySonde_Processor.Tests
{
    /// <summary> The batch window's other file types and the lab hygrometer files, loaded as the window loads them. </summary>
    public class InputFormatTests
    {
        /// <summary> The first data row's value under the column name, from a written .dat file. </summary>
        private static string FirstValue(string[] dat, string column)
        {
            // The column-name line is the first one starting with "Time,"; the first data row is
            // two lines below it.
            int names = Array.FindIndex(dat, l => l.TrimStart().StartsWith("Time,"));
            // Names are trimmed because the written columns are padded; an absent column gives -1,
            // and indexing with it throws IndexOutOfRangeException.
            int i = dat[names].Split(',').Select(n => n.Trim()).ToList().IndexOf(column);
            return dat[names + 2].Split(',')[i].Trim();
        }

        [Theory]
        [InlineData("inputs/bu1242_old_analog.dat", "Original File Source = old analog dat", "O3 P", "5.3304")]
        [InlineData("inputs/bu1239.ict", "Flight number = BU1239", "TFp Hyg", "1.500")]
        [InlineData("inputs/bu1246.ict", "Flight number = BU1246", "Temp", "17.00")]
        [InlineData("inputs/bu1245_cfh.ndf", "Flight number = BU1245", "TFp Hyg", "-3.050")]
        public void DatLikeInputWritesFle2(string input, string headerLine, string column, string value)
        {
            string folder = FlightHarness.CopyToNewFolder(input);
            DataLoader.flightNumber = null;     // as at program start: the site must come from this file's name
            FlightHarness.Load(Path.Combine(folder, Path.GetFileName(input)));
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Output fle2.dat file");
            // Single fails the test unless exactly one fle2 file was written.
            string fle2 = Directory.GetFiles(FlightHarness.OutputDir, "*fle2.dat").Single();
            string[] lines = File.ReadAllLines(fle2);
            Assert.Contains(lines, l => l.Trim() == headerLine);
            Assert.Equal(value, FirstValue(lines, column));
        }

        [Fact]
        public void NdfFromAnotherOriginatorIsRefused()
        {
            // The first line, which carries the originator, is replaced so the loader no longer
            // recognizes the file and must throw with "Unrecognized AMES file".
            string path = Path.Combine(FlightHarness.CopyToNewFolder("inputs/bu1245_cfh.ndf"), "bu1245_cfh.ndf");
            string[] lines = File.ReadAllLines(path);
            lines[0] = "Water vapour sounding, frost point hygrometer; originator SMITH, ALEX";
            File.WriteAllLines(path, lines);
            Assert.Contains("Unrecognized AMES file", Assert.ThrowsAny<Exception>(() => FlightHarness.Load(path)).Message);
        }

        [Fact]
        public void FltMergesFleFlagsAndCo()
        {
            // All three files go into one folder so the flt file's fle and de1 companions sit
            // beside it when loaded with MERGE_FLE_FLAGS_CO.
            string folder = FlightHarness.CopyToNewFolder("flights/bu1237flt.dat", "flights/bu1237fle.dat", "flights/bu1237.de1");
            var controller = FlightHarness.Load(Path.Combine(folder, "bu1237flt.dat"), DataLoader.DataLoaderOptions.MERGE_FLE_FLAGS_CO);
            DataSet data = controller.GetDataSetForUnitTesting("Yes this is a unit test and I need the dataset");
            int co = data.HeaderDict.IndexOf(HygrometerHeaderNames.HygrometerCondensateStrings);
            // The merged condensate column over the three rows reads 1, 2, 1.
            Assert.Equal(new double[] { 1, 2, 1 }, data.DataRows.Select(r => r[co, false, true]));
            // Only the middle row's hygrometer flag comes through bad.
            Assert.Equal(new[] { true, false, true }, data.DataRows.Select(r => r.GoodHygroFlag));
        }

        [Theory]
        [InlineData("flights/bu1238.lev", "OzoneP", 3.5)]
        [InlineData("inputs/bu1247.lev2", "Water", 7370)]
        public void LevLoadsItsColumns(string input, string column, double first)
        {
            string folder = FlightHarness.CopyToNewFolder(input);
            var controller = FlightHarness.Load(Path.Combine(folder, Path.GetFileName(input)));
            // Both the lev and the lev2 file are handled by LEVL100Controller.
            Assert.IsType<LEVL100Controller>(controller);
            DataSet data = controller.GetDataSetForUnitTesting("Yes this is a unit test and I need the dataset");
            int i = data.HeaderDict.IndexOf(column);
            Assert.Equal(first, data[0][i]);
            Assert.True(double.IsNaN(data[2][i]));     // 999.9 / 9.99E9 mark missing values
        }

        /// <summary>
        /// Runs the batch window's own worker for one file with the given output items ticked, as
        /// Start does (without Start's saving of the settings).
        /// </summary>
        private static void RunWindowBatch(string path, params string[] outputs)
        {
            var window = FlightHarness.Window;
            var flags = BindingFlags.Instance | BindingFlags.NonPublic;
            // BackgroundWorker.ReportProgress throws unless WorkerReportsProgress is true, so it
            // is set before the worker replaces the window's private one.
            var worker = new BackgroundWorker { WorkerReportsProgress = true };
            typeof(BatchProcessingForm).GetField("batchWorker", flags).SetValue(window, worker);
            // threadData itself is kept; its file list is replaced and its output-type list is
            // edited in place.
            object threadData = typeof(BatchProcessingForm).GetField("threadData", flags).GetValue(window);
            Type fileInfoType = typeof(BatchProcessingForm).GetNestedType("FlightFileInformation", BindingFlags.NonPublic);
            object file = Activator.CreateInstance(fileInfoType);
            fileInfoType.GetField("fileInfo").SetValue(file, new FileInfo(path));
            // The nested type is private, so the list type is built with MakeGenericType and
            // filled through IList.
            var list = (System.Collections.IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(fileInfoType));
            list.Add(file);
            threadData.GetType().GetField("flightFileInformationList").SetValue(threadData, list);
            var types = (List<string>)threadData.GetType().GetField("outputFileTypes").GetValue(threadData);
            types.Clear();
            types.AddRange(outputs);
            // The callback is invoked directly on the test thread, so the batch has finished when
            // Invoke returns.
            typeof(BatchProcessingForm).GetMethod("BatchWorkerDoWorkCallback", flags).Invoke(window, new object[] { worker, new DoWorkEventArgs(null) });
            // The window is shared by all tests, so the ticked outputs are cleared for the next
            // one.
            types.Clear();
        }

        [Fact]
        public void LabCsvWritesBothLabOutputsFromTheWindow()
        {
            string folder = FlightHarness.CopyToNewFolder("inputs/bu1240_hygro_control_output.csv");
            RunWindowBatch(Path.Combine(folder, "bu1240_hygro_control_output.csv"), "Hygro Lab Instrument NASA Ames", "Hygro Lab Instrument CSV");
            // Reports were cleared by CopyToNewFolder, so the last one is this run's summary.
            Assert.Contains("1 / 1 flights successfully processed", FlightHarness.Reports.Last());
            string[] ames = File.ReadAllLines(Path.Combine(FlightHarness.OutputDir, "AQUAVIT-2_2024-03-05_DALMELIA_FPH_R0.nas"));
            // In the NASA Ames format the first line gives 36 header lines and format 1001, so
            // index 36 is the first data line.
            Assert.Equal("36, 1001", ames[0]);
            Assert.Equal("61200, 835.0, -20.500, 1000.000", ames[36]);
            string[] csv = File.ReadAllLines(Path.Combine(FlightHarness.OutputDir, "hygro_control_output_edited_2024_03_05.csv"));
            Assert.Equal("Hygro Control Edited Lab Instrument Data", csv[0]);
            Assert.StartsWith("2024/03/05, 17:00:00, 0, 61200.00000,12345.00000,835.00000,", csv[2]);
        }

        [Fact]
        public void LabPressureOffsetRecomputesMixingRatio()
        {
            string folder = FlightHarness.CopyToNewFolder("inputs/bu1240_hygro_control_output.csv");
            FlightHarness.Load(Path.Combine(folder, "bu1240_hygro_control_output.csv"));
            FlightHarness.Send(MessageCategory.ADJUST_VALUE, "pressure offset", 2.5);
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Output Edited Lab Instrument CSV File");
            string[] csv = File.ReadAllLines(Path.Combine(FlightHarness.OutputDir, "hygro_control_output_edited_2024_03_05.csv"));
            // The 2.5 offset raises 835 to 837.50000, and the mixing ratio that follows is
            // recomputed from it.
            Assert.StartsWith("2024/03/05, 17:00:00, 0, 61200.00000,12345.00000,837.50000,-20.50000,2.50000,1176.46462,", csv[2]);
        }

        [Fact]
        public void LabAmesWritesStandardFiles()
        {
            string folder = FlightHarness.CopyToNewFolder("flights/aquavit_bu1241.nas");
            Assert.IsType<HygrometerLabInstrumentController>(FlightHarness.Load(Path.Combine(folder, "aquavit_bu1241.nas")));
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Output standard files");
            string[] ames = File.ReadAllLines(Path.Combine(FlightHarness.OutputDir, "AQUAVIT-2_2024-03-05_DALMELIA_FPH_R0.nas"));
            Assert.Equal("61200, 835.0, -20.500, 100.000", ames[36]);
            Assert.Equal("61201, -99999, -99999, -99999", ames[37]);   // a missing value marks the row bad
            // The standard outputs also include the edited lab CSV.
            Assert.True(File.Exists(Path.Combine(FlightHarness.OutputDir, "hygro_control_output_edited_2024_03_05.csv")));
        }
    }
}
