/*
 * Collects the labels that can name each entry of a flight's descriptive metadata, with one public
 * static string array per entry. Each array gathers several spellings, including capitalisation
 * variants such as 'Flight number' and 'Flight Number' and camel-case keys such as stationName.
 * Subclasses add instrument-specific entries in the same way.
 */
using System;

namespace SkySonde_Processor.DataModels.Names
{
    public class DescriptionNames
    {
        public DescriptionNames()
        {
        }

        public static string[] FlightNumberStrings = { "Flight number", "Flight Number", "balloonProFlightName", "SOUNDING CODE", "Sounding code" };
        public static string[] DateStrings = { "Date [GMT]", "LAUNCH DATE [UTC]", "Launch date [UTC]" };
        public static string[] TimeStrings = { "Time [GMT]", "LAUNCH TIME [UTC]", "Launch time [UTC]" };
        public static String[] LocationStrings = { "Location", "stationName", "LOCATION" };
        public static String[] StationLongitudeStrings = { "Longitude", "stationLongitude", "LONGITUDE" };
        public static String[] StationLatitudeStrings = { "Latitude", "stationLatitude", "LATITUDE" };
        /// <summary>
        /// The two launch altitude lists are kept apart. The De1 list holds the km-labelled
        /// variants and the generic 'ALTITUDE' and 'Altitude', and the Rawconfig list holds only
        /// the camel-case key.
        /// </summary>
        public static String[] De1LaunchAltitudeStrings = { "Launch altitude (km)", "Launch Altitude (km)", "ALTITUDE", "Altitude" };
        public static String[] RawconfigLaunchAltitudeStrings = { "stationAltitude" };
        public static String[] SurfacePressureStrings = { "Surface pressure (mb)", "Surface Pressure (mb)", "stationPressure" };
        public static String[] SurfaceTemperatureStrings = { "Surface temperature (deg)", "Surface Temperature (deg)", "stationTemperature" };
        public static String[] SurfaceHumidityStrings = { "Surface humidity (%)", "Surface Humidity (%)", "stationHumidity" };
        public static String[] InstrumentTypeStrings = { "Instrument type", "Instrument Type", "INSTRUMENT TYPE" };
        public static String[] ManipulatedDataFieldsStrings = { "Manipulated Data Fields" };
        /// <summary>
        /// The combined pressure/altitude source has its own list, separate from the single
        /// pressure and altitude source lists below.
        /// </summary>
        public static String[] PressureAltitudeSourceStrings = { "Pressure/altitude source", "pressureAltitudeDataSource" };
        public static String[] PressureSourceStrings = { "Pressure data source" };
        public static String[] AltitudeSourceStrings = { "Altitude data source" };
        public static String[] StartAtDifferentDateTimeStrings = { "startAtDifferentDateTime" };
        public static String[] ReprocessingStartDateTimeStrings = { "reprocessingStartDateTime" };
        public static String[] OriginalFileSourceStrings = { "Original File Source" };
        public static String[] IsTetherStrings = { "isTether" };
    }
}
