using AllenLib;
using MathNet.Numerics;
using System;
using System.Diagnostics.Eventing.Reader;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using ZedGraph;
using SkySonde_Processor.DataModels;
using static SkySonde_Processor.DataModels.PlottableData;
using static SkySonde_Processor.Messaging.MessageCategory;


namespace SkySonde_Processor.Controllers
{
    /// <summary>
    /// The Controller class containing the code to handle all of the functions between the GUI and the DataModel for LEVL100 files
    /// </summary>
    public class LEVL100Controller : ControllerContainer
    {
        /// <summary>
        /// Ref the dataset
        /// </summary>
        protected DataModels.DataSet dataSet;

        /// <summary>
        /// A ref to the LEV / L100 data model
        /// </summary>
        protected DataModels.LEVL100Data levL100Data;

        /// <summary>
        /// A delegate method
        /// </summary>
        protected AbstractController.SetProgressDelegate setProgress;

        // Random number generator used to vary the colors and symbols of the MLS profiles on plots
        private readonly Random random = new Random();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="dataSet">A reference to the DataSet object</param>
        /// <param name="displayGUI">A reference to the class functioning as the things display interface</param>
        public LEVL100Controller(DataModels.DataSet dataSet, IDisplayGUI displayGUI,
            AbstractController.SetProgressDelegate setProgress)
            : base(dataSet, displayGUI)
        {
            this.dataSet = dataSet;
            // Create the LEV / L100 data model
            levL100Data = new DataModels.LEVL100Data(dataSet, setProgress);
            // Receive the SetProgress delegate from the file selector form
            this.setProgress = setProgress;
        }

        /// <summary>
        /// Do the initial calculations for the data
        /// </summary>
        public override void InitialCalculations()
        {
            levL100Data.InitialCalculations();
        }

        /// <summary>
        /// Show the default plot for the radiosonde data
        /// </summary>
        public override void ShowDefaultPlot()
        {
            // The default plot prefers ozone, then frostpoint, then temperature. A negative field
            // index means the file has no such column, so the first field present decides.
            if (levL100Data.OzonePressureIndex >= 0)
                 PlotsMenuHandler("LEV Ozone Pressure");
            else if (levL100Data.HygroFrostpointIndex >= 0)
                PlotsMenuHandler("LEV Frostpoint");
            else
                PlotsMenuHandler("LEV Temperature");
        }

        /// <summary>
        /// Update the GUI with information about the data files (e.g. flight number, start time, etc.)
        /// </summary>
        public override void UpdateGUIInformationDisplays()
        {
            // Main info text box
            displayGUI.AppendMainInformationText(
                $"     Flight #: {levL100Data.FlightNumber}\n" +
                $"  Launch Date: {levL100Data.LaunchDateTime.ToShortDateString()} [GMT]\n" +
                $"  Launch Time: {levL100Data.LaunchDateTime.ToLongTimeString()} [GMT]\n" +
                $"      Station: {levL100Data.StationLocation}\n");
            // The hygrometer line is added only when the file supplies a hygrometer number.
            if (levL100Data.HygrometerNumber != "")
            {
                displayGUI.AppendMainInformationText(
                $" Hygro Number: {levL100Data.HygrometerNumber}\n");
            }
        }

        /// <summary>
        /// Set up the GUI for the radiosonde data
        /// </summary>
        public override void SetupGUI()
        {
            // Disable adjustment boxes
            displayGUI.EnableOzoneAdjustmentsBox(false);
            displayGUI.EnablePressureAdjustmentsBox(false);
            // The temperature and altitude indexes are passed as the default x and y selections
            // for the data-selection controls.
            displayGUI.SetPlottingDataSelections(dataSet, dataSet.HeaderDict.GetHeaderFieldNames(),
                dataSet.HeaderDict.GetHeaderFieldUnits(),
                dataSet.HeaderDict.GetHeaderFieldFlagTypes(),
                levL100Data.TemperatureIndex,
                levL100Data.AltitudeIndex);

            // Clear the plot menu
            displayGUI.ClearMenuItems();

            // Add menu items to plot data
            displayGUI.AddPlotsMenuItem("LEV / L100", Color.Black, "LEV Pressure");
            displayGUI.AddPlotsMenuItem("LEV / L100", Color.Black, "LEV Temperature");
            displayGUI.AddPlotsMenuItem("LEV / L100", Color.Black, "LEV Humidity");

            // Add the ozone plot items if the data has ozone fields
            if (levL100Data.OzonePressureIndex >= 0)
                displayGUI.AddPlotsMenuItem("LEV / L100", Color.Green, "LEV Ozone Pressure");

            if (levL100Data.OzoneMixingRatioIndex >= 0)
                displayGUI.AddPlotsMenuItem("LEV / L100", Color.Green, "LEV Ozone Mixing Ratio");

            // Add these plots items if we have LEV hygro processing
            if (levL100Data.HygroFrostpointIndex >= 0)
                displayGUI.AddPlotsMenuItem("LEV / L100", Color.DarkBlue, "LEV Frostpoint");
            // The MLS comparison plots draw the hygrometer WVMR series as their reference, so they
            // are offered only when that field exists. They do not check MLSDataSet, and the plot
            // method throws when it is null.
            if (levL100Data.HygroWVMRIndex >= 0)
            {
                displayGUI.AddPlotsMenuItem("LEV / L100", Color.DarkBlue, "LEV Hygro WVMR (strat, linear)");
                displayGUI.AddPlotsMenuItem("LEV / L100", Color.DarkBlue, "LEV Hygro WVMR (full, log)");
                displayGUI.AddPlotsMenuItem("LEV / L100", Color.Red, "MLS WVMR (Strat, Linear) Satellite/LEV Comparison");
                displayGUI.AddPlotsMenuItem("LEV / L100", Color.Red, "MLS WVMR (Full, Log) Satellite/LEV Comparison");
            }

            // Add options to export MLS satellite data
            if (levL100Data.MLSDataSet != null)
                displayGUI.AddOptionsMenuItem("File Outputs", "Output water vapor MLS satellite CSV file");

            // Update the displays
            UpdateGUIInformationDisplays();
        }

        /// <summary>
        /// Message handler for GUI/Controller communication
        /// </summary>
        /// <param name="message">The message object</param>
        /// <returns>Status of the messageName processing request</returns>
        public override bool ProcessMessage(Messaging.Message message)
        {
            // ADJUST_VALUE and any unlisted category fall through with false, meaning the message
            // was not handled.
            bool success = false;
            switch (message.MessageCategoryValue)
            {
                case Messaging.MessageCategory.PLOTS_MENU:
                    try { success = PlotsMenuHandler(message.MessageName); }
                    catch (Exception e) { ErrorStatusHandler.ReportError("LEV / L100 Plots Menu Error", e.ToString()); }
                    break;
                case Messaging.MessageCategory.OPTIONS_MENU:
                    success = OptionsMenuHandler(message.MessageName);
                    break;
                case Messaging.MessageCategory.ADJUST_VALUE:
                    break;
            }
            return success;
        }

        /// <summary>
        /// Handle plot selections
        /// </summary>
        /// <param name="name">The name of the selection</param>
        /// <returns>Indication of whether the name was handled or not</returns>
        protected bool PlotsMenuHandler(string name)
        {
            // The plot is cleared before the name is checked. An unrecognised name therefore
            // leaves an empty plot and returns false.
            bool success = true;
            var plotControl = displayGUI.GetPlotControl();
            plotControl.ClearPlot();
            DataModels.PlottableData.SeriesSettings settings;

            switch (name)
            {
                case "LEV Pressure":
                    // Pressure vs. Altitude
                    settings = new(dataSet, "Pressure", levL100Data.PressureIndex, levL100Data.AltitudeIndex);
                    settings.LineVisible = true;
                    plotControl.AddPlottableData(new DataModels.PlottableData(settings));

                    // Set titles and labels
                    plotControl.SetTitles("LEV / L100 Pressure", "Pressure [mb]", "Altitude [km]");
                    break;

                case "LEV Temperature":
                    // Temperature vs. Altitude
                    settings = new(dataSet, "Temperature", levL100Data.TemperatureIndex, levL100Data.AltitudeIndex);
                    settings.LineVisible = true;
                    plotControl.AddPlottableData(new DataModels.PlottableData(settings));

                    // Set titles and labels
                    plotControl.SetTitles("LEV / L100 Temperature", "Temperature [deg C]", "Altitude [km]");
                    break;

                case "LEV Humidity":
                    // Humidity vs. Altitude
                    settings = new(dataSet, "Humidity", levL100Data.HumidityIndex, levL100Data.AltitudeIndex);
                    settings.LineVisible = true;
                    plotControl.AddPlottableData(new DataModels.PlottableData(settings));

                    // Set titles and labels
                    plotControl.SetTitles("LEV / L100 Humidity", "Relative Humidity [%]", "Altitude [km]");
                    break;

                case "LEV Ozone Pressure":
                    // Ozone Pressure vs. Altitude
                    settings = new(dataSet, "Ozone Pressure", levL100Data.OzonePressureIndex, levL100Data.AltitudeIndex);
                    settings.LineVisible = true;
                    plotControl.AddPlottableData(new DataModels.PlottableData(settings));

                    // Set titles and labels
                    plotControl.SetTitles("LEV / L100 Ozone Pressure", "Ozone Pressure [mPa]", "Altitude [km]");
                    break;

                case "LEV Ozone Mixing Ratio":
                    // Ozone Mixing Ratio vs. Altitude
                    settings = new(dataSet, "Ozone Mixing Ratio", levL100Data.OzoneMixingRatioIndex, levL100Data.AltitudeIndex);
                    settings.LineVisible = true;
                    // The log axis suits mixing ratios that span several orders of magnitude.
                    plotControl.SetXAxisType(AxisType.Log);
                    plotControl.AddPlottableData(new DataModels.PlottableData(settings));

                    // Set titles and labels
                    plotControl.SetTitles("LEV / L100 Ozone Mixing Ratio", "Ozone Mixing Ratio [ppmv]", "Altitude [km]");
                    break;

                // Air temperature, radiosonde frostpoint and hygrometer frostpoint share one axis.
                // The legend is turned on below so the three can be told apart.
                case "LEV Frostpoint":
                    // Frostpoint vs. Altitude
                    settings = new(dataSet, "Temperature", levL100Data.TemperatureIndex,
                        levL100Data.AltitudeIndex);
                    settings.LineVisible = true;
                    settings.AscentColor = Color.Red;
                    settings.DescentColor = Color.Orange;
                    plotControl.AddPlottableData(new DataModels.PlottableData(settings));

                    settings = new(dataSet, "Radiosonde Frostpoint", levL100Data.RadiosondeFrostpointIndex,
                        levL100Data.AltitudeIndex);
                    // This series leaves LineVisible unset, unlike the other two.
                    settings.AscentColor = Color.Purple;
                    settings.DescentColor = Color.Pink;
                    plotControl.AddPlottableData(new DataModels.PlottableData(settings));

                    settings = new(dataSet, "Hygrometer Frostpoint", levL100Data.HygroFrostpointIndex,
                        levL100Data.AltitudeIndex);
                    settings.LineVisible = true;
                    plotControl.AddPlottableData(new DataModels.PlottableData(settings));

                    // Set titles and labels
                    plotControl.SetTitles("LEV / L100 Frostpoint Temperature", "Temperature [deg C]", "Altitude [km]");
                    plotControl.SetLegendVisible(true);
                    break;

                case "LEV Hygro WVMR (full, log)":
                    // WVMR vs. Altitude
                    settings = new(dataSet, "Hygrometer WVMR", levL100Data.HygroWVMRIndex,
                        levL100Data.AltitudeIndex);
                    settings.LineVisible = true;
                    plotControl.SetXAxisType(AxisType.Log);
                    plotControl.AddPlottableData(new DataModels.PlottableData(settings));

                    // Set titles and labels
                    plotControl.SetTitles("LEV / L100 Water Vapor Mixing Ratio", "WVMR [ppmv]", "Altitude [km]");
                    break;

                case "LEV Hygro WVMR (strat, linear)":
                    // WVMR vs. Altitude
                    settings = new(dataSet, "Hygrometer WVMR", levL100Data.HygroWVMRIndex,
                        levL100Data.AltitudeIndex);
                    settings.LineVisible = true;
                    plotControl.AddPlottableData(new DataModels.PlottableData(settings));

                    // Set axes to linear (default)
                    plotControl.SetXAxisType(AxisType.Linear);
                    // The stratospheric view is fixed at 10–30 km altitude and 0–10 ppmv.
                    plotControl.SetYAxisScale(10.0, 30.0);
                    plotControl.SetXAxisScale(0.0, 10.0);

                    // Set titles and labels
                    plotControl.SetTitles("LEV / L100 Water Vapor Mixing Ratio", "WVMR [ppmv]", "Altitude [km]");
                    break;

                // true selects the stratospheric linear view, and false selects the full log view.
                case "MLS WVMR (Strat, Linear) Satellite/LEV Comparison":
                    ShowMLSSatellitePlot(plotControl, true);
                    break;

                case "MLS WVMR (Full, Log) Satellite/LEV Comparison":
                    ShowMLSSatellitePlot(plotControl, false);
                    break;

                default:
                    success = false;
                    break;
            }

            // Make sure the plot is set to the right dimensions
            plotControl.AxisChange();

            // Refresh the plot
            plotControl.RefreshPlot();

            return success;
        }

       /// <summary>
        /// Handle the control data options menu
        /// </summary>
        /// <param name="message">The message</param>
        /// <returns>Success or failure indication</returns>
        protected bool OptionsMenuHandler(string message)
        {
            bool success = true;

            switch (message)
            {
                // Both menu entries only start the MLS download, because this file type has no
                // other downloads.
                case "Start MLS Water Download":
                case "Start All Downloads":
                    levL100Data.StartMLSDownloading();
                    break;

                case "Output water vapor MLS satellite CSV file":
                    // The method returns true here after reporting the error, so the message
                    // counts as handled even though no file is written.
                    if (levL100Data.MLSDataSet == null)
                    {
                        ErrorStatusHandler.ReportError("Missing MLS data for file output", "No MLSDataSet available in hygrometer data for file output");
                        return true;
                    }

                    string directory = dataSet.GetFileOutputDirectory();

                    // Year is padded to four digits and month and day to two, so month 3 becomes
                    // "03". Files for the same flight and MLS version are named the same and land
                    // in the same directory.
                    var mlsSatelliteFilePath = Path.Combine(directory, $"{levL100Data.FlightNumber}_{levL100Data.LaunchDateTime.Year:d4}_{levL100Data.LaunchDateTime.Month:d2}_{levL100Data.LaunchDateTime.Day:d2}_MLS_{SkySonde_Processor.Properties.Settings.Default.mlsVersion}_WVMR.csv");

                    // The MLS data set, the flight details and the source file name all go into
                    // the CSV.
                    FileHelper.OutputWaterMLSSatelliteCSVFile(mlsSatelliteFilePath,
                       levL100Data.MLSDataSet,
                       levL100Data.FlightNumber, levL100Data.LaunchDateTime,
                       levL100Data.StationLocation,
                       levL100Data.StationLatitude, levL100Data.StationLongitude,
                       levL100Data.HygrometerNumber, double.NaN, levL100Data.DataSet.Filename);
                    break;
                default:
                    success = false;
                    break;
            }
            return success;
        }

        /// <summary>
        /// Show the comparison of the hygrometer WVMR with the MLS satellite profiles
        /// </summary>
        private void ShowMLSSatellitePlot(PlotControl plotControl, bool isStrat)
        {
            // Check if MLS data has already been downloaded
            if (levL100Data.MLSDataSet == null)
                throw new Exception("The MLS data downloader has not been started... the MLSData object is null");

            // MLSDataSet must already exist, or the check above throws. While the download is
            // still running, the method returns with only a warning on the graph. The caller still
            // rescales and refreshes the empty plot.
            bool stillDownloading = !levL100Data.MLSDataSet.IsMLSDownloadingFinished();
            if (stillDownloading)
            {
                ErrorStatusHandler.ReportStatusMessage("Still downloading MLS satellite WVMR data, try again later");
                plotControl.SetGraphWarningText("Still downloading MLS satellite WVMR data, try again later");
                return;
            }

            // Having no profiles is reported but does not stop the plot. The profile loop then
            // runs zero times, and the hygrometer, median and FPH series are still added.
            if (levL100Data.MLSDataSet.NumMLSProfiles <= 0)
                ErrorStatusHandler.ReportStatusErrorMessage("No MLS satellite water vapor data found");

            // Add the LEV WVMR profile
            PlottableData.SeriesSettings settings;
            // The hygrometer profile gets larger line and symbol sizes so it stands out among the
            // many MLS profiles.
            settings = new(dataSet, "Hygrometer WVMR",
                 levL100Data.HygroWVMRIndex, levL100Data.AltitudeIndex);
            settings.LineSize = 5;
            settings.SymbolSize = 5;
            plotControl.AddPlottableData(new PlottableData(settings));

            // Add the MLS satellite profiles
            for (int i = 0; i < levL100Data.MLSDataSet.NumMLSProfiles; i++)
            {
                // Each MLS profile is a separate column of the MLS data set, placed one after
                // another from MLSProfilesStartIndex. With a start index of 5, profile i = 2 reads
                // column 7. The label gives latitude and longitude to three decimals plus the
                // profile time, so profiles can be told apart in the legend.
                settings = new(levL100Data.MLSDataSet, $"MLS {levL100Data.MLSDataSet.MLSProfileLatitudeList[i]:0.000} {levL100Data.MLSDataSet.MLSProfileLongitudeList[i]:0.000} {levL100Data.MLSDataSet.MLSProfileDateTimeList[i].ToString("yyyy/MM/dd HH:mm:ss")}", levL100Data.MLSDataSet.MLSProfilesStartIndex + i, levL100Data.MLSDataSet.MLSAltitudeIndex);
                // MLS profiles are plotted as ascent only and without ascent/descent wording in
                // their legend labels.
                settings.AscentDescentMode = AscentDescentType.ASCENT;
                settings.UseAscentDescentLabels = false;
                // Only the red channel varies. Random.Next excludes its upper bound, so red runs
                // from 50 to 255 and no profile comes out near black. The colours change on every
                // redraw because the generator belongs to the controller.
                settings.AscentColor = Color.FromArgb(random.Next(50, 256), 0, 0);
                var definedSymbols = Enum.GetValues(typeof(SymbolType));
                // The symbol is drawn from every SymbolType value. None is swapped for Circle so
                // each profile still shows markers, which makes Circle twice as likely as any
                // other symbol.
                var dSymType = (SymbolType)definedSymbols.GetValue(random.Next(0, definedSymbols.Length));
                if (dSymType == SymbolType.None) dSymType = SymbolType.Circle;
                settings.SymbolType = dSymType;
                settings.SymbolSize = 5;
                plotControl.AddPlottableData(new PlottableData(settings));
            }

            // Add the MLS median
            settings = new(levL100Data.MLSDataSet, "MLS Median",
                   levL100Data.MLSDataSet.MLSMedianIndex, levL100Data.MLSDataSet.MLSAltitudeIndex);
            settings.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
            settings.AscentColor = Color.Orange;
            settings.SymbolType = SymbolType.Square;
            settings.SymbolSize = 8;
            plotControl.AddPlottableData(new PlottableData(settings));

            // Add the FPH on MLS (AK) profile
            settings = new(levL100Data.MLSDataSet, "FPH on MLS (AK)",
                levL100Data.MLSDataSet.FPHOnMLSAKIndex, levL100Data.MLSDataSet.MLSAltitudeIndex);
            settings.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
            settings.AscentColor = Color.Cyan;
            settings.SymbolType = SymbolType.Square;
            settings.SymbolSize = 8;
            plotControl.AddPlottableData(new PlottableData(settings));

            // Set axes types
            if (isStrat)
            {
                // Uses the same fixed stratospheric window as the "LEV Hygro WVMR (strat, linear)"
                // plot, so the two views line up.
                plotControl.SetXAxisType(AxisType.Linear);
                plotControl.SetYAxisScale(10.0, 30.0);
                plotControl.SetXAxisScale(0.0, 10.0);
            }
            else
            {
                // The full profile uses a log x axis and fixes only the altitude range, 0–30 km.
                // The x range is left to the automatic scaling in AxisChange.
                plotControl.SetXAxisType(AxisType.Log);
                plotControl.SetYAxisScale(0.0, 30.0);
            }
            // Set titles and labels
            string graphTitle = $"MLS {SkySonde_Processor.Properties.Settings.Default.mlsVersion} WVMR Comparison (+/- {SkySonde_Processor.Properties.Settings.Default.mlsCoincidenceHours:0.} Hrs, {SkySonde_Processor.Properties.Settings.Default.mlsCoincidenceDegLat:0.} Deg Lat, {SkySonde_Processor.Properties.Settings.Default.mlsCoincidenceDegLon:0.} Deg Lon)";
            // The coincidence windows in the title use the "0." format, which rounds to whole
            // numbers, so 2.4 hours shows as "2".
            plotControl.SetTitles(graphTitle, "Water Vapor Mixing Ratio [ppmv]", "Altitude [km]");
        }
    }
}
