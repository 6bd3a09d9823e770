/*
 * Defines the categories and names of the messages that controllers such as RS92Controller receive
 * through ProcessMessage. A controller first switches on the message's category to pick a handler,
 * then the handler switches on the message's name to pick an action. In RS92Controller, each
 * PLOT_RS92_ name is both registered with AddPlotsMenuItem during SetupGUI and matched in
 * PlotsMenuHandler, so one constant ties a menu entry to its plot. ProcessMessage reports true
 * only when a handler acted on the message.
 */
namespace SkySonde_Processor.Messaging {
    // Message categories:
    //      PLOTS_MENU          handle messages from the menubar | Plots
    //      OPTIONS_MENU        handle messages from the menubar | Options
    //      ADJUST_VALUE        handle an adjustment of a value from the parent form - doesn't create menu item
    //      OTHER               all other messages

    public interface IMessageProcessor {
        /// <summary>
        /// Implementations report whether they acted: RS92Controller returns false for the
        /// ADJUST_VALUE and OTHER categories, for names its handlers do not list, and for a map
        /// request when the latitude, longitude or GPS altitude column index is negative.
        /// </summary>
        bool ProcessMessage(Message message);
    }

    /// <summary>
    /// The four members take the values 0 to 3 in declaration order, so default(MessageCategory) is
    /// PLOTS_MENU rather than OTHER.
    /// </summary>
    public enum MessageCategory {
        PLOTS_MENU, OPTIONS_MENU, ADJUST_VALUE, OTHER
    };

    /// <summary>
    /// These are const strings, so their text is copied into each place that uses them at compile
    /// time. C# string switches compare them ordinally and case-sensitively, so the exact text,
    /// including case and spacing, is the key that ties a menu entry to its handler case.
    /// </summary>
    public static class MessageNames {
        /// <summary>
        /// C# rejects duplicate case values in one switch, so two constants sharing the same text
        /// cannot both be matched by the same handler.
        /// </summary>
        public const string PLOT_O3MR_VS_HYGRO_WVMR = "O3MR vs Hygrometer WVMR";
        public const string PLOT_PRESSURE_COMPARISON = "Pressure Comparison";
        public const string PLOT_ALTITUDE_COMPARISON = "Altitude Comparison";
        public const string PLOT_PRESSURE_DIFFS = "Pressure Differences";
        public const string PLOT_ALTITUDE_DIFFS = "Altitude Differences";

        public const string PLOT_HYGRO_WATER_VAPOR_MIXING_RATIO = "Water Vapor Mixing Ratio";
        public const string PLOT_HYGRO_FROSTPOINT_TEMPERATURE = "Frostpoint Temperature";
        public const string PLOT_HYGRO_RELATIVE_HUMIDITY = "Hygrometer Relative Humidity";
        public const string PLOT_HYGRO_WATER_VAPOR_MIXING_RATIO_LOG = "Water Vapor Mixing Ratio (Log)";
        public const string PLOT_HYGRO_FROST_COVERAGE = "Frost Coverage";
        public const string PLOT_HYGRO_MIRROR_HEAT = "Mirror Heat";
        public const string PLOT_HYGRO_OPTICS_TEMP = "Optics Temperature";
        public const string PLOT_HYGRO_MLS_WVMR_STRAT_LINEAR = "MLS WVMR (Strat, Linear) Satellite Comparison";
        public const string PLOT_HYGRO_MLS_WVMR_FULL_LOG = "MLS WVMR (Full, Log) Satellite Comparison";
        public const string PLOT_HYGRO_MLS_WVMR_MONTHLY_MEAN = "MLS WVMR (Mean, Strat, Linear) Satellite Comparison";
        public const string PLOT_HYGRO_MLS_WVMR_CLIMATOLOGY = "MLS WVMR (Climatology, Strat, Linear) Satellite Comparison";
        /// <summary>
        /// The literal is split over two lines only for layout; it is a single constant string.
        /// </summary>
        public const string PLOT_HYGRO_MLS_WVMR_MEAN_CLIMATE =
            "MLS WVMR (Mean, Climatology, Strat, Linear) Satellite Comparison";



        /// <summary>
        /// The two PID names differ only in the horizontal axis their text names, time or altitude
        /// in kilometres; the gain pair below follows the same split.
        /// </summary>
        public const string PLOT_HYGRO_PID_TIME = "PID Values vs Time";
        public const string PLOT_HYGRO_PID_ALTITUDE = "PID Values vs Altitude(km)";

        public const string PLOT_HYGRO_PID_GAIN_TIME = "PID Gains vs Time";
        public const string PLOT_HYGRO_PID_GAIN_ALTITUDE = "PID Gains vs Altitude(km)";



        public const string PLOT_OZONE_PARTIAL_PRESSURE = "Ozone Partial Pressure";
        public const string PLOT_OZONE_MIXING_RATIO = "Ozone Mixing Ratio";
        public const string PLOT_OZONE_PUMP_TEMPERATURE = "Pump Temperature";
        public const string PLOT_OZONE_PUMP_CURRENT = "Pump Current";
        public const string PLOT_OZONE_BATTERY_VOLTAGE = "Ozonesonde Battery Voltage";
        public const string PLOT_OZONE_UNCERTAINTY = "Ozone Uncertainty";
        public const string PLOT_OZONE_SAT_TOTAL_COMPARISON = "Satellite Total Ozone Comparison";
        public const string PLOT_OZONE_MLS_O3PP_COMPARISON = "MLS O3PP Satellite Comparison";
        public const string PLOT_OZONE_MLS_O3MR_COMPARISON = "MLS O3MR Satellite Comparison";
        public const string PLOT_OZONE_TOT_SBUV_VALUE = "Tot. O3 SBUV value";

        /// <summary>
        /// Radiosonde entries here carry a PLOT_RS_ prefix. They are separate from the PLOT_RS92_
        /// group further down, which is the set RS92Controller registers and handles.
        /// </summary>
        public const string PLOT_RS_AIR_TEMPERATURE = "Radiosonde Air Temperature";
        public const string PLOT_RS_HUMIDITY = "Radiosonde Humidity";
        public const string PLOT_RS_FROSTPOINT = "Radiosonde Frostpoint";
        public const string PLOT_RS_GPS_LAT_LON = "GPS Latitude vs Longitude";
        public const string PLOT_RS_GPS_WIND_SPEED = "GPS Wind Speed";
        public const string PLOT_RS_GPS_WIND_DIRECTION = "GPS Wind Direction";
        public const string PLOT_RS_RISE_RATE = "Rise Rate";
        public const string PLOT_RS_SIGNAL_STRENGTH = "Signal Strength";
        public const string PLOT_RS_GPS_SIGNAL_STR_VS_DIST_FROM_LAUNCH = "Signal Strength vs Distance from Launch";
        public const string PLOT_RS_GPS_SIGNAL_STR_VS_ELEVATION_ANGLE = "Signal Strength vs Elevation Angle";

        public const string PLOT_NWS_TEMPERATURE_COMPARISON = "NWS Temperature Comparison";
        public const string PLOT_NWS_RH_COMPARISON = "NWS RH Comparison";
        public const string PLOT_NWS_WIND_SPEED_COMPARISON = "NWS Wind Speed Comparison";
        public const string PLOT_NWS_WIND_DIR_COMPARISON = "NWS Wind Direction Comparison";

        public const string PLOT_HYGRO_LAB_FROSTPOINT = "Hyg Lab Frostpoint Temperature";
        public const string PLOT_HYGRO_LAB_WVMR = "Hyg Lab Water Vapor Mixing Ratio";
        public const string PLOT_HYGRO_LAB_WVMR_LOG = "Hyg Lab Water Vapor Mixing Ratio (Log)";
        public const string PLOT_HYGRO_LAB_FROST_COVERAGE = "Hyg Lab Frost Coverage";
        public const string PLOT_HYGRO_LAB_MIRROR_PWM_INTEGRAL = "Hyg Lab Mirror Heater PWM and Integral";
        public const string PLOT_HYGRO_LAB_FLOW_RATE = "Hyg Lab Flow Rate";

        /// <summary>
        /// Texts in this group begin with LEV except the last two, which begin with MLS. Their
        /// Satellite/LEV suffix keeps them distinct from the similar hygrometer MLS texts above.
        /// </summary>
        public const string PLOT_LEV_PRESSURE = "LEV Pressure";
        public const string PLOT_LEV_TEMPERATURE = "LEV Temperature";
        public const string PLOT_LEV_HUMIDITY = "LEV Humidity";
        public const string PLOT_LEV_OZONE_PRESSURE = "LEV Ozone Pressure";
        public const string PLOT_LEV_OZONE_MIXING_RATIO = "LEV Ozone Mixing Ratio";
        public const string PLOT_LEV_FROSTPOINTS = "LEV Frostpoint";
        public const string PLOT_LEV_HYGRO_WVMR_STRAT = "LEV Hygro WVMR (strat, linear)";
        public const string PLOT_LEV_HYGRO_WVMR_FULL = "LEV Hygro WVMR (full, log)";
        public const string PLOT_LEV_MLS_WVMR_STRAT_LINEAR = "MLS WVMR (Strat, Linear) Satellite/LEV Comparison";
        public const string PLOT_LEV_MLS_WVMR_FULL_LOG = "MLS WVMR (Full, Log) Satellite/LEV Comparison";

        public const string PLOT_COBALD_BACKSCATTER = "COBALD Backscatter Signal";
        public const string PLOT_COBALD_BACKSCATTER_LOG = "COBALD Backscatter Signal (log)";
        public const string PLOT_COBALD_MONITOR = "COBALD Monitor";
        public const string PLOT_COBALD_INTERNAL_TEMPERATURE = "COBALD Internal Temperature";

        /// <summary>
        /// RS92Controller.SetupGUI adds all nine PLOT_RS92_ names to the Plots menu under the
        /// category RS92, and PlotsMenuHandler has one case per name. It clears the plot before
        /// switching, so a name outside these nine leaves an empty, refreshed plot and returns
        /// false.
        /// </summary>
        public const string PLOT_RS92_PRESSURE = "RS92 Pressure";
        /// <summary>
        /// ShowDefaultPlot sends this name to PlotsMenuHandler, so temperature against geopotential
        /// altitude is the first plot shown.
        /// </summary>
        public const string PLOT_RS92_TEMPERATURE = "RS92 Temperature";
        public const string PLOT_RS92_HUMIDITY = "RS92 Humidity";
        /// <summary>
        /// This entry draws two series on one plot: temperature in red and dark red for ascent and
        /// descent, then frostpoint, with the legend inside the top right.
        /// </summary>
        public const string PLOT_RS92_FROSTPOINT = "RS92 Frostpoint Temperature";
        public const string PLOT_RS92_WIND_SPEED = "RS92 Wind Speed";
        public const string PLOT_RS92_WIND_DIRECTION = "RS92 Wind Direction";
        /// <summary>
        /// The handler puts longitude on the horizontal axis and latitude on the vertical axis.
        /// </summary>
        public const string PLOT_RS92_LAT_LON = "RS92 Latitude vs Longitude";
        /// <summary>
        /// The handler plots a single series for this name: pressure against time since launch.
        /// </summary>
        public const string PLOT_RS92_PRESSURE_COMPARISON = "RS92 Pressure Comparison";
        /// <summary>
        /// This entry overlays geopotential altitude and GPS altitude, both against time since
        /// launch, with the GPS series in red and orange and the legend inside the top left.
        /// </summary>
        public const string PLOT_RS92_ALTITUDE_COMPARISON = "RS92 Altitude Comparison";

        // messages to tell the form stuff
        public const string CHANGE_PRESSURE_ALTITUDE_SOURCE = "Change Pressure/Altitude Source";
        /// <summary>
        /// From here to the end, the only name RS92Controller matches is
        /// SHOW_FLIGHT_TRAJECTORY_ON_MAP.
        /// </summary>
        public const string ADJUST_SURFACE_LAUNCH_INFO = "Adjust Surface/Launch Information";
        public const string MANIPULATE_DATA = "Manipulate Data";
        public const string CALCULATE_PRESSURE_OFFSET = "Calculate pressure offset";
        public const string PROGRAM_SETTINGS = "Program Settings";
        public const string PROGRAM_SETTINGS_UPDATED = "Program Settings Updated";
        public const string VIEW_ENTIRE_DATA_SET = "View Entire Data Set";
        public const string ADJUST_HYGRO_LIQUID_ICE_TRANSITION = "Adjust Hygrometer Liquid/Ice Transition";
        public const string NEW_SURFACE_OR_LAUNCH_INFO = "New Surface or Launch Info";
        /// <summary>
        /// Unlike its neighbours, this text is all lower case; because matching is case-sensitive,
        /// senders and handlers must use this constant rather than retyping the text.
        /// </summary>
        public const string MLS_COINCIDENT_THRESHOLDS_CHANGED =
            "mls coincidence thresholds changed"; // informs us the coincident locations have changed
        public const string LOAD_HYGRO_LAB_FLOW_RATE_DATA = "Load Flow Rate Data";

        public const string CHANGE_PUMP_EFFICIENCY_CORRECTIONS = "Change Pump Efficiency Corrections";
        public const string APPLY_OLTMANS_SOLUTION_CORRECTION = "Apply Oltmans Solution Correction";
        public const string APPLY_PUMP_TEMPERATURE_CORRECTION = "Apply Ozonesonde Pump Temperature Correction";
        public const string APPLY_OZONE_BACKGROUND_NORMALIZATION = "Apply Ozonesonde Background Normalization";
        public const string USE_PREP_BKG_NO_2_AS_BKG = "Use Prep Bkg #2 as Background";
        public const string APPLY_6A_SONDE_TYPE_CORRECTION = "Apply 6A Sonde Type Correction";
        /// <summary>
        /// RS92Controller adds this as an Options menu item. It handles it by collecting latitude,
        /// longitude and GPS altitude from LaunchIndex up to the last row, passing a null time
        /// list. The turn index is shifted into that range: with LaunchIndex 100 and TurnIndex
        /// 1500, the map receives 1400, the list position of the turn row.
        /// </summary>
        public const string SHOW_FLIGHT_TRAJECTORY_ON_MAP = "Show Flight Trajectory on Map";

        public const string TWEAK_HYGRO_PID = "Tweak Hygrometer PID";
        public const string LAMINAE_GW_RW_ANALYSIS = "Ozone laminae gravity/rossby wave analysis";

        public const string RECALCULATE_FROM_PRESSURE_OR_ALTITUDE_CHANGE = "Recalculate From Pressure Or Altitude Change";

        public const string START_ALL_DOWNLOADS = "Start All Downloads";
        public const string START_MLS_WATER_DOWNLOAD = "Start MLS Water Download";
        public const string START_MLS_OZONE_DOWNLOAD = "Start MLS Ozone Download";
        public const string WAIT_FOR_MLS_DOWNLOAD_COMPLETION = "Wait for MLS Download Completion";

        public const string FLAGS_CHANGED = "Flags Changed";
        public const string VIEW_FLIGHT_NOTES = "View flight notes";

        public const string ADJUST_OZONE_FLOWRATE_CORRECTION_USING_CLIMATOLOGY =
            "Adjust ozone flowrate correction using climatology";
        public const string RECALCULATE_WINDS = "Recalculate winds";
        /// <summary>
        /// RS92Controller accepts ADJUST_VALUE messages without acting on them and disables the
        /// pressure and ozone adjustment panels in SetupGUI, so that controller does not act on
        /// adjustment names such as these.
        /// </summary>
        public const string ADJUST_PRESSURE_OFFSET = "Adjust pressure offset";
        public const string ADJUST_OZONE_BACKGROUND = "Adjust ozone background";
        public const string ADJUST_OZONE_RH_CORRECTION = "ozone rh correction";
        public const string ADJUST_OZONE_SOLUTION = "ozonesonde solution";
        public const string ADJUST_OZONE_PUMP_EFFICIENCY = "ozonesonde pump efficiency";
        public const string ADJUST_OZONE_EXTRAP_INDEX = "extrap index";
        public const string ADJUST_OZONE_OLTMANS_SOLUTION_CORRECTION = "oltmans solution correction";
        public const string ADJUST_STATION_LOCATION = "Station Location";
        public const string ADJUST_STATION_LATITUDE = "Station Latitude";
        public const string ADJUST_STATION_LONGITUDE = "Station Longitude";
        public const string ADJUST_STATION_ALTITUDE = "Station Altitude";


        public const string ADJUST_OZONE_FLOWRATE_CORRECTIN_TYPE = "Adjust ozone flowrate correction type";
        /// <summary>
        /// Each OUTPUT_ name below requests one kind of output file; their texts all differ, so a
        /// single handler can list every one of them.
        /// </summary>
        public const string OUTPUT_STANDARD_FILES = "Output standard files";
        public const string OUTPUT_FLE2_FILE = "Output fle2.dat file";
        public const string OUTPUT_FLEOUT_FILE = "Output fleout.dat file";
        public const string OUTPUT_ICARTT_DCOTSS = "Output ICARTT DCOTSS file";
        public const string OUTPUT_ICARTT_FILE = "Output ICARTT file";
        public const string OUTPUT_LEV_FILE = "Output lev file";
        public const string OUTPUT_L100_FILE = "Output l100 file";
        public const string OUTPUT_HYGRO_BINNED_UNCERTAINTY_FILE = "Output hygrometer binned uncertainty file";
        public const string OUTPUT_NASA_AMES_HYGRO_LAB_INSTRUMENT_FILE = "Output NASA Ames Hygro Lab Instrument File";
        public const string OUTPUT_EDITED_LAB_INSTRUMENT_CSV_FILE = "Output Edited Lab Instrument CSV File";
        public const string OUTPUT_OZONE_NDACC_AMES_FILE = "Output Ozonesonde NDACC Ames file";
        public const string OUTPUT_WATER_VAPOR_NDACC_AMES_FILE = "Output Water Vapor NDACC Ames file";
        public const string OUTPUT_L100_OZONE_PIVOT_TABLE_FILE = "Output l100 ozone pivot table file";
        public const string OUTPUT_LEV_OZONE_PIVOT_TABLE_FILE = "Output LEV ozone pivot table file";
        public const string OUTPUT_10M_OZONE_PIVOT_TABLE_FILE = "Output 10M ozone pivot table file";
        public const string OUTPUT_WATER_MLS_SATELLITE_FILE = "Output water vapor MLS satellite CSV file";
        public const string OUTPUT_OZONE_MLS_SATELLITE_FILE = "Output ozone MLS satellite CSV file";
        public const string OUTPUT_OZONE_WAVE_LAMINAE_FILE = "Output ozone wave laminae file";
        public const string OUTPUT_NETCDF_NOAA_NCEI_BEDI_OZONE_FILE = "Output NetCDF ozone file for the NOAA NCEI BEDI project";
        public const string OUTPUT_NETCDF_NOAA_NCEI_BEDI_WATER_FILE = "Output NetCDF water file for the NOAA NCEI BEDI project";
        public const string OUTPUT_OZONE_LAYERED_TOTAL_COLUMN_OZONE_FILE = "Output ozone layered total column ozone file";
        public const string OUTPUT_NETCDF_CYSALIX_SPARC_OCTAV_UTLS_OZONE_FILE = "Output NetCDF Lena SPARC OCTAV UTLS ozone file";

        /// <summary>
        /// The TEST: prefix is part of the text itself, so a match must include it.
        /// </summary>
        public const string OUTPUT_DALE_LOWER_STRAT_AVERAGE_FILE = "TEST: Output Theo Ozone Lower Strat Average File";
        public const string OUTPUT_CYSALIX_OZONE_TROP_RELATIVE_FILE = "TEST: Output Lena Ozone Trop Relative File";
        public const string OUTPUT_CYSALIX_1KM_OZONE_DU_SLICE_FILE = "TEST: Output Lena 1KM Ozone Slice File";
        public const string OUTPUT_CYSALIX_1KM_TROP_RELATIVE_OZONE_DU_SLICE_FILE = "TEST: Output Lena 1KM Trop Relative Ozone Slice File";
    }
}
