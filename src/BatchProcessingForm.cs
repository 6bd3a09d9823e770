/*
 * Lets the user build a list of sonde flight files and then runs one batch over them on a
 * BackgroundWorker. On Start, the state of the controls is copied into a ThreadData snapshot under
 * a lock. For each listed file, the worker creates a controller through ControllerFactory, with
 * this form as its IDisplayGUI. It then sends a fixed sequence of messages through MessageHandler:
 * MLS downloads, then settings, then outputs. Progress goes to the progress bar once per file, and
 * status and error text reaches the rich text box through the callback registered in the
 * constructor. Most display methods are empty, so controllers can run without any window updates.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Linq;

using SkySonde_Processor.Controllers;
using SkySonde_Processor.DataModels.PumpEfficiency;


using SkySonde_Processor.Messaging;
using Message = SkySonde_Processor.Messaging.Message;

namespace SkySonde_Processor
{
    public partial class BatchProcessingForm : Form, IDisplayGUI
    {
        /// <summary>
        /// A new worker is created in each startButton_Click and kept afterwards, so
        /// cancelButton_Click acts on the most recent run. It is null until the first start; the
        /// Cancel button is disabled in the designer and only startButton_Click enables it.
        /// </summary>
        private System.ComponentModel.BackgroundWorker batchWorker;
        ControllerFactory       controllerFactory   = new ControllerFactory();
        /// <summary>
        /// Reassigned for every input file inside the worker loop, so after a run only the
        /// controller of the last file reached is still referenced.
        /// </summary>
        AbstractController      controller          = null;
        /// <summary>
        /// Not filled in this file; GetPlotControl hands it out, so callers asking the display for
        /// a plot control get a non-null object.
        /// </summary>
        PlotControl             plotControl         = new PlotControl();
        /// <summary>
        /// Serves both as the settings snapshot the worker reads and as the lock object. The worker
        /// holds the lock for its whole run, and the UI handlers that also lock it sit inside
        /// splitContainer1, which stays disabled while a run is going.
        /// </summary>
        ThreadData              threadData          = new ThreadData();

        // Multithreading
        private class ThreadData
        {
            /// <summary>
            /// Copied from inputFilesListBox.Items at start, so the worker walks its own list and
            /// never touches the list box's item collection.
            /// </summary>
            public List<FlightFileInformation> flightFileInformationList;
            /// <summary>
            /// Empty means no background message is sent. Otherwise the text is parsed with
            /// Double.Parse once per file, so text that is not a number makes every file fail with
            /// "Processing failed".
            /// </summary>
            public string                      ozoneBackgroundString = "";
            /// <summary>
            /// Chosen from the radio buttons at start; UNCHANGED sends no flowrate message at all.
            /// </summary>
            public FlowrateCorrectionType                   flowrateCorrectionType = FlowrateCorrectionType.UNCHANGED;
            /// <summary>
            /// Read only when the type is MANUAL; an empty value sends neither the value nor the
            /// type message.
            /// </summary>
            public string                      manualFlowrateCorrectionValue = "";
            public string                      ozonesondeSolutionString = "";
            /// <summary>
            /// Null means no change. It is set from SelectPumpEffCorrDialog and cleared by the
            /// Reset button, and the object itself is the payload of the pump efficiency message.
            /// </summary>
            public PumpEfficiency              selectedPumpEfficiency = null;
            public bool                        applyOltmansSolutionCorrection = false;
            public bool                        applyOzonePumpTemperatureCorrection = false;
            public bool                        applyOzoneBackgroundNormalization = false;
            public bool                        usePrepBkgNo2AsBkg = false;

            /// <summary>
            /// NaN means not set. startButton_Click only stores values from 0 to 50, and the worker
            /// also requires the value to be at least 0 before sending it.
            /// </summary>
            public double                      ozonesonde6ASondeTypeCorrection = double.NaN;
            
            /// <summary>
            /// These defaults are what the adjust-terms dialog first shows. The two terms are sent
            /// as a list [A, B] only when the solution correction box is checked.
            /// </summary>
            public double                      oltmansTermA = 1.0;
            public double                      oltmansTermB = 0.4;

            /// <summary>
            /// An empty string, or NaN for the three numbers below, leaves that field out of the
            /// message sequence.
            /// </summary>
            public string                      stationLocation = "";
            public double                      stationLatitude =  double.NaN;
            public double                      stationLongitude = double.NaN;
            public double                      stationAltitude = double.NaN;

            public bool                        outputAllStandardFiles = false;
            /// <summary>
            /// This flag, or choosing the "MLS Water CSV" output, triggers the three MLS download
            /// messages before any other message for the file.
            /// </summary>
            public bool                        downloadMLSForFLE2 = false;

            /// <summary>
            /// Holds the display text of each checked output item, plus "FLE2" when that checkbox
            /// is ticked. Each entry must match a case in the worker's switch, or the file is
            /// counted as failed.
            /// </summary>
            public List<string>                outputFileTypes = new List<string>();
        }

        // Data structures
        private class FlightFileInformation
        {
            /// <summary>
            /// Set when the file is listed. Its existence is checked again in the worker, at the
            /// time the file is processed.
            /// </summary>
            public FileInfo fileInfo;
            /// <summary>
            /// This text is what the list box shows. Because inputFilesListBox has Sorted set, it
            /// also decides the item order and so the processing order.
            /// </summary>
            public override string ToString() { return fileInfo.ToString(); }

            /// <summary>
            /// True when the file was added while the type was "flt + fle flags/co". The worker
            /// then passes MERGE_FLE_FLAGS_CO instead of NONE to the controller factory.
            /// </summary>
            public bool mergeFLEFlagsCO = false;
        }

        #region State
        /// <summary>
        /// Selects which flowrate correction messages the worker sends for each file.
        /// </summary>
        private enum FlowrateCorrectionType
        {
            MANUAL,
            CLIMATOLOGY,
            MEASURED,
            UNCHANGED
        }
        #endregion

        #region Main
        public BatchProcessingForm()
        {
            FileHelper.FileHelperSetup();

            // Double.Parse and TryParse use the current culture, so the invariant culture makes
            // text such as "1.5" parse as 1.5 whatever the machine's regional settings are.
            System.Threading.Thread.CurrentThread.CurrentCulture = FileHelper.InvariantCultureInfo;
            System.Threading.Thread.CurrentThread.CurrentUICulture = FileHelper.InvariantCultureInfo;

            InitializeComponent();

            Text = "SkySonde Processor Batch Processing Form " + System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();
            // Setting the index fires fileTypeComboBox_SelectedIndexChanged, which clears the
            // still-empty input list and makes "fle2" the starting type.
            fileTypeComboBox.SelectedIndex = 0;

            try
            {
                // Registers StatusErrorUpdate_NOT_TREAD_SAFE as the function the status handler
                // calls to display messages; statusStrip1 is handed over too.
                AllenLib.ErrorStatusHandler.StatusErrorUpdate_NOT_TREAD_SAFE = StatusErrorUpdate_NOT_TREAD_SAFE;
                AllenLib.ErrorStatusHandler.InitializeLogging("SkySonde Processor", statusStrip1);
            }
            catch (Exception e)
            {
                // If initialization throws, the exception text is shown and Close is requested
                // from inside the constructor.
                MessageBox.Show("Error initializing error/status handler: " + e.ToString());
                Close();
            }

            // The combo box is not a DropDownList, so a typed solution name is also accepted; its
            // trimmed text goes to the worker as it is.
            setOzonesondeSolutionComboBox.Items.AddRange(FileHelper.OzonesondeSolutionList.ToArray());

            // Restores the output directory that the last startButton_Click saved in the settings.
            this.outputDirTextBox.Text = SkySonde_Processor.Properties.Settings.Default.outputDir;
        }
        #endregion
        #region Batch Worker

        // Batch worker
        private void BatchWorkerDoWorkCallback(object sender, System.ComponentModel.DoWorkEventArgs e)
        {
            // multithreading, cannot assume "current culture" is the same thread-to-thread
            System.Threading.Thread.CurrentThread.CurrentCulture = FileHelper.InvariantCultureInfo;
            // For example, without this a "0.5" background could fail to parse on a thread using a
            // comma-decimal culture.
            System.Threading.Thread.CurrentThread.CurrentUICulture = FileHelper.InvariantCultureInfo;

            // The lock is held for the whole loop, so the snapshot cannot change part way through
            // the batch.
            lock(threadData)
            {
                // Used as the denominator of the percentage. With an empty list the loop does not
                // run and the summary reads "0 / 0".
                int count = threadData.flightFileInformationList.Count;
                int successfullyProcessedCount = 0;
                // One-based position used in the progress percentage.
                int fileNumber = 1;
                string filename = "";
                foreach( FlightFileInformation f in threadData.flightFileInformationList)
                {
                    // Cancellation is checked only between files, so a file already started sends
                    // all its messages before the run stops.
                    if(batchWorker.CancellationPending)
                    {
                        e.Cancel = true;
                        break;
                    }

                    try
                    {
                        FileInfo fileInfo = f.fileInfo;
                        filename = fileInfo.Name;
                    
                        // A file deleted or moved since it was listed throws here and is counted
                        // as failed.
                        if(! fileInfo.Exists) throw new Exception("Invalid input file: " + fileInfo.ToString());
                        AllenLib.ErrorStatusHandler.ReportStatus("Processing " + fileInfo.Name);

                        DataModels.DataLoader.DataLoaderOptions options = DataModels.DataLoader.DataLoaderOptions.NONE;
                        if( f.mergeFLEFlagsCO ) options = DataModels.DataLoader.DataLoaderOptions.MERGE_FLE_FLAGS_CO;

                        // The form passes itself as the display and SetProgress as the progress
                        // callback; SetProgress is empty, so only the per-file progress below
                        // reaches the bar.
                        controller = controllerFactory.CreateController(fileInfo.FullName, options, this, SetProgress);

                        // Download MLS if requested
                        if(  threadData.downloadMLSForFLE2 ||
                             threadData.outputFileTypes.Contains("MLS Water CSV") )
                        {
                            // Three messages go out in a fixed order: start the water download,
                            // start the ozone download, then wait for both to complete. All of
                            // them precede any setting or output message.
                            Message message;
                            message = new Message(MessageCategory.OPTIONS_MENU, "Start MLS Water Download", false);
                            MessageHandler.Instance.SendMessage(message);

                            message = new Message(MessageCategory.OPTIONS_MENU, "Start MLS Ozone Download", false);
                            MessageHandler.Instance.SendMessage(message);

                            message = new Message(MessageCategory.OPTIONS_MENU, "Wait for MLS Download Completion", false);
                            MessageHandler.Instance.SendMessage(message);
                        }
		
                        // Flight Options
                        if( recalculatePressureOffsetCheckBox.Checked )
                        {
                            Message message = new Message(MessageCategory.OPTIONS_MENU, "Calculate pressure offset");
                            MessageHandler.Instance.SendMessage(message);
                        }

                        // NaN when the altitude box was empty or not a number, so in that case no
                        // altitude is sent.
                        if( ! Double.IsNaN(threadData.stationAltitude) )
                        {
                            Message message = new Message(MessageCategory.ADJUST_VALUE, "Station Altitude", false, threadData.stationAltitude);
                            MessageHandler.Instance.SendMessage(message);
                        }

                        if( !String.IsNullOrEmpty(threadData.ozoneBackgroundString) )
                        {
                            // For example, "0.05" is sent as 0.05. Non-numeric text throws here
                            // and jumps to the catch, which skips the rest of this file.
                            double ozoneBackground = Double.Parse(threadData.ozoneBackgroundString);
                            Message message = new Message(MessageCategory.ADJUST_VALUE, "Adjust ozone background", false, ozoneBackground);
                            MessageHandler.Instance.SendMessage(message);
                        }

                        // Each case sends its own value or options message first and then the type
                        // name ("Manual", "Climatology" or "Measured").
                        switch(threadData.flowrateCorrectionType)
                        {
                            case FlowrateCorrectionType.MANUAL:
                                // Manual needs a value; with empty text nothing is sent and the
                                // file behaves as UNCHANGED.
                                if( !String.IsNullOrEmpty(threadData.manualFlowrateCorrectionValue) )
                                {
                                    // For example, "5" is sent as 5.0, followed by the "Manual"
                                    // type message.
                                    double manualRHCorrection = Double.Parse(threadData.manualFlowrateCorrectionValue);
                                    Message message = new Message(MessageCategory.ADJUST_VALUE, "ozone rh correction", false, manualRHCorrection);
                                    MessageHandler.Instance.SendMessage(message);

                                    message = new Message(MessageCategory.ADJUST_VALUE, "Adjust ozone flowrate correction type", false, "Manual");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                            case FlowrateCorrectionType.CLIMATOLOGY:
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Adjust ozone flowrate correction using climatology", false);
                                    MessageHandler.Instance.SendMessage(message);

                                    message = new Message(MessageCategory.ADJUST_VALUE, "Adjust ozone flowrate correction type", false, "Climatology");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                            case FlowrateCorrectionType.MEASURED:
                                {
                                    // Measured sends only the type and no value.
                                    Message message = new Message(MessageCategory.ADJUST_VALUE, "Adjust ozone flowrate correction type", false, "Measured");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                            case FlowrateCorrectionType.UNCHANGED:
                                break;
                        }

                        // Sent only when the solution combo box had non-empty text at start.
                        if( !String.IsNullOrEmpty(threadData.ozonesondeSolutionString) )
                        {
                            Message message = new Message(MessageCategory.ADJUST_VALUE, "ozonesonde solution", false, threadData.ozonesondeSolutionString);
                            MessageHandler.Instance.SendMessage(message);
                        }

                        // Skipped when Reset was pressed or no efficiency was ever chosen.
                        if( threadData.selectedPumpEfficiency != null )
                        {
                            Message message = new Message(MessageCategory.ADJUST_VALUE, "ozonesonde pump efficiency", false, threadData.selectedPumpEfficiency);
                            MessageHandler.Instance.SendMessage(message);
                        }

                        if( !String.IsNullOrEmpty(threadData.stationLocation) )
                        {
                            Message message = new Message(MessageCategory.ADJUST_VALUE, "Station Location", false, threadData.stationLocation);
                            MessageHandler.Instance.SendMessage(message);
                        }

                        if( ! Double.IsNaN(threadData.stationLatitude) )
                        {
                            Message message = new Message(MessageCategory.ADJUST_VALUE, "Station Latitude", false, threadData.stationLatitude);
                            MessageHandler.Instance.SendMessage(message);
                        }

                        if( ! Double.IsNaN(threadData.stationLongitude) )
                        {
                            Message message = new Message(MessageCategory.ADJUST_VALUE, "Station Longitude", false, threadData.stationLongitude);
                            MessageHandler.Instance.SendMessage(message);
                        }

                        // With the default terms the payload is the list [1.0, 0.4].
                        if( threadData.applyOltmansSolutionCorrection)
                        {
                            List<double> termList = new List<double>();
                            termList.Add(threadData.oltmansTermA);
                            termList.Add(threadData.oltmansTermB);

                            Message message = new Message(MessageCategory.ADJUST_VALUE, "oltmans solution correction", false, termList);
                            MessageHandler.Instance.SendMessage(message);
                        }

                        if( threadData.applyOzonePumpTemperatureCorrection )
                        {
                            Message message = new Message(MessageCategory.OPTIONS_MENU, "Apply Ozonesonde Pump Temperature Correction", false);
                            MessageHandler.Instance.SendMessage(message);
                        }

                        if( threadData.applyOzoneBackgroundNormalization )
                        {
                            Message message = new Message(MessageCategory.OPTIONS_MENU, "Apply Ozonesonde Background Normalization", false);
                            MessageHandler.Instance.SendMessage(message);
                        }

                        if( threadData.usePrepBkgNo2AsBkg )
                        {
                            Message message = new Message(MessageCategory.OPTIONS_MENU, "Use Prep Bkg #2 as Background", false);
                            MessageHandler.Instance.SendMessage(message);
                        }

                        // NaN when the box was empty or not a number, so the 6A message is sent
                        // only for a validated value from 0 to 50.
                        if( !Double.IsNaN(threadData.ozonesonde6ASondeTypeCorrection) &&
                            threadData.ozonesonde6ASondeTypeCorrection >= 0 )
                        {
                            Message message = new Message(MessageCategory.ADJUST_VALUE, "Apply 6A Sonde Type Correction", false, threadData.ozonesonde6ASondeTypeCorrection);
                            MessageHandler.Instance.SendMessage(message);
                        }

                        // Shared Operations
                        foreach( string str in threadData.outputFileTypes )
                        {
                            // Entries arrive in list order with "FLE2" last. The case labels match
                            // the checked list text, and each one sends its own, differently
                            // worded, options message.
                            switch( str )
                            {
                                case "FLE2":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output fle2.dat file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "fleout.dat":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output fleout.dat file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "ICARTT":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output ICARTT file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "lev":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output lev file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "l100":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output l100 file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "Hygro Lab Instrument NASA Ames":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output NASA Ames File");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "Hygro Lab Instrument CSV":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output Edited Lab Instrument CSV File");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "NDACC Ames Ozone":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output Ozonesonde NDACC Ames file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "NDACC Ames Water Vapor":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output Water Vapor NDACC Ames file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "Pivot Table l100":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output l100 ozone pivot table file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "Pivot Table LEV":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output LEV ozone pivot table file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "Pivot Table 10M":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output 10M ozone pivot table file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "MLS Water CSV":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output water vapor MLS satellite CSV file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "Hygrometer Binned Uncertainty File":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output hygrometer binned uncertainty file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "Ozone Wave Laminae File":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output ozone wave laminae file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "Ozone Layered Total Column File":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output ozone layered total column ozone file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "NetCDF Vera SPARC OCTAV UTLS JETPAC Ozone":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output NetCDF Mara SPARC OCTAV UTLS ozone file");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "NetCDF BEDI Ozone":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output NetCDF ozone file for the DALMELIA NCEI BEDI project");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                case "NetCDF BEDI Water Vapor":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "Output NetCDF water file for the DALMELIA NCEI BEDI project");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;
                                
                                case "Morgan Ozone Lower Strat Average":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "TEST: Output Ben Ozone Lower Strat Average File");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;

                                case "Vera Ozone Strat Relative":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "TEST: Output Mara Ozone Trop Relative File");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;

                                case "Vera 1km Ozone DU Slices":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "TEST: Output Mara 1KM Ozone Slice File");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;

                                case "Vera 1km Trop Relative Ozone DU Slices":
                                {
                                    Message message = new Message(MessageCategory.OPTIONS_MENU, "TEST: Output Mara 1KM Trop Relative Ozone Slice File");
                                    MessageHandler.Instance.SendMessage(message);
                                }
                                break;

                                // An unknown entry throws after the earlier messages for this file
                                // have already gone out, and the file is counted as failed.
                                default:
                                    throw new Exception("Invalid output file type: " + str);
                            }
                        }

                        // Sent after all individually selected outputs.
                        if( threadData.outputAllStandardFiles )
                        {
                            Message message = new Message(MessageCategory.OPTIONS_MENU, "Output standard files");
                            MessageHandler.Instance.SendMessage(message);
                        }

                        // note: int-based percentage is causing problems here, rounds 1/190 to 0
                        int newProgress = (int)(((float)fileNumber / (float)count) * 100.0f);
                        // A report is made only when the integer percentage changes. With count =
                        // 190, file 1 gives 0 against 0 and reports nothing, and file 2 gives 1
                        // against 0 and reports 1. With count = 3, the reports are 33, 66 and 100.
                        int oldProgress = (int)(((float)(fileNumber-1) / (float)count) * 100.0f);
                        if( newProgress != oldProgress )
                        {
                            batchWorker.ReportProgress(newProgress);
                        }
                        fileNumber++;
                        // A file counts as a success only when every message for it went out
                        // without an exception.
                        successfullyProcessedCount++;
                    }
                    catch( Exception)
                    {
                        // Any exception from this file's steps ends up here; the loop then moves
                        // on to the next file.
                        AllenLib.ErrorStatusHandler.ReportError("Processing failed for " + filename);
                    }

                    // A 50 ms pause follows every file, whether it succeeded or failed.
                    System.Threading.Thread.Sleep(50);
                }
                // A summary such as "188 / 190 flights successfully processed" is sent through
                // ReportError. It is also reached after a cancel, with the counts so far.
                AllenLib.ErrorStatusHandler.ReportError(String.Format("{0:d} / {1:d} flights successfully processed", successfullyProcessedCount, count)); 
            }
        }
        
        /// <summary>
        /// Runs on the UI thread, because the worker was started from it. At 100 the bar is shown
        /// full for 50 ms and then reset to 0.
        /// </summary>
        private void BatchWorkerProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e)
        {
            progressBar1.Value = e.ProgressPercentage;
            if( e.ProgressPercentage == 100 )
            {
                System.Threading.Thread.Sleep(50);
                progressBar1.Value = 0;
            }
        }

        /// <summary>
        /// Runs on the UI thread once DoWork returns, whether the run finished, was cancelled or
        /// threw.
        /// </summary>
        private void BatchWorkerCompleted(object sender, System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            cancelButton.Enabled = false;

            System.Windows.Forms.Cursor.Current = Cursors.Default;
            progressBar1.Value = 100;

            // Cancelled is true when DoWork set e.Cancel after seeing CancellationPending. Error
            // is set only by an exception that escapes DoWork, because per-file exceptions are
            // caught inside the loop.
            if( e.Cancelled )
            {
                AllenLib.ErrorStatusHandler.ReportStatus("Batch processing cancelled");
            }
            else if( e.Error != null)
            {
                AllenLib.ErrorStatusHandler.ReportError("Batch processing cancelled, error reported");
            }
            else
            {
                AllenLib.ErrorStatusHandler.ReportStatus("Batch processing finished successfully :)\r\n");
            }

            // Re-enables both the input list panel and the settings panel that startButton_Click
            // disabled.
            splitContainer1.Enabled = true;

            System.Threading.Thread.Sleep(50);
            progressBar1.Value = 0;
        }
        #endregion
        #region GUI
        // Run button
        private void startButton_Click(object sender, EventArgs e)
        {
            // Disables both panels, so the file list and the settings cannot change during the run
            // and the lock-taking handlers inside them cannot be clicked.
            splitContainer1.Enabled = false;
            progressResultsRichTextBox.Clear();
            cancelButton.Enabled = true;
            System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;

            // Every setting the worker needs is copied here on the UI thread.
            lock( threadData )
            {
                threadData.ozoneBackgroundString = setOzoneBackgroundTextBox.Text.Trim();
                
                // Starts from UNCHANGED and lets the checked radio button override it; the buttons
                // share groupBox3, so at most one of them is checked.
                threadData.flowrateCorrectionType = FlowrateCorrectionType.UNCHANGED;
                if( flowrateManualCorrectionRadioButton.Checked ) threadData.flowrateCorrectionType = FlowrateCorrectionType.MANUAL;
                if( flowrateClimatologyCorrectionRadioButton.Checked ) threadData.flowrateCorrectionType = FlowrateCorrectionType.CLIMATOLOGY;
                if( flowrateMeasuredCorrectionRadioButton.Checked ) threadData.flowrateCorrectionType = FlowrateCorrectionType.MEASURED;

                threadData.manualFlowrateCorrectionValue = setOzoneRHCorrectionTextBox.Text.Trim();

                threadData.ozonesondeSolutionString = setOzonesondeSolutionComboBox.Text.Trim();
                threadData.applyOltmansSolutionCorrection = applyOltmansSolutionCorrectionCheckBox.Checked;
                threadData.applyOzonePumpTemperatureCorrection = applyOzonePumpTemperatureCorrectionCheckBox.Checked;
                threadData.applyOzoneBackgroundNormalization = applyOzoneBackgroundNormalizationCheckBox.Checked;
                threadData.usePrepBkgNo2AsBkg = usePrepBkgNo2AsBkgCheckBox.Checked;
                
                // Reset first, so a value from a previous run is not reused when the box is now
                // empty.
                threadData.ozonesonde6ASondeTypeCorrection = double.NaN;
                double sondeTypeCorrection = 0;
                // Empty or non-numeric text leaves NaN and no 6A message is sent. Text such as
                // "55" parses but is rejected below.
                if( Double.TryParse(this.ozonesonde6ASondeTypeCorrectionTextBox.Text, out sondeTypeCorrection))
                {
                    // The early return undoes the first lines of this handler, re-enabling the
                    // panels and disabling Cancel, before any worker is created.
                    if( sondeTypeCorrection < 0 || sondeTypeCorrection > 50 ) { AllenLib.ErrorStatusHandler.ReportError("6A sonde correction percentage out of range"); splitContainer1.Enabled = true; cancelButton.Enabled = false; return; }
                    threadData.ozonesonde6ASondeTypeCorrection = sondeTypeCorrection;
                }

                threadData.stationLocation = setStationLocationTextBox.Text.Trim();
                // TryParse writes 0 when it fails, so the field is set back to NaN to mean not set
                // instead of sending 0.
                if( Double.TryParse(setStationLatitudeTextBox.Text, out threadData.stationLatitude) == false ) threadData.stationLatitude = double.NaN;
                if( Double.TryParse(setStationLongitudeTextBox.Text, out threadData.stationLongitude) == false ) threadData.stationLongitude = double.NaN;
                if( Double.TryParse(setStationAltitudeTextBox.Text, out threadData.stationAltitude ) == false ) threadData.stationAltitude = double.NaN;

                // Cleared because the same ThreadData instance persists from one run to the next.
                threadData.outputFileTypes.Clear();
                foreach(object a in this.fileOutputsCheckedListBox.CheckedItems)
                {
                    threadData.outputFileTypes.Add(a.ToString());
                }
                if( outputFLE2CheckBox.Checked )
                {
                    threadData.outputFileTypes.Add("FLE2");
                }

                threadData.downloadMLSForFLE2 = downloadMLSForFLE2CheckBox.Checked;
                threadData.outputAllStandardFiles = outputAllStandardFilesCheckBox.Checked;

                // The cast works because every place that adds to this list box adds a
                // FlightFileInformation.
                threadData.flightFileInformationList = inputFilesListBox.Items.Cast<FlightFileInformation>().ToList();
            }

            // Persisted so that the next BatchProcessingForm starts with this directory, as the
            // constructor reads it back.
            Properties.Settings.Default.outputDir = this.outputDirTextBox.Text;
            Properties.Settings.Default.Save();

            // A new worker is made for each run, with progress reporting and cancellation turned
            // on.
            batchWorker = new System.ComponentModel.BackgroundWorker();
            batchWorker.WorkerSupportsCancellation = true;
            batchWorker.WorkerReportsProgress = true;
            batchWorker.DoWork             += new System.ComponentModel.DoWorkEventHandler(BatchWorkerDoWorkCallback);
            batchWorker.ProgressChanged    += new System.ComponentModel.ProgressChangedEventHandler(BatchWorkerProgressChanged);
            batchWorker.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(BatchWorkerCompleted);
            batchWorker.RunWorkerAsync();
        }

        // Input file list management
        private void browseFilesButton_Click(object sender, EventArgs e)
        {
            // The same text selects both the dialog filter and the merge flag given to each chosen
            // file.
            string fileType = fileTypeComboBox.Text;
            switch(fileType)
            {
                case "fle2":
                    openFileDialog1.Filter = "fle2.dat Files|*fle2.dat";
                    break;
                case "fle":
                    openFileDialog1.Filter = "fle.dat Files|*fle.dat";
                    break;
                case "flt":
                    openFileDialog1.Filter = "flt.dat Files|*flt.dat";
                    break;
                case "flt + fle flags/co":
                    openFileDialog1.Filter = "flt.dat Files|*flt.dat";
                    break;
                case "raw":
                    openFileDialog1.Filter = "SkySonde .raw Files|*.raw";
                    break;
                case "old analog dat":
                    openFileDialog1.Filter = "Old Analog Dat Files (*old_analog.dat)|*old_analog.dat";
                    break;
                case "lev":
                    // The trailing "*" lets this pattern match both .lev and .lev2 names.
                    openFileDialog1.Filter = "LEV(2) Files (*.lev*)|*.lev*";
                    break;
                case "icartt":
                    openFileDialog1.Filter = "ICARTT Files (*.ict)|*.ict";
                    break;
                case "cfh ndacc ames":
                    openFileDialog1.Filter = "CFH NDACC AMES Files (*.ndf)|*.ndf";
                    break;
            }

            // The file dialog may change the process current directory, so it is saved here and
            // put back after an OK.
            string dir = Environment.CurrentDirectory;
            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                Environment.CurrentDirectory = dir;
                Cursor.Current = Cursors.WaitCursor;

                List<string> filenames = new List<string>(openFileDialog1.FileNames);
                // Sorted by full path, but the Sorted list box then orders the items by their own
                // ToString.
                filenames.Sort();

                foreach (string filename in filenames)
                {
                    FlightFileInformation flightFileInformation = new FlightFileInformation();
                    flightFileInformation.fileInfo = new FileInfo( filename );
                    // Only the "flt + fle flags/co" type marks its files for merging FLE flags and
                    // CO.
                    flightFileInformation.mergeFLEFlagsCO = (fileType == "flt + fle flags/co");
                    inputFilesListBox.Items.Add(flightFileInformation);
                }

                Cursor.Current = Cursors.Default;
                // Filling the bar and then clearing it signals that the files were added.
                progressBar1.Value = 100;
                System.Threading.Thread.Sleep(50);
                progressBar1.Value = 0;
            }
        }

        // Find all files, optionally recursive
        private void FindDirectoryFilesRecursive(DirectoryInfo directory, List<FileInfo> flightFiles, int recursiveDepth)
        {
            // Depth counts levels including the start folder. Depth 1 searches only that folder,
            // and depth 2 adds its direct subfolders. Each call passes depth - 1, and a call with
            // 0 returns at once.
            if( recursiveDepth <= 0 ) return;

            string fileType = fileTypeComboBox.Text;
            string filePattern = "";
            switch(fileType)
            {
                case "fle2":
                    filePattern = "*fle2.dat";
                    break;
                case "fle":
                    filePattern = "*fle.dat";
                    break;
                case "flt":
                    filePattern = "*flt.dat";
                    break;
                case "flt + fle flags/co":
                    filePattern = "*flt.dat";
                    break;
                case "raw":
                    filePattern = "*.raw";
                    break;
                case "old analog dat":
                    filePattern = "*old_analog.dat";
                    break;
                case "lev":
                    filePattern = "*.lev";
                    break;
                case "lev2":
                    filePattern = "*.lev2";
                    break;
                case "icartt":
                    filePattern = "*.ict";
                    break;
                case "cfh ndacc ames":
                    filePattern = "*.ndf";
                    break;
            }

            // GetFiles with only a pattern searches just this directory; subfolders are reached
            // only through the explicit recursion below.
            flightFiles.AddRange(directory.GetFiles(filePattern));
            DirectoryInfo[] subDirs = directory.GetDirectories();
            foreach(DirectoryInfo subDir in subDirs) FindDirectoryFilesRecursive(subDir, flightFiles, recursiveDepth-1);
        }

        private void browseFoldersButton_Click(object sender, EventArgs e)
        {
            // The depth as shown: under Mono the box can show a typed depth that never reached Value.
            int folderRecursiveDepth = int.TryParse(this.folderRecursiveDepthNumericUpDown.Text, out int shownDepth) ? shownDepth : (int)this.folderRecursiveDepthNumericUpDown.Value;
            
            
            // The type is read once here, so every file found gets the merge flag that matches the
            // type at click time.
            string fileType = fileTypeComboBox.Text;
            // A new dialog is created on each click; folderBrowserDialog1 is not used.
            FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog();
            string dir = Environment.CurrentDirectory;

            if( folderBrowserDialog.ShowDialog() == DialogResult.OK)
            {
                // Required because the openFileDialog changes the environment current directory,
                // Which is the search directory for the next run of the folderbrowser dialog
                Environment.CurrentDirectory = dir;
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                {
                    // Could be a recursive search
                    DirectoryInfo directory = new DirectoryInfo(folderBrowserDialog.SelectedPath);
                    // A path that does not exist adds nothing and shows no message.
                    if( directory.Exists )
                    {
                        List<FileInfo> flightFiles = new List<FileInfo>();
                        FindDirectoryFilesRecursive(directory, flightFiles, folderRecursiveDepth);
                        // Sorting by bare file name puts files from different subfolders together,
                        // though the Sorted list box reorders them by ToString when they are
                        // added.
                        flightFiles.Sort( (f1,f2)=>( f1.Name.CompareTo(f2.Name) ));
                        
                        // Add to the control list
                        foreach(FileInfo fileInfo in flightFiles)
                        {
                            FlightFileInformation flightFileInformation = new FlightFileInformation();
                            flightFileInformation.fileInfo = fileInfo;
                            flightFileInformation.mergeFLEFlagsCO = (fileType == "flt + fle flags/co");
                            inputFilesListBox.Items.Add(flightFileInformation);
                        }
                    }
                }

                System.Windows.Forms.Cursor.Current = Cursors.Default;
                progressBar1.Value = 100;
                System.Threading.Thread.Sleep(50);
                progressBar1.Value = 0;
            }
        }

        private void specifyInputFolderButton_Click(object sender, EventArgs e)
        {
            // Uses the same depth rule as browseFoldersButton_Click; shown text such as "0" gives
            // a depth of 0 or less, so no files are found.
            int folderRecursiveDepth = int.TryParse(this.folderRecursiveDepthNumericUpDown.Text, out int shownDepth) ? shownDepth : (int)this.folderRecursiveDepthNumericUpDown.Value;
            
            
            string fileType = fileTypeComboBox.Text;
            string dir = Environment.CurrentDirectory;

            // Takes a typed folder path instead of browsing; everything after that is the same as
            // browseFoldersButton_Click.
            FolderInputDialog dialog = new FolderInputDialog();
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                // Required because the openFileDialog changes the environment current directory,
                // Which is the search directory for the next run of the folderbrowser dialog
                Environment.CurrentDirectory = dir;
                System.Windows.Forms.Cursor.Current = Cursors.WaitCursor;
                {
                    // Could be a recursive search
                    DirectoryInfo directory = new DirectoryInfo(dialog.FolderName);
                    // A typed path that does not exist adds nothing.
                    if( directory.Exists )
                    {
                        List<FileInfo> flightFiles = new List<FileInfo>();
                        FindDirectoryFilesRecursive(directory, flightFiles, folderRecursiveDepth);
                        flightFiles.Sort( (f1,f2)=>( f1.Name.CompareTo(f2.Name) ));
                        
                        // Add to the control list
                        foreach(FileInfo fileInfo in flightFiles)
                        {
                            FlightFileInformation flightFileInformation = new FlightFileInformation();
                            flightFileInformation.fileInfo = fileInfo;
                            flightFileInformation.mergeFLEFlagsCO = (fileType == "flt + fle flags/co");
                            inputFilesListBox.Items.Add(flightFileInformation);
                        }
                    }
                }

                System.Windows.Forms.Cursor.Current = Cursors.Default;
                progressBar1.Value = 100;
                System.Threading.Thread.Sleep(50);
                progressBar1.Value = 0;
            }
        }

        private void clearButton_Click(object sender, EventArgs e)
        {
            inputFilesListBox.Items.Clear();
        }

        // Progress from AbstractController
        public void SetProgress(int value)
        {
        }

        // Drag and drop
        private void inputFilesListBox_DragDrop(object sender, DragEventArgs e)
        {
            // Only file drops are handled; other dragged data is ignored, matching the effect
            // chosen in inputFilesListBox_DragEnter.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                Cursor.Current = Cursors.WaitCursor;

                string[] fileArray = (string[])e.Data.GetData(DataFormats.FileDrop);
                foreach (string filename in fileArray)
                {
                    FileInfo fileInfo = new FileInfo(filename);
                    string fileType = fileTypeComboBox.Text;
                    string typeFilter = "";
                    // The match is case-insensitive on the name's end. With "lev" selected, a
                    // dropped "A.LEV" is lowered to "a.lev" and accepted, while "a.lev2" is
                    // rejected.
                    switch(fileType)
                    {
                        case "fle2":
                            typeFilter = "fle2.dat";
                            break;
                        case "fle":
                            typeFilter = "fle.dat";
                            break;
                        case "flt":
                            typeFilter = "flt.dat";
                            break;
                        case "flt + fle flags/co":
                            typeFilter = "flt.dat";
                            break;
                        case "raw":
                            typeFilter = ".raw";
                            break;
                        case "old analog dat":
                            typeFilter = "old_analog.dat";
                            break;
                        case "lev":
                            typeFilter = ".lev";
                            break;
                        case "lev2":
                            typeFilter = ".lev2";
                            break;
                        case "icartt":
                            typeFilter = ".ict";
                            break;
                        case "cfh ndacc ames":
                            typeFilter = ".ndf";
                            break;
                    }
                    // This allows filtering out dragging of folders and non-matching files
                    if( fileInfo.Exists && fileInfo.Name.ToLower().EndsWith(typeFilter) )
                    {
                        FlightFileInformation flightFileInformation = new FlightFileInformation();
                        flightFileInformation.fileInfo = fileInfo;
                        flightFileInformation.mergeFLEFlagsCO = (fileType == "flt + fle flags/co");
                        inputFilesListBox.Items.Add(flightFileInformation);
                    }
                }

                Cursor.Current = Cursors.Default;
            }
        }
        private void inputFilesListBox_DragEnter(object sender, DragEventArgs e)
        {
            // The Copy effect signals that files may be dropped; anything else is refused.
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
                e.Effect = DragDropEffects.Copy;
            else
                e.Effect = DragDropEffects.None;
        }

        // UI Display
        private void     StatusErrorUpdate_NOT_TREAD_SAFE(string shortMessage, string longMessage, bool showMessageBox, bool isError)
        {
            // The colour marks errors in red and ordinary status in black on the status strip
            // label.
            if (isError)
            {
                toolStripStatusLabel1.ForeColor = System.Drawing.Color.Red;
            }
            else
                toolStripStatusLabel1.ForeColor = System.Drawing.Color.Black;
            
            shortMessage = shortMessage.Trim();
            if (shortMessage.Length > 80)
                shortMessage = shortMessage.Substring(0, 80);  //keep the status bar the same height, always truncate to 80 chars
            toolStripStatusLabel1.Text = shortMessage;
            
            if (isError)
                progressResultsRichTextBox.SelectionBackColor = System.Drawing.Color.Red;
            
            progressResultsRichTextBox.AppendText(shortMessage + "\n");
            
            // Moves the caret to the end and scrolls, so the newest line stays visible.
            progressResultsRichTextBox.SelectionStart = progressResultsRichTextBox.Text.Length;
            progressResultsRichTextBox.ScrollToCaret();
        }

        // UI Stub Methods
        public void ClearMainInformationText() {}
        /// <summary>
        /// These IDisplayGUI members do nothing here, so the controller's display calls have no
        /// effect while running in batch.
        /// </summary>
        public void AppendMainInformationText(string text) {}
        public void ClearMenuItems() {}
        public void AddPlotsMenuItem(string category, System.Drawing.Color color, string name) {}
        public void AddPlotsMenuItem(string name) {}
        public void AddOptionsMenuItem(string category, string name) {}
        public void AddOptionsMenuItem(string name) {}
        public void SetPlottingDataSelections(DataModels.DataSet dataSet, List<string> fieldNames, List<string> fieldUnits, List<DataModels.DataRow.FlagType> flagTypes, int selectedX, int selectedY) {}
        public void SetPressureOffsetDisplay(double pressureOffset) {}
        public void EnableOzoneAdjustmentsBox(bool enable) {}
        public void EnablePressureAdjustmentsBox(bool enable) {}
        public void SetExtrapPointLabel(string text) {}
        public void SetBackgroundCurrentDisplay(double background) {}
        /// <summary>
        /// Returns OK without showing anything, so no prompt waits for the user during a batch.
        /// </summary>
        public DialogResult ShowOKCancelDialog(string text) { return DialogResult.OK; }

        // UI Access
        public PlotControl   GetPlotControl() { return plotControl; }
        public System.Windows.Forms.IWin32Window GetWindowHandle() { return this; }
        /// <summary>
        /// Tells any IDisplayGUI caller that this display runs in batch mode.
        /// </summary>
        public bool IsBatchMode() { return true; }
        #endregion

        // File type selection
        private void fileTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Changing the type empties the list, so the list only ever holds files added under
            // one type and one merge setting.
            inputFilesListBox.Items.Clear();
        }

        // Cancel batch run
        private void cancelButton_Click(object sender, EventArgs e)
        {
            // CancelAsync only sets CancellationPending. The worker stops at the next file
            // boundary, and BatchWorkerCompleted then reports the cancel.
            if( batchWorker.IsBusy ) batchWorker.CancelAsync();
        }

        // Extra controls
        private void setOzonesondePumpEfficiencyButton_Click(object sender, EventArgs e)
        {
            // The dialog is given null; on OK its PumpEff becomes the efficiency sent for every
            // file in later runs.
            SelectPumpEffCorrDialog selectPumpEffCorrDialog = new SelectPumpEffCorrDialog(null);
            if( selectPumpEffCorrDialog.ShowDialog() == DialogResult.OK)
            {
                lock(threadData)
                {
                    threadData.selectedPumpEfficiency = selectPumpEffCorrDialog.PumpEff;
                    ozonesondePumpEfficiencyLabel.Text = threadData.selectedPumpEfficiency.ToString();
                }
            }
        }

        private void resetOzonesondePumpEfficiencyButton_Click(object sender, EventArgs e)
        {
            lock(threadData)
            {
                // With null, the worker sends no pump efficiency message.
                threadData.selectedPumpEfficiency = null;
            }
            ozonesondePumpEfficiencyLabel.Text = "no change";
        }

        private void adjustOltmansTermsButton_Click(object sender, EventArgs e)
        {
            lock(threadData)
            {
                // The dialog starts with the current terms; Cancel leaves them unchanged.
                OltmansSolutionCorrectionAdjustTerms dlg = new OltmansSolutionCorrectionAdjustTerms(threadData.oltmansTermA, threadData.oltmansTermB);
                if( dlg.ShowDialog() == DialogResult.OK )
                {
                    threadData.oltmansTermA = dlg.TermA;
                    threadData.oltmansTermB = dlg.TermB;
                }
            }
        }

        /// <summary>
        /// Remove user selected list items
        /// </summary>
        /// Note that the listbox is setup with multi-extended selection mode
        private void removeSelectedButton_Click(object sender, EventArgs e)
        {
            // Removing from the highest selected index downwards keeps the lower indices valid.
            // With items 1 and 3 selected, item 3 goes first and item 1 still points at the same
            // entry.
            for(int j=this.inputFilesListBox.SelectedIndices.Count-1; j >= 0; j--)
            {
                this.inputFilesListBox.Items.RemoveAt( this.inputFilesListBox.SelectedIndices[j] );
            }
        }

        private void moreSettingsButton_Click(object sender, EventArgs e)
        {
            // The dialog's result is not used by this form.
            SkySondeSettingsDialog diag = new SkySondeSettingsDialog();
            if( diag.ShowDialog() == DialogResult.OK)
            {
            // nothing to do here...
            }
        }

        private void flowrateClimatologySelectionButton_Click(object sender, EventArgs e)
        {
            // Opened modally and its result ignored; the Climatology radio button only controls
            // which messages the worker sends.
            FlowrateClimatologyEditor bulkDlg = new FlowrateClimatologyEditor();
            bulkDlg.ShowDialog();
        }

        private void outputDirectoryButton_Click(object sender, EventArgs e)
        {
            if( this.folderBrowserDialogOutput.ShowDialog() == DialogResult.OK)
            {
                string dir = this.folderBrowserDialogOutput.SelectedPath;
                // Only an existing directory replaces the text box contents.
                if(Directory.Exists(dir))
                {
                    this.outputDirTextBox.Text = dir;
                }
            }
        }

        private void BatchProcessingForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Shuts down the status handler that the constructor initialized.
            AllenLib.ErrorStatusHandler.Close();
        }

    }
}
