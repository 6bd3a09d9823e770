/*
 * Lists the possible sources of pressure and altitude readings; an unset value of either enum is
 * its first member, not ERROR_UNKNOWN.
 */
namespace SkySonde_Processor.DataModels.PressureAltitudeSource {
    // Pressure source and altitude source flags.

    public enum PressureSource {
        RADIOSONDE_PRESSURE,
        GPS_GEOPOT_PRESSURE,
        HYGROMETER_INTERSEMA_PRESSURE,
        ERROR_UNKNOWN
    };

    public enum AltitudeSource {
        RADIOSONDE_GEOPOT_ALTITUDE,
        GPS_ALTITUDE,
        HYGROMETER_INTERSEMA_GEOPOT_ALTITUDE,
        ERROR_UNKNOWN
    };
}
