/*
 * Lists the accepted header spellings for the ozonesonde data columns, on top of the inherited
 * radiosonde column names. Besides the measured values, it covers total-column results and
 * uncertainty terms. Several arrays collect many abbreviations, and each must be listed because
 * matching is by whole string.
 */
using System;
using RadiosondeParsingLibrary.Enums;

namespace SkySonde_Processor.DataModels.Names
{
    public class OzonesondeHeaderNames : RadiosondeHeaderNames
    {
        public OzonesondeHeaderNames() { }

        
		/// <summary>
		/// Partial pressure and mixing ratio each accept an underscored form, 'Ozone_PP' and
		/// 'Ozone_MR', alongside spaced short headers.
		/// </summary>
		public static string[] OzonePressureStrings = { "Ozone Partial Pressure", "O3 P", "Ozone P", "Ozone_PP" };
		public static string[] OzoneMixingRatioStrings = { "Ozone Mixing Ratio", "O3 Mr", "OzoneMr", "O3 M", "Ozone_MR" };
		public static string[] OzoneCellCurrentStrings = { "Ozonesonde Cell Current", "O3 Cell I", "O3ICell", "CURRNT", "IO3" };
		/// <summary>
		/// Pump temperature accepts 'Pump', 'TBOX', 'T Pump' and 'Tpump'. The raw pump temperature
		/// needs its own array, since 'T Pump Raw' is a different string.
		/// </summary>
		public static string[] OzonePumpTemperatureStrings = { "Ozonesonde Pump Temperature", "T Pump", "Pump", "TBOX", "Tpump" };
		public static string[] OzonePumpTemperatureRawStrings = { "Ozonesonde Pump Temperature Raw", "T Pump Raw" };
		public static string[] OzoneBatteryStrings = { "Ozonesonde Battery Voltage", "O3Bat" };
		public static string[] OzonePumpMotorRPMStrings = { "Ozonesonde Pump Motor RPM" };
		public static string[] OzonePumpCurrentStrings = { "Ozonesonde Pump Current", "I Pump" };
        public static string[] TotalColumnOzoneStrings = { "Total Column Ozone", "Total Column O3" };
        public static string[] TotalColumnOzoneWithExtrapolationStrings = { "Total Column w/ Extrap Ozone", "Total w/ Extrap O3" };
        public static string[] TotalColumnOzoneSBUVStrings = { "Total Column w/ SBUV Ozone", "Total w/ SBUV O3" };
        /// <summary>
        /// The MLS total column has only its long header, unlike the other three total-column
        /// lists.
        /// </summary>
        public static string[] TotalColumnOzoneMLSStrings = { "Total Column w/ MLS Ozone" };
		public static string[] OzonesondeFlagStrings = { "Ozonesonde Flags (Original File)", "O3 Flag" };
        public static string[] CellAndBkgCurrentUncertaintyStrings = { "Ozonesonde Cell/Bkg Current Uncertainty", "O3 Current Uncert" };
        public static string[] ConversionEfficiencyUncertaintyStrings = { "Ozonesonde Conversion Efficiency Uncertainty", "O3 Conversion Uncert" };
        public static string[] FlowrateUncertaintyStrings = { "Ozonesonde Flowrate Uncertainty", "O3 Flowrate Uncert" };
        public static string[] PumpTemperatureUncertaintyStrings = { "Ozonesonde Pump Temperature Uncertainty", "O3 Pump Temp Uncert" };
        public static string[] TotalUncertaintyStrings = { "Ozonesonde Total Uncertainty", "O3 Total Uncert" };

    }

}
