using System;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using System.Xml.Linq;
using Xunit;

namespace SkySonde_Processor.Tests
{
    /// <summary>
    /// The batch window itself (FlightHarness.Window), driven through its own controls and click
    /// handlers. It is not shown: a shown window would tie every later status report to the thread
    /// that showed it, and xunit may run later tests on other threads.
    /// </summary>
    public class BatchWindowTests
    {
        private static BatchProcessingForm Window { get { return FlightHarness.Window; } }

        private static T Control<T>(string name)
        {
            return (T)typeof(BatchProcessingForm).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Window);
        }

        private static string[] ResultLines { get { return Control<RichTextBox>("progressResultsRichTextBox").Text.Split('\n'); } }

        private static void Click(string handler)
        {
            typeof(BatchProcessingForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Window, new object[] { null, EventArgs.Empty });
        }

        private static void PumpUntil(Func<bool> done, int seconds = 60)
        {
            DateTime limit = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < limit)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            Assert.True(done(), "timed out");
        }

        /// <summary> Presses Start; the output folder it saves in the settings is not written to disk. </summary>
        private static void ClickStart()
        {
            SettingsSavingEventHandler noSave = (s, e) => e.Cancel = true;
            Properties.Settings.Default.SettingsSaving += noSave;
            try { Click("startButton_Click"); }
            finally { Properties.Settings.Default.SettingsSaving -= noSave; }
        }

        /// <summary> Waits for the run to end: the worker's completion reports, then enables the controls again. </summary>
        private static void WaitForTheRun()
        {
            PumpUntil(() => Control<SplitContainer>("splitContainer1").Enabled);
        }

        [Fact]
        public void WindowStartsWithTheSolutionListFromSolutionBreakdowns()
        {
            string[] solutions = XDocument.Load("solutionBreakdowns.xml").Descendants("solutionDescription").Select(d => d.Value).ToArray();
            Assert.Equal(new[] { "1% 1/10th Buffer", "1% Full Buffer", "2% No Buffer" }, solutions);
            Assert.Equal(solutions, Control<ComboBox>("setOzonesondeSolutionComboBox").Items.Cast<object>().Select(i => i.ToString()));
        }

        [Fact]
        public void BatchFromTheStartButtonWritesTheOutputsGoesOnPastAFailedFileAndCancels()
        {
            string folder = FlightHarness.CopyToNewFolder("hygro/bu1250fle2.dat");
            string bad = Path.Combine(folder, "bu1249fle2.dat");
            File.WriteAllText(bad, "not a flight file\n");
            CheckedListBox outputs = Control<CheckedListBox>("fileOutputsCheckedListBox");
            try
            {
                Control<ComboBox>("fileTypeComboBox").SelectedItem = "fle2";
                // The files are dropped on the list, as a user drags them there.
                DataObject drop = new DataObject(DataFormats.FileDrop, new[] { Path.Combine(folder, "bu1250fle2.dat"), bad });
                typeof(BatchProcessingForm).GetMethod("inputFilesListBox_DragDrop", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(Window, new object[] { null, new DragEventArgs(drop, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
                outputs.SetItemChecked(outputs.Items.IndexOf("NDACC Ames Water Vapor"), true);
                outputs.SetItemChecked(outputs.Items.IndexOf("Hygrometer Binned Uncertainty File"), true);
                Control<CheckBox>("outputFLE2CheckBox").Checked = true;
                Control<CheckBox>("outputAllStandardFilesCheckBox").Checked = true;
                Control<TextBox>("outputDirTextBox").Text = FlightHarness.OutputDir;

                ClickStart();
                Assert.False(Control<SplitContainer>("splitContainer1").Enabled);
                WaitForTheRun();
                // The bad file sorts first; it is reported and the good one is still processed.
                Assert.Contains("Processing failed for bu1249fle2.dat", ResultLines);
                Assert.Contains("1 / 2 flights successfully processed", ResultLines);
                Assert.Contains("Batch processing finished successfully :)", ResultLines);
                // The checked outputs, FLE2, and the standard files (fle2, fleout, l100, lev).
                Assert.Equal(new[] { "BU1250_20240305.txt", "BU1250_2024_03_05_hygro_uncertainty.csv", "bu1250_2024_03_05_17.l100", "bu1250_2024_03_05_fleout.dat", "bu1250fle2.dat", "bu20240305.lev2" },
                    Directory.GetFiles(FlightHarness.OutputDir).Select(Path.GetFileName).OrderBy(n => n, StringComparer.Ordinal));
                string[] l100 = File.ReadAllLines(Path.Combine(FlightHarness.OutputDir, "bu1250_2024_03_05_17.l100"));
                Assert.Contains("Flight Number  : BU1250", l100);
                Assert.Contains(l100, l => l.StartsWith("  18   830.0   1.800") && l.EndsWith("-2.50  6.02E+03"));
                string[] ames = FlightHarness.ReadOutput("BU1250_20240305.txt");
                Assert.StartsWith("DOE J.              WVSONDE     BOULDER     WATERVAPOR  05-MAR-2024 17:00:00", ames[0]);
                Assert.Contains("Hygrometer number : 0001", ames);
                // Launch row: 835 hPa, 288.15 K; frost point 271.15 K, RH over water 30.4 %, 6240 ppmv.
                Assert.Contains(ames, l => l.StartsWith("0.0  835.00  1.7430 288.15") && l.EndsWith("271.15   30.4   6240"));
                string[] csv = FlightHarness.ReadOutput("BU1250_2024_03_05_hygro_uncertainty.csv");
                Assert.Equal("bin alt [km], avg press [mb], avg fpt [deg C], std err est [deg C], avg wvmr [ppmv], std err est [ppmv]", csv[0]);
                // The 1.75 km bin holds the rows at 835, 830 and 824 hPa (frost points -2, -2.5, -3).
                Assert.StartsWith("1.750, 829.67, -2.500, ", csv[1]);
                string[] lev = FlightHarness.ReadOutput("bu20240305.lev2");
                Assert.StartsWith("Water Vapor Sonde Vertical Profile Data: ", lev[2]);
                Assert.Contains("Hygrometer ID  : 0001", lev);
                Assert.Contains("8   810.5   2.000   304.0   13.1     1.0     44   -4.03  5.41E+03", lev);

                // Cancel pressed right after Start: the run stops before the next file.
                ClickStart();
                Click("cancelButton_Click");
                WaitForTheRun();
                Assert.Contains("0 / 2 flights successfully processed", ResultLines);
                Assert.Contains("Batch processing cancelled", ResultLines);
            }
            finally
            {
                Control<ListBox>("inputFilesListBox").Items.Clear();
                foreach (int i in outputs.CheckedIndices.Cast<int>().ToList()) outputs.SetItemChecked(i, false);
                Control<CheckBox>("outputFLE2CheckBox").Checked = false;
                Control<CheckBox>("outputAllStandardFilesCheckBox").Checked = false;
            }
        }

        [Fact]
        public void SixASondeCorrectionOutsideZeroToFiftyIsRefusedAndTheWindowStaysUsable()
        {
            FlightHarness.CopyToNewFolder();
            Control<TextBox>("outputDirTextBox").Text = FlightHarness.OutputDir;
            TextBox correction = Control<TextBox>("ozonesonde6ASondeTypeCorrectionTextBox");
            try
            {
                correction.Text = "60";
                ClickStart();
                // Refused before any run starts, and the controls are enabled again.
                Assert.Equal(new[] { "6A sonde correction percentage out of range", "" }, ResultLines);
                Assert.True(Control<SplitContainer>("splitContainer1").Enabled);
                Assert.False(Control<Button>("cancelButton").Enabled);

                correction.Text = "50";
                ClickStart();
                WaitForTheRun();
                Assert.Contains("0 / 0 flights successfully processed", ResultLines);
            }
            finally
            {
                correction.Text = "";
            }
        }

        [Fact]
        public void ReportsFromAWorkerThreadReachTheWindowsStatusLabelAndResultsBox()
        {
            ToolStripStatusLabel label = Control<ToolStripStatusLabel>("toolStripStatusLabel1");
            Assert.Contains(label, Control<StatusStrip>("statusStrip1").Items.Cast<ToolStripItem>());
            string id = Guid.NewGuid().ToString("N");
            Task.Run(() => AllenLib.ErrorStatusHandler.ReportStatus("Processing " + id)).Wait();
            Assert.Equal("Processing " + id, label.Text);
            Assert.Equal(Color.Black, label.ForeColor);

            // The QuavedexLib name hands on to the same handler; an error shows red.
            Task.Run(() => QuavedexLib.ErrorStatusHandler.ReportError("Failed " + id, "details")).Wait();
            Assert.Equal("Failed " + id, label.Text);
            Assert.Equal(Color.Red, label.ForeColor);
            // Each report is a line of its own in the results box.
            Assert.Equal(new[] { "Processing " + id, "Failed " + id, "" }, ResultLines.Skip(ResultLines.Length - 3));
        }
    }
}
