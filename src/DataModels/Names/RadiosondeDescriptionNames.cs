/*
 * Tables of alternative names for flight description fields. Each array lists the spellings under
 * which one field may appear, mostly a readable label followed by a camelCase key.
 */
namespace SkySonde_Processor.DataModels.Names
{
    public class RadiosondeDescriptionNames : DescriptionNames {

        /// <summary>
        /// The arrays are static and writable, so they are shared across all instances and any code
        /// can change their contents.
        /// </summary>
        public static string[] RadiosondeTypeStrings = { "Radiosonde type", "radiosondeType" };
        /// <summary>
        /// Both capitalisations of Radiosonde number are listed as separate entries.
        /// </summary>
        public static string[] RadiosondeNumberStrings = { "Vaisala number", "Radiosonde number", "Radiosonde Number", "iMetSerialNumber"};
        public static string[] VaisalaHumicapSensorStrings = { "Vaisala humicap sensor" };
        public static string[] De1RadiationCorrectionStrings = { "Radiation correction" };
        public static string[] RawconfigApplyRadiationCorrectionStrings = { "applySolarRadiationCorrection" };
        public static string[] HumidityCorrectionStrings = { "RH correction" };
        public static string[] PressureSensorOffsetStrings = { "Pressure sensor offset", "Vaisala pressure offset" };
        public static string[] GeometricPressureOffsetCorrectionAppliedStrings = { "Geom Press Offset Corr" };
        public static string[] StationWindSpeedStrings = { "Surface wind speed (m/s)", "stationWindSpeed"};
        public static string[] StationWindDirectionStrings = { "Surface wind dir (deg)", "stationWindDirection"};
        
        /// <summary>
        /// In the balloon group, labels carrying units such as (g) or (m) pair with the camelCase
        /// key for the same field.
        /// </summary>
        public static string[] BalloonFillGasStrings = { "Balloon fill gas", "balloonFillGas"};
        public static string[] BalloonTypeStrings = { "Balloon type", "balloonType"};
        public static string[] BalloonWeightStrings = { "Balloon weight (g)", "balloonWeight"};
        public static string[] BalloonOtherFillingWeightStrings = { "Other filling weight (g)", "balloonOtherWeightWhileFilling"};
        public static string[] BalloonPayloadWeightStrings = { "Payload weight (g)", "balloonPayloadWeight"};
        public static string[] BalloonPayoffWeightStrings = { "Payoff weight (g)", "balloonFillingPayoffWeight"};
        public static string[] BalloonLiftPercentageStrings = { "Balloon lift percentage", "balloonLiftPercentage"};
        public static string[] BalloonUnwinderLengthStrings = { "Unwinder length (m)", "balloonUnwinderLength"};
        public static string[] BalloonParachuteTypeStrings = { "Parachute type", "balloonParachuteType"};
        public static string[] BalloonNotesAboutTheFlightStrings = { "Notes about the flight", "notesAboutTheFlight"};

        /// <summary>
        /// Nothing to set up, because every table is static.
        /// </summary>
        public RadiosondeDescriptionNames() {
        }



    }
}
