/*
 * Connects one radiosonde flight's processed data to the application's GUI and message system. The
 * constructor wraps the data set in a RadiosondeData that holds derived values and column indices.
 * SetupGUI fills the information text, the pressure offset field and the plot and option menus.
 * ProcessMessage then sends each incoming message by category to one of three handlers, and each
 * handler switches on the message name, so menu strings and case labels must match exactly. The
 * plot handler rebuilds the plot from RadiosondeData columns. The option and adjust handlers
 * recompute derived data and post follow-up messages, so a station altitude change posts "New
 * Surface or Launch Info", which in turn posts "Recalculate From Pressure Or Altitude Change".
 */
using QuavedexLib;
using System;
using System.IO;
using RadiosondeParsingLibrary;
using SkySonde_Processor.Controllers;
using System.Linq;
using SkySonde_Processor.DataModels;
using PressureAltitudeSource = SkySonde_Processor.DataModels.PressureAltitudeSource;
using SkySonde_Processor.Messaging;
using ZedGraph;

namespace SkySonde_Processor.Controllers
{
    /// <summary>
    /// Radiosonde-specific controller: it owns the RadiosondeData for one flight and answers plot,
    /// option and value-adjustment messages by name.
    /// </summary>
    public class RadiosondeController : AbstractController
    {
        /// <summary>
        /// The data set that all radiosonde series settings read their columns from; the
        /// constructor hands the same instance to the base constructor and to RadiosondeData.
        /// </summary>
        protected DataSet dataSet;
        /// <summary>
        /// Holds the flight's derived values and column indices; every handler reads from or
        /// recomputes through this one instance.
        /// </summary>
        protected RadiosondeData radiosondeData;
        /// <summary>
        /// Progress callback that takes a percentage; it is called with 25, 75 and 100 during a
        /// launch-info recalculation and is passed to any NWSProfileDataSet built here.
        /// </summary>
        protected SetProgressDelegate setProgress;

        /// <summary>
        /// Read-only access to the RadiosondeData the constructor created.
        /// </summary>
        public RadiosondeData RadiosondeData
        {
            get { return radiosondeData; }
        }

        /// <summary>
        /// Controls the plots and other data handling for a Radiosonde flight
        /// </summary>
        /// <param name="dataSet"></param>
        /// <param name="initialPressureSource"></param>
        /// <param name="initialAltitudeSource"></param>
        /// <param name="displayGUI"></param>
        public RadiosondeController(DataSet dataSet,
            PressureAltitudeSource.PressureSource initialPressureSource,
            PressureAltitudeSource.AltitudeSource initialAltitudeSource,
            IDisplayGUI displayGUI, SetProgressDelegate setProgress)
            : base(dataSet, displayGUI)
        {
            this.dataSet = dataSet;
            // RadiosondeData is built from the setProgress parameter, not the field, so it does
            // not matter that the field is assigned on the next line.
            this.radiosondeData = new RadiosondeData(dataSet, initialPressureSource, initialAltitudeSource, setProgress);
            this.setProgress = setProgress;
        }

        /// <summary>
        /// Delegates entirely to RadiosondeData; the "Flags Changed" option runs the same
        /// calculation again.
        /// </summary>
        public override void InitialCalculations()
        {
            radiosondeData.InitialCalculations();
        }

        public override void ShowDefaultPlot()
        {
            // Reuses the plot menu handler with the same name string as the first plot menu item;
            // the handler's return value is ignored here.
            PlotsMenuHandler("Radiosonde Air Temperature");
        }

        /// <summary>
        /// Sends the Controller's radiosonde data to the display window
        /// </summary>
        public override void UpdateGUIInformationDisplays()
        {
            // Builds one block of text and appends it to the main display, with labels padded by
            // leading spaces so the colons line up. Custom formats round values: "0.00" turns
            // 1013.256 into "1013.26", "0.000000" keeps six decimals for coordinates, and "0"
            // prints the line counts as whole numbers. The short date and long time strings follow
            // the current culture's formatting.
            displayGUI.AppendMainInformationText(
                $"     Flight #: {radiosondeData.FlightNumber}\n" +
                $"  Launch Date: {radiosondeData.LaunchDateTime.ToShortDateString()} [GMT]\n" +
                $"  Launch Time: {radiosondeData.LaunchDateTime.ToLongTimeString()} [GMT]\n" +
                $" Radiosonde #: {radiosondeData.RadiosondeNumber}\n" +
                $"      RS Type: {ExtraCalculations.GetStringFromRadiosondeType(radiosondeData.RadiosondeType)}\n" +
                $"   Surf Press: {radiosondeData.SurfacePressure:0.00} [mb]\n" +
                $"    Surf Temp: {radiosondeData.SurfaceTemperature:0.00} [deg C]\n" +
                $"     Surf Hum: {radiosondeData.SurfaceHumidity:0.00} [%]\n" +
                $"  Station Lat: {radiosondeData.StationLatitude:0.000000} [deg]\n" +
                $"  Station Lon: {radiosondeData.StationLongitude:0.000000} [deg]\n" +
                $"   Trop 1 Alt: {radiosondeData.Trop1Altitude:0.000} [km]\n" +
                $"   Trop 2 Alt: {radiosondeData.Trop2Altitude:0.000} [km]\n" +
                $"     Turn Alt: {radiosondeData.TurnAltitude:0.000} [km]\n" +
                $"   Turn Press: {radiosondeData.TurnPressure:0.00} [mb]\n" +
                $"  Avg Sig Str: {radiosondeData.AverageSignalStrength:0.00} [%]\n" +
                $"Poss Coll Per: {radiosondeData.PercentPossibleDataCollected:0.00} [%]\n" +
                $" Avg Asc Rate: {radiosondeData.AverageAscentRate:0.00} [m/s]\n" +
                $" Avg Des Rate: {radiosondeData.AverageDescentRate:0.00} [m/s]\n" +
                $"Num Asc Lines: {radiosondeData.AscentDataLineCount:0}\n" +
                $"Num Des Lines: {radiosondeData.DescentDataLineCount:0}\n");

            // Keeps the GUI pressure offset field in step with the value RadiosondeData currently
            // holds.
            displayGUI.SetPressureOffsetDisplay(radiosondeData.CurrentPressureOffset);
        }

        /// <summary>
        /// Called to prepare the GUI for this flight. The plot names added here are the message
        /// names that PlotsMenuHandler matches, so a renamed item needs its case label renamed too.
        /// </summary>
        public override void SetupGUI()
        {
            UpdateGUIInformationDisplays();
            displayGUI.EnablePressureAdjustmentsBox(true);
            displayGUI.SetPressureOffsetDisplay(radiosondeData.CurrentPressureOffset);

            //Plot menu setup
            displayGUI.AddPlotsMenuItem("Radiosonde", System.Drawing.Color.Black, "Radiosonde Air Temperature");
            // Temperature, humidity and frostpoint plots are always offered; the items below
            // depend on which columns the flight has.
            displayGUI.AddPlotsMenuItem("Radiosonde", System.Drawing.Color.Black, "Radiosonde Humidity");
            displayGUI.AddPlotsMenuItem("Radiosonde", System.Drawing.Color.Black, "Radiosonde Frostpoint");
            // A negative column index means the column is absent, so GPS plots are offered only
            // when both latitude and longitude columns exist.
            if (radiosondeData.GPSLatitudeIndex >= 0 && radiosondeData.GPSLongitudeIndex >= 0)
            {
                // The latitude-versus-longitude plot also needs a station latitude above -80; a
                // station at -85 gets the two wind plots but no track plot.
                if (radiosondeData.StationLatitude > -80)
                    displayGUI.AddPlotsMenuItem("Radiosonde", System.Drawing.Color.Black, "GPS Latitude vs Longitude");
                displayGUI.AddPlotsMenuItem("Radiosonde", System.Drawing.Color.Black, "GPS Wind Speed");
                displayGUI.AddPlotsMenuItem("Radiosonde", System.Drawing.Color.Black, "GPS Wind Direction");
            }
            displayGUI.AddPlotsMenuItem("Radiosonde", System.Drawing.Color.Black, "Rise Rate");
            // Signal strength plots need the signal column; the distance and elevation plots also
            // need GPS position.
            if (radiosondeData.RadiosondeSignalStrengthIndex >= 0)
            {
                displayGUI.AddPlotsMenuItem("Radiosonde", System.Drawing.Color.Black, "Signal Strength");
                if (radiosondeData.GPSLatitudeIndex >= 0 && radiosondeData.GPSLongitudeIndex >= 0)
                {
                    displayGUI.AddPlotsMenuItem("Radiosonde", System.Drawing.Color.Black, "Signal Strength vs Distance from Launch");
                    displayGUI.AddPlotsMenuItem("Radiosonde", System.Drawing.Color.Black, "Signal Strength vs Elevation Angle");
                }
            }
            // The NWS comparison items are always added in red; the check that NWS data exists
            // happens only when one of them is chosen.
            displayGUI.AddPlotsMenuItem("Radiosonde", System.Drawing.Color.Red, "NWS Temperature Comparison");
            displayGUI.AddPlotsMenuItem("Radiosonde", System.Drawing.Color.Red, "NWS RH Comparison");
            displayGUI.AddPlotsMenuItem("Radiosonde", System.Drawing.Color.Red, "NWS Wind Speed Comparison");
            displayGUI.AddPlotsMenuItem("Radiosonde", System.Drawing.Color.Red, "NWS Wind Direction Comparison");

            //Options menu setup
            displayGUI.AddOptionsMenuItem("File Outputs", "*** Output test eclipse forecast file");
        }

        /// <summary>
        /// Returns true only when one of the three handlers recognised the name; any other category
        /// returns false, so the caller knows this controller did not consume it.
        /// </summary>
        public override bool ProcessMessage(Message message)
        {
            bool messageHandled = false;
            switch (message.MessageCategoryValue)
            {
                case MessageCategory.PLOTS_MENU:
                    messageHandled = PlotsMenuHandler(message.MessageName);
                    break;
                case MessageCategory.OPTIONS_MENU:
                    messageHandled = OptionsMenuHandler(message.MessageName);
                    break;
                case MessageCategory.ADJUST_VALUE:
                    messageHandled = AdjustValue(message.MessageName, message.MessageData);
                    break;
            }

            return messageHandled;
        }

        /// <summary>
        /// The plot is cleared before the name is matched, so even an unknown name leaves an empty
        /// plot. Cases that break out of the switch fall through to AxisChange and RefreshPlot; the
        /// early returns skip both. On an exception the error is reported and messageHandled is
        /// returned unchanged, which is usually true.
        /// </summary>
        protected bool PlotsMenuHandler(string name)
        {
            bool messageHandled = true;
            try
            {
                var plotControl = this.displayGUI.GetPlotControl();
                plotControl.ClearPlot();

                PlottableData.SeriesSettings ps;
                switch (name)
                {
                    case "Radiosonde Air Temperature":
                        // The outer and inner tests are the same, so a second tropopause marker is
                        // only considered when a first one exists. With FirstTropopauseRowIndex
                        // 120 and SecondTropopauseRowIndex -1, only the orange marker is added.
                        if (this.radiosondeData.FirstTropopauseRowIndex >= 0)
                        {
                            //add the tropopause markers on the radiosonde air temp plot
                            if (this.radiosondeData.FirstTropopauseRowIndex >= 0)
                            {
                                // The marker uses the corrected temperature and altitude columns,
                                // the same pair as the corrected temperature series added below.
                                var tropoTool = new PlottableTropopauseMarker(radiosondeData,
                                    radiosondeData.RadiosondeCorrTemperatureIndex, radiosondeData.AltitudeIndex,
                                    PlottableTropopauseMarker.TropopauseType.first);
                                plotControl.AddPlottableMarker(tropoTool, System.Drawing.Color.Orange);
                            }

                            if (this.radiosondeData.SecondTropopauseRowIndex >= 0)
                            {
                                var tropoTool = new PlottableTropopauseMarker(radiosondeData,
                                    radiosondeData.RadiosondeCorrTemperatureIndex, radiosondeData.AltitudeIndex,
                                    PlottableTropopauseMarker.TropopauseType.second);
                                plotControl.AddPlottableMarker(tropoTool,
                                    System.Drawing.Color.OrangeRed);
                            }
                        }

                        // The corrected temperature is shown for the descent only, in purple. The
                        // raw temperature series that follows uses default settings and is drawn
                        // for whatever the default ascent/descent mode covers.
                        ps = new PlottableData.SeriesSettings(dataSet, "Radiosonde Corr Temp",
                            radiosondeData.RadiosondeCorrTemperatureIndex, radiosondeData.AltitudeIndex);
                        ps.AscentDescentMode = PlottableData.AscentDescentType.DESCENT;
                        ps.DescentColor = System.Drawing.Color.Purple;
                        plotControl.AddPlottableData(new PlottableData(ps));

                        ps = new PlottableData.SeriesSettings(dataSet, "Radiosonde Temperature",
                            radiosondeData.RadiosondeTemperatureIndex, radiosondeData.AltitudeIndex);
                        plotControl.AddPlottableData(new PlottableData(ps));

                        plotControl.SetTitles("Radiosonde Air Temperature", "Temperature [deg C]", "Altitude [km]");
                        break;

                    case "Radiosonde Humidity":
                        ps = new PlottableData.SeriesSettings(dataSet, "Radiosonde Humidity",
                            radiosondeData.RadiosondeHumidityIndex, radiosondeData.AltitudeIndex);
                        plotControl.AddPlottableData(new PlottableData(ps));

                        plotControl.SetTitles("Radiosonde Humidity", "Relative Humidity [%]", "Altitude [km]");
                        break;

                    case "Radiosonde Frostpoint":
                        // The air temperature is overlaid in red and dark red so the frostpoint
                        // can be compared with it on one axis.
                        ps = new PlottableData.SeriesSettings(dataSet, "Radiosonde Temperature",
                            radiosondeData.RadiosondeTemperatureIndex, radiosondeData.AltitudeIndex);
                        ps.AscentColor = System.Drawing.Color.Red;
                        ps.DescentColor = System.Drawing.Color.DarkRed;
                        plotControl.AddPlottableData(new PlottableData(ps));

                        ps = new PlottableData.SeriesSettings(dataSet, "Radiosonde Frostpoint",
                            radiosondeData.RadiosondeFrostpointIndex, radiosondeData.AltitudeIndex);
                        plotControl.AddPlottableData(new PlottableData(ps));

                        plotControl.SetTitles("Radiosonde Frostpoint Temperature", "Temperature [deg C]",
                            "Altitude [km]");
                        break;

                    case "GPS Latitude vs Longitude":
                        // Longitude is the X column and latitude the Y column, giving a map-like
                        // track.
                        ps = new PlottableData.SeriesSettings(dataSet, "GPS Latitude vs Longitude",
                            radiosondeData.GPSLongitudeIndex, radiosondeData.GPSLatitudeIndex);
                        plotControl.AddPlottableData(new PlottableData(ps));

                        plotControl.SetTitles("GPS Latitude vs Longitude", "Longitude [deg]", "Latitude [deg]");

                        break;

                    case "GPS Wind Speed":
                        ps = new PlottableData.SeriesSettings(dataSet, "GPS Wind Speed",
                            radiosondeData.GPSWindSpeedIndex, radiosondeData.AltitudeIndex);
                        plotControl.AddPlottableData(new PlottableData(ps));

                        plotControl.SetTitles("GPS Wind Speed", "Wind Speed [m/s]", "Altitude [km]");
                        // Fixes the X axis at 0 to 80 m/s; faster winds fall outside the visible
                        // range.
                        plotControl.SetXAxisScale(0, 80);
                        break;

                    case "GPS Wind Direction":
                        ps = new PlottableData.SeriesSettings(dataSet, "GPS Wind Direction",
                            radiosondeData.GPSWindDirectionIndex, radiosondeData.AltitudeIndex);
                        ps.AscentColor = System.Drawing.Color.Red;
                        ps.DescentColor = System.Drawing.Color.Orange;
                        // Points are drawn without connecting lines, so a step from 359 to 1
                        // degree does not draw a line across the plot; the axis is fixed to 0–360
                        // below.
                        ps.LineVisible = false;
                        plotControl.AddPlottableData(new PlottableData(ps));

                        plotControl.SetTitles("GPS Wind Direction", "Wind Direction [deg]", "Altitude [km]");
                        plotControl.SetXAxisScale(0, 360);
                        break;

                    case "Rise Rate":
                        ps = new PlottableData.SeriesSettings(dataSet, "Rise Rate",
                            radiosondeData.RiseRateIndex, radiosondeData.AltitudeIndex);
                        plotControl.AddPlottableData(new PlottableData(ps));

                        plotControl.SetTitles("Rise Rate", "Rise Rate [m/s]", "Altitude [km]");
                        break;

                    case "Signal Strength":
                        // The menu only offers this item when the column exists, but a message
                        // with this name can arrive by name alone, so the index is checked again.
                        // Returning false here leaves the plot cleared and skips the refresh.
                        if (this.radiosondeData.RadiosondeSignalStrengthIndex < 0)
                            return false;
                        ps = new PlottableData.SeriesSettings(dataSet, "Signal Strength",
                            radiosondeData.RadiosondeSignalStrengthIndex, radiosondeData.AltitudeIndex);
                        // Points flagged as bad are hidden in all three signal strength plots.
                        ps.BadDataVisible = false;
                        plotControl.AddPlottableData(new PlottableData(ps));

                        plotControl.SetTitles("Signal Strength", "Signal Strength [% of full]", "Altitude [km]");
                        break;

                    case "Signal Strength vs Distance from Launch":
                        if (this.radiosondeData.RadiosondeSignalStrengthIndex < 0)
                            return false;
                        // The menu only checks the latitude and longitude columns, so the
                        // distance-from-launch column is checked separately here.
                        if (this.radiosondeData.GPSDistanceFromLaunchIndex < 0)
                            return false;
                        ps = new PlottableData.SeriesSettings(dataSet, "Signal Strength vs Distance from Launch",
                            radiosondeData.GPSDistanceFromLaunchIndex, radiosondeData.RadiosondeSignalStrengthIndex);
                        ps.BadDataVisible = false;
                        plotControl.AddPlottableData(new PlottableData(ps));

                        plotControl.SetTitles("Signal Strength vs Distance from Launch", "Distance from Launch [km]",
                            "Signal Strength [% of full]");
                        break;

                    case "Signal Strength vs Elevation Angle":
                        if (this.radiosondeData.RadiosondeSignalStrengthIndex < 0)
                            return false;
                        if (this.radiosondeData.GPSElevationAngleFromLaunchIndex < 0)
                            return false;
                        ps = new PlottableData.SeriesSettings(dataSet,
                            "Signal Strength vs Elevation Angle from Launch",
                            radiosondeData.GPSElevationAngleFromLaunchIndex,
                            radiosondeData.RadiosondeSignalStrengthIndex);
                        ps.BadDataVisible = false;
                        plotControl.AddPlottableData(new PlottableData(ps));

                        plotControl.SetTitles("Signal Strength vs Elevation Angle from Launch",
                            "Elevation angle [deg]",
                            "Signal Strength [% of full]");
                        // The X axis is reversed, so elevation angle decreases from left to right.
                        plotControl.SetXAxisReverse(true);
                        break;

                    case "NWS Temperature Comparison":
                        // A null NWSData means no NWS download was started, so this is reported as
                        // an error and the message counts as not handled.
                        if (this.radiosondeData.NWSData == null)
                        {
                            ErrorStatusHandler.ReportStatusErrorMessage(
                                "NWS download never started");
                            return false;
                        }

                        // While the download is still running, the plot is left cleared with a
                        // warning text and the message counts as handled; AxisChange and
                        // RefreshPlot are skipped by the return.
                        if (this.radiosondeData.NWSData.IsNWSDownloadFinished() == false)
                        {
                            ErrorStatusHandler.ReportStatusMessage(
                                "Still downloading NWS balloon data, try again later");
                            plotControl.SetGraphWarningText(
                                "Still downloading NWS balloon data, try again later");
                            return true;
                        }

                        // NWSData cannot be null at this point, so this only fires when the
                        // finished download has no entries. A new NWSProfileDataSet is then built
                        // from the launch time and station coordinates, and the plot continues
                        // with it. Only the temperature comparison does this; the other three
                        // comparisons go on with the existing data.
                        if (this.radiosondeData.NWSData == null || this.radiosondeData.NWSData.Count == 0)
                            this.radiosondeData.NWSData = new NWSProfileDataSet(
                                this.radiosondeData.LaunchDateTime,
                                this.radiosondeData.StationLatitude, this.radiosondeData.StationLongitude,
                                this.setProgress);

                        ps = new PlottableData.SeriesSettings(dataSet, "Radiosonde Corr Temp",
                            radiosondeData.RadiosondeCorrTemperatureIndex, radiosondeData.AltitudeIndex);
                        ps.AscentDescentMode = PlottableData.AscentDescentType.DESCENT;
                        ps.DescentColor = System.Drawing.Color.Purple;
                        plotControl.AddPlottableData(new PlottableData(ps));

                        ps = new PlottableData.SeriesSettings(dataSet, "Radiosonde Temperature",
                            radiosondeData.RadiosondeTemperatureIndex, radiosondeData.AltitudeIndex);
                        plotControl.AddPlottableData(new PlottableData(ps));

                        // NWS series read their X values from the named column and their Y values
                        // from column 1 of the NWS data set, plotted on the same altitude axis.
                        // They are drawn as ascent only, in red, without ascent/descent labels.
                        ps = new PlottableData.SeriesSettings(radiosondeData.NWSData, "NWS Temperature",
                            radiosondeData.NWSData.TemperatureIndex, 1);
                        ps.AscentColor = System.Drawing.Color.Red;
                        ps.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                        ps.UseAscentDescentLabels = false;
                        plotControl.AddPlottableData(new PlottableData(ps));

                        // The site name is joined into the format string, and the date parts are
                        // zero-padded: month 3, day 7 and hour 0 become "/03/07 at 00z", with the
                        // year padded to four digits.
                        var title = string.Format("NWS (" +
                                                  radiosondeData.NWSData.ClosestSite.Name +
                                                  @" on {0:d4}/{1:d2}/{2:d2} at {3:d2}z) Temperature Comparison",
                            radiosondeData.NWSData.UWYODate.Year, radiosondeData.NWSData.UWYODate.Month,
                            radiosondeData.NWSData.UWYODate.Day, radiosondeData.NWSData.UWYOHour);
                        plotControl.SetTitles(title, "Temperature [deg C]", "Altitude [km]");
                        break;

                    case "NWS RH Comparison":
                        if (this.radiosondeData.NWSData == null)
                        {
                            ErrorStatusHandler.ReportStatusErrorMessage(
                                "NWS download never started");
                            return false;
                        }

                        if (this.radiosondeData.NWSData.IsNWSDownloadFinished() == false)
                        {
                            ErrorStatusHandler.ReportStatusMessage(
                                "Still downloading NWS balloon data, try again later");
                            plotControl.SetGraphWarningText(
                                "Still downloading NWS balloon data, try again later");
                            return true;
                        }

                        ps = new PlottableData.SeriesSettings(dataSet, "Radiosonde Humidity",
                            radiosondeData.RadiosondeHumidityIndex, radiosondeData.AltitudeIndex);
                        plotControl.AddPlottableData(new PlottableData(ps));

                        // Same NWS series pattern as the temperature comparison, using the
                        // humidity column.
                        ps = new PlottableData.SeriesSettings(radiosondeData.NWSData, "NWS RH",
                            radiosondeData.NWSData.HumidityIndex, 1);
                        ps.AscentColor = System.Drawing.Color.Red;
                        ps.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                        ps.UseAscentDescentLabels = false;
                        plotControl.AddPlottableData(new PlottableData(ps));

                        // title was declared in the temperature case; all sections of a switch
                        // share one scope, and every case assigns it before use, so it can be
                        // reused here.
                        title = string.Format("NWS (" +
                                              radiosondeData.NWSData.ClosestSite.Name +
                                              @" on {0:d4}/{1:d2}/{2:d2} at {3:d2}z) RH Comparison",
                            radiosondeData.NWSData.UWYODate.Year, radiosondeData.NWSData.UWYODate.Month,
                            radiosondeData.NWSData.UWYODate.Day, radiosondeData.NWSData.UWYOHour);
                        plotControl.SetTitles(title, "RH [%]",
                            "Altitude [km]");
                        break;

                    case "NWS Wind Speed Comparison":
                        if (this.radiosondeData.NWSData == null)
                        {
                            ErrorStatusHandler.ReportStatusErrorMessage(
                                "NWS download never started");
                            return false;
                        }

                        if (this.radiosondeData.NWSData.IsNWSDownloadFinished() == false)
                        {
                            ErrorStatusHandler.ReportStatusMessage(
                                "Still downloading NWS balloon data, try again later");
                            plotControl.SetGraphWarningText(
                                "Still downloading NWS balloon data, try again later");
                            return true;
                        }

                        // The GPS wind speed series is added only if that column exists; the NWS
                        // series is always added, so the plot may show NWS data alone.
                        if (radiosondeData.GPSWindSpeedIndex >= 0)
                        {
                            ps = new PlottableData.SeriesSettings(dataSet, "GPS Wind Speed",
                                radiosondeData.GPSWindSpeedIndex, radiosondeData.AltitudeIndex);
                            plotControl.AddPlottableData(new PlottableData(ps));
                        }

                        ps = new PlottableData.SeriesSettings(radiosondeData.NWSData, "NWS Wind Speed",
                            radiosondeData.NWSData.WindSpeedIndex, 1);
                        ps.AscentColor = System.Drawing.Color.Red;
                        ps.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                        ps.UseAscentDescentLabels = false;
                        plotControl.AddPlottableData(new PlottableData(ps));

                        title = string.Format("NWS (" +
                                              radiosondeData.NWSData.ClosestSite.Name +
                                              @" on {0:d4}/{1:d2}/{2:d2} at {3:d2}z) Wind Speed Comparison",
                            radiosondeData.NWSData.UWYODate.Year, radiosondeData.NWSData.UWYODate.Month,
                            radiosondeData.NWSData.UWYODate.Day, radiosondeData.NWSData.UWYOHour);
                        plotControl.SetTitles(title, "Wind Speed [m/s]",
                            "Altitude [km]");
                        break;

                    case "NWS Wind Direction Comparison":
                        if (this.radiosondeData.NWSData == null)
                        {
                            ErrorStatusHandler.ReportStatusErrorMessage(
                                "NWS download never started");
                            return false;
                        }

                        if (this.radiosondeData.NWSData.IsNWSDownloadFinished() == false)
                        {
                            ErrorStatusHandler.ReportStatusMessage(
                                "Still downloading NWS balloon data, try again later");
                            plotControl.SetGraphWarningText(
                                "Still downloading NWS balloon data, try again later");
                            return true;
                        }

                        // As with wind speed, the GPS wind direction series is optional while the
                        // NWS series is always drawn.
                        if (radiosondeData.GPSWindDirectionIndex >= 0)
                        {
                            ps = new PlottableData.SeriesSettings(dataSet, "GPS Wind Direction",
                                radiosondeData.GPSWindDirectionIndex, radiosondeData.AltitudeIndex);
                            plotControl.AddPlottableData(new PlottableData(ps));
                        }

                        ps = new PlottableData.SeriesSettings(radiosondeData.NWSData, "NWS Wind Direction",
                            radiosondeData.NWSData.WindDirectionIndex, 1);
                        ps.AscentColor = System.Drawing.Color.Red;
                        ps.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                        ps.UseAscentDescentLabels = false;
                        plotControl.AddPlottableData(new PlottableData(ps));

                        title = string.Format("NWS (" +
                                              radiosondeData.NWSData.ClosestSite.Name +
                                              @" on {0:d4}/{1:d2}/{2:d2} at {3:d2}z) Wind Dir. Comparison",
                            radiosondeData.NWSData.UWYODate.Year, radiosondeData.NWSData.UWYODate.Month,
                            radiosondeData.NWSData.UWYODate.Day, radiosondeData.NWSData.UWYOHour);
                        plotControl.SetTitles(title, "Wind Direction [deg]",
                            "Altitude [km]");
                        break;

                    default:
                        // Unknown names return false, but the cleared plot is still rescaled and
                        // refreshed below.
                        messageHandled = false;
                        break;
                }

                // The axes are recalculated to fit the newly added series before the plot is
                // redrawn.
                plotControl.AxisChange();
                plotControl.RefreshPlot();
            }
            catch (Exception e)
            {
                // The full exception text, including its stack trace, goes to the error reporter,
                // and the exception is not rethrown.
                ErrorStatusHandler.ReportError("Radiosonde Plots Menu Error", e.ToString());
            }

            return messageHandled;
        }

        /// <summary>
        /// Matches option names the same way as the plot handler; unknown names return false, and
        /// on an exception the error is reported while messageHandled stays true.
        /// </summary>
        protected bool OptionsMenuHandler(string name)
        {
            bool messageHandled = true;
            try
            {
                switch (name)
                {
                    case "Start All Downloads":
                        // This is the only place in this class that starts NWS downloading; the
                        // NWS comparison plots report "never started" while NWSData is null.
                        radiosondeData.StartNWSDownloading();
                        break;

                    case "New Surface or Launch Info":
                        {
                            // Progress goes 25, 75, 100 around the two stages of this
                            // recalculation.
                            setProgress(25);
                            // The GPS geopotential pressure is recalculated first, then the
                            // pressure offset; both run before the recalculation message is
                            // posted.
                            this.radiosondeData.CalculateGPSGeopotPressure();
                            this.radiosondeData.CalculatePressureOffset();

                            setProgress(75);
                            // The follow-up recalculation is requested as an OPTIONS_MENU message;
                            // if this controller receives it, ProcessMessage routes it to the
                            // "Recalculate From Pressure Or Altitude Change" case below.
                            var msg = new Message(MessageCategory.OPTIONS_MENU,
                                "Recalculate From Pressure Or Altitude Change");
                            MessageHandler.Instance.SendMessage(msg);
                            // Existing curves and markers are told to update from the changed data
                            // instead of the plot being rebuilt through PlotsMenuHandler.
                            displayGUI.GetPlotControl().UpdateCurves();
                            displayGUI.GetPlotControl().UpdateMarkers();
                            displayGUI.GetPlotControl().RefreshPlot();
                            // The main text is appended rather than replaced, so it is cleared
                            // first to keep the new information from following the old.
                            ClearGUIInformationDisplays();
                            UpdateAllGUIInfo();
                            setProgress(100);
                            break;
                        }
                    case "Recalculate From Pressure Or Altitude Change":
                        // Runs only the recalculation, without refreshing the plot or information
                        // displays.
                        this.radiosondeData.RecalculateFromPressureOrAltitudeChange();
                        break;

                    case "Flags Changed":
                        // Redoes the initial calculations and the text displays; unlike the other
                        // recalculation cases, the plot curves are not updated here.
                        radiosondeData.InitialCalculations();
                        ClearGUIInformationDisplays();
                        UpdateAllGUIInfo();
                        break;

                    case "Recalculate winds":
                        // Recomputes the GPS winds, then updates the curves, markers and text the
                        // same way as the launch-info case.
                        this.radiosondeData.CalculateGPSWinds();
                        displayGUI.GetPlotControl().UpdateCurves();
                        displayGUI.GetPlotControl().UpdateMarkers();
                        displayGUI.GetPlotControl().RefreshPlot();
                        ClearGUIInformationDisplays();
                        UpdateAllGUIInfo();
                        break;

                    case "*** Output test eclipse forecast file":
                        {
                            // The KML file is written as "eclipse forecast.kml" into the data
                            // set's output directory.
                            var outputDir = dataSet.GetFileOutputDirectory();
                            FileHelper.WriteEclipseForecastKML(
                                Path.Combine(outputDir,
                                    "eclipse forecast.kml"), radiosondeData);
                            break;
                        }
                    default:
                        messageHandled = false;
                        break;
                }
            }
            catch (Exception e)
            {
                // Reported with the full exception text and not rethrown, like the plot handler.
                ErrorStatusHandler.ReportError("Radiosonde Options Menu Error", e.ToString());
            }

            return messageHandled;
        }

        /// <summary>
        /// The value is unboxed with a direct cast, so its boxed type must match exactly: a boxed
        /// int sent for "Station Latitude" throws InvalidCastException. This method has no try
        /// block, so that exception reaches the caller of ProcessMessage.
        /// </summary>
        protected bool AdjustValue(string name, object value)
        {
            bool messageHandled = true;
            switch (name)
            {
                case "Station Location":
                    // The location string is only stored; nothing is recalculated.
                    this.radiosondeData.StationLocation = (string) value;
                    break;

                case "Station Latitude":
                    this.radiosondeData.StationLatitude = (double) value;
                    // A latitude or longitude change recomputes the GPS angles from launch, which
                    // the distance and elevation signal plots use.
                    this.radiosondeData.CalculateGPSAnglesFromLaunch();
                    break;

                case "Station Longitude":
                    this.radiosondeData.StationLongitude = (double) value;
                    this.radiosondeData.CalculateGPSAnglesFromLaunch();
                    break;

                case "Station Altitude":
                    // Setting the launch altitude posts "New Surface or Launch Info", which
                    // recalculates the pressure offset, posts the pressure or altitude
                    // recalculation and refreshes the plot and text.
                    this.radiosondeData.LaunchAltitude = (double) value;
                    Message msg = new Message(MessageCategory.OPTIONS_MENU,
                        "New Surface or Launch Info");
                    MessageHandler.Instance.SendMessage(msg);
                    break;
                default:
                    // Unrecognised names are reported as not handled, so the caller can offer the
                    // message elsewhere.
                    messageHandled = false;
                    break;
            }

            return messageHandled;
        }
    }
}
