/*
 * Lists the accepted header spellings for each COBALD data column as public static string arrays,
 * usually a long descriptive header paired with a short abbreviation. A header belongs to a column
 * when it equals one of that array's entries.
 */
using System;
using RadiosondeParsingLibrary.Enums;

namespace SkySonde_Processor.DataModels.Names
{
    public class CobaldHeaderNames : HeaderNames
    {
        public CobaldHeaderNames() { }

        /// <summary>
        /// Sonde number, integration time and incremental counter have only the long spelling, so a
        /// short-form header will not match them.
        /// </summary>
        public static string[] CobaldSondeNumberStrings = new string[] { "COBALD Sonde Number" };
        public static string[] CobaldInternalTemperatureStrings = new string[] { "COBALD Internal Temperature", "Co Temp" };
        public static string[] CobaldRedBackscatterStrings = new string[] { "COBALD Red Backscatter Signal", "Co Red S" };
        public static string[] CobaldBlueBackscatterStrings = new string[] { "COBALD Blue Backscatter Signal", "Co BlueS" };
        public static string[] CobaldRedMonitorStrings = new string[] { "COBALD Red Monitor", "Co Red M" };
        public static string[] CobaldBlueMonitorStrings = new string[] { "COBALD Blue Monitor", "Co BlueM" };
        public static string[] CobaldIntegrationTimeStrings = new string[] { "COBALD Integration Time" };
        public static string[] CobaldIncrementalCounterStrings = new string[] { "COBALD Incremental Counter" };
        public static string[] CobaldFlagStrings = new string[] { "COBALD Flags (Original File)", "Co Flag" };

    }
}
