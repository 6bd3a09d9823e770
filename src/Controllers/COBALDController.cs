/*
 * Drives the COBALD part of the display. It builds the instrument's data model from the shared
 * data set and the radiosonde data, adds four entries under a COBALD plots menu, and draws the
 * requested series against radiosonde altitude. Messages reach it through ProcessMessage, which
 * sends plots-menu names to PlotsMenuHandler, while the options and adjust-value handlers claim
 * nothing. ShowDefaultPlot reuses the same handler with the backscatter entry.
 */
using SkySonde_Processor.DataModels;
using SkySonde_Processor.Messaging;

using System.Drawing;
using AllenLib;

namespace SkySonde_Processor.Controllers {
    public class COBALDController : AbstractController {

        /// <summary>
        /// Holds the same reference the base stores in baseDataSet, so both names reach one object.
        /// </summary>
        protected DataSet dataSet;
        protected COBALDData cobaldData;
        protected RadiosondeData radiosondeData;
        protected SetProgressDelegate setProgress;
        public COBALDData CobaldData { get { return cobaldData; } }

        /// <summary>
        /// The base constructor runs first and registers this controller for messages; the
        /// radiosonde data, progress delegate and COBALD model are set afterwards.
        /// </summary>
        public COBALDController(DataSet dataSet, RadiosondeData radiosondeData, IDisplayGUI displayGUI, SetProgressDelegate setProgress) : base(dataSet, displayGUI) {
            this.dataSet = dataSet;
            this.radiosondeData = radiosondeData;
            this.setProgress = setProgress;
            cobaldData = new COBALDData(dataSet, radiosondeData);
        }

        public override void InitialCalculations() {
            cobaldData.InitialCalculations();
        }
        public override void UpdateGUIInformationDisplays() {
            // Appends to the main information text rather than replacing it;
            // ClearGUIInformationDisplays is what empties it.
            displayGUI.AppendMainInformationText(string.Format("     COBALD #: {0}\n", cobaldData.SondeNumber));
        }
        /// <summary>
        /// The four menu texts are the same strings the switch in PlotsMenuHandler matches, so
        /// renaming one without the other sends that entry to the default case.
        /// </summary>
        public override void SetupGUI() {
            UpdateGUIInformationDisplays();
            displayGUI.AddPlotsMenuItem("COBALD", Color.Purple, "COBALD Backscatter Signal");
            displayGUI.AddPlotsMenuItem("COBALD", Color.Purple, "COBALD Backscatter Signal (log)");
            displayGUI.AddPlotsMenuItem("COBALD", Color.Purple, "COBALD Monitor");
            displayGUI.AddPlotsMenuItem("COBALD", Color.Purple, "COBALD Internal Temperature");
        }
        public override bool ProcessMessage(Message message) {
            bool returnValue = false;
            // Categories other than the three listed leave the result false.
            switch(message.MessageCategoryValue) {
                case MessageCategory.PLOTS_MENU: {
                        returnValue = PlotsMenuHandler(message.MessageName);
                        break;
                    }
                case MessageCategory.OPTIONS_MENU: {
                        returnValue = OptionsMenuHandler(message.MessageName);
                        break;
                    }
                case MessageCategory.ADJUST_VALUE: {
                        returnValue = AdjustValue(message.MessageName, message.MessageData);
                        break;
                    }
            }
            return returnValue;
        }
        /// <summary>
        /// Returns true for a recognised plot name and false otherwise. The plot is cleared and
        /// every series flagged before the switch, so an unknown name still leaves an empty,
        /// refreshed plot. An exception is reported and not rethrown, and the method then returns
        /// whatever returnValue holds, which is true unless the default case already ran.
        /// </summary>
        private bool PlotsMenuHandler(string name) {
            bool returnValue = true;
            try {
                PlotControl theGraphControl = displayGUI.GetPlotControl();
                theGraphControl.ClearPlot();
                theGraphControl.FlagAllPlottableDataSeries = true;
                DataModels.PlottableData.SeriesSettings seriesSettings;
                switch(name) {
                    case "COBALD Backscatter Signal": {
                            // Each series pairs an instrument column on x with the radiosonde
                            // altitude column on y, and ascent and descent get different colours.
                            seriesSettings = new DataModels.PlottableData.SeriesSettings(dataSet, "COBALD Red Backscatter Signal", cobaldData.RedBackscatterIndex, radiosondeData.AltitudeIndex);
                            seriesSettings.AscentColor = Color.Red;
                            seriesSettings.DescentColor = Color.Pink;
                            seriesSettings.LineVisible = true;
                            theGraphControl.AddPlottableData(new DataModels.PlottableData(seriesSettings));

                            seriesSettings = new DataModels.PlottableData.SeriesSettings(dataSet, "COBALD Blue Backscatter Signal", cobaldData.BlueBackscatterIndex, radiosondeData.AltitudeIndex);
                            seriesSettings.AscentColor = Color.Blue;
                            seriesSettings.DescentColor = Color.LightBlue;
                            seriesSettings.LineVisible = true;
                            theGraphControl.AddPlottableData(new DataModels.PlottableData(seriesSettings));

                            theGraphControl.SetTitles("COBALD Backscatter Signal", "Backscatter Signal [counts]", "Altitude [km]");
                            break;
                        }

                        case "COBALD Backscatter Signal (log)": {
                            seriesSettings = new DataModels.PlottableData.SeriesSettings(dataSet, "COBALD Red Backscatter Signal", cobaldData.RedBackscatterIndex, radiosondeData.AltitudeIndex);
                            seriesSettings.AscentColor = Color.Red;
                            seriesSettings.DescentColor = Color.Pink;
                            // Unlike the linear plot, LineVisible is not set here, and the x axis
                            // is switched to logarithmic before each series is added.
                            theGraphControl.SetXAxisType(ZedGraph.AxisType.Log);
                            theGraphControl.AddPlottableData(new DataModels.PlottableData(seriesSettings));

                            seriesSettings = new DataModels.PlottableData.SeriesSettings(dataSet, "COBALD Blue Backscatter Signal", cobaldData.BlueBackscatterIndex, radiosondeData.AltitudeIndex);
                            seriesSettings.AscentColor = Color.Blue;
                            seriesSettings.DescentColor = Color.LightBlue;
                            theGraphControl.SetXAxisType(ZedGraph.AxisType.Log);
                            theGraphControl.AddPlottableData(new DataModels.PlottableData(seriesSettings));

                            // Fixes the x range to five decades, 10 to 1,000,000 counts, after
                            // both series are in place.
                            theGraphControl.SetXAxisScale(10, 1000000);
                            theGraphControl.SetTitles("COBALD Backscatter Signal", "Backscatter Signal [counts]", "Altitude [km]");
                            break;
                        }

                        case "COBALD Monitor": {
                            seriesSettings = new DataModels.PlottableData.SeriesSettings(dataSet, "COBALD Red Monitor", cobaldData.RedMonitorIndex, radiosondeData.AltitudeIndex);
                            seriesSettings.AscentColor = Color.Red;
                            seriesSettings.DescentColor = Color.Pink;
                            seriesSettings.LineVisible = true;
                            theGraphControl.AddPlottableData(new DataModels.PlottableData(seriesSettings));

                            seriesSettings = new DataModels.PlottableData.SeriesSettings(dataSet, "COBALD Blue Monitor", cobaldData.BlueMonitorIndex, radiosondeData.AltitudeIndex);
                            seriesSettings.AscentColor = Color.Blue;
                            seriesSettings.DescentColor = Color.LightBlue;
                            seriesSettings.LineVisible = true;
                            theGraphControl.AddPlottableData(new DataModels.PlottableData(seriesSettings));

                            theGraphControl.SetTitles("COBALD Monitor", "Monitor Value [counts]", "Altitude [km]");
                            break;
                        }
                    case "COBALD Internal Temperature": {
                            // Only one series, with no colours set, so the SeriesSettings defaults
                            // apply.
                            seriesSettings = new DataModels.PlottableData.SeriesSettings(dataSet, "COBALD Internal Temperature", cobaldData.InternalTemperatureIndex, radiosondeData.AltitudeIndex);
                            seriesSettings.LineVisible = true;
                            theGraphControl.AddPlottableData(new DataModels.PlottableData(seriesSettings));


                            theGraphControl.SetTitles("COBALD Internal Temperature", "Temperature [deg C]", "Altitude [km]");
                            break;
                        }
                    default: {
                            returnValue = false;
                            break;
                        }
                }
                // Axis rescaling and refresh run on every path through the switch, including the
                // default.
                theGraphControl.AxisChange();
                theGraphControl.RefreshPlot();
            }
            catch(System.Exception ex) {
                ErrorStatusHandler.ReportError("COBALD plots menu handler error", ex.ToString());
            }
            return returnValue;
        }
        /// <summary>
        /// No options or value adjustments are handled; both handlers return false.
        /// </summary>
        protected bool OptionsMenuHandler(string name) {
            return false;
        }
        protected bool AdjustValue(string name, object value) {
            return false;
        }
        /// <summary>
        /// The handler's return value is discarded here.
        /// </summary>
        public override void ShowDefaultPlot() {
            PlotsMenuHandler("COBALD Backscatter Signal");
        }
    }
}
