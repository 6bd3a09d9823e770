/*
 * Converts between altitude source values and their display names. FromString also maps loosely
 * worded free text back onto a value.
 */
using System;

namespace SkySonde_Processor.DataModels.PressureAltitudeSource
{
    public class AltitudeSourceOperations
    {
        /// <summary>
        /// Lower-cases the input, then tests the three sources in the order radiosonde, GPS,
        /// hygrometer. A source matches if the text contains either its lower-cased display name or
        /// its single keyword. The first hit wins, so 'Hygrometer vs GPS' gives GPS_ALTITUDE. Text
        /// matching none gives ERROR_UNKNOWN, and a null name throws on ToLower.
        /// </summary>
        public static AltitudeSource FromString(string altitudeSourceName)
        {
            AltitudeSource calcMethod = AltitudeSource.ERROR_UNKNOWN;
            altitudeSourceName = altitudeSourceName.ToLower();
            if (altitudeSourceName.Contains(NameFor(AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE).ToLower()) || altitudeSourceName.Contains("radiosonde"))
                calcMethod = AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE;
            else if (altitudeSourceName.Contains(NameFor(AltitudeSource.GPS_ALTITUDE).ToLower()) || altitudeSourceName.Contains("gps"))
                calcMethod = AltitudeSource.GPS_ALTITUDE;
            else if (altitudeSourceName.Contains(NameFor(AltitudeSource.HYGROMETER_INTERSEMA_GEOPOT_ALTITUDE).ToLower()) || altitudeSourceName.Contains("hygrometer"))
                calcMethod = AltitudeSource.HYGROMETER_INTERSEMA_GEOPOT_ALTITUDE;
            return calcMethod;
        }

        public static string NameFor(AltitudeSource altitudeSource)
        {
            switch (altitudeSource)
            {
                case AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE: return "Radiosonde Geopot Altitude";
                case AltitudeSource.GPS_ALTITUDE: return "GPS Altitude";
                case AltitudeSource.HYGROMETER_INTERSEMA_GEOPOT_ALTITUDE: return "Hygrometer Intersema Geopot Altitude";
                // ERROR_UNKNOWN also ends up here, so it cannot be turned back into a name.
                default: throw new Exception("Unrecognized altitude source: " + altitudeSource.ToString());
            }
        }
    }
}
