using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using SkySonde_Processor.DataModels;
using SkySonde_Processor.DataModels.PumpEfficiency;
using SkySonde_Processor.Messaging;
using Xunit;
using ZedGraph;
using Label = System.Windows.Forms.Label;

namespace SkySonde_Processor.Tests
{
    /// <summary>
    /// The dialogs of the batch window and of the controllers, opened the way the program opens
    /// them. A modal dialog is answered as a user would: once it is open, its controls are set and
    /// its button pressed (Answer).
    /// </summary>
    public class DialogTests
    {
        private static Exception answerError;
        private static EventHandler pendingAnswer;

        /// <summary>
        /// When the modal loop next idles with a visible T open (matching, if given), runs act on
        /// it; act sets the controls and presses the button. An error closes the form. A previous
        /// answer still waiting for its dialog is dropped.
        /// </summary>
        private static void Answer<T>(Action<T> act, Func<T, bool> match = null) where T : Form
        {
            answerError = null;
            Application.Idle -= pendingAnswer;
            pendingAnswer = (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible && (match == null || match(f)));
                if (form == null) return;
                Application.Idle -= pendingAnswer;
                try { act(form); }
                catch (Exception ex) { answerError = ex; form.Close(); }
            };
            Application.Idle += pendingAnswer;
        }

        /// <summary> Mono shows an OpenFileDialog in a CommonDialog.DialogForm whose owner is the dialog. </summary>
        private static void AnswerFileDialog(string path)
        {
            Answer<Form>(f =>
            {
                object dialog = Get<object>(f, "owner");
                Get<ComboBox>(dialog, "fileNameComboBox").Text = path;
                Press(dialog, "openSaveButton");
            }, f => f.GetType().Name == "DialogForm");
        }

        private static T Get<T>(object o, string name)
        {
            for (Type t = o.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo field = t.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (field != null) return (T)field.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        private static void Press(object form, string button) { Get<Button>(form, button).PerformClick(); }

        /// <summary> Runs one of the window's event handlers, as its control would. </summary>
        private static void Click(string handler)
        {
            typeof(BatchProcessingForm).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(FlightHarness.Window, new object[] { FlightHarness.Window, EventArgs.Empty });
        }

        /// <summary> Drops the files on the window's input list. </summary>
        private static void Drop(params string[] files)
        {
            typeof(BatchProcessingForm).GetMethod("inputFilesListBox_DragDrop", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(FlightHarness.Window, new object[] {
                FlightHarness.Window, new DragEventArgs(new DataObject(DataFormats.FileDrop, files), 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy) });
        }

        /// <summary> The values of the named column of a written file, from the row after the header and units rows. </summary>
        private static List<string> Column(string path, string name, int unitsRows = 1)
        {
            string[] lines = File.ReadAllLines(path);
            int header = Array.FindIndex(lines, l => l.Split(',').Any(h => h.Trim() == name));
            int column = Array.FindIndex(lines[header].Split(','), h => h.Trim() == name);
            return lines.Skip(header + 1 + unitsRows).Select(l => l.Split(',')[column].Trim()).ToList();
        }

        /// <summary> Runs body, then puts the saved settings and the ones in memory back as they were. </summary>
        private static void KeepingSettings(Action body)
        {
            Properties.Settings saved = new Properties.Settings(), current = Properties.Settings.Default;
            List<string> names = current.Properties.Cast<SettingsProperty>().Select(p => p.Name).ToList();
            Dictionary<string, object> savedValues = names.ToDictionary(n => n, n => saved[n]);
            Dictionary<string, object> currentValues = names.ToDictionary(n => n, n => current[n]);
            try { body(); }
            finally
            {
                foreach (string n in names) current[n] = savedValues[n];
                current.Save();
                foreach (string n in names) current[n] = currentValues[n];
            }
        }

        private static string OutputFle2(string name)
        {
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Output fle2.dat file");
            return Path.Combine(FlightHarness.OutputDir, name);
        }

        // ---- The batch window ----

        /// <summary>
        /// Pump efficiency, Oltmans terms and flowrate climatology chosen in the window's dialogs
        /// reach the ozone data of a batch run started with Start; Reset sends no pump efficiency.
        /// </summary>
        [Fact]
        public void WindowDialogsReachTheBatchRun()
        {
            BatchProcessingForm window = FlightHarness.Window;
            string folder = FlightHarness.CopyToNewFolder("flights/bu1236fle.dat");
            string fle2 = Path.Combine(FlightHarness.OutputDir, "bu1236fle2.dat");
            object threadData = Get<object>(window, "threadData");
            string outputDir = Get<TextBox>(window, "outputDirTextBox").Text;
            KeepingSettings(() =>
            {
                try
                {
                    Answer<SelectPumpEffCorrDialog>(d =>
                    {
                        ListBox list = Get<ListBox>(d, "pumpEffListBox");
                        list.SelectedItem = list.Items.Cast<PumpEfficiency>().First(p => p.Name == "5ANOAA");
                        Press(d, "okButton");
                    });
                    Click("setOzonesondePumpEfficiencyButton_Click");
                    Assert.Equal("5ANOAA", Get<Label>(window, "ozonesondePumpEfficiencyLabel").Text);

                    Answer<OltmansSolutionCorrectionAdjustTerms>(d =>
                    {
                        Get<TextBox>(d, "termATextBox").Text = "1.2";
                        Get<TextBox>(d, "termBTextBox").Text = "0.3";
                        Press(d, "okButton");
                    });
                    Click("adjustOltmansTermsButton_Click");

                    Answer<FlowrateClimatologyEditor>(d =>
                    {
                        Get<TextBox[]>(d, "monthTextBoxes")[2].Text = "2.5";
                        Press(d, "okButton");
                    });
                    Click("flowrateClimatologySelectionButton_Click");
                    Assert.Null(answerError);

                    Get<CheckBox>(window, "applyOltmansSolutionCorrectionCheckBox").Checked = true;
                    Get<RadioButton>(window, "flowrateClimatologyCorrectionRadioButton").Checked = true;
                    Get<CheckBox>(window, "outputFLE2CheckBox").Checked = true;
                    Get<ComboBox>(window, "fileTypeComboBox").SelectedItem = "fle";
                    Get<TextBox>(window, "outputDirTextBox").Text = FlightHarness.OutputDir;
                    Get<ListBox>(window, "inputFilesListBox").Items.Clear();
                    Drop(Path.Combine(folder, "bu1236fle.dat"));

                    RunBatch(window);
                    string[] header = File.ReadAllLines(fle2);
                    Assert.Contains(header, l => l.Trim() == "Coefficients = 5ANOAA");
                    Assert.Contains(header, l => l.Trim() == "Oltmans term A = 1.2000");
                    Assert.Contains(header, l => l.Trim() == "Oltmans term B = 0.3000");
                    Assert.Contains(header, l => l.Trim() == "Dry flowrate correction = 2.50");

                    Click("resetOzonesondePumpEfficiencyButton_Click");
                    Assert.Equal("no change", Get<Label>(window, "ozonesondePumpEfficiencyLabel").Text);
                    RunBatch(window);
                    Assert.DoesNotContain(File.ReadAllLines(fle2), l => l.Contains("5ANOAA"));
                }
                finally
                {
                    Click("resetOzonesondePumpEfficiencyButton_Click");
                    threadData.GetType().GetField("oltmansTermA").SetValue(threadData, 1.0);
                    threadData.GetType().GetField("oltmansTermB").SetValue(threadData, 0.4);
                    Get<CheckBox>(window, "applyOltmansSolutionCorrectionCheckBox").Checked = false;
                    Get<RadioButton>(window, "flowrateUnchangedCorrectionRadioButton").Checked = true;
                    Get<CheckBox>(window, "outputFLE2CheckBox").Checked = false;
                    Get<ComboBox>(window, "fileTypeComboBox").SelectedIndex = 0;
                    Get<TextBox>(window, "outputDirTextBox").Text = outputDir;
                }
            });
        }

        /// <summary>
        /// Presses Start and waits for the batch worker to finish. The worker's completion is sent
        /// to the thread pool: Mono's WinForms context would queue it to the thread that made its
        /// first control, which may be an earlier test's thread that no longer pumps.
        /// </summary>
        private static void RunBatch(BatchProcessingForm window)
        {
            SynchronizationContext context = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new SynchronizationContext());
            try { Click("startButton_Click"); }
            finally { SynchronizationContext.SetSynchronizationContext(context); }
            BackgroundWorker worker = Get<BackgroundWorker>(window, "batchWorker");
            DateTime end = DateTime.Now.AddSeconds(60);
            while (worker.IsBusy && DateTime.Now < end) { Application.DoEvents(); Thread.Sleep(20); }
            Assert.False(worker.IsBusy, "batch run did not finish");
        }

        /// <summary>
        /// The input list: "..." searches the typed folder to the recursion depth (1 = the folder
        /// only), also when the depth is typed again; drag and drop takes files of the chosen type
        /// only; Remove Selected takes out the selected one; a file-type change empties the list
        /// and Browse Files offers that type.
        /// </summary>
        [Fact]
        public void InputListFollowsTheUser()
        {
            BatchProcessingForm window = FlightHarness.Window;
            string root = FlightHarness.CopyToNewFolder("flights/bu1234fle2.dat", "flights/bu1236fle.dat", "flights/bu1235flt.dat");
            Directory.CreateDirectory(Path.Combine(root, "a", "b"));
            File.Copy(Path.Combine(root, "bu1234fle2.dat"), Path.Combine(root, "a", "bu2001fle2.dat"));
            File.Copy(Path.Combine(root, "bu1234fle2.dat"), Path.Combine(root, "a", "b", "bu2002fle2.dat"));
            ListBox list = Get<ListBox>(window, "inputFilesListBox");
            NumericUpDown depth = Get<NumericUpDown>(window, "folderRecursiveDepthNumericUpDown");
            try
            {
                Get<ComboBox>(window, "fileTypeComboBox").SelectedItem = "fle2";
                foreach (int d in new[] { 2, 3, 1 })
                {
                    list.Items.Clear();
                    depth.Text = d.ToString();
                    Answer<FolderInputDialog>(f => { Get<TextBox>(f, "folderTextBox").Text = root; Press(f, "okButton"); });
                    Click("specifyInputFolderButton_Click");
                    Assert.Equal(d, list.Items.Count);
                }

                Drop(Path.Combine(root, "a", "bu2001fle2.dat"), Path.Combine(root, "bu1236fle.dat"), Path.Combine(root, "a"));
                Assert.Equal(new[] { "bu2001fle2.dat", "bu1234fle2.dat" }, list.Items.Cast<object>().Select(i => Path.GetFileName(i.ToString())));

                list.SelectedIndex = 0;
                Click("removeSelectedButton_Click");
                Assert.Equal("bu1234fle2.dat", Path.GetFileName(list.Items.Cast<object>().Single().ToString()));
                Get<ComboBox>(window, "fileTypeComboBox").SelectedItem = "flt";
                Assert.Empty(list.Items);

                AnswerFileDialog(Path.Combine(root, "bu1235flt.dat"));
                Click("browseFilesButton_Click");
                Assert.Equal("flt.dat Files|*flt.dat", Get<OpenFileDialog>(window, "openFileDialog1").Filter);
                Assert.Equal("bu1235flt.dat", Path.GetFileName(list.Items.Cast<object>().Single().ToString()));
            }
            finally
            {
                depth.Value = 1;
                Get<ComboBox>(window, "fileTypeComboBox").SelectedIndex = 0;
            }
        }

        /// <summary>
        /// "More Settings" saves what it edits; MultiController's "Program Settings" then sends
        /// "Program Settings Updated", which recalculates the winds.
        /// </summary>
        [Fact]
        public void SettingsDialogSavesAndProgramSettingsRecalculatesWinds()
        {
            KeepingSettings(() =>
            {
                Answer<SkySondeSettingsDialog>(d => { Get<TextBox>(d, "organizationNameTextBox").Text = "Test Org"; Press(d, "okButton"); });
                Click("moreSettingsButton_Click");
                Properties.Settings saved = new Properties.Settings();
                Assert.Equal("Test Org", saved.organizationName);

                FlightHarness.LoadCopy("flights/bu1234fle2.dat");
                Answer<SkySondeSettingsDialog>(d => { Get<CheckBox>(d, "bypassWindCalculationsCheckBox").Checked = true; Press(d, "okButton"); });
                // Own copy of the reports: the harness's stops once ErrorStatusHandler.Close has run.
                List<string> reports = new List<string>();
                AllenLib.ErrorStatusHandler.StatusErrorUpdateDelegate show = AllenLib.ErrorStatusHandler.StatusErrorUpdate_NOT_TREAD_SAFE;
                AllenLib.ErrorStatusHandler.StatusErrorUpdate_NOT_TREAD_SAFE = (message, longMessage, box, isError) => reports.Add(message);
                try { FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Program Settings"); }
                finally { AllenLib.ErrorStatusHandler.StatusErrorUpdate_NOT_TREAD_SAFE = show; }
                Assert.Null(answerError);
                Assert.Contains("Wind calculation bypass enabled, skipping GPS wind calcs.", reports);
            });
        }

        // ---- The controllers' dialogs ----

        [Fact]
        public void PressureSourceChangeMovesThePressureColumn()
        {
            FlightHarness.LoadCopy("flights/bu1234fle2.dat");
            Answer<SelectPressureAltitudeSourceDialog>(d => { Get<ComboBox>(d, "pressureSourceComboBox").SelectedItem = "GPS Geopot Pressure"; Press(d, "okButton"); });
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Change Pressure/Altitude Source");
            string fle2 = OutputFle2("bu1234fle2.dat");
            Assert.Contains(File.ReadAllLines(fle2), l => l.Trim() == "Pressure data source = GPS Geopot Pressure");
            Assert.Equal(Column(fle2, "GPS Press"), Column(fle2, "Press"));
            Assert.NotEqual(Column(fle2, "Praw")[1], Column(fle2, "Press")[1]);

            // With GPS altitude as the altitude source, a pressure offset has no altitude to recalculate.
            Answer<SelectPressureAltitudeSourceDialog>(d => { Get<ComboBox>(d, "altitudeSourceComboBox").SelectedItem = "GPS Altitude"; Press(d, "okButton"); });
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Change Pressure/Altitude Source");
            FlightHarness.Send(MessageCategory.ADJUST_VALUE, "Adjust pressure offset", 0.5);
            Assert.DoesNotContain("ERROR: Error adjusting value", FlightHarness.Reports);
        }

        /// <summary> The typed row range is the one changed (rows 2 and 3 of 5), and the field is listed as manipulated. </summary>
        [Fact]
        public void ManipulationChangesTheChosenRows()
        {
            FlightHarness.LoadCopy("flights/bu1234fle2.dat");
            Answer<ManipDialog>(d =>
            {
                ComboBox field = Get<ComboBox>(d, "fieldComboBox");
                field.SelectedItem = field.Items.Cast<object>().First(f => f.ToString().Contains("Temperature"));
                Get<ComboBox>(d, "operationComboBox").SelectedIndex = 1;
                Get<TextBox>(d, "valueTextBox").Text = "5";
                Get<NumericUpDown>(d, "startRowNumericUpDown").Text = "2";
                Get<NumericUpDown>(d, "stopRowNumericUpDown").Text = "3";
                Press(d, "applyButton");
                Press(d, "closeButton");
            });
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Manipulate Data");
            string fle2 = OutputFle2("bu1234fle2.dat");
            Assert.Equal(new[] { "15.00", "14.10", "18.20", "17.30", "11.40" }, Column(fle2, "Temp"));
            Assert.Contains(File.ReadAllLines(fle2), l => l.Trim() == "Manipulated Data Fields = Radiosonde Air Temperature");
        }

        /// <summary> Notes typed on two lines reach NotesAboutTheFlight on one line, and the fle2 header takes them. </summary>
        [Fact]
        public void NotesLandInTheFlightNotes()
        {
            FlightHarness.LoadCopy("flights/bu1234fle2.dat");
            Answer<NotesEditor>(d => { Get<TextBox>(d, "notesTextBox").Text = "Line one" + Environment.NewLine + "Line two"; Press(d, "okButton"); });
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "View flight notes");
            Assert.Contains(File.ReadAllLines(OutputFle2("bu1234fle2.dat")), l => l.Trim() == "Notes about the flight = Line one\u001FLine two");
        }

        [Fact]
        public void DataSetViewerShowsEveryRow()
        {
            FlightHarness.LoadCopy("flights/bu1234fle2.dat");
            string[] shown = null;
            Answer<DataSetViewer>(d =>
            {
                DataGridView grid = Get<DataGridView>(d, "dataGridView");
                shown = new[] { grid.RowCount.ToString(), grid.Columns[3].HeaderText, grid.Rows[1].Cells[3].Value.ToString() };
                Press(d, "closeButton");
            });
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "View Entire Data Set");
            Assert.Equal(new[] { "5", "Radiosonde Pressure [mb]", "820" }, shown);
        }

        /// <summary> A new surface pressure sends "New Surface or Launch Info", which re-anchors the GPS geopotential pressure. </summary>
        [Fact]
        public void LaunchInfoChangeRecalculates()
        {
            FlightHarness.LoadCopy("flights/bu1234fle2.dat");
            Answer<SurfaceLaunchInfo>(d => { Get<NumericUpDown>(d, "surfacePressureNumericUpDown").Value = 840; Press(d, "okButton"); });
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Adjust Surface/Launch Information");
            string fle2 = OutputFle2("bu1234fle2.dat");
            Assert.Contains(File.ReadAllLines(fle2), l => l.Trim() == "Surface pressure (mb) = 840.000");
            Assert.Equal("840.00", Column(fle2, "GPS Press")[0]);
        }

        /// <summary> The ozone controller's pump efficiency and Oltmans dialogs recalculate the ozone fields. </summary>
        [Fact]
        public void OzoneDialogsRecalculateTheOzone()
        {
            FlightHarness.LoadCopy("flights/bu1236fle.dat");
            string before = Column(OutputFle2("bu1236fle2.dat"), "O3 Mr")[0];
            Answer<SelectPumpEffCorrDialog>(d =>
            {
                ListBox list = Get<ListBox>(d, "pumpEffListBox");
                list.SelectedItem = list.Items.Cast<PumpEfficiency>().First(p => p.Name == "5ANOAA");
                Press(d, "okButton");
            });
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Change Pump Efficiency Corrections");
            Answer<OltmansSolutionCorrectionAdjustTerms>(d => { Get<TextBox>(d, "termATextBox").Text = "1.2"; Press(d, "okButton"); });
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Apply Oltmans Solution Correction");
            string fle2 = OutputFle2("bu1236fle2.dat");
            string[] header = File.ReadAllLines(fle2);
            Assert.Contains(header, l => l.Trim() == "Coefficients = 5ANOAA");
            Assert.Contains(header, l => l.Trim() == "Oltmans term A = 1.2000");
            Assert.NotEqual(before, Column(fle2, "O3 Mr")[0]);
        }

        /// <summary> The laminae dialog computes on its uniform grid and recalculates on a new one. </summary>
        [Fact]
        public void WaveLaminaeDialogComputesOnItsGrid()
        {
            FlightHarness.LoadCopy("flights/bu1236fle.dat");
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Ozone laminae gravity/rossby wave analysis");
            WaveLaminaeIdentificationDialog dialog = Application.OpenForms.OfType<WaveLaminaeIdentificationDialog>().Single();
            try
            {
                List<double> grid = Get<OzonesondeData>(dialog, "ozonesondeData").WaveLaminaeCalcs.HighResGridAltList;
                Assert.Equal((double)Properties.Settings.Default.laminaeUniformGrid / 1000, grid[1] - grid[0], 6);
                Get<NumericUpDown>(dialog, "uniformGridNumericUpDown").Value = 200;
                Press(dialog, "recalculateButton");
                grid = Get<OzonesondeData>(dialog, "ozonesondeData").WaveLaminaeCalcs.HighResGridAltList;
                Assert.Equal(0.2, grid[1] - grid[0], 6);
            }
            finally { dialog.Close(); }
        }

        /// <summary> A click at 2 km in the liquid/ice dialog makes the rows below it liquid and the rest ice, and the mixing ratio follows. </summary>
        [Fact]
        public void LiquidIceTransitionSetsTheCondensate()
        {
            FlightHarness.LoadCopy("hygro/bu1250fle2.dat");
            string before = Column(OutputFle2("bu1250fle2.dat"), "H2O Mr")[0];
            Answer<HygrometerLiquidIceDialog>(d =>
            {
                ZedGraphControl graph = Get<ZedGraphControl>(d, "zedGraphControl1");
                PointF at = graph.GraphPane.GeneralTransform(50, 2.0, CoordType.AxisXYScale);
                d.GetType().GetMethod("zedGraphControl1_MouseDownEvent", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(d, new object[] { graph, new MouseEventArgs(MouseButtons.Left, 1, (int)at.X, (int)at.Y, 0) });
                Press(d, "okButton");
            });
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Adjust Hygrometer Liquid/Ice Transition");
            string fle2 = OutputFle2("bu1250fle2.dat");
            Assert.Equal(new[] { "1", "1", "1", "1", "2", "2", "2", "2", "2" }, Column(fle2, "Co"));
            Assert.NotEqual(before, Column(fle2, "H2O Mr")[0]);
        }

        /// <summary> The PID tester replays the mirror heater from row 400 on (one output per later row), again with the gains typed in. </summary>
        [Fact]
        public void PidTesterReplaysTheHeaterWithTheGivenGains()
        {
            string path = Path.Combine(FlightHarness.CopyToNewFolder("dialogs/bu1262fle2.dat"), "bu1262fle2.dat");
            File.AppendAllLines(path, Enumerable.Range(0, 420).Select(i => string.Format(CultureInfo.InvariantCulture, "{0:0.0000},{1:0.00},{2:0.0000},{3:0.00},40.00,{4:0.00},{5:0},{6:0}",
                i / 60.0, 835 - 0.5 * i, 1.743 + 0.005 * i, 15 - 0.03 * i, -2 - 0.04 * i, 20000 + 2000 * Math.Sin(i / 20.0 + 0.5), 32767 + 3000 * Math.Sin(i / 20.0))));
            FlightHarness.Load(path);
            List<double[]> runs = new List<double[]>();
            Answer<HygrometerPIDTester>(d =>
            {
                runs.Add(Get<PointPairList>(d, "simulatedList").Select(p => p.Y).ToArray());
                Get<TextBox>(d, "pGainTextBox").Text = "1";
                Press(d, "runButton");
                runs.Add(Get<PointPairList>(d, "simulatedList").Select(p => p.Y).ToArray());
                runs.Add(Get<PointPairList>(d, "recordedList").Select(p => p.Y).ToArray());
                Press(d, "closeButton");
            });
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Tweak Hygrometer PID");
            Assert.Null(answerError);
            Assert.Equal(new[] { 19, 19, 20 }, runs.Select(r => r.Length));
            Assert.NotEqual(runs[0], runs[1]);
        }

        /// <summary> The lab controller's "Load Flow Rate Data" fills the flow column by second of day. </summary>
        [Fact]
        public void LabFlowRateDataFillsTheFlowColumn()
        {
            string folder = FlightHarness.CopyToNewFolder("dialogs/bu1261_hygro_control_output.csv", "dialogs/bu1261_flow_meter_output.csv");
            FlightHarness.Load(Path.Combine(folder, "bu1261_hygro_control_output.csv"));
            // Mono's file dialog opens on the folder it last used, else on the desktop, and stops on a
            // message box when that folder is missing (a fresh machine has no desktop folder).
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));
            AnswerFileDialog(Path.Combine(folder, "bu1261_flow_meter_output.csv"));
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Load Flow Rate Data");
            FlightHarness.Send(MessageCategory.OPTIONS_MENU, "Output Edited Lab Instrument CSV File");
            Assert.Equal(new[] { "1.25000", "1.50000", "NaN" },
                Column(Path.Combine(FlightHarness.OutputDir, "hygro_control_output_edited_2024_03_05.csv"), "Flow Rate", 0));
        }
    }
}
