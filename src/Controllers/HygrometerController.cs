/*
 * Connects the frostpoint hygrometer data to the application's GUI, plot area and file exports.
 * The constructor builds a HygrometerData over the shared DataSet and radiosonde data, and
 * InitialCalculations hands off to it. SetupGUI then registers the plot and options menu entries
 * by name. Menu clicks come back through ProcessMessage, which passes the name to PlotsMenuHandler
 * or OptionsMenuHandler. These match the exact strings that SetupGUI registered. Satellite
 * comparison plots go through ShowMLSSatellitePlot, which draws downloaded satellite profiles or
 * reference sets next to the hygrometer profile. File outputs and recalculations go back to
 * HygrometerData and FileHelper.
 */
using QuavedexLib;
using MathNet.Numerics;
using MathNet.Numerics.LinearAlgebra;
using MLSSatelliteWVMRLibrary;
using SkySonde_Processor.DataModels;
using HygrometerCalibration = SkySonde_Processor.DataModels.HygrometerCalibration;
using SkySonde_Processor.Messaging;
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZedGraph;

namespace SkySonde_Processor.Controllers
{
    /// <summary>
    /// Each menu entry registered in SetupGUI is handled by a switch case with an identical literal
    /// string, so renaming an entry means changing it in both places.
    /// </summary>
    public class HygrometerController: AbstractController
    {
        /// <summary>
        /// Selects what ShowMLSSatellitePlot draws. LINEAR_STRAT and LOG_FULL draw individual
        /// downloaded profiles and set a coincidence-criteria title. MONTHLY_MEAN, CLIMATOLOGY and
        /// MEAN_CLIMATE draw reference datasets and keep their own titles.
        /// </summary>
        public enum MLSSatelliteWVMRPlotType
        {
            LINEAR_STRAT,
            LOG_FULL,
            MONTHLY_MEAN,
            CLIMATOLOGY,
            MEAN_CLIMATE
        }

        /// <summary>
        /// The same DataSet is handed to the base controller and to hygrometerData, so the column
        /// indices read from hygrometerData and radiosondeData all point into this one set.
        /// </summary>
        protected DataSet dataSet;
        protected HygrometerData hygrometerData;
        protected RadiosondeData radiosondeData;

        /// <summary>
        /// Used three ways: passed to HygrometerData, passed to the NDACC writer, and called
        /// directly with 50 and 100 while the launch-info recalculation runs.
        /// </summary>
        protected SetProgressDelegate setProgress;

        public HygrometerData HygroData { get { return hygrometerData; } }

        /// <summary>
        /// hygrometerData is created last, from the same dataSet, radiosondeData, calibrations and
        /// progress callback that the controller stores, so both objects work on the same columns.
        /// </summary>
        public HygrometerController(DataSet dataSet, RadiosondeData radiosondeData, HygrometerCalibration.ThermistorCalibrations thermistorCalibrations, IDisplayGUI displayGUI, SetProgressDelegate setProgress):base(dataSet, displayGUI)
        {
            this.dataSet = dataSet;
            this.radiosondeData = radiosondeData;
            this.setProgress = setProgress;
            hygrometerData = new HygrometerData(dataSet, radiosondeData, thermistorCalibrations, setProgress);
        }

        /// <summary>
        /// Picks the colour shade and marker shape for each satellite profile series. Each redraw
        /// can therefore style the same profile differently.
        /// </summary>
        protected Random random = new Random();

        /// <summary>
        /// Delegates fully to HygrometerData. The plots and info text below read columns that this
        /// computation fills in.
        /// </summary>
        public override void InitialCalculations()
        {
            hygrometerData.InitialCalculations();
        }

        public override void ShowDefaultPlot()
        {
            // Goes through the normal menu handler, so this string must match the first case in
            // PlotsMenuHandler exactly.
            this.PlotsMenuHandler("Water Vapor Mixing Ratio");
        }

        public override void UpdateGUIInformationDisplays()
        {
            // Total column water is shown with two decimals; for example 12.346 is displayed as
            // "12.35 [mm]".
            displayGUI.AppendMainInformationText(string.Format(" Hygrometer #: {0}\nHygro HW Vers: {1}\nTotal Col H2O: {2:0.00} [mm]\n", 
                hygrometerData.HygroThermistorCalibration.ThermistorNumber, hygrometerData.HygrometerHardwareVersion,
                hygrometerData.TotalColumnWaterLiquid));
        }

        /// <summary>
        /// Shows the info text first, then registers menu entries. Entries for optional channels
        /// are added only when their column index is zero or greater. A negative index means that
        /// channel is absent from the data, so its plot would have nothing to draw.
        /// </summary>
        public override void SetupGUI()
        {
            UpdateGUIInformationDisplays();

            displayGUI.AddPlotsMenuItem("Hygrometer", Color.Blue, "Water Vapor Mixing Ratio");
            displayGUI.AddPlotsMenuItem("Hygrometer", Color.Blue, "Frostpoint Temperature");
            displayGUI.AddPlotsMenuItem("Hygrometer", Color.Blue, "Hygrometer Relative Humidity");
            displayGUI.AddPlotsMenuItem("Hygrometer", Color.Blue, "Water Vapor Mixing Ratio (Log)");
            if (hygrometerData.FrostCoverageIndex >= 0)
                displayGUI.AddPlotsMenuItem("Hygrometer", Color.Blue, "Frost Coverage");
            if (hygrometerData.MirrorHeatIndex >= 0)
                displayGUI.AddPlotsMenuItem("Hygrometer", Color.Blue, "Mirror Heat");
            if (hygrometerData.OpticsBlockTemperatureIndex >= 0)
                displayGUI.AddPlotsMenuItem("Hygrometer", Color.Blue, "Optics Temperature");

            displayGUI.AddPlotsMenuItem("Hygrometer", Color.Red, "MLS WVMR (Strat, Linear) Satellite Comparison");
            displayGUI.AddPlotsMenuItem("Hygrometer", Color.Red, "MLS WVMR (Full, Log) Satellite Comparison");
            displayGUI.AddPlotsMenuItem("Hygrometer", Color.Red, "MLS WVMR (Climatology, Strat, Linear) Satellite Comparison");
            // The two mean-based comparison entries appear only for launches dated after 2023.
            if (radiosondeData.LaunchDateTime.Year > 2023 || (radiosondeData.LaunchDateTime.Year == 2024 && radiosondeData.LaunchDateTime.Month >= 1))
            {
                displayGUI.AddPlotsMenuItem("Hygrometer", Color.Red, "MLS WVMR (Mean, Strat, Linear) Satellite Comparison");
                displayGUI.AddPlotsMenuItem("Hygrometer", Color.Red, "MLS WVMR (Mean, Climatology, Strat, Linear) Satellite Comparison");
            }

            // Both PID plots need all three controller columns, so they are offered only when the
            // proportional, integral and differential indices are all present.
            if (hygrometerData.ProportionalValueTxIndex >= 0 && hygrometerData.IntegralValueTxIndex >= 0 && hygrometerData.DifferentialValueTxIndex >= 0)
            {
                displayGUI.AddPlotsMenuItem("Hygrometer", Color.Blue, "PID Values vs Time");
                displayGUI.AddPlotsMenuItem("Hygrometer", Color.Blue, "PID Values vs Altitude(km)");
            }

            displayGUI.AddOptionsMenuItem("Adjust Hygrometer Liquid/Ice Transition");
            displayGUI.AddOptionsMenuItem("Tweak Hygrometer PID");
            // The CSV export is offered only if satellite data existed when the menu was built.
            // The handler checks again, because the data can change afterwards.
            if(hygrometerData.MLSDataSet != null)
                displayGUI.AddOptionsMenuItem("File Outputs", "Output water vapor MLS satellite CSV file");
            displayGUI.AddOptionsMenuItem("File Outputs", "Output Water Vapor NDACC Ames file");
        }

        /// <summary>
        /// Returns true only when a handler recognised the message name. ADJUST_VALUE and any other
        /// category are ignored and return false.
        /// </summary>
        public override bool ProcessMessage(Messaging.Message message)
        {
            bool retVal = false;

            switch (message.MessageCategoryValue)
            {
                case MessageCategory.PLOTS_MENU:
                    retVal = PlotsMenuHandler(message.MessageName);
                    break;
                case MessageCategory.OPTIONS_MENU:
                    retVal = OptionsMenuHandler(message.MessageName);
                    break;
                case MessageCategory.ADJUST_VALUE:
                    break;
            }

            return retVal;
        }

        /// <summary>
        /// Clears the plot, adds the series for the named plot, then rescales and redraws. An
        /// unknown name still clears and redraws, which leaves an empty plot, and returns false. If
        /// an exception is caught, the error is reported but true is still returned, and the plot
        /// may be left partly built.
        /// </summary>
        protected bool PlotsMenuHandler(string name)
        {
            bool retVal = true;

            try
            {
                PlotControl plotControl = displayGUI.GetPlotControl();
                plotControl.ClearPlot();

                PlottableData.SeriesSettings seriesSettings;
                switch (name)
                {
                    case "Water Vapor Mixing Ratio":
                        // In the altitude plots the first index is the plotted value and the
                        // second is altitude. The PID-versus-time case swaps in elapsed seconds
                        // for the first index.
                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Water Vapor Mixing Ratio", hygrometerData.WaterVaporMixingRatioIndex, radiosondeData.AltitudeIndex);
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        plotControl.SetTitles("Water Vapor Mixing Ratio", "Mixing Ratio [ppmv]", "Altitude [km]");
                        // Limits the view to altitudes of 10 to 30 km and mixing ratios of 0 to 10
                        // ppmv.
                        plotControl.SetYAxisScale(10.0, 30.0);
                        plotControl.SetXAxisScale(0.0, 10.0000);
                        break;
                    case "Frostpoint Temperature":
                        // The radiosonde temperature is drawn in red shades so it stands apart
                        // from the frostpoint series added next, which keeps default colours.
                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Radiosonde Temperature", radiosondeData.RadiosondeTemperatureIndex, radiosondeData.AltitudeIndex);
                        seriesSettings.AscentColor = Color.Red;
                        seriesSettings.DescentColor = Color.DarkRed;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Frostpoint Temperature", hygrometerData.FrostpointIndex, radiosondeData.AltitudeIndex);
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        plotControl.SetTitles("Frostpoint Temperature", "Temperature [deg C]", "Altitude [km]");
                        break;
                    case "Hygrometer Relative Humidity":
                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Radiosonde RH", radiosondeData.RadiosondeHumidityIndex, radiosondeData.AltitudeIndex);
                        seriesSettings.AscentColor = Color.Red;
                        seriesSettings.DescentColor = Color.Orange;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Hygrometer RH", hygrometerData.RelativeHumidityIndex, radiosondeData.AltitudeIndex);
                        seriesSettings.AscentColor = Color.Blue;
                        seriesSettings.DescentColor = Color.Green;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        plotControl.SetTitles("Hygrometer Relative Humidity", "Relative Humidity [%]", "Altitude [km]");
                        plotControl.SetXAxisScale(0.0, 100.00);
                        break;
                    case "Water Vapor Mixing Ratio (Log)":
                        // Total column water goes on the secondary X axis and only its ascent is
                        // drawn, because it shares the altitude axis with the log-scaled mixing
                        // ratio.
                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Total Column Water", hygrometerData.TotalColumnWaterLiquidIndex, radiosondeData.AltitudeIndex);
                        seriesSettings.IsX2Axis = true;
                        seriesSettings.AscentColor = Color.LightBlue;
                        seriesSettings.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Water Vapor Mixing Ratio", hygrometerData.WaterVaporMixingRatioIndex, radiosondeData.AltitudeIndex);
                        // The X axis is switched to logarithmic before the mixing ratio is added.
                        // A value of zero or less cannot appear on a log scale.
                        plotControl.SetXAxisType(AxisType.Log);
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        plotControl.SetTitles("Water Vapor Mixing Ratio (log)", "Water Vapor Mixing Ratio [ppmv]", "Altitude [km]");
                        plotControl.SetX2Title("Total Column Water [mm]");
                        plotControl.SetX2Visible(true);
                        break;
                    case "Frost Coverage":
                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Frost Coverage", hygrometerData.FrostCoverageIndex, radiosondeData.AltitudeIndex);
                        seriesSettings.AscentColor = Color.Red;
                        seriesSettings.DescentColor = Color.DarkRed;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        // Raw and filtered frost coverage share one axis, so the filtering can be
                        // compared directly in ADC counts.
                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Filtered Frost Coverage", hygrometerData.FilteredFrostCoverageIndex, radiosondeData.AltitudeIndex);
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        plotControl.SetTitles("Frost Coverage", "Frost Coverage [ADC]", "Altitude [km]");
                        break;
                    case "Mirror Heat":
                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Mirror Heat", hygrometerData.MirrorHeatIndex, radiosondeData.AltitudeIndex);
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        plotControl.SetTitles("Mirror Heat", "Mirror Heat [PWM]", "Altitude [km]");
                        break;
                    case "Optics Temperature":
                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Optics Temperature", hygrometerData.OpticsBlockTemperatureIndex, radiosondeData.AltitudeIndex);
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        plotControl.SetTitles("Optics Temperature", "Optics Temperature [deg C]", "Altitude [km]");
                        break;
                    case "MLS WVMR (Strat, Linear) Satellite Comparison":
                        ShowMLSSatellitePlot(plotControl, MLSSatelliteWVMRPlotType.LINEAR_STRAT);
                        break;
                    case "MLS WVMR (Full, Log) Satellite Comparison":
                        ShowMLSSatellitePlot(plotControl, MLSSatelliteWVMRPlotType.LOG_FULL);
                        break;
                    case "MLS WVMR (Mean, Strat, Linear) Satellite Comparison":
                        ShowMLSSatellitePlot(plotControl, MLSSatelliteWVMRPlotType.MONTHLY_MEAN);
                        break;
                    case "MLS WVMR (Climatology, Strat, Linear) Satellite Comparison":
                        ShowMLSSatellitePlot(plotControl, MLSSatelliteWVMRPlotType.CLIMATOLOGY);
                        break;
                    case "MLS WVMR (Mean, Climatology, Strat, Linear) Satellite Comparison":
                        ShowMLSSatellitePlot(plotControl, MLSSatelliteWVMRPlotType.MEAN_CLIMATE);
                        break;
                    case "PID Values vs Time":
                        // Elapsed seconds goes in the slot that altitude holds in the other plots,
                        // so every PID term, the mirror heat and the frost coverage error are
                        // plotted against time in PWM counts.
                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Proportional Value", radiosondeData.ElapsedSecondsIndex, hygrometerData.ProportionalValueTxIndex);
                        seriesSettings.AscentColor = Color.LightGreen;
                        seriesSettings.DescentColor = Color.Green;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Integral Value", radiosondeData.ElapsedSecondsIndex, hygrometerData.IntegralValueTxIndex);
                        seriesSettings.AscentColor = Color.Orange;
                        seriesSettings.DescentColor = Color.Goldenrod;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Differential Value", radiosondeData.ElapsedSecondsIndex, hygrometerData.DifferentialValueTxIndex);
                        seriesSettings.AscentColor = Color.Pink;
                        seriesSettings.DescentColor = Color.Magenta;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Mirror Heat", radiosondeData.ElapsedSecondsIndex, hygrometerData.MirrorHeatIndex);
                        seriesSettings.AscentColor = Color.Red;
                        seriesSettings.DescentColor = Color.DarkRed;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Filtered Frost Coverage Error", radiosondeData.ElapsedSecondsIndex, hygrometerData.FilteredFrostCoverageErrorIndex);
                        seriesSettings.AscentColor = Color.SkyBlue;
                        seriesSettings.DescentColor = Color.DarkBlue;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Frostpoint Temperature", radiosondeData.ElapsedSecondsIndex, hygrometerData.FrostpointIndex);
                        // Frostpoint is in degrees, not PWM counts, so it goes on the secondary Y
                        // axis with its own title set below.
                        seriesSettings.IsY2Axis = true;
                        seriesSettings.AscentColor = Color.MediumPurple;
                        seriesSettings.DescentColor = Color.Purple;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        plotControl.SetTitles("PID vs Time", "Time(s)", "PWM Counts");
                        plotControl.SetY2Title("Frostpoint Temperature [deg C]");
                        break;
                    case "PID Values vs Altitude(km)":
                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Proportional Value", hygrometerData.ProportionalValueTxIndex, radiosondeData.AltitudeIndex);
                        seriesSettings.AscentColor = Color.LightGreen;
                        seriesSettings.DescentColor = Color.Green;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Integral Value", hygrometerData.IntegralValueTxIndex, radiosondeData.AltitudeIndex);
                        seriesSettings.AscentColor = Color.Orange;
                        seriesSettings.DescentColor = Color.Goldenrod;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Differential Value", hygrometerData.DifferentialValueTxIndex, radiosondeData.AltitudeIndex);
                        seriesSettings.AscentColor = Color.Pink;
                        seriesSettings.DescentColor = Color.Magenta;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Mirror Heat", hygrometerData.MirrorHeatIndex, radiosondeData.AltitudeIndex);
                        seriesSettings.AscentColor = Color.Red;
                        seriesSettings.DescentColor = Color.DarkRed;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Filtered Frost Coverage Error", hygrometerData.FilteredFrostCoverageErrorIndex, radiosondeData.AltitudeIndex);
                        seriesSettings.AscentColor = Color.SkyBlue;
                        seriesSettings.DescentColor = Color.DarkBlue;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        seriesSettings = new PlottableData.SeriesSettings(dataSet, "Frostpoint Temperature", hygrometerData.FrostpointIndex, radiosondeData.AltitudeIndex);
                        // In the altitude version the value axis is X, so frostpoint moves to the
                        // secondary X axis instead.
                        seriesSettings.IsX2Axis = true;
                        seriesSettings.AscentColor = Color.MediumPurple;
                        seriesSettings.DescentColor = Color.Purple;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));

                        plotControl.SetTitles("PID vs Altitude", "PWM Counts", "Altitude [km]");
                        plotControl.SetX2Title("Frostpoint Temperature [deg C]");
                        break;
                    default:
                        retVal = false;
                        break;
                }

                // Runs after every case, including the early returns from ShowMLSSatellitePlot. In
                // that situation only the warning text set on the plot is shown.
                plotControl.AxisChange();
                plotControl.RefreshPlot();
            }
            catch (Exception e)
            {
                // The whole exception text goes to the error reporter. Nothing is rethrown, so the
                // caller sees only the return value.
                ErrorStatusHandler.ReportError("Hygrometer Plots Menu Error", e.ToString());
            }

            return retVal;
        }

        /// <summary>
        /// Adds the series for one comparison type, then sets axis type and ranges. The coincidence
        /// title is set only for the two per-profile types. It throws when a required dataset is
        /// null, and PlotsMenuHandler catches and reports that.
        /// </summary>
        private void ShowMLSSatellitePlot(PlotControl plotControl, MLSSatelliteWVMRPlotType plotType)
        {
            // This check exempts only MONTHLY_MEAN. The climatology types therefore also require
            // at least one of the two downloaded sets to exist, even though they draw neither.
            if (this.hygrometerData.MLSDataSet == null && this.hygrometerData.MLSNRTDataSet == null && plotType != MLSSatelliteWVMRPlotType.MONTHLY_MEAN) throw new Exception("The MLS data downloader has not been started... the MLSDataSet (or NRT) object is null");

            PlottableData.SeriesSettings seriesSettings;

            if (plotType == MLSSatelliteWVMRPlotType.MONTHLY_MEAN)
            {
                // The monthly mean reference is drawn only as an ascent, with no ascent/descent
                // label. Orange diamonds set it apart from the hygrometer line.
                if (this.hygrometerData.MLSMonthlyMeanDataSet == null)
                    throw new Exception("Error Loading Monthly Mean Data");

                seriesSettings = new PlottableData.SeriesSettings(dataSet, "Water Vapor Mixing Ratio", hygrometerData.WaterVaporMixingRatioIndex, radiosondeData.AltitudeIndex);
                plotControl.AddPlottableData(new PlottableData(seriesSettings));

                seriesSettings = new PlottableData.SeriesSettings(this.hygrometerData.MLSMonthlyMeanDataSet, "2023 MLS Monthly Mean", this.hygrometerData.MLSMonthlyMeanDataSet.MLSMonthlyMeanIndex, this.hygrometerData.MLSMonthlyMeanDataSet.MLSAltitudeIndex);

                seriesSettings.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                seriesSettings.UseAscentDescentLabels = false;
                seriesSettings.AscentColor = Color.Orange;
                seriesSettings.SymbolType = SymbolType.Diamond;
                seriesSettings.SymbolSize = 8;
                plotControl.AddPlottableData(new PlottableData(seriesSettings));

                plotControl.SetTitles("MLS V5 WVMR 2023 Monthly Mean Comparison", "Mixing Ratio [ppmv]", "Altitude [km]");
            }
            else if (plotType == MLSSatelliteWVMRPlotType.CLIMATOLOGY)
            {
                // The climatology reference uses the same settings as the monthly mean but is
                // drawn in cyan, so both can share the MEAN_CLIMATE plot.
                if (this.hygrometerData.MLSClimatologyDataSet == null)
                    throw new Exception("Error Loading Climatology Data");

                seriesSettings = new PlottableData.SeriesSettings(dataSet, "Water Vapor Mixing Ratio", hygrometerData.WaterVaporMixingRatioIndex, radiosondeData.AltitudeIndex);
                plotControl.AddPlottableData(new PlottableData(seriesSettings));

                seriesSettings = new PlottableData.SeriesSettings(this.hygrometerData.MLSClimatologyDataSet, "2004-2022 Climatology", this.hygrometerData.MLSClimatologyDataSet.MLSClimatologyIndex, this.hygrometerData.MLSClimatologyDataSet.MLSAltitudeIndex);

                seriesSettings.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                seriesSettings.UseAscentDescentLabels = false;
                seriesSettings.AscentColor = Color.Cyan;
                seriesSettings.SymbolType = SymbolType.Diamond;
                seriesSettings.SymbolSize = 8;
                plotControl.AddPlottableData(new PlottableData(seriesSettings));

                plotControl.SetTitles("MLS V5 WVMR 2004-2022 Climatology Comparison", "Mixing Ratio [ppmv]", "Altitude [km]");
            }
            else if (plotType == MLSSatelliteWVMRPlotType.MEAN_CLIMATE)
            {
                if (this.hygrometerData.MLSClimatologyDataSet == null)
                    throw new Exception("Error Loading Climatology Data");
                if (this.hygrometerData.MLSMonthlyMeanDataSet == null)
                    throw new Exception("Error Loading Monthly Mean Data");

                seriesSettings = new PlottableData.SeriesSettings(dataSet, "Water Vapor Mixing Ratio", hygrometerData.WaterVaporMixingRatioIndex, radiosondeData.AltitudeIndex);
                plotControl.AddPlottableData(new PlottableData(seriesSettings));

                seriesSettings = new PlottableData.SeriesSettings(this.hygrometerData.MLSMonthlyMeanDataSet, "2023 MLS Monthly Mean", this.hygrometerData.MLSMonthlyMeanDataSet.MLSMonthlyMeanIndex, this.hygrometerData.MLSMonthlyMeanDataSet.MLSAltitudeIndex);

                seriesSettings.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                seriesSettings.UseAscentDescentLabels = false;
                seriesSettings.AscentColor = Color.Orange;
                seriesSettings.SymbolType = SymbolType.Diamond;
                seriesSettings.SymbolSize = 8;
                plotControl.AddPlottableData(new PlottableData(seriesSettings));

                seriesSettings = new PlottableData.SeriesSettings(this.hygrometerData.MLSClimatologyDataSet, "2004-2022 Climatology", this.hygrometerData.MLSClimatologyDataSet.MLSClimatologyIndex, this.hygrometerData.MLSClimatologyDataSet.MLSAltitudeIndex);

                seriesSettings.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                seriesSettings.UseAscentDescentLabels = false;
                seriesSettings.AscentColor = Color.Cyan;
                seriesSettings.SymbolType = SymbolType.Diamond;
                seriesSettings.SymbolSize = 8;
                plotControl.AddPlottableData(new PlottableData(seriesSettings));

                plotControl.SetTitles("MLS V5 WVMR 2004-2022 Climatology and 2023 Monthly Mean", "Mixing Ratio [ppmv]", "Altitude [km]");
            }
            else
            {
                // Near-real-time profiles are added before the final ones. If the final set is
                // still downloading, the near-real-time series already added stay on the plot when
                // the method returns.
                if (this.hygrometerData.MLSNRTDataSet != null)
                {
                    // Returns without adding series or setting axes or titles, so the user sees
                    // only the warning on the cleared plot.
                    if (!hygrometerData.MLSNRTDataSet.IsMLSDownloadingFinished())
                    {
                        ErrorStatusHandler.ReportStatusMessage("Still downloading NRT MLS satellite WVMR data, try again later");
                        plotControl.SetGraphWarningText("Still downloading NRT MLS satellite WVMR data, try again later");
                        return;
                    }
                    // An empty set is reported but not treated as an error; the loop below simply
                    // runs zero times.
                    if (!(hygrometerData.MLSNRTDataSet.NumMLSProfiles > 0))
                        ErrorStatusHandler.ReportStatusErrorMessage("No NRT MLS satellite water vapor data found");

                    // Profiles are stored as consecutive columns. Profile k is column
                    // MLSProfilesStartIndex + k, so with a start of 3, profile 2 is column 5.
                    for (int k = 0; k < this.hygrometerData.MLSNRTDataSet.NumMLSProfiles; k++)
                    {
                        bool isFinal = this.hygrometerData.MLSNRTDataSet.MLSProfileAreDataFinalList[k];
                        // Any final profile found in the near-real-time set throws, which ends the
                        // whole plot and is reported by the caller.
                        if (isFinal) throw new Exception("No final data allowed in NRT data");

                        // The legend entry names each profile by latitude and longitude to three
                        // decimals plus its timestamp, such as "NRT MLS 40.015 -105.270 2024/03/05
                        // 18:30:00".
                        string seriesName = string.Format("NRT MLS {0:0.000} {1:0.000} {2}",
                            this.hygrometerData.MLSNRTDataSet.MLSProfileLatitudeList[k],
                            this.hygrometerData.MLSNRTDataSet.MLSProfileLongitudeList[k],
                            this.hygrometerData.MLSNRTDataSet.MLSProfileDateTimeList[k].ToString("yyyy/MM/dd HH:mm:ss"));
                        seriesSettings = new PlottableData.SeriesSettings(hygrometerData.MLSNRTDataSet, seriesName,
                            hygrometerData.MLSNRTDataSet.MLSProfilesStartIndex + k, hygrometerData.MLSNRTDataSet.MLSAltitudeIndex);

                        seriesSettings.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                        seriesSettings.UseAscentDescentLabels = false;
                        // Red and blue get the same random value from 50 to 255, which gives a
                        // purple shade. The lower bound keeps every shade from coming out near
                        // black.
                        int col = random.Next(50, 256);
                        seriesSettings.AscentColor = Color.FromArgb(col, 0, col);

                        // A random marker shape is drawn from every SymbolType value. None is
                        // replaced with Circle so each profile keeps visible markers.
                        var symbolTypesArray = Enum.GetValues(typeof(SymbolType));
                        SymbolType symbolType = (SymbolType)(symbolTypesArray.GetValue(random.Next(0, symbolTypesArray.Length)));
                        if (symbolType == SymbolType.None)
                            symbolType = SymbolType.Circle;
                        seriesSettings.SymbolType = symbolType;
                        seriesSettings.SymbolSize = 8;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));
                    }
                }

                // Only this block adds the hygrometer profile, so a plot with near-real-time data
                // alone shows no hygrometer line.
                if (this.hygrometerData.MLSDataSet != null)
                {
                    if (!this.hygrometerData.MLSDataSet.IsMLSDownloadingFinished())
                    {
                        ErrorStatusHandler.ReportStatusMessage("Still downloading MLS satellite WVMR data, try again later");
                        plotControl.SetGraphWarningText("Still downloading MLS satellite WVMR data, try again later");
                        return;
                    }
                    // With zero profiles, the hygrometer, median and "FPH on MLS (AK)" series are
                    // still added below; only the per-profile loop is skipped.
                    if (!(this.hygrometerData.MLSDataSet.NumMLSProfiles > 0))
                        ErrorStatusHandler.ReportStatusErrorMessage("No MLS satellite water vapor data found");

                    seriesSettings = new PlottableData.SeriesSettings(dataSet, "Hygrometer WVMR", hygrometerData.WaterVaporMixingRatioIndex, radiosondeData.AltitudeIndex);
                    plotControl.AddPlottableData(new PlottableData(seriesSettings));

                    for (int k = 0; k < this.hygrometerData.MLSDataSet.NumMLSProfiles; k++)
                    {
                        bool isFinal = this.hygrometerData.MLSDataSet.MLSProfileAreDataFinalList[k];
                        // The reverse of the near-real-time rule: any profile here not marked
                        // final throws.
                        if (!isFinal) throw new Exception("Regular MLS data marked as non-final");

                        string seriesName = string.Format("MLS {0:0.000} {1:0.000} {2}",
                            this.hygrometerData.MLSDataSet.MLSProfileLatitudeList[k],
                            this.hygrometerData.MLSDataSet.MLSProfileLongitudeList[k],
                            this.hygrometerData.MLSDataSet.MLSProfileDateTimeList[k].ToString("yyyy/MM/dd HH:mm:ss"));
                        seriesSettings = new PlottableData.SeriesSettings(hygrometerData.MLSDataSet, seriesName,
                            hygrometerData.MLSDataSet.MLSProfilesStartIndex + k, hygrometerData.MLSDataSet.MLSAltitudeIndex);

                        seriesSettings.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                        seriesSettings.UseAscentDescentLabels = false;
                        // Final profiles get shades of red from the green and blue channels set to
                        // zero, so they look different from the purple near-real-time profiles.
                        // Their markers are smaller at 5.
                        seriesSettings.AscentColor = Color.FromArgb(random.Next(50, 256), 0, 0);

                        var symbolTypesArray = Enum.GetValues(typeof(SymbolType));
                        SymbolType symbolType = (SymbolType)(symbolTypesArray.GetValue(random.Next(0, symbolTypesArray.Length)));
                        if (symbolType == SymbolType.None)
                            symbolType = SymbolType.Circle;
                        seriesSettings.SymbolType = symbolType;
                        seriesSettings.SymbolSize = 5;
                        plotControl.AddPlottableData(new PlottableData(seriesSettings));
                    }

                    // The median and "FPH on MLS (AK)" series are added after all the profiles, in
                    // orange and cyan squares.
                    seriesSettings = new PlottableData.SeriesSettings(hygrometerData.MLSDataSet, "MLS Median", hygrometerData.MLSDataSet.MLSMedianIndex, hygrometerData.MLSDataSet.MLSAltitudeIndex);
                    seriesSettings.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                    seriesSettings.AscentColor = Color.Orange;
                    seriesSettings.SymbolType = SymbolType.Square;
                    seriesSettings.SymbolSize = 8;
                    plotControl.AddPlottableData(new PlottableData(seriesSettings));

                    seriesSettings = new PlottableData.SeriesSettings(hygrometerData.MLSDataSet, "FPH on MLS (AK)", hygrometerData.MLSDataSet.FPHOnMLSAKIndex, hygrometerData.MLSDataSet.MLSAltitudeIndex);
                    seriesSettings.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                    seriesSettings.AscentColor = Color.Cyan;
                    seriesSettings.SymbolType = SymbolType.Square;
                    seriesSettings.SymbolSize = 8;
                    plotControl.AddPlottableData(new PlottableData(seriesSettings));
                }
            }

            // LINEAR_STRAT uses the same 10–30 km and 0–10 ppmv window as the default mixing-ratio
            // plot. LOG_FULL keeps altitudes from 0 km and leaves the X range automatic on a log
            // scale.
            if (plotType == MLSSatelliteWVMRPlotType.LINEAR_STRAT)
            {
                plotControl.SetXAxisType(AxisType.Linear);
                plotControl.SetYAxisScale(10.0, 30.0);
                plotControl.SetXAxisScale(0.0, 10.0000);
            }
            else if (plotType == MLSSatelliteWVMRPlotType.LOG_FULL)
            {
                plotControl.SetXAxisType(AxisType.Log);
                plotControl.SetYAxisScale(0.0, 30.0);
            }
            else if (plotType == MLSSatelliteWVMRPlotType.MONTHLY_MEAN || plotType == MLSSatelliteWVMRPlotType.CLIMATOLOGY || plotType == MLSSatelliteWVMRPlotType.MEAN_CLIMATE)
            {
                plotControl.SetXAxisType(AxisType.Linear);
                plotControl.SetYAxisScale(10.0, 30.0);
                plotControl.SetXAxisScale(0.0, 10.0000);
                // Returns early so the titles set in the reference branches are not replaced by
                // the coincidence title.
                return;
            }

            // The coincidence window is rounded to whole numbers. For example, settings of 12.4
            // hours, 5.0 degrees latitude and 9.6 degrees longitude give "+/- 12 Hrs, 5 Deg Lat,
            // 10 Deg Lon".
            var fbCoincidenceCriteria = string.Format("MLS {0} WVMR Comparison (+/- {1:0.} Hrs, {2:0.} Deg Lat, {3:0.} Deg Lon)", 
                Properties.Settings.Default.mlsVersion,
                Properties.Settings.Default.mlsCoincidenceHours, 
                Properties.Settings.Default.mlsCoincidenceDegLat,
                Properties.Settings.Default.mlsCoincidenceDegLon);
            plotControl.SetTitles(fbCoincidenceCriteria, "Water Vapor Mixing Ratio [ppmv]", "Altitude [km]");
        }

        /// <summary>
        /// Handles options entries and broadcast notifications by name. It returns false only for
        /// names it does not know. If an exception is caught, it is reported and true is still
        /// returned.
        /// </summary>
        protected bool OptionsMenuHandler(string name)
        {
            bool retVal = true;

            try
            {
                switch (name)
                {
                    // Both names start the satellite downloads, so a general start-all request
                    // also starts this controller's downloads.
                    case "Start MLS Water Download":
                    case "Start All Downloads":
                        hygrometerData.StartMLSDownloading();
                        break;
                    case "New Surface or Launch Info":
                        // Geopotential altitude is recalculated before the values that depend on
                        // pressure or altitude. Progress is reported halfway and at completion.
                        hygrometerData.CalculateHygrometerGeopotAltitude();
                        setProgress(50);
                        hygrometerData.RecalculateFromPressureOrAltitudeChange();
                        setProgress(100);
                        break;
                    case "Adjust Hygrometer Liquid/Ice Transition":
                        HygrometerLiquidIceDialog dialog = new HygrometerLiquidIceDialog(radiosondeData, hygrometerData);
                        // Derived values are recomputed only when the dialog returns OK. The order
                        // is mixing ratio, then relative humidity, then total column water, as
                        // each result is computed after the one before.
                        if(dialog.ShowDialog() == DialogResult.OK)
                        {
                            hygrometerData.CalculateHygrometerWaterVaporMixingRatio();
                            hygrometerData.CalculateHygrometerRelativeHumidity();
                            hygrometerData.CalculateHygrometerTotalColumnWater();

                            PlotControl plotControl = displayGUI.GetPlotControl();
                            plotControl.ClearPlot();

                            // Radiosonde and hygrometer humidity are drawn as ascents only, from 0
                            // to 12 km, so the effect of the new transition can be checked at
                            // once.
                            PlottableData.SeriesSettings seriesSettings = new PlottableData.SeriesSettings(dataSet, "Radiosonde RH", radiosondeData.RadiosondeHumidityIndex, radiosondeData.AltitudeIndex);
                            seriesSettings.AscentColor = Color.Red;
                            seriesSettings.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                            plotControl.AddPlottableData(new PlottableData(seriesSettings));

                            seriesSettings = new PlottableData.SeriesSettings(dataSet, "Hygrometer RH", hygrometerData.RelativeHumidityIndex, radiosondeData.AltitudeIndex);
                            seriesSettings.AscentColor = Color.Blue;
                            seriesSettings.AscentDescentMode = PlottableData.AscentDescentType.ASCENT;
                            plotControl.AddPlottableData(new PlottableData(seriesSettings));

                            plotControl.SetTitles("Results of Hygrometer Relative Humidity Recalculation", "Relative Humidity [%]", "Altitude [km]");
                            plotControl.SetXAxisScale(0.0, 100.00);
                            plotControl.SetYAxisScale(0, 12);
                            plotControl.SetLegendPosition(LegendPos.InsideTopRight);
                            plotControl.SetLegendVisible(true);
                            plotControl.AxisChange();
                            plotControl.Refresh();

                            // The info text is cleared and rebuilt so the header shows the new
                            // total column water.
                            ClearGUIInformationDisplays();
                            UpdateAllGUIInfo.Invoke();
                        }
                        break;
                    case "Recalculate From Pressure Or Altitude Change":
                        hygrometerData.RecalculateFromPressureOrAltitudeChange();
                        break;
                    case "mls coincidence thresholds changed":
                        // Batch runs skip the download restart when coincidence thresholds change.
                        if (!displayGUI.IsBatchMode())
                            this.hygrometerData.StartMLSDownloading();
                        break;
                    case "Output water vapor MLS satellite CSV file":
                        // Checked again here because the menu entry may have been added while
                        // satellite data existed, or this message may come from elsewhere.
                        if(hygrometerData.MLSDataSet == null)
                        {
                            ErrorStatusHandler.ReportError("Missing MLS data for file output", "No MLSDataSet available in hygrometer data for file output");
                            break;
                        }

                        string outputDirectory = dataSet.GetFileOutputDirectory();
                        // For example, flight "ab123" launched 5 March 2024 gives
                        // "ab123_2024_03_05_MLS_" followed by the configured version and
                        // "_WVMR.csv", written to the dataset's output directory.
                        string outputAbsoluteFilePath = Path.Combine(outputDirectory, string.Format("{0}_{1:d4}_{2:d2}_{3:d2}_MLS_{4}_WVMR.csv", radiosondeData.FlightNumber, radiosondeData.LaunchDateTime.Year, radiosondeData.LaunchDateTime.Month, radiosondeData.LaunchDateTime.Day, Properties.Settings.Default.mlsVersion));
                        FileHelper.OutputWaterMLSSatelliteCSVFile(outputAbsoluteFilePath, hygrometerData.MLSDataSet, 
                            radiosondeData.FlightNumber, radiosondeData.LaunchDateTime, radiosondeData.StationLocation,
                            radiosondeData.StationLatitude, radiosondeData.StationLongitude, hygrometerData.HygroThermistorCalibration.ThermistorNumber,
                            hygrometerData.TotalColumnWaterLiquid, hygrometerData.DataSet.Filename);
                        break;
                    case "Tweak Hygrometer PID":
                        HygrometerPIDTester hygrometerPIDTester = new HygrometerPIDTester(radiosondeData, hygrometerData);
                        // Runs as a modal dialog. No values are recalculated here after it closes.
                        hygrometerPIDTester.ShowDialog();
                        break;
                    case "Flags Changed":
                        // A flags change reruns every initial hygrometer calculation, then
                        // rebuilds the info displays for all controllers.
                        hygrometerData.InitialCalculations();
                        ClearGUIInformationDisplays();
                        UpdateAllGUIInfo.Invoke();
                        break;
                    case "Output Water Vapor NDACC Ames file":
                        CreateWaterVaporNDACCAMESFile();
                        break;
                    default:
                        retVal = false;
                        break;
                }
            }
            catch (Exception e)
            {
                ErrorStatusHandler.ReportError("Hygrometer Options Error", e.ToString());
            }

            return retVal;
        }

        /// <summary>
        /// Builds the output path and has FileHelper write the file with progress reporting. It
        /// returns the path, which the options handler does not use.
        /// </summary>
        protected string CreateWaterVaporNDACCAMESFile()
        {
            string outputDirectory = dataSet.GetFileOutputDirectory();
            // The flight number is uppercased and the launch date is run together. For example,
            // flight "ab123" on 5 March 2024 gives "AB123_20240305.txt", because d2 pads the month
            // and day to two digits and leaves the year at four.
            string outputAbsoluteFilePath = Path.Combine(outputDirectory, string.Format("{0}_{1:d2}{2:d2}{3:d2}.txt", radiosondeData.FlightNumber.ToUpper(), radiosondeData.LaunchDateTime.Year, radiosondeData.LaunchDateTime.Month, radiosondeData.LaunchDateTime.Day, radiosondeData.LaunchDateTime.Hour));

            FileHelper.WriteWaterVaporNDACCAMES(outputAbsoluteFilePath, radiosondeData, hygrometerData, setProgress);

            return outputAbsoluteFilePath;
        }
    }
}
