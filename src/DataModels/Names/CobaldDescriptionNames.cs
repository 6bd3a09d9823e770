/*
 * Holds the alternative labels under which a COBALD serial number may appear in a file
 * description.
 */
using RadiosondeParsingLibrary.Enums;

namespace SkySonde_Processor.DataModels.Names
{
    public class CobaldDescriptionNames : DescriptionNames
    {
        public CobaldDescriptionNames()
        {
        }

        public static string[] CobaldSondeNumberDe1Strings = { "Cobald serial number", "COBALD serial number" };
    }

}
