/*
 * Drives the display and processing of a hygrometer lab instrument control file. It wraps the
 * loaded DataSet in a HygrometerLabInstrumentData object, registers plot menu items for whichever
 * columns that object located, and adds output and flow-loading options. Each column's presence is
 * signalled by an index property that is negative when the column is missing, and plots are
 * offered only for present columns. ProcessMessage routes each incoming message by category to the
 * plot, option or value-adjust handler, and each handler reports whether it recognised the name.
 * Loading a flow rate CSV or changing the pressure offset rewrites values in the shared DataSet
 * and then redraws a plot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AllenLib;
using ZedGraph;
using System.IO;
using System.Drawing;
using MathNet.Numerics;
using System.Windows.Forms;

namespace SkySonde_Processor.Controllers
{
    //  HygrometerLabInstrumentController
    //
    //  This is the ControllerContainer class that handles the processing of
    //  Hygrometer Lab Instrument control weather instrument (WI) file data.
    //  This is very similar, though much more simplified, in design and 
    //  purpose than the Hygrometer Controller.
    public class HygrometerLabInstrumentController : ControllerContainer
    {
        /// <summary>
        /// The DataSet loaded from the control file, shared with the base class and with
        /// hygrometerLabInstrumentData; the handlers below read and write its rows in place.
        /// </summary>
        protected DataModels.DataSet dataSet;
        /// <summary>
        /// Holds the column indices and derived calculations for this instrument; every plot,
        /// output and adjustment goes through its index properties.
        /// </summary>
        protected DataModels.HygrometerLabInstrumentData hygrometerLabInstrumentData;

        //  Constructor
        //
        //  Required Parameters:
        //      dataSet: the SkySonde DataSet object that was just loaded from the control WI file.
        //      displayGUI: the GUI display object through which the controller interacts with the user
        //
        public HygrometerLabInstrumentController(DataModels.DataSet dataSet, IDisplayGUI displayGUI)
            : base(dataSet, displayGUI)
        {
            // Kept locally so the handlers can index rows directly, as dataSet[i][columnIndex].
            this.dataSet = dataSet;

            // Built from the same DataSet, so columns it adds or recalculates show up in the rows
            // this controller reads.
            hygrometerLabInstrumentData = new DataModels.HygrometerLabInstrumentData(dataSet);
        }

        /// <summary>
        /// Forwards to the data object, which computes the instrument's derived values from the
        /// loaded rows.
        /// </summary>
        public override void InitialCalculations()
        {
            hygrometerLabInstrumentData.InitialCalculations();
        }

        /// <summary>
        /// Draws the linear mixing ratio plot, but only when both the time column and the mixing
        /// ratio column were found; otherwise nothing is drawn.
        /// </summary>
        public override void ShowDefaultPlot()
        {
            if (hygrometerLabInstrumentData.SecSinceMidnightIndex >= 0 &&
                hygrometerLabInstrumentData.WaterVaporMixingRatioIndex >= 0)
            {
                PlotsMenuHandler("Hyg Lab Water Vapor Mixing Ratio");
            }
        }

        /// <summary>
        /// Writes the instrument name and the time span covered by the first and last rows to the
        /// main information pane.
        /// </summary>
        public override void UpdateGUIInformationDisplays()
        {
            // Indexes the first and last rows, so an empty DataSet throws here.
            var firstDateTime = dataSet[0].DateTime;
            var lastDateTime = dataSet[dataSet.Count - 1].DateTime;

            displayGUI.AppendMainInformationText("Hygrometer Lab Instrument\r\n");
            // Zero-padded format; for example, a first row at 5 March 2019 07:04:09 prints as
            // start: 2019/03/05 07:04:09.
            displayGUI.AppendMainInformationText(string.Format("start: {0:d4}/{1:d2}/{2:d2} {3:d2}:{4:d2}:{5:d2}\r\n",
                                                               firstDateTime.Year, firstDateTime.Month, firstDateTime.Day,
                                                               firstDateTime.Hour, firstDateTime.Minute, firstDateTime.Second));
            displayGUI.AppendMainInformationText(string.Format("end: {0:d4}/{1:d2}/{2:d2} {3:d2}:{4:d2}:{5:d2}\r\n",
                                                               lastDateTime.Year, lastDateTime.Month, lastDateTime.Day,
                                                               lastDateTime.Hour, lastDateTime.Minute, lastDateTime.Second));
        }

        //  SetupGUI
        //
        //  Set up the GUI menus, options, and other elements needed for this weather instrument (WI) to activate.
        //  This function is often called immediately after the control WI is loaded in, but does not always
        //  need to occur at that time (e.g., see the GPS Controller where this has been delayed until 
        //  other WI controllers are driving the alignment).
        public override void SetupGUI()
        {
            // Shows the time span first, so the information pane is filled even if no plot columns
            // are present.
            UpdateGUIInformationDisplays();

            // Every plot here uses seconds since midnight as its x values, so no plot items are
            // added without that column.
            if (hygrometerLabInstrumentData.SecSinceMidnightIndex >= 0)
            {
                if (hygrometerLabInstrumentData.FrostpointDegCIndex >= 0)
                    displayGUI.AddPlotsMenuItem("Hygrometer Lab Instrument", Color.Blue, "Hyg Lab Frostpoint Temperature");

                // Both the linear and the log mixing ratio items depend on the same column.
                if (hygrometerLabInstrumentData.WaterVaporMixingRatioIndex >= 0)
                {
                    displayGUI.AddPlotsMenuItem("Hygrometer Lab Instrument", Color.DarkBlue, "Hyg Lab Water Vapor Mixing Ratio");
                    displayGUI.AddPlotsMenuItem("Hygrometer Lab Instrument", Color.DarkBlue, "Hyg Lab Water Vapor Mixing Ratio (Log)");
                }

                // Only the raw frost coverage index is checked, although that plot also draws the
                // corrected frost coverage column.
                if (hygrometerLabInstrumentData.FrostCoverageIndex >= 0)
                    displayGUI.AddPlotsMenuItem("Hygrometer Lab Instrument", Color.Green, "Hyg Lab Frost Coverage");

                if (hygrometerLabInstrumentData.MirrorHeaterPWMIndex >= 0)
                {
                    displayGUI.AddPlotsMenuItem("Hygrometer Lab Instrument", Color.Green, "Hyg Lab Mirror Heater PWM and Integral");
                }

                if (hygrometerLabInstrumentData.FlowRateIndex >= 0)
                    displayGUI.AddPlotsMenuItem("Hygrometer Lab Instrument", Color.Purple, "Hyg Lab Flow Rate");
            }

            // The output and flow-loading options are added whatever columns exist.
            displayGUI.AddOptionsMenuItem("File Outputs", "Output NASA Ames File");
            displayGUI.AddOptionsMenuItem("File Outputs", "Output Edited Lab Instrument CSV File");
            displayGUI.AddOptionsMenuItem("Load Flow Rate Data");

            // Header names, units and flag types come from the data object's header dictionary and
            // are passed to the GUI together with the time and frostpoint indices.
            List<string> headerKeyForDefaults = hygrometerLabInstrumentData.HeaderDict.GetHeaderFieldNames();
            List<string> unitsForDefaults = hygrometerLabInstrumentData.HeaderDict.GetHeaderFieldUnits();
            List<DataModels.DataRow.FlagType> flagTypesForDefaults = hygrometerLabInstrumentData.HeaderDict.GetHeaderFieldFlagTypes();
            displayGUI.SetPlottingDataSelections(dataSet, headerKeyForDefaults, unitsForDefaults, flagTypesForDefaults,
                                                 hygrometerLabInstrumentData.SecSinceMidnightIndex,
                                                 hygrometerLabInstrumentData.FrostpointDegCIndex);

            // The pressure adjustment box is enabled only when both the pressure column and the
            // column storing the applied offset exist, which AdjustValue also requires.
            if ((hygrometerLabInstrumentData.PressureIndex >= 0) && (hygrometerLabInstrumentData.PressureOffsetIndex >= 0))
            {
                // Shows the offset stored in the first row; AdjustValue writes the same offset to
                // every row, so any row would give the same value.
                displayGUI.SetPressureOffsetDisplay(dataSet[0][hygrometerLabInstrumentData.PressureOffsetIndex]);
                displayGUI.EnablePressureAdjustmentsBox(true);
            }
        }

        /// <summary>
        /// Returns false for message categories other than plots, options and value adjustments, so
        /// the caller can tell an unhandled message apart.
        /// </summary>
        public override bool ProcessMessage(Messaging.Message message)
        {
            bool isHandled = false;

            switch (message.MessageCategoryValue)
            {
                case Messaging.MessageCategory.PLOTS_MENU:
                    isHandled = PlotsMenuHandler(message.MessageName);
                    break;
                case Messaging.MessageCategory.OPTIONS_MENU:
                    isHandled = OptionsMenuHandler(message.MessageName);
                    break;
                case Messaging.MessageCategory.ADJUST_VALUE:
                    isHandled = AdjustValue(message.MessageName, message.MessageData);
                    break;
            }

            return isHandled;
        }

        /// <summary>
        /// Clears the current plot and rebuilds it for the named menu item, then rescales and
        /// redraws it. Returns false for an unknown name, but the plot has already been cleared and
        /// is still refreshed, empty. Errors are reported through ErrorStatusHandler rather than
        /// thrown, and isHandled stays true in that case.
        /// </summary>
        private bool PlotsMenuHandler(string name)
        {
            bool isHandled = true;
            try
            {
                // The plot control is fetched from the GUI on every call rather than cached.
                PlotControl currentPlotCntl = displayGUI.GetPlotControl();
                currentPlotCntl.ClearPlot();
                

                switch (name)
                {
                    // Each case builds one or more series from the same time column and a value
                    // column, then sets the titles and optionally fixed axis ranges.
                    case "Hyg Lab Frostpoint Temperature":
                        {
                            DataModels.PlottableData.SeriesSettings frostpointData =
                                new DataModels.PlottableData.SeriesSettings(dataSet, "Frostpoint Temperature",
                                                                            hygrometerLabInstrumentData.SecSinceMidnightIndex, 
                                                                            hygrometerLabInstrumentData.FrostpointDegCIndex);
                            // Rows are drawn in ascent mode, which also selects the AscentColor
                            // used for the series.
                            frostpointData.AscentDescentMode = DataModels.PlottableData.AscentDescentType.ASCENT;

                            // Points only; no connecting line is drawn between samples.
                            frostpointData.LineVisible = false;

                            currentPlotCntl.AddPlottableData(new DataModels.PlottableData(frostpointData));

                            currentPlotCntl.SetTitles("Frostpoint Temperature", "Seconds Since Midnight GMT", "Frostpoint Temperature [deg C]");
                            // The y range is fixed at -90 to 25 deg C, so values outside it are
                            // off screen until the user rescales.
                            currentPlotCntl.SetYAxisScale(-90, 25);
                        }
                        break;
                    case "Hyg Lab Water Vapor Mixing Ratio":
                        {
                            DataModels.PlottableData.SeriesSettings wvmrData =
                                new DataModels.PlottableData.SeriesSettings(dataSet, "Water Vapor Mixing Ratio",
                                                                            hygrometerLabInstrumentData.SecSinceMidnightIndex, 
                                                                            hygrometerLabInstrumentData.WaterVaporMixingRatioIndex);
                            wvmrData.AscentDescentMode = DataModels.PlottableData.AscentDescentType.ASCENT;
                            wvmrData.LineVisible = false;
                            currentPlotCntl.AddPlottableData(new DataModels.PlottableData(wvmrData));

                            currentPlotCntl.SetTitles("Water Vapor Mixing Ratio", "Seconds Since Midnight GMT", "WVMR [ppmv]");
                            // The linear plot fixes y at 0.1 to 1200 ppmv.
                            currentPlotCntl.SetYAxisScale(0.1, 1200);
                        }
                        break;
                    case "Hyg Lab Water Vapor Mixing Ratio (Log)":
                        {
                            DataModels.PlottableData.SeriesSettings wvmrData =
                                new DataModels.PlottableData.SeriesSettings(dataSet, "Water Vapor Mixing Ratio",
                                                                            hygrometerLabInstrumentData.SecSinceMidnightIndex, 
                                                                            hygrometerLabInstrumentData.WaterVaporMixingRatioIndex);
                            wvmrData.AscentDescentMode = DataModels.PlottableData.AscentDescentType.ASCENT;
                            wvmrData.LineVisible = false;
                            // Switches the y axis to logarithmic before the series is added; the
                            // lower bound of 0.1 set below keeps the range positive, as a log
                            // scale needs.
                            currentPlotCntl.SetYAxisType(AxisType.Log);
                            currentPlotCntl.AddPlottableData(new DataModels.PlottableData(wvmrData));

                            currentPlotCntl.SetTitles("Water Vapor Mixing Ratio (Log)", "Seconds Since Midnight GMT", "WVMR [ppmv]");
                            currentPlotCntl.SetYAxisScale(0.1, 5000);
                        }
                        break;
                    case "Hyg Lab Frost Coverage":
                        {
                            DataModels.PlottableData.SeriesSettings frostCoverageData =
                                new DataModels.PlottableData.SeriesSettings(dataSet, "Frost Coverage",
                                                                            hygrometerLabInstrumentData.SecSinceMidnightIndex, 
                                                                            hygrometerLabInstrumentData.FrostCoverageIndex);
                            frostCoverageData.AscentDescentMode = DataModels.PlottableData.AscentDescentType.ASCENT;
                            frostCoverageData.LineVisible = false;
                            currentPlotCntl.AddPlottableData(new DataModels.PlottableData(frostCoverageData));

                            // A second series from the corrected frost coverage column is drawn on
                            // the same axes, in green to tell it apart from the raw series.
                            DataModels.PlottableData.SeriesSettings correctedFrostCoverageData =
                                new DataModels.PlottableData.SeriesSettings(dataSet, "Corrected Frost Coverage",
                                                                            hygrometerLabInstrumentData.SecSinceMidnightIndex, 
                                                                            hygrometerLabInstrumentData.CorrectedFrostCoverageIndex);
                            correctedFrostCoverageData.AscentDescentMode = DataModels.PlottableData.AscentDescentType.ASCENT;
                            correctedFrostCoverageData.LineVisible = false;
                            correctedFrostCoverageData.AscentColor = Color.Green;
                            currentPlotCntl.AddPlottableData(new DataModels.PlottableData(correctedFrostCoverageData));

                            currentPlotCntl.SetTitles("Frost Coverage", "Seconds Since Midnight GMT", "ADC");
                        }
                        break;
                    case "Hyg Lab Mirror Heater PWM and Integral":
                        {
                            DataModels.PlottableData.SeriesSettings mirrorHeaterPWMData =
                                new DataModels.PlottableData.SeriesSettings(dataSet, "Mirror Heater PWM",
                                                                            hygrometerLabInstrumentData.SecSinceMidnightIndex, 
                                                                            hygrometerLabInstrumentData.MirrorHeaterPWMIndex);
                            mirrorHeaterPWMData.AscentDescentMode = DataModels.PlottableData.AscentDescentType.ASCENT;
                            mirrorHeaterPWMData.LineVisible = false;
                            currentPlotCntl.AddPlottableData(new DataModels.PlottableData(mirrorHeaterPWMData));

                            // The integral series shares the y axis with the heater PWM series and
                            // is drawn in red.
                            DataModels.PlottableData.SeriesSettings integralValueData =
                                new DataModels.PlottableData.SeriesSettings(dataSet, "Integral",
                                                                            hygrometerLabInstrumentData.SecSinceMidnightIndex, 
                                                                            hygrometerLabInstrumentData.IntegralValueIndex);
                            integralValueData.AscentDescentMode = DataModels.PlottableData.AscentDescentType.ASCENT;
                            integralValueData.LineVisible = false;
                            integralValueData.AscentColor = Color.Red;
                            currentPlotCntl.AddPlottableData(new DataModels.PlottableData(integralValueData));

                            currentPlotCntl.SetTitles("Mirror Heater PWM and Integral", "Integral Value", "Heater PWM");
                        }
                        break;
                    case "Hyg Lab Flow Rate":
                        {
                            // Pressure is put on the secondary y axis so that its scale of 0 to
                            // 1100 does not squash the flow values, which are scaled 0 to 10 on
                            // the primary axis.
                            DataModels.PlottableData.SeriesSettings pressureData =
                                new DataModels.PlottableData.SeriesSettings(dataSet, "Pressure",
                                                                        hygrometerLabInstrumentData.SecSinceMidnightIndex, 
                                                                        hygrometerLabInstrumentData.PressureIndex);
                            pressureData.IsY2Axis = true;
                            pressureData.AscentColor = Color.Red;
                            pressureData.LineVisible = false;
                            currentPlotCntl.AddPlottableData(new DataModels.PlottableData(pressureData));

                            DataModels.PlottableData.SeriesSettings flowRateData =
                                new DataModels.PlottableData.SeriesSettings(dataSet, "Flow Rate",
                                                                            hygrometerLabInstrumentData.SecSinceMidnightIndex, 
                                                                            hygrometerLabInstrumentData.FlowRateIndex);
                            // No AscentDescentMode is set for the flow series, so it uses the
                            // SeriesSettings default.
                            flowRateData.LineVisible = false;
                            currentPlotCntl.AddPlottableData(new DataModels.PlottableData(flowRateData));

                            currentPlotCntl.SetTitles("Flow Rate", "Seconds Since Midnight GMT", "Flow Rate [SLPM]");
                            // The secondary axis must be made visible, or the pressure series has
                            // no axis shown.
                            currentPlotCntl.SetY2Visible(true);
                            currentPlotCntl.SetYAxisScale(0, 10);
                            currentPlotCntl.SetY2AxisScale(0, 1100);
                        }
                        break;
                    // Unknown names fall through to the redraw below with an empty plot.
                    default:
                        isHandled = false;
                        break;
                }

                // Recomputes the axes after all series and scales are set, then repaints.
                currentPlotCntl.AxisChange();
                currentPlotCntl.RefreshPlot();
            }
            catch (Exception ex)
            {
                // The full exception text goes to the error handler, and the method still returns
                // the current isHandled value.
                ErrorStatusHandler.ReportError("Hygrometer Lab Inst. Plots Menu Error", ex.ToString());
            }
            return isHandled;
        }

        /// <summary>
        /// Performs file outputs and flow rate loading for the named option and returns false for
        /// an unknown name. Any exception, including a failed file write or a parse error, is
        /// reported through ErrorStatusHandler and not rethrown.
        /// </summary>
        private bool OptionsMenuHandler(string name)
        {
            bool isHandled = true;

            try
            {
                // The directory and the first row's date are read before the switch, so an empty
                // DataSet fails here for every option, including unknown names.
                string dir = dataSet.GetFileOutputDirectory();
                DateTime sampleTime = dataSet[0].DateTime;

                switch (name)
                {
                    // Runs both outputs through recursive calls; each call catches and reports its
                    // own errors, and their return values are discarded.
                    case "Output standard files":
                        OptionsMenuHandler("Output NASA Ames File");
                        OptionsMenuHandler("Output Edited Lab Instrument CSV File");
                        break;
                    case "Output NASA Ames File":
                        {
                            // The file name includes the first row's date; for a first row dated 5
                            // March 2019 the date part is 2019-03-05.
                            string outputFileName = Path.Combine(dir, string.Format("AQUAVIT-2_{0:d4}-{1:d2}-{2:d2}_DALMELIA_FPH_R0.nas",
                                sampleTime.Year, sampleTime.Month, sampleTime.Day));

                            FileHelper.WriteHygroLabInstrumentNASAAmesFile(outputFileName, hygrometerLabInstrumentData);
                        }
                        break;
                    case "Output Edited Lab Instrument CSV File":
                        {
                            // Uses the same date as the NASA Ames output, written with
                            // underscores, as in 2019_03_05.
                            string outputFileName = Path.Combine(dir, string.Format("hygro_control_output_edited_{0:d4}_{1:d2}_{2:d2}.csv",
                                sampleTime.Year, sampleTime.Month, sampleTime.Day));
                            FileHelper.WriteHygroLabInstrumentEditedCSVFile(outputFileName, hygrometerLabInstrumentData);
                        }
                        break;
                    case "Load Flow Rate Data":
                        {
                            // Opens a modal dialog; cancelling skips all loading and leaves the
                            // DataSet unchanged.
                            OpenFileDialog fd = new OpenFileDialog();
                            // Only CSV files whose names contain flow_meter_output are listed.
                            fd.Filter = "Flow Rate CSV Files|*flow_meter_output*.csv";
                            if (fd.ShowDialog() == DialogResult.OK)
                            {
                                string fileName = fd.FileName;

                                // A missing file throws, and the catch below reports it.
                                if (!File.Exists(fileName))
                                    throw new Exception("File does not exist for flow rate data loading: " + fileName);

                                StreamReader reader = new StreamReader(new FileStream(fileName, FileMode.Open, FileAccess.Read));

                                //  placeholder time base, replaced by midnight of the first record's day
                                DateTime dhtTimeStart = new DateTime(1900, 1, 1, 0, 0, 0);

                                //  if this DataSet doesn't have a flow rate column, add one and set up the display elements for plotting etc.
                                if (hygrometerLabInstrumentData.FlowRateIndex < 0)
                                {
                                    // AddColumn fills the new column with NaN and returns its
                                    // index, which is stored back into the data object so plots
                                    // and outputs find the new column. The plotting selections are
                                    // then refreshed to include it, and the Flow Rate menu item is
                                    // added here because SetupGUI only adds it when the column
                                    // already existed.
                                    hygrometerLabInstrumentData.FlowRateIndex = dataSet.AddColumn(double.NaN, "Flow Rate", "",
                                                                                                  DataModels.DataRow.FlagType.HYGRO_LAB_INSTRUMENT_FLAG);

                                    List<string> headerKeyForDefaults = hygrometerLabInstrumentData.HeaderDict.GetHeaderFieldNames();
                                    List<string> unitsForDefaults = hygrometerLabInstrumentData.HeaderDict.GetHeaderFieldUnits();
                                    List<DataModels.DataRow.FlagType> flagTypesForDefaults = hygrometerLabInstrumentData.HeaderDict.GetHeaderFieldFlagTypes();
                                    displayGUI.SetPlottingDataSelections(dataSet, headerKeyForDefaults, unitsForDefaults, flagTypesForDefaults,
                                                                         hygrometerLabInstrumentData.SecSinceMidnightIndex,
                                                                         hygrometerLabInstrumentData.FrostpointDegCIndex);

                                    displayGUI.AddPlotsMenuItem("Hygrometer Lab Instrument", Color.Purple, "Hyg Lab Flow Rate");
                                }

                                //  create a dictionary for quick look ups into the DataSet based on a contiguous epoch SecSinceMidnight
                                Dictionary<int, int> flightHashList = new Dictionary<int, int>();
                                // Maps each row's whole second since midnight to its row index, so
                                // a flow reading can find its row without a search.
                                for (int i = 0; i < dataSet.Count; i++)
                                {
                                    DataModels.DataRow dr = dataSet[i];
                                    // The cast truncates; for example, 3600.4 and 3600.9 both
                                    // become 3600.
                                    int secSinceMidnight = (int)dr[hygrometerLabInstrumentData.SecSinceMidnightIndex];
                                    // Dictionary.Add throws on a repeated key, so two rows sharing
                                    // a truncated second stop the whole load, and the error is
                                    // reported.
                                    flightHashList.Add(secSinceMidnight, i);
                                }

                                //skip header
                                reader.ReadLine();

                                // Flow values are written into rows as each line is read, so rows
                                // matched before a failing line keep their new values.
                                while (!reader.EndOfStream)
                                {
                                    string[] splString = reader.ReadLine().Split(',');
                                    // A line needs at least five comma-separated fields: date,
                                    // time, milliseconds, an unused fourth field, and flow.
                                    // Shorter lines are skipped.
                                    if (splString.Length > 4)
                                    {
                                        // DateTime.Parse uses the current culture to read the date
                                        // and time fields.
                                        DateTime preLocalTime = DateTime.Parse(splString[0] + " " + splString[1]);
                                        DateTime localTime = preLocalTime.AddMilliseconds(double.Parse(splString[2]));

                                        //  count seconds from midnight of the first record's day
                                        if (dhtTimeStart.Year == 1900)
                                        {
                                            // Only the first valid line sets the base, so later
                                            // readings past midnight count on beyond 86400. For
                                            // example, with a base of 00:00 on the first day,
                                            // 00:00:01 on the next day gives 86401, which matches
                                            // only if the DataSet's seconds also continue past
                                            // midnight.
                                            dhtTimeStart = new DateTime(localTime.Year, localTime.Month, localTime.Day, 0, 0, 0);
                                        }
                                        // Truncates to whole seconds; for example, 23:59:58 plus
                                        // 250 ms from midnight gives 86398.
                                        int readSec = (int)(localTime - dhtTimeStart).TotalSeconds;

                                        double readFlow = double.Parse(splString[4]);
                                        // Readings with no matching row are dropped. Several
                                        // readings in the same second each overwrite the row, so
                                        // the last one wins, and unmatched rows keep NaN or their
                                        // earlier value.
                                        if (flightHashList.ContainsKey(readSec))
                                        {
                                            int index = flightHashList[readSec];
                                            dataSet[index][hygrometerLabInstrumentData.FlowRateIndex] = readFlow;
                                        }
                                    }

                                }
                                // Closes the file before the flow plot below is redrawn with the
                                // newly loaded values.
                                reader.Close();

                                //  regenerate the flow rate plots with the new flow rate values loaded
                                PlotsMenuHandler("Hyg Lab Flow Rate");
                            }
                        }
                        break;
                    default:
                        isHandled = false;
                        break;
                }
            }
            catch (Exception ex)
            {
                ErrorStatusHandler.ReportError("Hygrometer Lab Inst. Options Menu Error", ex.ToString());
            }
            return isHandled;
        }

        /// <summary>
        /// Applies a value change from the GUI. There is no catch here, so a missing column or a
        /// value that is not a boxed double throws to the caller of ProcessMessage. Returns false
        /// for any name other than pressure offset.
        /// </summary>
        private bool AdjustValue(string name, object value)
        {
            bool isHandled = true;

            switch (name)
            {
                case "pressure offset":
                    {
                        // An unboxing cast, so a boxed value of any other type, such as an int,
                        // throws InvalidCastException.
                        double pressureOffsetValue = (double)value;

                        if (hygrometerLabInstrumentData.PressureIndex < 0)
                            throw new Exception("No pressure field found for offsetting");

                        if (hygrometerLabInstrumentData.PressureOffsetIndex < 0)
                            throw new Exception("No pressure offset field found in the data set");

                        // Both column indices are checked above, before any row is changed.
                        for (int i = 0; i < dataSet.Count; i++)
                        {
                            DataModels.DataRow dr = dataSet[i];
                            double pressure = dr[hygrometerLabInstrumentData.PressureIndex];
                            double offset = dr[hygrometerLabInstrumentData.PressureOffsetIndex];

                            // The offset column holds the offset already applied, so subtracting
                            // it recovers the unadjusted pressure and repeated changes replace the
                            // offset instead of adding to it. For example, pressure 500.0 with
                            // stored offset 2.0 and a new offset of 3.5 gives 498.0, then 501.5.
                            double originalPressure = pressure - offset;
                            double adjustedPressure = originalPressure + pressureOffsetValue;

                            dr[hygrometerLabInstrumentData.PressureIndex] = adjustedPressure;
                            // Stores the new offset so the next change can undo it.
                            dr[hygrometerLabInstrumentData.PressureOffsetIndex] = pressureOffsetValue;
                        }

                        // Pressure has changed in every row, so the data object recalculates the
                        // values derived from it before anything is redrawn.
                        hygrometerLabInstrumentData.RecalculateFromPressureOrAltitudeChange();
                        
                        // Redraws the linear mixing ratio plot to show the recalculated values,
                        // whichever plot was on screen before.
                        PlotsMenuHandler("Hyg Lab Water Vapor Mixing Ratio");
                    }
                    break;
                default:
                    isHandled = false;
                    break;

            }
            return isHandled;
        }



    }
}
