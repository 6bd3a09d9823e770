/*
 * Drives the ozonesonde side of the GUI. It wraps an OzonesondeData built over the shared DataSet
 * and RadiosondeData, and turns plot-menu, options-menu and value-adjust messages into plots,
 * recalculations and output files. ProcessMessage sorts each message by category to
 * PlotsMenuHandler, OptionsMenuHandler or AdjustValue, and each returns false for a name it does
 * not know. Most changes follow one order: change the model, recalculate the ozone fields, rebuild
 * the curves and markers and redraw, then clear and rewrite the information text.
 * TotalOzoneStopRowIndex is shared state, read by the text panel, the stop-point label, the
 * comparison plot and the extrapolation step logic.
 */
using AllenLib;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using SkySonde_Processor.DataModels;
using PumpEfficiency = SkySonde_Processor.DataModels.PumpEfficiency;
using System.IO;
using MLSSatelliteWVMRLibrary;
using static SkySonde_Processor.DataModels.DobsonOnlineData;
using SkySonde_Processor.Messaging;
using System.Drawing.Drawing2D;
using ZedGraph;
using SkySonde_Processor.Properties;

namespace SkySonde_Processor.Controllers
{
    /// <summary>
    /// Controller for one ozonesonde flight. The base class gets the same dataSet and displayGUI,
    /// and this class keeps its own references for the ozone-specific handlers.
    /// </summary>
    public class OzonesondeController : AbstractController
    {
        /// <summary>
        /// Rows of the sounding, addressed as dataSet[row][column]. Altitude and pressure column
        /// indexes come from radiosondeData and ozone column indexes from ozonesondeData, so both
        /// refer to the same rows.
        /// </summary>
        protected DataSet dataSet;
        /// <summary>
        /// Set once in the constructor and not reassigned in this class. It holds the ozone column
        /// indexes, the total-column results, the stop row and the MLS data sets that the handlers
        /// read.
        /// </summary>
        protected OzonesondeData ozonesondeData;
        /// <summary>
        /// Supplies altitude and pressure column indexes, flight number, launch date and time,
        /// station position and the tether flag used throughout the plots and file names.
        /// </summary>
        protected RadiosondeData radiosondeData;
        /// <summary>
        /// Progress callback. Every call in this class passes a percentage between 0 and 100, and
        /// the same delegate is also handed to the model, the satellite data sets and several file
        /// writers.
        /// </summary>
        protected SetProgressDelegate setProgress;

        /// <summary>
        /// Read-only access to the model. Callers can read and change its state but cannot swap the
        /// instance.
        /// </summary>
        public OzonesondeData OzonesondeData
        {
            get { return ozonesondeData; }
        }

        /// <summary>
        /// One generator kept for the controller's lifetime, so each MLS profile series draws its
        /// colour shade and symbol from a continuing sequence. The results are cosmetic and differ
        /// from run to run.
        /// </summary>
        protected Random random = new Random();

        /// <summary>
        /// Construction does no calculation. Results such as totals and the stop row come from
        /// InitialCalculations, which is called separately.
        /// </summary>
        public OzonesondeController(DataSet dataSet, RadiosondeData radiosondeData,
                IDisplayGUI displayGUI, SetProgressDelegate setProgress) : base(
                        dataSet, displayGUI)
        {
            this.dataSet = dataSet;
            this.radiosondeData = radiosondeData;
            // The model is built over the same DataSet and radiosonde data, so its column indexes
            // address the same rows that radiosondeData's altitude and pressure indexes use. It
            // also gets the progress callback directly rather than through the field.
            this.ozonesondeData = new OzonesondeData(dataSet, radiosondeData, setProgress);
            this.setProgress = setProgress;
        }

        /* Do any initial calculations. */
        public override void InitialCalculations()
        {
            // Delegates entirely to the model. The "Flags Changed" option calls the model's
            // InitialCalculations directly as well, to redo everything after the data flags
            // change.
            ozonesondeData.InitialCalculations();
        }

        /* Show the default plot for the controller */
        public override void ShowDefaultPlot()
        {
            // Uses the same label as the first Ozonesonde plot menu item, so the default view is
            // identical to choosing that item. The handled result is ignored here.
            PlotsMenuHandler("Ozone Partial Pressure");
        }

        /*
         * Updates information text displays in GUI
         */
        public override void UpdateGUIInformationDisplays()
        {
            // Each total-ozone line prints the total and, in parentheses, the amount it exceeds
            // the total without residual. For example, a CMR total of 300.00 with 280.00 without
            // residual prints "300.00 (20.00)". The MLS line instead shows a residual value taken
            // straight from the model. The RH correction is printed with three decimals and the
            // pressure offset comes from the radiosonde data.
            displayGUI.AppendMainInformationText(string.Format(" " +
                 "Ozonesonde #: {0}\n" +
                 "   Background: {1:0.000} [uA]\n" +
                 "     Flowrate: {2:0.00} [sec / 100 ml]\n" +
                 "     RH Corr.: {3:0.000} [%]\n" +
                 "Press. Offset: {4:0.00} [mb]\n" +
                 "  Tot. O3 CMR: {5:0.00} ({6:0.00}) [DU]\n" +
                 " Tot. O3 SBUV: {7:0.00} ({8:0.00}) [DU]\n" +
                 "  Tot. O3 MLS: {9:0.00} ({10:0.00}) [DU]\n" +
                 "    Stop Alt.: {11:0.000} [km]\n" +
                 "  Stop Press.: {12:0.00} [mb]\n",
                 new object[] { ozonesondeData.OzonesondeNumber,
                                ozonesondeData.BackgroundCurrent,
                                ozonesondeData.T100Flowrate,
                                ozonesondeData.T100FlowrateRHCorrection,
                                radiosondeData.CurrentPressureOffset,
                                ozonesondeData.TotalColumnOzoneWithCMR,
                                ozonesondeData.TotalColumnOzoneWithCMR 
                                    - ozonesondeData.TotalColumnOzoneWithoutResidual,
                                ozonesondeData.TotalColumnOzoneWithSBUV,
                                ozonesondeData.TotalColumnOzoneWithSBUV 
                                    - ozonesondeData.TotalColumnOzoneWithoutResidual,
                                ozonesondeData.TotalColumnOzoneMLS,
                                ozonesondeData.TotalColumnOzoneMLSResidual,
                                ozonesondeData.AltitudeAtTotalOzoneStop,
                                ozonesondeData.PressureAtTotalOzoneStop}));
            // Altitude and pressure are read directly from the stop row, so TotalOzoneStopRowIndex
            // has to be a valid row of dataSet whenever the display is rebuilt. The extrap index
            // case in AdjustValue writes this same label after moving the row.
            displayGUI.SetExtrapPointLabel(string.Format("Tot O3 Stop Point " +
                                                         "({0:0.000} km, {1:0.00} mb):",
                                    dataSet[ozonesondeData.TotalOzoneStopRowIndex]
                                         [radiosondeData.AltitudeIndex],
                                    dataSet[ozonesondeData.TotalOzoneStopRowIndex]
                                         [radiosondeData.PressureIndex]));
        }

        /*
         * Updates the plots menu, the options menu and all GUI information displays and
         * enables the ozone adjustments GUI controls
         */
        public override void SetupGUI()
        {
            // Writes the information text first, then enables the ozone adjustment controls. The
            // background current control is seeded from the model, so it starts at the value
            // currently in use.
            UpdateGUIInformationDisplays();
            displayGUI.EnableOzoneAdjustmentsBox(true);
            displayGUI.SetBackgroundCurrentDisplay(ozonesondeData.BackgroundCurrent);

            // The first argument is the menu group and the last string is the exact name later
            // matched in PlotsMenuHandler, so the two must stay identical. Green items plot the
            // sonde's own columns and red items compare against satellite values.
            displayGUI.AddPlotsMenuItem("Ozonesonde", System.Drawing.Color.Green, "Ozone Partial Pressure");
            displayGUI.AddPlotsMenuItem("Ozonesonde", System.Drawing.Color.Green, "Ozone Mixing Ratio");
            displayGUI.AddPlotsMenuItem("Ozonesonde", System.Drawing.Color.Green, "Pump Temperature");
            displayGUI.AddPlotsMenuItem("Ozonesonde", System.Drawing.Color.Green, "Pump Current");
            displayGUI.AddPlotsMenuItem("Ozonesonde", System.Drawing.Color.Green, "Ozonesonde Battery Voltage");
            displayGUI.AddPlotsMenuItem("Ozonesonde", System.Drawing.Color.Green, "Ozone Uncertainty");
            displayGUI.AddPlotsMenuItem("Ozonesonde", System.Drawing.Color.Red, "Satellite Total Ozone Comparison");
            displayGUI.AddPlotsMenuItem("Ozonesonde", System.Drawing.Color.Red, "MLS O3PP Satellite Comparison");
            displayGUI.AddPlotsMenuItem("Ozonesonde", System.Drawing.Color.Red, "MLS O3MR Satellite Comparison");
            displayGUI.AddPlotsMenuItem("Ozonesonde", System.Drawing.Color.Red, "Tot. O3 SBUV value");

            // These labels must match OptionsMenuHandler's case strings character for character.
            // Handler cases that get no menu item here, such as "Flags Changed", "Start All
            // Downloads" or the other TEST outputs, can only be reached by a message carrying that
            // exact name.
            displayGUI.AddOptionsMenuItem("Change Pump Efficiency Corrections");
            displayGUI.AddOptionsMenuItem("Apply Oltmans Solution Correction");
            displayGUI.AddOptionsMenuItem("Apply Ozonesonde Pump Temperature Correction");
            displayGUI.AddOptionsMenuItem("Apply Ozonesonde Background Normalization");
            // The two-argument overload files the item under the "File Outputs" group. The second
            // string is the name OptionsMenuHandler switches on.
            displayGUI.AddOptionsMenuItem("File Outputs",
                                          "Output Ozonesonde NDACC Ames file");
            displayGUI.AddOptionsMenuItem("File Outputs",
                                          "Output l100 ozone pivot table file");
            displayGUI.AddOptionsMenuItem("File Outputs",
                                          "Output LEV ozone pivot table file");
            displayGUI.AddOptionsMenuItem("File Outputs",
                                          "Output 10M ozone pivot table file");
            displayGUI.AddOptionsMenuItem("File Outputs",
                                          "Output ozone MLS satellite CSV file");
            displayGUI.AddOptionsMenuItem("File Outputs",
                                          "Output ozone wave laminae file");
            displayGUI.AddOptionsMenuItem("File Outputs",
                                          "Output ozone layered total column ozone file");
            displayGUI.AddOptionsMenuItem("File Outputs",
                                          "Output NetCDF Mara SPARC OCTAV UTLS ozone file");
            displayGUI.AddOptionsMenuItem("File Outputs",
                                          "TEST: Output Ben Ozone Lower Strat Average File");
        }

        /*
         * Handle the 3 types of messages for this controller
         */
        public override bool ProcessMessage(Messaging.Message message)
        {
            // Messages of any category other than these three fall through the switch with handled
            // still false.
            bool handled = false;
            switch (message.MessageCategoryValue)
            {
                case MessageCategory.PLOTS_MENU:
                    handled = PlotsMenuHandler(message.MessageName);
                    break;
                case MessageCategory.OPTIONS_MENU:
                    handled = OptionsMenuHandler(message.MessageName);
                    break;
                case MessageCategory.ADJUST_VALUE:
                    // MessageData arrives as a plain object and AdjustValue casts it per name. The
                    // sender must box exactly the type that case expects: a double, a string, a
                    // List<double> or a pump efficiency object.
                    handled = this.AdjustValue(message.MessageName, message.MessageData);
                    break;
            }

            return handled;
        }

        /*
         * Handle plot menu events. 
         */
        protected bool PlotsMenuHandler(string name)
        {
            // handled starts true and only the default case clears it. A recognised name returns
            // true even if plotting throws, because the catch reports the error and execution
            // falls through to the return.
            bool handled = true;

            try
            {
                PlotControl plotControl = displayGUI.GetPlotControl();
                // The plot is cleared before the name is examined, so an unknown name still leaves
                // an empty plot. AxisChange and RefreshPlot then run on that empty plot.
                plotControl.ClearPlot();

                switch (name)
                {
                    case "Ozone Partial Pressure":
                        // The marker sits on the partial-pressure column against altitude. It
                        // receives this controller's clear and rebuild methods as callbacks, the
                        // same pair every recalculation path here calls, so marker-driven changes
                        // refresh the text the same way.
                        PlottableO3ExtrapMarker ozoneMarker =
                        new PlottableO3ExtrapMarker(ozonesondeData,
                                    ozonesondeData.OzonePressureIndex,
                                    radiosondeData.AltitudeIndex,
                                    new PlottableO3ExtrapMarker.UpdateDelegate(
                                            ClearGUIInformationDisplays),
                                    new PlottableO3ExtrapMarker.UpdateDelegate(
                                            UpdateAllGUIInfo));
                        plotControl.AddPlottableMarker(ozoneMarker);

                        // Tethered flights get neither the total-column curves nor the secondary
                        // axis and fixed scales further down.
                        if (!radiosondeData.IsTether)
                        {
                            PlottableData.SeriesSettings seriesSettings =
                                    new PlottableData.SeriesSettings(dataSet,
                                    "Total Column Ozone with SBUV",
                                    ozonesondeData.TotalColumnOzoneSBUVIndex,
                                    radiosondeData.AltitudeIndex);
                            // The total-column curves go on the secondary X axis because their DU
                            // values do not share the mPa scale of the primary axis.
                            seriesSettings.IsX2Axis = true;
                            seriesSettings.AscentColor = Color.LightBlue;
                            // Only the ascent part of the total-column columns is drawn, from the
                            // launch row up to the turn row of the data set.
                            seriesSettings.AscentDescentMode =
                                    DataModels.PlottableData.AscentDescentType.ASCENT;

                            PlottableData PlottableData =
                                    new PlottableData(seriesSettings);
                            // The SBUV curve is added first and the extrapolation curve second,
                            // and both read one value per row against the same altitude column.
                            plotControl.AddPlottableData(PlottableData);

                            seriesSettings =
                                    new PlottableData.SeriesSettings(dataSet,
                                    "Total Column Ozone with Extrap",
                                    ozonesondeData.TotalColumnOzoneWithExtrapolationIndex,
                                    radiosondeData.AltitudeIndex);
                            seriesSettings.IsX2Axis = true;
                            seriesSettings.AscentColor = Color.Red;
                            seriesSettings.AscentDescentMode =
                                    PlottableData.AscentDescentType.ASCENT;

                            PlottableData =
                                    new PlottableData(seriesSettings);
                            plotControl.AddPlottableData(PlottableData);
                        }

                        // The measured partial-pressure profile uses default series settings,
                        // apart from the title and columns, and is added after the total-column
                        // curves.
                        PlottableData.SeriesSettings normalSettings =
                                new PlottableData.SeriesSettings(dataSet,
                                "Ozone Partial Pressure",
                                ozonesondeData.OzonePressureIndex,
                                radiosondeData.AltitudeIndex);

                        PlottableData normalData =
                                new PlottableData(normalSettings);
                        plotControl.AddPlottableData(normalData);

                        plotControl.SetTitles("Ozone Partial Pressure",
                                "Partial Pressure [mPa]",
                                "Altitude [km]");

                        if (!radiosondeData.IsTether)
                        {
                            plotControl.SetX2Visible(true);
                            plotControl.SetX2Title("Total Column Ozone [DU]");
                            // Fixed ranges of 0 to 24 on X and 0 to 40 on Y apply only to
                            // non-tether flights. Tether plots keep the scaling chosen by
                            // AxisChange at the end of the method.
                            plotControl.SetXAxisScale(0, 24);
                            plotControl.SetYAxisScale(0, 40);
                        }
                        break;
                    // Same layout as the partial-pressure case but on the mixing-ratio column. The
                    // X axis is logarithmic and no fixed ranges are set.
                    case "Ozone Mixing Ratio":
                        PlottableO3ExtrapMarker ozoneMarker2 =
                                new PlottableO3ExtrapMarker(ozonesondeData,
                                ozonesondeData.OzoneMixingRatioIndex,
                                radiosondeData.AltitudeIndex,
                                new PlottableO3ExtrapMarker.UpdateDelegate(
                                        ClearGUIInformationDisplays),
                                new PlottableO3ExtrapMarker.UpdateDelegate(
                                        UpdateAllGUIInfo));
                        plotControl.AddPlottableMarker(ozoneMarker2);

                        if (!radiosondeData.IsTether)
                        {
                            PlottableData.SeriesSettings seriesSettings =
                                    new PlottableData.SeriesSettings(dataSet,
                                    "Total Column Ozone with SBUV",
                                    ozonesondeData.TotalColumnOzoneSBUVIndex,
                                    radiosondeData.AltitudeIndex);
                            seriesSettings.IsX2Axis = true;
                            seriesSettings.AscentColor = Color.LightBlue;
                            seriesSettings.AscentDescentMode =
                                    DataModels.PlottableData.AscentDescentType.ASCENT;

                            PlottableData PlottableData =
                                    new PlottableData(seriesSettings);
                            plotControl.AddPlottableData(PlottableData);

                            seriesSettings =
                                    new PlottableData.SeriesSettings(dataSet,
                                    "Total Column Ozone with Extrapolation",
                                    ozonesondeData.TotalColumnOzoneWithExtrapolationIndex,
                                    radiosondeData.AltitudeIndex);
                            seriesSettings.IsX2Axis = true;
                            seriesSettings.AscentColor = Color.Red;
                            seriesSettings.AscentDescentMode =
                                    PlottableData.AscentDescentType.ASCENT;

                            PlottableData =
                                    new PlottableData(seriesSettings);
                            plotControl.AddPlottableData(PlottableData);
                        }

                        // normalSettings and normalData were declared in the first case. All
                        // sections of a C# switch share one scope, so the later cases assign to
                        // them instead of redeclaring them.
                        normalSettings =
                                new PlottableData.SeriesSettings(dataSet,
                                    "Ozone Mixing Ratio",
                                    ozonesondeData.OzoneMixingRatioIndex,
                                    radiosondeData.AltitudeIndex);

                        // Only the primary X axis becomes logarithmic. The secondary axis holding
                        // the total-column curves keeps its own type.
                        plotControl.SetXAxisType(AxisType.Log);

                        normalData =
                                new PlottableData(normalSettings);
                        plotControl.AddPlottableData(normalData);

                        plotControl.SetTitles("Ozone Mixing Ratio",
                                "Mixing Ratio [ppmv]",
                                "Altitude [km]");

                        if (!radiosondeData.IsTether)
                        {
                            plotControl.SetX2Visible(true);
                            plotControl.SetX2Title("Total Column Ozone [DU]");
                        }
                        break;
                    case "Pump Temperature":
                        // No index check is made here, unlike the pump current and battery cases
                        // below. PumpTemperatureIndex is passed as it is.
                        normalSettings =
                                new PlottableData.SeriesSettings(dataSet,
                                "Pump Temperature",
                                ozonesondeData.PumpTemperatureIndex,
                                radiosondeData.AltitudeIndex);

                        normalData =
                                new PlottableData(normalSettings);
                        plotControl.AddPlottableData(normalData);

                        plotControl.SetTitles("Ozonesonde Pump Temperature",
                                "Temperature [deg C]",
                                "Altitude [km]");
                        break;
                    case "Pump Current":
                        // A negative index marks an absent column. The plot then stays empty with
                        // no titles, and the method still returns true.
                        if (ozonesondeData.PumpCurrentIndex >= 0)
                        {
                            normalSettings =
                                    new PlottableData.SeriesSettings(dataSet,
                                    "Pump Current",
                                    ozonesondeData.PumpCurrentIndex,
                                    radiosondeData.AltitudeIndex);

                            normalData =
                                    new PlottableData(normalSettings);
                            plotControl.AddPlottableData(normalData);

                            plotControl.SetTitles("Ozonesonde Pump Current",
                                    "Pump Current [mA]",
                                    "Altitude [km]");
                        }
                        break;
                    case "Ozonesonde Battery Voltage":
                        // Same guard as the pump current case. Without a battery column the
                        // cleared plot is left empty.
                        if (ozonesondeData.OzonesondeBatteryIndex >= 0)
                        {
                            normalSettings =
                                    new PlottableData.SeriesSettings(dataSet,
                                    "Battery Voltage",
                                    ozonesondeData.OzonesondeBatteryIndex,
                                    radiosondeData.AltitudeIndex);

                            normalData =
                                    new PlottableData(normalSettings);
                            plotControl.AddPlottableData(normalData);

                            plotControl.SetTitles("Ozonesonde Battery Voltage",
                                    "Battery Voltage [V]",
                                    "Altitude [km]");
                        }
                        break;
                    // The uncertainty components are percentages on the primary X axis. Each is
                    // added only when its column index is non-negative, so a sonde with only some
                    // uncertainty columns shows just those curves over the mixing-ratio reference.
                    case "Ozone Uncertainty":
                        {
                            // Plot the ozone mixing ratio on X2 axis in black as it would look on the normal
                            // plot even though there is no plotting on the normal plot for this case.
                            PlottableData.SeriesSettings seriesSettings =
                                new PlottableData.SeriesSettings(dataSet, "Ozone Mixing Ratio",
                                            ozonesondeData.OzoneMixingRatioIndex,
                                            radiosondeData.AltitudeIndex);
                            // The reference profile is drawn on X2 as a one-pixel black line with
                            // no symbols and hidden bad points, so it stays apart from the
                            // coloured uncertainty curves.
                            seriesSettings.IsX2Axis = true;
                            seriesSettings.AscentColor = System.Drawing.Color.Black;
                            seriesSettings.AscentDescentMode =
                                    DataModels.PlottableData.AscentDescentType.ASCENT;
                            seriesSettings.BadDataVisible = false;
                            seriesSettings.LineSize = 1;
                            seriesSettings.LineVisible = true;
                            seriesSettings.SymbolType = SymbolType.None;
                            PlottableData PlottableData =
                                new PlottableData(seriesSettings);
                            plotControl.AddPlottableData(PlottableData);

                            // The colours tell the components apart: red for total, green for
                            // current, blue for conversion efficiency, orange for flowrate and
                            // purple for pump temperature.
                            if (ozonesondeData.TotalUncertaintyIndex >= 0)
                            {
                                seriesSettings =
                                    new PlottableData.SeriesSettings(dataSet, 
                                                "Ozone Total Uncertainty",
                                                ozonesondeData.TotalUncertaintyIndex,
                                                radiosondeData.AltitudeIndex);
                                seriesSettings.AscentColor = System.Drawing.Color.Red;
                                seriesSettings.AscentDescentMode =
                                        PlottableData.AscentDescentType.ASCENT;
                                PlottableData =
                                    new PlottableData(seriesSettings);
                                plotControl.AddPlottableData(PlottableData);
                            }

                            if (ozonesondeData.CellAndBkgCurrentUncertaintyIndex >= 0)
                            {
                                seriesSettings =
                                    new PlottableData.SeriesSettings(dataSet, 
                                                "Ozone Current Uncertainty",
                                                ozonesondeData.CellAndBkgCurrentUncertaintyIndex,
                                                radiosondeData.AltitudeIndex);
                                seriesSettings.AscentColor = System.Drawing.Color.Green;
                                seriesSettings.AscentDescentMode =
                                        PlottableData.AscentDescentType.ASCENT;
                                PlottableData =
                                    new PlottableData(seriesSettings);
                                plotControl.AddPlottableData(PlottableData);
                            }

                            if (ozonesondeData.ConversionEfficiencyUncertaintyIndex >= 0)
                            {
                                seriesSettings =
                                    new PlottableData.SeriesSettings(dataSet, 
                                            "Ozone Conversion Efficiency Uncertainty",
                                            ozonesondeData.ConversionEfficiencyUncertaintyIndex,
                                            radiosondeData.AltitudeIndex);
                                seriesSettings.AscentColor = System.Drawing.Color.Blue;
                                seriesSettings.AscentDescentMode =
                                        PlottableData.AscentDescentType.ASCENT;
                                PlottableData =
                                    new PlottableData(seriesSettings);
                                plotControl.AddPlottableData(PlottableData);
                            }

                            if (ozonesondeData.FlowrateUncertaintyIndex >= 0)
                            {
                                seriesSettings =
                                    new PlottableData.SeriesSettings(dataSet, 
                                                "Ozone Flowrate Uncertainty",
                                                ozonesondeData.FlowrateUncertaintyIndex,
                                                radiosondeData.AltitudeIndex);
                                seriesSettings.AscentColor = System.Drawing.Color.Orange;
                                seriesSettings.AscentDescentMode =
                                        PlottableData.AscentDescentType.ASCENT;
                                PlottableData =
                                    new PlottableData(seriesSettings);
                                plotControl.AddPlottableData(PlottableData);
                            }

                            if (ozonesondeData.PumpTemperatureUncertaintyIndex >= 0)
                            {
                                seriesSettings =
                                    new PlottableData.SeriesSettings(dataSet, 
                                            "Ozone Pump Temperature Uncertainty",
                                            ozonesondeData.PumpTemperatureUncertaintyIndex,
                                            radiosondeData.AltitudeIndex);
                                seriesSettings.AscentColor = System.Drawing.Color.Purple;
                                seriesSettings.AscentDescentMode =
                                        PlottableData.AscentDescentType.ASCENT;
                                PlottableData =
                                    new PlottableData(seriesSettings);
                                plotControl.AddPlottableData(PlottableData);
                            }

                            plotControl.SetTitles("Ozone Uncertainty",
                                    "Ozone Uncertainty [%]", "Altitude [km]");
                            // X2 gets the log type here because it carries mixing ratios. The
                            // legend is switched on because several uncertainty curves share the
                            // primary axis.
                            plotControl.SetX2Visible(true);
                            plotControl.SetX2AxisType(AxisType.Log);
                            plotControl.SetX2Title("Ozone Mixing Ratio [ppmv]");
                            plotControl.SetLegendPosition(LegendPos.InsideTopLeft);
                            plotControl.SetLegendVisible(true);
                        }
                        break;
                    // Builds a date-axis plot: interpolated OMI and OMPS totals, nearby Dobson
                    // station totals within a window, and single-point markers at launch time for
                    // the sonde's MLS, extrapolated and SBUV totals. The wait cursor spans
                    // building these data sets.
                    case "Satellite Total Ozone Comparison":
                        {
                            Cursor.Current = Cursors.WaitCursor;
                            DateTime launchDateTime = radiosondeData.LaunchDateTime;
                            // Satellite failures are reported and absorbed so the Dobson and sonde
                            // points still appear. Because OMI and OMPS share this try, an OMI
                            // failure also skips OMPS.
                            try
                            {
                                SatelliteOzoneDataSet omiDataSet = new SatelliteOzoneDataSet(
                                        SatelliteOzoneDataSet.SatelliteType.OMI,
                                        launchDateTime, radiosondeData.StationLatitude,
                                        radiosondeData.StationLongitude,
                                        setProgress);
                                // X is the OLE Automation date column, which matches the Date axis
                                // type, and Y is the interpolated ozone column.
                                PlottableData.SeriesSettings seriesSettings =
                                        new PlottableData.SeriesSettings(omiDataSet,
                                        "OMI Total Ozone (Interpolated)",
                                        omiDataSet.OADateIndex,
                                        omiDataSet.InterpolatedOzoneIndex);
                                plotControl.SetXAxisType(AxisType.Date);
                                seriesSettings.LineVisible = true;
                                seriesSettings.LineDashStyle = DashStyle.Dot;
                                seriesSettings.LineSize = 2;
                                // Dotted lines with circles mark satellite series: blue for OMI
                                // and brown for OMPS. Ascent/descent labels are off because these
                                // are time series, not ascent profiles.
                                seriesSettings.SymbolType = SymbolType.Circle;
                                seriesSettings.AscentColor = Color.Blue;
                                seriesSettings.SymbolSize = 5;
                                seriesSettings.AscentDescentMode =
                                        DataModels.PlottableData.AscentDescentType.ASCENT;
                                seriesSettings.UseAscentDescentLabels = false;

                                PlottableData PlottableData =
                                        new PlottableData(seriesSettings);
                                plotControl.AddPlottableData(PlottableData);

                                SatelliteOzoneDataSet omiDataSetOmps = new SatelliteOzoneDataSet(
                                        SatelliteOzoneDataSet.SatelliteType.OMPS,
                                        launchDateTime, radiosondeData.StationLatitude,
                                        radiosondeData.StationLongitude,
                                        setProgress);
                                seriesSettings = new PlottableData.SeriesSettings(omiDataSetOmps,
                                                        "OMPS Total Ozone (Interpolated)",
                                                        omiDataSetOmps.OADateIndex,
                                                        omiDataSetOmps.InterpolatedOzoneIndex);
                                plotControl.SetXAxisType(AxisType.Date);
                                seriesSettings.LineVisible = true;
                                seriesSettings.LineDashStyle = DashStyle.Dot;
                                seriesSettings.LineSize = 2;
                                seriesSettings.SymbolType = SymbolType.Circle;
                                seriesSettings.AscentColor = Color.Brown;
                                seriesSettings.SymbolSize = 5;
                                seriesSettings.AscentDescentMode =
                                        PlottableData.AscentDescentType.ASCENT;
                                seriesSettings.UseAscentDescentLabels = false;

                                PlottableData =
                                        new PlottableData(seriesSettings);
                                plotControl.AddPlottableData(PlottableData);
                            }
                            catch (Exception e)
                            {
                                ErrorStatusHandler.ReportStatusErrorMessage(
                                        "Error plotting MLS data", e.ToString());
                            }

                            // The station lookup can yield nothing, so the station object and its
                            // data set are both checked for null. Columns 0 and 1 hold the
                            // station's OA date and total ozone.
                            DobsonStationData dobsonStation =
                                    DobsonOnlineData.GetDobsonData(
                                        radiosondeData.StationLatitude,
                                        radiosondeData.StationLongitude,
                                        setProgress);
                            if (dobsonStation != null && dobsonStation.dataSet != null)
                            {
                                PlottableData.SeriesSettings seriesSettings =
                                        new PlottableData.SeriesSettings(dobsonStation.dataSet,
                                        "Dobson (" + dobsonStation.stationCode + ") Total Ozone", 0, 1);
                                seriesSettings.LineVisible = true;
                                seriesSettings.LineDashStyle = DashStyle.Dash;
                                seriesSettings.LineSize = 2;
                                seriesSettings.SymbolType = SymbolType.Circle;
                                seriesSettings.AscentColor = Color.Green;
                                seriesSettings.SymbolSize = 5;
                                seriesSettings.AscentDescentMode =
                                        DataModels.PlottableData.AscentDescentType.ASCENT;
                                seriesSettings.UseAscentDescentLabels = false;

                                // Make a range filter so we only see around the launch date
                                DateTime before = radiosondeData.LaunchDateTime.AddDays(-7);
                                // OA dates count days, so AddDays(±7) widens the window by 7.0
                                // each way. For example, a launch at OA value 100.25 keeps only
                                // station points from 93.25 to 107.25.
                                DateTime after = radiosondeData.LaunchDateTime.AddDays(7);
                                seriesSettings.XRange.Min = before.ToOADate();
                                seriesSettings.XRange.Max = after.ToOADate();

                                PlottableData PlottableData =
                                        new PlottableData(seriesSettings);
                                plotControl.AddPlottableData(PlottableData);
                            }

                            // The MLS point is skipped when the model's MLS total is NaN.
                            if (!Double.IsNaN(ozonesondeData.TotalColumnOzoneMLS))
                            {
                                // Plot the MLS total column ozone
                                DataSet mlsDataSet = new DataSet();
                                // A one-row DataSet turns a single number into a plottable series.
                                // LaunchIndex 0 and TurnIndex Count−1, which is 0, make that row
                                // the whole ascent, so it passes the ASCENT filter.
                                mlsDataSet.LaunchIndex = 0;
                                mlsDataSet.AddRow();
                                mlsDataSet[0].DateTime = launchDateTime;
                                mlsDataSet[0].AddField(launchDateTime.ToOADate());
                                mlsDataSet[0].AddField(ozonesondeData.TotalColumnOzoneMLS);
                                // TurnIndex is set after the row is added. Setting it before would
                                // give Count−1 = −1, leaving an empty ascent range.
                                mlsDataSet.TurnIndex = mlsDataSet.Count - 1;

                                PlottableData.SeriesSettings seriesSettings =
                                        new PlottableData.SeriesSettings(mlsDataSet,
                                        "Ozonesonde Total Ozone with MLS",
                                        0, 1);
                                plotControl.SetXAxisType(AxisType.Date);
                                seriesSettings.LineVisible = false;
                                seriesSettings.SymbolType = SymbolType.Diamond;
                                seriesSettings.AscentColor = Color.Orange;
                                seriesSettings.SymbolSize = 10;
                                seriesSettings.AscentDescentMode =
                                        DataModels.PlottableData.AscentDescentType.ASCENT;
                                seriesSettings.UseAscentDescentLabels = false;

                                PlottableData PlottableData =
                                        new PlottableData(seriesSettings);
                                plotControl.AddPlottableData(PlottableData);
                            }

                            {
                                // Plot the total column ozone with extrapolation
                                DataSet extrapDataSet = new DataSet();
                                extrapDataSet.LaunchIndex = 0;
                                extrapDataSet.AddRow();
                                extrapDataSet[0].DateTime = launchDateTime;
                                extrapDataSet[0].AddField(launchDateTime.ToOADate());
                                // The extrapolated total is read at TotalOzoneStopRowIndex, the
                                // same row the stop-point label and information panel refer to.
                                extrapDataSet[0].AddField(dataSet[ozonesondeData
                                                            .TotalOzoneStopRowIndex]
                                                            [ozonesondeData.
                                                            TotalColumnOzoneWithExtrapolationIndex]);
                                extrapDataSet.TurnIndex = extrapDataSet.Count - 1;

                                PlottableData.SeriesSettings seriesSettings =
                                        new PlottableData.SeriesSettings(extrapDataSet,
                                        "Ozonesonde Total Ozone with Extrapolation",
                                        0, 1);
                                plotControl.SetXAxisType(AxisType.Date);
                                seriesSettings.LineVisible = false;
                                seriesSettings.SymbolType = SymbolType.Diamond;
                                // All three launch-time markers are large diamonds without lines,
                                // coloured orange for MLS, red for extrapolation and purple for
                                // SBUV, so they stand out against the satellite lines.
                                seriesSettings.AscentColor = Color.Red;
                                seriesSettings.SymbolSize = 10;
                                seriesSettings.AscentDescentMode =
                                        DataModels.PlottableData.AscentDescentType.ASCENT;
                                seriesSettings.UseAscentDescentLabels = false;

                                PlottableData PlottableData =
                                        new PlottableData(seriesSettings);
                                plotControl.AddPlottableData(PlottableData);
                            }

                            {
                                // Plot the total column ozone with SBUV
                                DataSet sbuvDataSet = new DataSet();
                                sbuvDataSet.LaunchIndex = 0;
                                sbuvDataSet.AddRow();
                                sbuvDataSet[0].DateTime = launchDateTime;
                                sbuvDataSet[0].AddField(launchDateTime.ToOADate());
                                // The SBUV value comes from the per-row SBUV column at the stop
                                // row, not from the model's TotalColumnOzoneWithSBUV property
                                // shown in the text panel.
                                sbuvDataSet[0].AddField(dataSet[ozonesondeData
                                                            .TotalOzoneStopRowIndex]
                                                            [ozonesondeData.
                                                            TotalColumnOzoneSBUVIndex]);
                                sbuvDataSet.TurnIndex = sbuvDataSet.Count - 1;

                                PlottableData.SeriesSettings seriesSettings =
                                        new PlottableData.SeriesSettings(sbuvDataSet,
                                        "Ozonesonde Total Ozone with SBUV",
                                        0, 1);
                                plotControl.SetXAxisType(AxisType.Date);
                                seriesSettings.LineVisible = false;
                                seriesSettings.SymbolType = SymbolType.Diamond;
                                seriesSettings.AscentColor = Color.Purple;
                                seriesSettings.SymbolSize = 10;
                                seriesSettings.AscentDescentMode =
                                        DataModels.PlottableData.AscentDescentType.ASCENT;
                                seriesSettings.UseAscentDescentLabels = false;

                                PlottableData PlottableData =
                                        new PlottableData(seriesSettings);
                                plotControl.AddPlottableData(PlottableData);
                            }

                            plotControl.SetTitles("Satellite Total Ozone Comparison",
                                    "Date", "Total Column Ozone [DU]");
                            // Legend font size 8 is applied before the legend is made visible.
                            plotControl.SetLegendSize(8);
                            plotControl.SetLegendVisible(true);
                            // The default cursor is restored only when this block completes; an
                            // exception thrown after the inner try skips this line on its way to
                            // the outer catch.
                            Cursor.Current = Cursors.Default;
                        }
                        break;
                    // Needs at least one MLS data set. If neither exists, the thrown exception
                    // reaches the outer catch, which reports it, and the method still returns
                    // true.
                    case "MLS O3MR Satellite Comparison":
                            if (ozonesondeData.MLSDataSet == null && 
                                ozonesondeData.MLSNRTDataSet == null)
                                throw new Exception("The MLS ozone profile downloader has not " +
                                        "been started... the MLSData object is null");

                            // Near-real-time profiles are handled first. A download still running
                            // returns early, before AxisChange and RefreshPlot, leaving the
                            // cleared plot with only a warning text.
                            if (ozonesondeData.MLSNRTDataSet != null)
                            {
                                if (!ozonesondeData.MLSNRTDataSet.IsMLSDownloadingFinished())
                                {
                                    ErrorStatusHandler.ReportStatusMessage(
                                                "Still downloading NRT MLS satellite O3PP "
                                                    + "data, try again later");
                                    plotControl.SetGraphWarningText(
                                                "Still downloading NRT MLS satellite O3PP data, " +
                                                    "try again later");
                                    return true;
                                }

                                // An empty profile list is reported but not fatal. The loop then
                                // runs zero times, and the sonde profile below is still drawn.
                                if (ozonesondeData.MLSNRTDataSet.NumMLSProfiles == 0)
                                    ErrorStatusHandler.ReportStatusErrorMessage(
                                                "No NRT MLS satellite ozone data found "
                                                    + "for plotting");

                                for (int mlsProfile = 0; 
                                        mlsProfile < ozonesondeData.MLSNRTDataSet.
                                                NumMLSProfiles;
                                        mlsProfile++)
                                {
                                    // No NRT profile may be flagged final. One final flag throws
                                    // to the outer catch, after earlier profiles were already
                                    // added to the plot.
                                    bool dataIsFinal = ozonesondeData.MLSNRTDataSet.
                                                MLSProfileAreDataFinalList[mlsProfile];
                                    if (dataIsFinal)
                                        throw new Exception("No final data allowed in " +
                                                "O3 MLS NRT data");

                                    // Label example: latitude 40 and longitude −105.25 format as
                                    // "NRT MLS 40.000 -105.250", followed by the profile time in
                                    // year/month/day hour:minute:second form.
                                    string label = string.Format("NRT MLS {0:0.000} " +
                                                                 "{1:0.000} {2}",
                                                ozonesondeData.MLSNRTDataSet.
                                                        MLSProfileLatitudeList[
                                                        mlsProfile],
                                                ozonesondeData.MLSNRTDataSet.
                                                        MLSProfileLongitudeList[
                                                        mlsProfile],
                                                ozonesondeData.MLSNRTDataSet.
                                                        MLSProfileDateTimeList[
                                                        mlsProfile].ToString(
                                                        "yyyy/MM/dd HH:mm:ss"));
                                    PlottableData.SeriesSettings seriesSettings =
                                            new PlottableData.SeriesSettings(
                                            ozonesondeData.MLSNRTDataSet,
                                            label,
                                            ozonesondeData.MLSNRTDataSet.MLSProfilesStartIndex +
                                                        mlsProfile,
                                            ozonesondeData.MLSNRTDataSet.MLSAltitudeIndex);
                                    seriesSettings.AscentDescentMode =
                                            DataModels.PlottableData.AscentDescentType.ASCENT;
                                    seriesSettings.UseAscentDescentLabels = false;
                                    // Next(50, 256) returns 50 to 255 inclusive. Red and blue are
                                    // set equal with green 0, so NRT profiles are magenta shades
                                    // no darker than 50.
                                    int randNum = random.Next(50, 256);
                                    seriesSettings.AscentColor = Color.FromArgb(
                                                                randNum, 0, randNum);
                                    // Picks any ZedGraph symbol at random. None would draw nothing
                                    // for the points, so it is replaced by Circle.
                                    Array values = Enum.GetValues(typeof(SymbolType));
                                    SymbolType rndSymbol =
                                            (SymbolType)values.GetValue(
                                                    random.Next(0, values.Length));
                                    if (rndSymbol == SymbolType.None) rndSymbol = SymbolType.Circle;
                                    seriesSettings.SymbolType = rndSymbol;
                                    seriesSettings.SymbolSize = 8;

                                    PlottableData PlottableData =
                                            new PlottableData(seriesSettings);
                                    plotControl.AddPlottableData(PlottableData);
                                }
                            }

                            if (ozonesondeData.MLSDataSet != null)
                            {
                                // Same early-return rule as the NRT block. If NRT profiles were
                                // already added and this download is unfinished, the method
                                // returns before the axes are recomputed.
                                if (! ozonesondeData.MLSDataSet.IsMLSDownloadingFinished())
                                {
                                    ErrorStatusHandler.ReportStatusMessage(
                                                "Still downloading MLS satellite O3MR data, "
                                                        + "try again later");
                                    plotControl.SetGraphWarningText(
                                                "Still downloading MLS satellite O3MR data, "
                                                        + "try again later");
                                    return true;
                                }

                                if (ozonesondeData.MLSDataSet.NumMLSProfiles == 0)
                                    ErrorStatusHandler.ReportStatusErrorMessage(
                                                "No MLS satellite ozone data found for plotting");

                                for (int mlsProfile = 0; mlsProfile < ozonesondeData.
                                                MLSDataSet.NumMLSProfiles; mlsProfile++)
                                {
                                    string label = string.Format("MLS {0:0.000} {1:0.000} {2}",
                                                ozonesondeData.MLSDataSet.
                                                        MLSProfileLatitudeList[mlsProfile],
                                                ozonesondeData.MLSDataSet.
                                                        MLSProfileLongitudeList[mlsProfile],
                                                ozonesondeData.MLSDataSet.
                                                        MLSProfileDateTimeList[mlsProfile].
                                                        ToString("yyyy/MM/dd HH:mm:ss"));
                                    PlottableData.SeriesSettings seriesSettings =
                                            new PlottableData.SeriesSettings(
                                            ozonesondeData.MLSDataSet, label,
                                            ozonesondeData.MLSDataSet.MLSProfilesStartIndex +
                                                        mlsProfile,
                                            ozonesondeData.MLSDataSet.MLSAltitudeIndex);
                                    seriesSettings.UseAscentDescentLabels = false;
                                    seriesSettings.AscentDescentMode =
                                            DataModels.PlottableData.AscentDescentType.ASCENT;
                                    // Standard profiles use red shades only and symbol size 5,
                                    // against magenta and size 8 for NRT, so the two sources can
                                    // be told apart.
                                    seriesSettings.AscentColor = Color.FromArgb(random.Next(50, 256), 0, 0);
                                    Array values = Enum.GetValues(typeof(SymbolType));
                                    SymbolType rndSymbol =
                                            (SymbolType)values.GetValue(
                                                    random.Next(0, values.Length));
                                    if (rndSymbol == SymbolType.None) rndSymbol = SymbolType.Circle;
                                    seriesSettings.SymbolType = rndSymbol;
                                    seriesSettings.SymbolSize = 5;

                                    PlottableData PlottableData =
                                            new PlottableData(seriesSettings);
                                    plotControl.AddPlottableData(PlottableData);
                                }

                                // The median column is added after the individual profiles, drawn
                                // as orange squares of size 8.
                                PlottableData.SeriesSettings medianSettings = new PlottableData.SeriesSettings(
                                            ozonesondeData.MLSDataSet, "MLS Median",
                                            ozonesondeData.MLSDataSet.MLSMedianIndex,
                                            ozonesondeData.MLSDataSet.MLSAltitudeIndex);
                                        medianSettings.UseAscentDescentLabels = false;
                                        medianSettings.AscentDescentMode =
                                                PlottableData.AscentDescentType.ASCENT;
                                        medianSettings.AscentColor = Color.Orange;
                                        medianSettings.SymbolType = SymbolType.Square;
                                        medianSettings.SymbolSize = 8;

                                PlottableData medianPlottableData =
                                        new PlottableData(medianSettings);
                                plotControl.AddPlottableData(medianPlottableData);
                            }

                            {
                                // The sonde's own mixing-ratio profile and its marker are added
                                // whatever MLS data was available, so the comparison always
                                // includes the sonde curve once this point is reached.
                                PlottableO3ExtrapMarker ozoneMarker3 =
                                    new PlottableO3ExtrapMarker(ozonesondeData,
                                            ozonesondeData.OzoneMixingRatioIndex,
                                            radiosondeData.AltitudeIndex,
                                            new PlottableO3ExtrapMarker.UpdateDelegate(
                                                    ClearGUIInformationDisplays),
                                            new PlottableO3ExtrapMarker.UpdateDelegate(
                                                    UpdateAllGUIInfo));
                                plotControl.AddPlottableMarker(ozoneMarker3);

                                normalSettings =
                                        new PlottableData.SeriesSettings(dataSet,
                                        "Ozone Mixing Ratio",
                                        ozonesondeData.OzoneMixingRatioIndex,
                                        radiosondeData.AltitudeIndex);
                                normalData =
                                        new PlottableData(normalSettings);
                                plotControl.AddPlottableData(normalData);
                            }

                            plotControl.SetXAxisType(AxisType.Log);
                            // The "0." format rounds to a whole number and drops the decimal
                            // point. For example, a coincidence setting of 12.4 hours prints "+/-
                            // 12 Hrs", and 5.6 degrees prints "6 Deg Lat".
                            string finalPlotTitle = string.Format("MLS {0} O3MR Comparison " +
                                    "(+/- {1:0.} Hrs, {2:0.} Deg Lat, {3:0.} Deg Lon)",
                                    Properties.Settings.Default.mlsVersion,
                                    Properties.Settings.Default.mlsCoincidenceHours,
                                    Properties.Settings.Default.mlsCoincidenceDegLat,
                                    Properties.Settings.Default.mlsCoincidenceDegLon);
                            plotControl.SetTitles(finalPlotTitle, "Mixing Ratio [ppmv]", "Altitude [km]");
                            // The altitude axis is fixed at 0 to 40 for both MLS comparisons,
                            // whether or not the flight is tethered.
                            plotControl.SetYAxisScale(0, 40);
                        break;
                    // Mirrors the mixing-ratio comparison but reads profile k from
                    // MLSOzonePartialPressureStartIndex + k and the median from its
                    // partial-pressure column. It overlays the sonde partial pressure and leaves
                    // the X axis type unchanged.
                    case "MLS O3PP Satellite Comparison":
                            if (ozonesondeData.MLSDataSet == null && 
                                ozonesondeData.MLSNRTDataSet == null)
                                throw new Exception("The MLS ozone profile downloader has not " +
                                        "been started... the MLSData object is null");

                            if (ozonesondeData.MLSNRTDataSet != null)
                            {
                                if (!ozonesondeData.MLSNRTDataSet.IsMLSDownloadingFinished())
                                {
                                    ErrorStatusHandler.ReportStatusMessage(
                                                "Still downloading NRT MLS satellite O3PP "
                                                    + "data, try again later");
                                    plotControl.SetGraphWarningText(
                                                "Still downloading NRT MLS satellite O3PP data, " +
                                                    "try again later");
                                    return true;
                                }

                                if (ozonesondeData.MLSNRTDataSet.NumMLSProfiles == 0)
                                    ErrorStatusHandler.ReportStatusErrorMessage(
                                                "No NRT MLS satellite ozone data found "
                                                    + "for plotting");

                                for (int mlsProfile = 0; 
                                        mlsProfile < ozonesondeData.MLSNRTDataSet.
                                                NumMLSProfiles;
                                        mlsProfile++)
                                {
                                    bool dataIsFinal = ozonesondeData.MLSNRTDataSet.
                                                MLSProfileAreDataFinalList[mlsProfile];
                                    if (dataIsFinal)
                                        throw new Exception("No final data allowed in " +
                                                "O3 MLS NRT data");

                                    string label = string.Format("NRT MLS {0:0.000} " +
                                                                 "{1:0.000} {2}",
                                                ozonesondeData.MLSNRTDataSet.
                                                        MLSProfileLatitudeList[
                                                        mlsProfile],
                                                ozonesondeData.MLSNRTDataSet.
                                                        MLSProfileLongitudeList[
                                                        mlsProfile],
                                                ozonesondeData.MLSNRTDataSet.
                                                        MLSProfileDateTimeList[
                                                        mlsProfile].ToString(
                                                        "yyyy/MM/dd HH:mm:ss"));
                                    PlottableData.SeriesSettings seriesSettings =
                                            new PlottableData.SeriesSettings(
                                            ozonesondeData.MLSNRTDataSet,
                                            label,
                                            ozonesondeData.MLSNRTDataSet.
                                                    MLSOzonePartialPressureStartIndex +
                                                        mlsProfile,
                                            ozonesondeData.MLSNRTDataSet.MLSAltitudeIndex);
                                    seriesSettings.AscentDescentMode =
                                            DataModels.PlottableData.AscentDescentType.ASCENT;
                                    seriesSettings.UseAscentDescentLabels = false;
                                    int randNum = random.Next(50, 256);
                                    seriesSettings.AscentColor = Color.FromArgb(
                                                                randNum, 0, randNum);
                                    Array values = Enum.GetValues(typeof(SymbolType));
                                    SymbolType rndSymbol =
                                            (SymbolType)values.GetValue(
                                                    random.Next(0, values.Length));
                                    if (rndSymbol == SymbolType.None) rndSymbol = SymbolType.Circle;
                                    seriesSettings.SymbolType = rndSymbol;
                                    seriesSettings.SymbolSize = 8;

                                    PlottableData PlottableData =
                                            new PlottableData(seriesSettings);
                                    plotControl.AddPlottableData(PlottableData);
                                }
                            }

                            if (ozonesondeData.MLSDataSet != null)
                            {
                                if (!ozonesondeData.MLSDataSet.IsMLSDownloadingFinished())
                                {
                                    ErrorStatusHandler.ReportStatusMessage(
                                                "Still downloading MLS satellite O3PP data, "
                                                        + "try again later");
                                    plotControl.SetGraphWarningText(
                                                "Still downloading MLS satellite O3PP data, "
                                                        + "try again later");
                                    return true;
                                }

                                if (ozonesondeData.MLSDataSet.NumMLSProfiles == 0)
                                    ErrorStatusHandler.ReportStatusErrorMessage(
                                                "No MLS satellite ozone data found for plotting");

                                for (int mlsProfile = 0; mlsProfile < ozonesondeData.
                                                MLSDataSet.NumMLSProfiles; mlsProfile++)
                                {
                                    string label = string.Format("MLS {0:0.000} {1:0.000} {2}",
                                                ozonesondeData.MLSDataSet.
                                                        MLSProfileLatitudeList[mlsProfile],
                                                ozonesondeData.MLSDataSet.
                                                        MLSProfileLongitudeList[mlsProfile],
                                                ozonesondeData.MLSDataSet.
                                                        MLSProfileDateTimeList[mlsProfile].
                                                        ToString("yyyy/MM/dd HH:mm:ss"));
                                    PlottableData.SeriesSettings seriesSettings =
                                            new PlottableData.SeriesSettings(
                                            ozonesondeData.MLSDataSet, label,
                                                ozonesondeData.MLSDataSet.
                                                    MLSOzonePartialPressureStartIndex +
                                                               mlsProfile,
                                            ozonesondeData.MLSDataSet.MLSAltitudeIndex);
                                    seriesSettings.UseAscentDescentLabels = false;
                                    seriesSettings.AscentDescentMode =
                                            DataModels.PlottableData.AscentDescentType.ASCENT;
                                    seriesSettings.AscentColor = Color.FromArgb(random.Next(50, 256), 0, 0);
                                    Array values = Enum.GetValues(typeof(SymbolType));
                                    SymbolType rndSymbol =
                                            (SymbolType)values.GetValue(
                                                    random.Next(0, values.Length));
                                    if (rndSymbol == SymbolType.None) rndSymbol = SymbolType.Circle;
                                    seriesSettings.SymbolType = rndSymbol;
                                    seriesSettings.SymbolSize = 5;

                                    PlottableData PlottableData =
                                            new PlottableData(seriesSettings);
                                    plotControl.AddPlottableData(PlottableData);
                                }

                                PlottableData.SeriesSettings medianSettings = new PlottableData.SeriesSettings(
                                            ozonesondeData.MLSDataSet, "MLS Median",
                                            ozonesondeData.MLSDataSet.MLSMedianOzonePartialPressureIndex,
                                            ozonesondeData.MLSDataSet.MLSAltitudeIndex);
                                        medianSettings.UseAscentDescentLabels = false;
                                        medianSettings.AscentDescentMode =
                                                PlottableData.AscentDescentType.ASCENT;
                                        medianSettings.AscentColor = Color.Orange;
                                        medianSettings.SymbolType = SymbolType.Square;
                                        medianSettings.SymbolSize = 8;

                                PlottableData medianPlottableData =
                                        new PlottableData(medianSettings);
                                plotControl.AddPlottableData(medianPlottableData);
                            }

                            {
                                PlottableO3ExtrapMarker ozoneMarker3 =
                                    new PlottableO3ExtrapMarker(ozonesondeData,
                                            ozonesondeData.OzonePressureIndex,
                                            radiosondeData.AltitudeIndex,
                                            new PlottableO3ExtrapMarker.UpdateDelegate(
                                                    ClearGUIInformationDisplays),
                                            new PlottableO3ExtrapMarker.UpdateDelegate(
                                                    UpdateAllGUIInfo));
                                plotControl.AddPlottableMarker(ozoneMarker3);

                                normalSettings =
                                        new PlottableData.SeriesSettings(dataSet,
                                        "Ozone Partial Pressure",
                                        ozonesondeData.OzonePressureIndex,
                                        radiosondeData.AltitudeIndex);
                                normalData =
                                        new PlottableData(normalSettings);
                                plotControl.AddPlottableData(normalData);
                            }

                            string finalPlotTitle2 = string.Format("MLS {0} O3PP Comparison " +
                                    "(+/- {1:0.} Hrs, {2:0.} Deg Lat, {3:0.} Deg Lon)",
                                    Properties.Settings.Default.mlsVersion,
                                    Properties.Settings.Default.mlsCoincidenceHours,
                                    Properties.Settings.Default.mlsCoincidenceDegLat,
                                    Properties.Settings.Default.mlsCoincidenceDegLon);
                            plotControl.SetTitles(finalPlotTitle2, "Partial Pressure [mPa]", "Altitude [km]");
                            plotControl.SetYAxisScale(0, 40);
                        break;
                    case "Tot. O3 SBUV value":
                        {
                            // A plain partial-pressure ascent with bad points hidden. The title
                            // carries the figure: upper-case flight number, launch short date and
                            // the SBUV total.
                            PlottableData.SeriesSettings seriesSettings =
                                    new PlottableData.SeriesSettings(dataSet,
                                    "Ozone Partial Pressure",
                                    ozonesondeData.OzonePressureIndex,
                                    radiosondeData.AltitudeIndex);
                            seriesSettings.BadDataVisible = false;
                            seriesSettings.AscentDescentMode =
                                    DataModels.PlottableData.AscentDescentType.ASCENT;

                            PlottableData PlottableData =
                                    new PlottableData(seriesSettings);
                            plotControl.AddPlottableData(PlottableData);

                            plotControl.SetTitles(radiosondeData.FlightNumber.ToUpper() +
                                    " - " + radiosondeData.LaunchDateTime.ToShortDateString() +
                                    " - " + ozonesondeData.TotalColumnOzoneWithSBUV.ToString("N0") +
                                    " DU",
                                    "Partial Pressure [mPa]",
                                    "Altitude [km]");
                        }
                        break;
                    default:
                        // Unknown names report false so the message can be offered elsewhere,
                        // though the plot has already been cleared above.
                        handled = false;
                        break;
                }

                // Runs for every name that reaches the end of the try, so the axes rescale to
                // whatever series were added. The early returns in the MLS cases skip it.
                plotControl.AxisChange();
                plotControl.RefreshPlot();
            }
            catch (Exception e)
            {
                ErrorStatusHandler.ReportError("Ozonesonde Plots Menu Error", e.ToString());
            }

            return handled;
        }

        /*
         * Handle options menu events. 
         */
        protected bool OptionsMenuHandler(string name)
        {
            // Same convention as the plots handler: known names return true even when the catch
            // reports an exception.
            bool handled = true;
            try
            {
                switch (name)
                {
                    case "Start MLS Ozone Download":
                    case "Start All Downloads":
                        // Both labels start the MLS download. The callback recomputes total ozone
                        // and rewrites the text when downloading finishes.
                        ozonesondeData.StartMLSDownloading(
                                new MLSRetrieval.DownloadFinishedDelegate(
                                        MLSDownloadFinishedExtraCallback));
                    break;
                    case "Wait for MLS Download Completion":
                        // This code will wait for the MLS download to complete. This is used 
                        // from aosmaster in order to allow the parallel MLS downloading to
                        // complete before continuing with the plotting of the MLS data. This
                        // means that the conversion of the raw downloaded MLS data to a MLSData
                        // object will be done serially in aosmaster
                        ozonesondeData.MLSDataSet.WaitOnMLSDownloadFinishing();
                    break;
                    case "Output standard files":
                        // Writes the NDACC file without a status message, unlike the dedicated
                        // menu item below.
                        CreateOzonesondeNDACCAMESFile();
                    break;
                    case "New Surface or Launch Info":
                            // The stop row is recomputed before the fields are recalculated. Only
                            // model state and progress change in this case; no plot or text
                            // refresh follows.
                            ozonesondeData.CalculateTotalColumnStopRowIndex();
                            ozonesondeData.RecalculateFromPressureOrAltitudeChange();
                            setProgress(100);
                    break;
                    case "Change Pump Efficiency Corrections":
                    {
                        // The dialog is seeded with the current pump efficiency. Cancelling leaves
                        // the model and plot untouched.
                        SelectPumpEffCorrDialog dialog = 
                                new SelectPumpEffCorrDialog(ozonesondeData.PumpEfficiency);
                        if (dialog.ShowDialog() == DialogResult.OK)
                        {
                            setProgress(0);
                            ozonesondeData.PumpEfficiency = dialog.PumpEff;
                            // The full recalculation passes back the current solution-correction
                            // flag and terms, so changing pump efficiency does not turn that
                            // correction on or off.
                            ozonesondeData.CalculateOzoneFields(true, 
                                        ozonesondeData.OltmansSolutionCorrectionApplied,
                                        ozonesondeData.OltmansTermA, 
                                        ozonesondeData.OltmansTermB);
                            setProgress(50);
                            // Refresh order used throughout: rebuild curves, then markers, then
                            // redraw, then clear and rewrite the text.
                            displayGUI.GetPlotControl().UpdateCurves();
                            displayGUI.GetPlotControl().UpdateMarkers();
                            displayGUI.GetPlotControl().RefreshPlot();
                            ClearGUIInformationDisplays();
                            UpdateAllGUIInfo();
                            setProgress(100);
                        }
                    }
                    break;
                    case "Apply Oltmans Solution Correction":
                    {
                        OltmansSolutionCorrectionAdjustTerms adjustTerms =
                                new OltmansSolutionCorrectionAdjustTerms(
                                    ozonesondeData.OltmansTermA, ozonesondeData.OltmansTermB);
                        if (adjustTerms.ShowDialog() == DialogResult.OK)
                        {
                            // Terms go in A, B order because AdjustValue reads terms[0] as A and
                            // terms[1] as B and rejects any other count.
                            List<double> terms = new List<double>();
                            terms.Add(adjustTerms.TermA);
                            terms.Add(adjustTerms.TermB);
                            // The adjust case only recalculates, so this menu case does the plot
                            // and text refresh itself. If the term list were rejected, the refresh
                            // would still run on unchanged data.
                            AdjustValue("oltmans solution correction", terms);
                            displayGUI.GetPlotControl().UpdateCurves();
                            displayGUI.GetPlotControl().UpdateMarkers();
                            displayGUI.GetPlotControl().RefreshPlot();
                            ClearGUIInformationDisplays();
                            UpdateAllGUIInfo();
                            setProgress(100);
                        }
                    }
                    break;
                    case "Apply Ozonesonde Pump Temperature Correction":
                            // The model applies the pump temperature correction and then
                            // recalculates dependent fields, and the usual refresh follows.
                            setProgress(50);
                            ozonesondeData.CorrectOzonePumpTemperature();
                            ozonesondeData.RecalculateFromPressureOrAltitudeChange();
                            displayGUI.GetPlotControl().UpdateCurves();
                            displayGUI.GetPlotControl().UpdateMarkers();
                            displayGUI.GetPlotControl().RefreshPlot();
                            ClearGUIInformationDisplays();
                            UpdateAllGUIInfo();
                            setProgress(100);
                    break;
                    case "Apply Ozonesonde Background Normalization":
                            // The model normalises the background current itself; this case only
                            // triggers it and refreshes the plot and text.
                            ozonesondeData.NormalizeBackgroundCurrent();
                            displayGUI.GetPlotControl().UpdateCurves();
                            displayGUI.GetPlotControl().UpdateMarkers();
                            displayGUI.GetPlotControl().RefreshPlot();
                            ClearGUIInformationDisplays();
                            UpdateAllGUIInfo();
                            setProgress(100);
                    break;
                    case "Use Prep Bkg #2 as Background":
                        // Rejects NaN and zero. For example, a value of 0.05 becomes the new
                        // background through the same model call the background slider uses, with
                        // the same refresh.
                        if (Double.IsNaN(ozonesondeData.CellBackgroundIB1) || 
                            ozonesondeData.CellBackgroundIB1 == 0)
                            throw new Exception("Invalid prep bkg #2 to use as background");

                        ozonesondeData.AdjustBackgroundCurrent(ozonesondeData.CellBackgroundIB1);
                        displayGUI.GetPlotControl().UpdateCurves();
                        displayGUI.GetPlotControl().UpdateMarkers();
                        displayGUI.GetPlotControl().RefreshPlot();
                        ClearGUIInformationDisplays();
                        UpdateAllGUIInfo();
                        setProgress(100);
                    break;
                    case "Output Ozonesonde NDACC Ames file":
                        {
                            // FileInfo only strips the directory, so the status line names just
                            // the written file.
                            string fullPath = CreateOzonesondeNDACCAMESFile();
                            ErrorStatusHandler.ReportStatusMessage(
                                        "Wrote " + new FileInfo(fullPath).Name);
                        }
                        break;
                    case "Output l100 ozone pivot table file":
                        {
                            string fullPath = CreateL100OzonePivotTableFile();
                            ErrorStatusHandler.ReportStatusMessage(
                                        "Wrote " + new FileInfo(fullPath).Name);
                        }
                        break;
                    case "Output LEV ozone pivot table file":
                        {
                            string fullPath = CreateLEVOzonePivotTableFile();
                            ErrorStatusHandler.ReportStatusMessage(
                                        "Wrote " + new FileInfo(fullPath).Name);
                        }
                        break;
                    case "Output 10M ozone pivot table file":
                        {
                            string outputDirectory = dataSet.GetFileOutputDirectory();
                            // d4 and d2 are minimum widths, so the year takes four digits and
                            // month and day are zero-padded: month 3 becomes "03".
                            string fullPath = System.IO.Path.Combine(outputDirectory,
                                        string.Format("{0}_{1:d4}_{2:d2}_{3:d2}_10M_pivot.csv",
                                        radiosondeData.FlightNumber,
                                        radiosondeData.LaunchDateTime.Year,
                                        radiosondeData.LaunchDateTime.Month,
                                        radiosondeData.LaunchDateTime.Day));
                            FileHelper.WriteL100OzonePivotTableHighResFile(fullPath,
                                        radiosondeData, ozonesondeData, setProgress);
                        }
                        break;
                    case "Recalculate From Pressure Or Altitude Change":
                            ozonesondeData.RecalculateFromPressureOrAltitudeChange();
                        break;
                    case "mls coincidence thresholds changed":
                        {
                            // In batch mode a coincidence change does not restart the download
                            // here.
                            if (!displayGUI.IsBatchMode())
                            {
                                ozonesondeData.StartMLSDownloading(
                                        new MLSRetrieval.DownloadFinishedDelegate(
                                                MLSDownloadFinishedExtraCallback));
                            }
                        }
                        break;
                    case "Output ozone MLS satellite CSV file":
                        {
                            // Without the standard MLS data set nothing is written and an error is
                            // reported. NRT data alone does not satisfy this check.
                            if (ozonesondeData.MLSDataSet == null)
                            {
                                ErrorStatusHandler.ReportError("Missing MLS ozone data for file output",
                                                               "No MLSDataSet available in ozonesonde data for file output");
                            }
                            else
                            {
                                string outputDirectory =
                                        dataSet.GetFileOutputDirectory();
                                string fullPath = System.IO.Path.Combine(outputDirectory,
                                                  string.Format("{0}_{1:d4}_{2:d2}_{3:d2}_MLS_{4}_O3MR.csv",
                                                  radiosondeData.FlightNumber,
                                                  radiosondeData.LaunchDateTime.Year,
                                                  radiosondeData.LaunchDateTime.Month,
                                                  radiosondeData.LaunchDateTime.Day,
                                                  Properties.Settings.Default.mlsVersion));
                                FileHelper.OutputOzoneMLSSatelliteCSVFile(fullPath,
                                                  radiosondeData,
                                                  ozonesondeData, 
                                                  ozonesondeData.DataSet.Filename);
                            }
                        }
                        break;
                    case "Output ozone wave laminae file":
                        {
                            // Wave laminae results are built on first use and kept on the model,
                            // so later outputs reuse the same object.
                            if (ozonesondeData.WaveLaminaeCalcs == null)
                                ozonesondeData.WaveLaminaeCalcs = new WaveLaminaeCalculations(
                                                radiosondeData, ozonesondeData);
                            string outputDirectory = dataSet.GetFileOutputDirectory();
                            string fullPath = System.IO.Path.Combine(outputDirectory,
                                              string.Format("{0}_{1:d4}_{2:d2}_{3:d2}_ozone_wave_laminae.csv",
                                              radiosondeData.FlightNumber,
                                              radiosondeData.LaunchDateTime.Year,
                                              radiosondeData.LaunchDateTime.Month,
                                              radiosondeData.LaunchDateTime.Day));
                            FileHelper.WriteWaveLaminaeFile(fullPath,
                                              radiosondeData,
                                              ozonesondeData);
                        }
                        break;
                    case "Output ozone layered total column ozone file":
                        {
                            string outputDirectory = dataSet.GetFileOutputDirectory();
                            string fullPath = System.IO.Path.Combine(outputDirectory,
                                              string.Format("{0}_ozone_layered_total_column.csv",
                                              radiosondeData.FlightNumber,
                                              radiosondeData.LaunchDateTime.Year,
                                              radiosondeData.LaunchDateTime.Month,
                                              radiosondeData.LaunchDateTime.Day));
                            FileHelper.WriteLayeredTotalColumnOzoneFile(fullPath,
                                              radiosondeData,
                                              ozonesondeData);
                        }
                        break;
                    case "Output NetCDF Mara SPARC OCTAV UTLS ozone file":
                        {
                            string outputDirectory = dataSet.GetFileOutputDirectory();
                            // This name leads with year-month-day separated by hyphens, then the
                            // flight number.
                            string fullPath = System.IO.Path.Combine(outputDirectory,
                                              string.Format("{0:d4}-{1:d2}-{2:d2}_{3}_SPARC_OCTAV_UTLS_OZONE.nc",
                                              radiosondeData.LaunchDateTime.Year,
                                              radiosondeData.LaunchDateTime.Month,
                                              radiosondeData.LaunchDateTime.Day,
                                              radiosondeData.FlightNumber));
                            FileHelper.WriteNetCDF_JETPAC_SPARC_OCTAV_UTLS_OZONE_File(fullPath,
                                              radiosondeData,
                                              ozonesondeData);
                        }
                        break;
                    // This is the only TEST output given a menu item in SetupGUI; the TEST cases
                    // after it can be reached only by sending their exact names.
                    case "TEST: Output Ben Ozone Lower Strat Average File":
                        {
                            string outputDirectory = dataSet.GetFileOutputDirectory();
                            string fullPath = System.IO.Path.Combine(outputDirectory,
                                              string.Format("{0:d4}-{1:d2}-{2:d2}_{3}_ben_ozone_lower_strat_average.csv",
                                              radiosondeData.LaunchDateTime.Year,
                                              radiosondeData.LaunchDateTime.Month,
                                              radiosondeData.LaunchDateTime.Day,
                                              radiosondeData.FlightNumber));
                            FileHelper.WriteDaleLowerStratOzoneAverageFile(fullPath,
                                              radiosondeData,
                                              ozonesondeData);
                        }
                        break;
                    case "TEST: Output Mara Ozone Trop Relative File":
                        {
                            string outputDirectory = dataSet.GetFileOutputDirectory();
                            string fullPath = System.IO.Path.Combine(outputDirectory,
                                              string.Format("{0:d4}-{1:d2}-{2:d2}_{3}_mara_ozone_trop_relative_bins.csv",
                                              radiosondeData.LaunchDateTime.Year,
                                              radiosondeData.LaunchDateTime.Month,
                                              radiosondeData.LaunchDateTime.Day,
                                              radiosondeData.FlightNumber));
                            FileHelper.WriteCysalixTropRelativeOzoneAverageFile(fullPath,
                                              radiosondeData,
                                              ozonesondeData);
                        }
                        break;
                    case "TEST: Output Mara 1KM Ozone Slice File":
                        {
                            string outputDirectory = dataSet.GetFileOutputDirectory();
                            string fullPath = System.IO.Path.Combine(outputDirectory,
                                              string.Format("{0:d4}-{1:d2}-{2:d2}_{3}_mara_1km_ozone_du_slices.csv",
                                              radiosondeData.LaunchDateTime.Year,
                                              radiosondeData.LaunchDateTime.Month,
                                              radiosondeData.LaunchDateTime.Day,
                                              radiosondeData.FlightNumber));
                            FileHelper.WriteCysalix1kmOzoneDUSlicesFile(fullPath,
                                              radiosondeData,
                                              ozonesondeData);
                        }
                        break;
                    case "TEST: Output Mara 1KM Trop Relative Ozone Slice File":
                        {
                            string outputDirectory = dataSet.GetFileOutputDirectory();
                            string fullPath = System.IO.Path.Combine(outputDirectory,
                                              string.Format("{0:d4}-{1:d2}-{2:d2}_{3}_mara_1km_trop_relative_ozone_du_slices.csv",
                                              radiosondeData.LaunchDateTime.Year,
                                              radiosondeData.LaunchDateTime.Month,
                                              radiosondeData.LaunchDateTime.Day,
                                              radiosondeData.FlightNumber));
                            FileHelper.WriteCysalix1kmTropRelativeOzoneDUSlicesFile(fullPath,
                                              radiosondeData,
                                              ozonesondeData);
                        }
                        break;
                    case "Flags Changed":
                        // A flag change redoes the full initial calculation and rewrites the text.
                        // The plot curves are not rebuilt in this case.
                        ozonesondeData.InitialCalculations();
                        ClearGUIInformationDisplays();
                        UpdateAllGUIInfo();
                        break;
                    case "Adjust ozone flowrate correction using climatology":
                        {
                            List<double> flowrates = new List<double>();
                            // The climatology setting must hold exactly 12 parseable numbers, one
                            // per month. double.Parse throws on bad text, and both that and a
                            // wrong count are reported by the catch.
                            for (int i = 0; i < Settings.Default.flowrateClimatology.Count; i++)
                                flowrates.Add(
                                        double.Parse(Settings.Default.flowrateClimatology[i]));

                            if (flowrates.Count != 12)
                                throw new Exception("Invalid flowrate climatology");

                            // Month is 1-based and the list is 0-based, so a July launch, month 7,
                            // reads flowrates[6].
                            double flowrate =
                                    flowrates[radiosondeData.LaunchDateTime.Month - 1];

                            // The monthly value replaces the RH correction, the same property the
                            // "ozone rh correction" adjustment sets.
                            ozonesondeData.T100FlowrateRHCorrection = flowrate;
                            ozonesondeData.RecalculateFromPressureOrAltitudeChange();
                            ClearGUIInformationDisplays();
                            UpdateAllGUIInfo();
                            setProgress(100);
                        }
                        break;

                    default:
                        handled = false;
                        break;
                }
            }
            catch (Exception e)
            {
                ErrorStatusHandler.ReportError("Options Error", e.ToString());
            }
            return handled;
        }

        /// <summary>
        /// Runs when MLS downloading finishes. Totals are recomputed first so the MLS line of the
        /// information text shows the new values.
        /// </summary>
        private void MLSDownloadFinishedExtraCallback()
        {
            ozonesondeData.CalculateTotalColumnOzone();
            ClearGUIInformationDisplays();
            UpdateAllGUIInfo();
        }

        /*
         * Adjust value for float value from sliders. 
         */
        protected bool AdjustValue(string name, object value)
        {
            // Unlike the menu handlers there is no try/catch. When called through ProcessMessage,
            // a bad cast or a model exception propagates to its caller; when called from the
            // options handler, that handler's catch reports it.
            bool handled = true;
            switch (name)
            {
                case "Adjust ozone background":
                {
                    // An unboxing cast needs a boxed double exactly; a boxed int or float throws
                    // InvalidCastException.
                    double newBackground = (double)value;
                    setProgress(25);
                    ozonesondeData.AdjustBackgroundCurrent(newBackground);
                    setProgress(50);
                    displayGUI.GetPlotControl().UpdateCurves();
                    displayGUI.GetPlotControl().UpdateMarkers();
                    displayGUI.GetPlotControl().RefreshPlot();
                    ClearGUIInformationDisplays();
                    UpdateAllGUIInfo();
                    setProgress(100);
                }
                break;
                case "ozone rh correction":
                {
                    // Stores the correction and recalculates, then rewrites only the text and
                    // progress. No plot update call is made in this case.
                    ozonesondeData.T100FlowrateRHCorrection = (double)value;
                    ozonesondeData.RecalculateFromPressureOrAltitudeChange();
                    ClearGUIInformationDisplays();
                    UpdateAllGUIInfo();
                    setProgress(100);
                }
                break;
                case "Adjust ozone flowrate correction type":
                {
                    // Only stores the correction type; nothing is recalculated or refreshed in
                    // this case.
                    ozonesondeData.FlowrateCorrectionType = (string)value;
                }
                break;
                case "ozonesonde solution":
                {
                    // Only stores the solution name and reports full progress; no recalculation is
                    // triggered here.
                    ozonesondeData.SolutionName = (string)value;
                    setProgress(100);
                }
                break;
                case "ozonesonde pump efficiency":
                {
                    PumpEfficiency.PumpEfficiency pumpEff =
                                (PumpEfficiency.PumpEfficiency)value;
                    // The supplied efficiency replaces the model's and the fields are
                    // recalculated. Only the text is refreshed, not the plot.
                    ozonesondeData.PumpEfficiency = pumpEff;
                    ozonesondeData.RecalculateFromPressureOrAltitudeChange();
                    ClearGUIInformationDisplays();
                    UpdateAllGUIInfo();
                    setProgress(100);
                }
                break;
                case "extrap index":
                    // value is a signed step in rows. The stop row moves by it, is clamped into
                    // LaunchIndex..TurnIndex, then keeps stepping the same way until a row has a
                    // good ozone flag and non-NaN altitude, pressure and ozone. Example: stop 500,
                    // step +1 tries 501, and if 501 is bad, 502.
                    setProgress(33);
                    int totalOzoneStopRowIndex =
                                ozonesondeData.TotalOzoneStopRowIndex + (int)value;

                    // Clamping first means an oversized step lands on the boundary row, which is
                    // then tested like any other row.
                    if (totalOzoneStopRowIndex < dataSet.LaunchIndex)
                        totalOzoneStopRowIndex = dataSet.LaunchIndex;
                    if (totalOzoneStopRowIndex > dataSet.TurnIndex)
                        totalOzoneStopRowIndex = dataSet.TurnIndex;

                    // Checked before the search because every iteration reads the ozone pressure
                    // column.
                    if (ozonesondeData.OzonePressureIndex < 0)
                        throw new Exception("Ozone pressure required for " +
                                            "total column stop row adjustment");

                    bool foundGood = false;
                    bool withinBounds = true;
                    while (!foundGood)
                    {
                        double proposedAltitude =
                                dataSet[totalOzoneStopRowIndex]
                                            [radiosondeData.AltitudeIndex];
                        double proposedPressure =
                                dataSet[totalOzoneStopRowIndex]
                                            [radiosondeData.PressureIndex];
                        double proposedOzone =
                                dataSet[totalOzoneStopRowIndex]
                                            [ozonesondeData.OzonePressureIndex];

                        if (dataSet[totalOzoneStopRowIndex].GoodOzoneFlag &&
                            !Double.IsNaN(proposedAltitude) &&
                            !Double.IsNaN(proposedPressure) &&
                            !Double.IsNaN(proposedOzone))
                            foundGood = true;
                        else
                        {
                            // Moves on by the same step. Leaving the launch-to-turn range ends the
                            // loop with withinBounds false.
                            totalOzoneStopRowIndex = totalOzoneStopRowIndex + (int)value;
                            if (totalOzoneStopRowIndex < dataSet.LaunchIndex ||
                                totalOzoneStopRowIndex > dataSet.TurnIndex)
                            {
                                withinBounds = false;
                                foundGood = true;
                            }
                        }
                    }

                    // Failure throws before any state changes, so the previous stop row stays in
                    // place.
                    if (!withinBounds)
                        throw new Exception("Invalid extrapolation index");

                    ozonesondeData.TotalOzoneStopRowIndex = totalOzoneStopRowIndex;
                    // Recalculates with the current solution-correction settings unchanged, as the
                    // pump efficiency dialog case does.
                    ozonesondeData.CalculateOzoneFields(true, 
                                ozonesondeData.OltmansSolutionCorrectionApplied, 
                                ozonesondeData.OltmansTermA, 
                                ozonesondeData.OltmansTermB);
                    setProgress(66);
                    displayGUI.GetPlotControl().UpdateCurves();
                    displayGUI.GetPlotControl().UpdateMarkers();
                    displayGUI.GetPlotControl().RefreshPlot();
                    // Rewrites the same stop-point label as UpdateGUIInformationDisplays, using
                    // the row just stored.
                    displayGUI.SetExtrapPointLabel(string.Format("Tot O3 Stop Point " +
                            "({0:0.000} km, {1:0.00} mb):",
                            dataSet[ozonesondeData.TotalOzoneStopRowIndex]
                                    [radiosondeData.AltitudeIndex],
                            dataSet[ozonesondeData.TotalOzoneStopRowIndex]
                                    [radiosondeData.PressureIndex]));
                    ClearGUIInformationDisplays();
                    UpdateAllGUIInfo();
                    setProgress(100);
                    break;

                case "oltmans solution correction":
                {
                    // The cast throws unless value is a List<double>. A wrong count is reported
                    // and returns false even though the name matched.
                    List<double> terms = (List<double>)value;
                    if (terms.Count != 2)
                    {
                        ErrorStatusHandler.ReportError("Oltmans correction error", 
                                    "Invalid term list for oltmans solution correction");
                        return false;
                    }
                    // The second argument true switches the solution correction on with the given
                    // A and B. No plot or text refresh happens here; the options case that calls
                    // this does it.
                    ozonesondeData.CalculateOzoneFields(true, true, terms[0], terms[1]);
                }
                break;

                case "Apply 6A Sonde Type Correction":
                        // Stores the 6A sonde type correction factor, recalculates, and does the
                        // full plot and text refresh.
                        ozonesondeData.Ozonesonde6ASondeTypeCorrection = (double)value;
                        ozonesondeData.RecalculateFromPressureOrAltitudeChange();
                        displayGUI.GetPlotControl().UpdateCurves();
                        displayGUI.GetPlotControl().UpdateMarkers();
                        displayGUI.GetPlotControl().RefreshPlot();
                        ClearGUIInformationDisplays();
                        UpdateAllGUIInfo();
                        setProgress(100);
                        break;

                default:
                    handled = false;
                    break;
            }

            return handled;
        }

        protected string CreateOzonesondeNDACCAMESFile()
        {
            string outputDirectory =
                            dataSet.GetFileOutputDirectory();
            // d2 is a minimum width, so the year keeps all four digits while month, day and hour
            // are zero-padded. Hour 7 gives the extension ".b07". Substring(0, 2) needs a flight
            // number of at least two characters.
            string fullPath = Path.Combine(outputDirectory,
                              string.Format("{0}{1:d2}{2:d2}{3:d2}.b{4:d2}",
                              radiosondeData.FlightNumber.
                                      ToLower().Substring(0, 2),
                              radiosondeData.LaunchDateTime.Year,
                              radiosondeData.LaunchDateTime.Month,
                              radiosondeData.LaunchDateTime.Day,
                              radiosondeData.LaunchDateTime.Hour));
            FileHelper.WriteOzonesondeToNDACCAMES(fullPath,
                                             radiosondeData,
                                             ozonesondeData,
                                             setProgress);
            // The path is returned so the menu case can report the written file name; the "Output
            // standard files" case ignores it.
            return fullPath;
        }

        protected string CreateL100OzonePivotTableFile()
        {
            string outputDirectory =
                                dataSet.GetFileOutputDirectory();
            // Name is the flight number, year, month and day joined by underscores with a
            // "_pivot.csv" suffix. Month and day are padded to two digits.
            string fullPath = System.IO.Path.Combine(outputDirectory,
                                              string.Format("{0}_{1:d4}_{2:d2}_{3:d2}_pivot.csv",
                                              radiosondeData.FlightNumber,
                                              radiosondeData.LaunchDateTime.Year,
                                              radiosondeData.LaunchDateTime.Month,
                                              radiosondeData.LaunchDateTime.Day));
            FileHelper.WriteL100OzonePivotTableFile(
                                              fullPath,
                                              radiosondeData,
                                              ozonesondeData, 
                                              setProgress);
            // Returned so the options menu can report the file name after writing.
            return fullPath;
        }

        protected string CreateLEVOzonePivotTableFile()
        {
            string outputDirectory =
                                dataSet.GetFileOutputDirectory();
            // Same pattern as the L100 name but with "_LEV_pivot.csv", so both files can sit in
            // one output directory.
            string fullPath = System.IO.Path.Combine(outputDirectory,
                                              string.Format("{0}_{1:d4}_{2:d2}_{3:d2}_LEV_pivot.csv",
                                              radiosondeData.FlightNumber,
                                              radiosondeData.LaunchDateTime.Year,
                                              radiosondeData.LaunchDateTime.Month,
                                              radiosondeData.LaunchDateTime.Day));
            // The writer receives the progress callback, as the NDACC and L100 writers do.
            FileHelper.WriteLEVOzonePivotTableFile(
                                              fullPath,
                                              radiosondeData,
                                              ozonesondeData, 
                                              setProgress);
            return fullPath;
        }
    }
}
