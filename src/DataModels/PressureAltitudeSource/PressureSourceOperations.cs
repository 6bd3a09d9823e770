/*
 * Maps pressure source values to display names and parses free text back into a value, in the same
 * way as the altitude source conversions.
 */
using System;

namespace SkySonde_Processor.DataModels.PressureAltitudeSource
{
    public class PressureSourceOperations
    {
        /// <summary>
        /// Lower-cases the name and checks radiosonde, then GPS, then hygrometer. Each test looks
        /// for the source's lower-cased display name or its keyword anywhere in the text.
        /// 'radiosonde and hygrometer' returns RADIOSONDE_PRESSURE because that test comes first.
        /// No match returns ERROR_UNKNOWN, and null input throws.
        /// </summary>
        public static PressureSource FromString(string pressureSourceName)
        {
            PressureSource calcMethod = PressureSource.ERROR_UNKNOWN;
            pressureSourceName = pressureSourceName.ToLower();
            if (pressureSourceName.Contains(NameFor(PressureSource.RADIOSONDE_PRESSURE).ToLower()) || pressureSourceName.Contains("radiosonde"))
                calcMethod = PressureSource.RADIOSONDE_PRESSURE;
            else if (pressureSourceName.Contains(NameFor(PressureSource.GPS_GEOPOT_PRESSURE).ToLower()) || pressureSourceName.Contains("gps"))
                calcMethod = PressureSource.GPS_GEOPOT_PRESSURE;
            else if (pressureSourceName.Contains(NameFor(PressureSource.HYGROMETER_INTERSEMA_PRESSURE).ToLower()) || pressureSourceName.Contains("hygrometer"))
                calcMethod = PressureSource.HYGROMETER_INTERSEMA_PRESSURE;
            return calcMethod;
        }

        public static string NameFor(PressureSource pressureSource)
        {
            switch (pressureSource)
            {
                case PressureSource.RADIOSONDE_PRESSURE: return "Radiosonde Pressure";
                case PressureSource.GPS_GEOPOT_PRESSURE: return "GPS Geopot Pressure";
                case PressureSource.HYGROMETER_INTERSEMA_PRESSURE: return "Hygrometer Intersema Pressure";
                // Passing ERROR_UNKNOWN, which FromString returns for unmatched text, throws here.
                default: throw new Exception("Unrecognized pressure source: " + pressureSource.ToString());
            }
        }
    }
}
