/*
 * Adds the hygrometer entries of a flight description to the radiosonde ones, each as an array of
 * accepted labels, plus two hardware version identifiers.
 */
using RadiosondeParsingLibrary.Enums;

namespace SkySonde_Processor.DataModels.Names
{
    public class HygrometerDescriptionNames : RadiosondeDescriptionNames
    {
        /// <summary>
        /// The two hardware version identifiers are single string constants, not arrays of
        /// alternative labels.
        /// </summary>
        public const string HYGRO_2018_MSP430 = "HYGRO_2018_MSP430";
        public const string HYGRO_2010_AVR = "HYGRO_2010_AVR";

        public HygrometerDescriptionNames()
        {
        }

        public static string[] HygrometerNumberStrings = { "Hygrometer number", "Hygrometer Number", "hygroMirrorNumber" };
        public static string[] HygrometerAttachedStrings = { "hygrometerAttached" };
        public static string[] MultipleHygrometersAttachedStrings = { "multipleHygrometersAttached" };
        public static string[] HygrometerDaisyChainNumberStrings = { "hygrometerChainNumber" };
        public static string[] HygrometerLowTempCorrectionStrings = { "Low temperature correction" };
        public static string[] HygrometerHardwareVersionStrings = { "Hygrometer hardware version" };

    }

}
