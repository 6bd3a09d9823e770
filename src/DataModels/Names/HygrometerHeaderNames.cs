/*
 * Lists the accepted header spellings for every hygrometer data column, on top of the radiosonde
 * column names inherited from the base class. Most arrays pair a long descriptive header with a
 * short abbreviation; some hold several abbreviations and some only the long form. Under
 * HeaderNames.ContainsHeader, matching is whole-string equality, so a short alias such as 'Hyg' or
 * 'Co' matches only a header that is exactly that text, not one that begins with it.
 */
using System;
using RadiosondeParsingLibrary.Enums;

namespace SkySonde_Processor.DataModels.Names
{
    public class HygrometerHeaderNames : RadiosondeHeaderNames
    {
        public HygrometerHeaderNames() { }

        public static string[] HygrometerFrostCoverageStrings = { "Hygrometer Frost Coverage", "Frost" };
        public static string[] HygrometerFilteredFrostCoverageStrings = { "Hygrometer Filtered Frost Coverage", "Filt Frost" };
        public static string[] HygrometerFilteredFrostCoverageErrorStrings = { "Hygrometer Filtered Frost Coverage Error", "Filt Frost Error" };
        public static string[] HygrometerTP2Strings = { "TP2" };
        public static string[] HygrometerAmbientSunlightStrings = { "Hygrometer Sunlight", "Hyg Sun" };
        public static string[] HygrometerLowSunlightStrings = { "Hygrometer Low Sunlight (deprecated)" };
        public static string[] HygrometerFrostpointADCStrings = { "Hygrometer Frostpoint ADC", "Hyg FPT ADC" };
        public static string[] HygrometerOpticsTemperatureADCStrings = { "Hygrometer Optics Block Temperature ADC", "Hyg Opt ADC" };
        public static string[] HygrometerOpticsTemperatureStrings = { "Hygrometer Optics Block Temperature", "Hyg Opt Temp" };
        public static string[] HygrometerOpticsHeaterStrings = { "Hygrometer Optics Block Heater", "Hyg Opt Heat" };
        public static string[] HygrometerMirrorHeaterStrings = { "Hygrometer Mirror Heater", "Hyg Heat" };
        /// <summary>
        /// Pressure accepts three spellings, including 'P Int', which does not share the 'Hyg'
        /// prefix of the other short forms.
        /// </summary>
        public static string[] HygrometerPressureStrings = { "Hygrometer Pressure", "P Int", "Hyg Press" };
        public static string[] HygrometerPressureSensorTemperatureStrings = { "Hygrometer Pressure Sensor Temperature", "Hyg P Temp" };
        public static string[] HygrometerGeopotAltitudeStrings = { "Hygrometer Geopot Altitude", "Hyg Geo Alt" };
        public static string[] HygrometerGeometricAltitudeStrings = { "Hygrometer Geometric Altitude" };
        public static string[] HygrometerAVRAverageFrostpointStrings = { "Hygrometer AVR-Averaged Frostpoint", "Hyg Avg FPT" };
        public static string[] HygrometerBatteryVoltageStrings = { "Hygrometer Battery Voltage", "Hyg Bat" };
        public static string[] HygrometerMirrorNumberStrings = { "Hygrometer Mirror Number" };
        public static string[] HygrometerCal0Strings= { "Hygrometer Calibration at 0 deg C" };
        public static string[] HygrometerCal45Strings= { "Hygrometer Calibration at -45 deg C" };
        public static string[] HygrometerCal79Strings= { "Hygrometer Calibration at -79 deg C" };
        /// <summary>
        /// Frostpoint accepts six spellings, among them the bare 'Hyg' and 'FrostPoint'. 'TFp Hyg',
        /// 'TFpHyg' and 'TFp_Hyg' differ only in the separator, and each must be listed because
        /// comparison is exact.
        /// </summary>
        public static string[] HygrometerFrostpointStrings = { "Hygrometer Frostpoint Temperature", "TFp Hyg", "TFpHyg", "Hyg", "FrostPoint", "TFp_Hyg" };
        /// <summary>
        /// The generic headers 'Water' and 'H2O' are taken as the mixing ratio column. 'H2O Flag'
        /// is a different string and belongs to the flag list below.
        /// </summary>
        public static string[] HygrometerWaterVaporMixingRatioStrings = { "Hygrometer WV Mixing Ratio", "H2O Mr", "Water", "H2O" };
        public static string[] HygrometerRelativeHumidityStrings = { "Hygrometer Relative Humidity", "RH FP" };
        public static string[] HygrometerRelativeHumidityOverIceStrings = { "Hygrometer Relative Humidity Over Ice", "RHI FP" };
        /// <summary>
        /// 'Co' on its own is the condensate short header. The COBALD short headers all carry a
        /// further word, such as 'Co Temp', so they do not collide under exact matching.
        /// </summary>
        public static string[] HygrometerCondensateStrings = { "Hygrometer Condensate", "Co" };
        public static string[] HygrometerFlagStrings = { "Hygrometer Flags (Original File)", "Hygrometer Flag", "H2O Flag" };
        public static string[] TotalColumnWaterLiquidStrings = { "Total Column Water (liquid)", "IPW FP" };
        public static string[] TotalColumnWaterGasStrings = { "Total Column Water (gas)", "IPW Gas FP" };
        public static string[] HygrometerPGainStrings = { "Hygrometer P Gain" };
        public static string[] HygrometerIGainStrings = { "Hygrometer I Gain" };
        public static string[] HygrometerDGainStrings = { "Hygrometer D Gain" };
        public static string[] HygrometerGainDivisionValueStrings = { "Hygrometer Gain Division Value (Zooming)" };
        public static string[] HygrometerProportionalValueStrings = { "Hygrometer Proportional Value" };
        public static string[] HygrometerIntegralValueStrings = { "Hygrometer Integral Value" };
        public static string[] HygrometerDifferentialValueStrings = { "Hygrometer Differential Value" };
        /// <summary>
        /// The three Tx value lists hold exactly the same headers as the three value lists just
        /// above, so a header such as 'Hygrometer Proportional Value' is found in both. The Tx gain
        /// lists instead use the spelled-out 'Proportional', 'Integral' and 'Differential Gain'
        /// headers.
        /// </summary>
        public static string[] HygrometerProportionalValueTxStrings = { "Hygrometer Proportional Value" };
        public static string[] HygrometerIntegralValueTxStrings = { "Hygrometer Integral Value" };
        public static string[] HygrometerDifferentialValueTxStrings = { "Hygrometer Differential Value" };
        public static string[] HygrometerPGainTxStrings = { "Hygrometer Proportional Gain" };
        public static string[] HygrometerIGainTxStrings = { "Hygrometer Integral Gain" };
        public static string[] HygrometerDGainTxStrings = { "Hygrometer Differential Gain" };
        public static string[] HygrometerSimulatedMirrorHeatStrings = { "Hygrometer Sim. Mirror Heat" };
    }
}
