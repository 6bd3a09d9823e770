/*
 * Names the derived columns that compare radiosonde or hygrometer pressure and altitude against
 * GPS, each with a single accepted header spelling.
 */
using RadiosondeParsingLibrary.Enums;

namespace SkySonde_Processor.DataModels.Names
{
    public class MultiHeaderNames : HeaderNames
    {

        public MultiHeaderNames() { }
       
        public static string[] PressureDiffRadiosondeGPSStrings = { "Pressure Diff Radiosonde-GPS" };
        public static string[] PressureDiffHygrometerGPSStrings = { "Pressure Diff Hygrometer-GPS" };
        public static string[] AltitudeDiffRadiosondeGPSStrings = { "Altitude Diff Radiosonde-GPS" };
        public static string[] AltitudeDiffHygrometerGPSStrings = { "Altitude Diff Hygrometer-GPS" };

    }

}
