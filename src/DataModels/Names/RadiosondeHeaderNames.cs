/*
 * Tables of alternative column headings for radiosonde and GPS data. Each array gathers the names
 * one quantity may carry, usually a long descriptive heading first and shorter or upper-case forms
 * after it. Every array is a static, writable field shared by all instances, and the constructor
 * does nothing.
 */
using System;
using System.Linq;

namespace SkySonde_Processor.DataModels.Names
{
    public class RadiosondeHeaderNames : HeaderNames {

        /// <summary>
        /// The De1 tables list the plain word, an abbreviation and an upper-case abbreviation.
        /// </summary>
        public static string[] De1PressureStrings = { "Pressure", "Press", "PRESS" };
        public static string[] De1AltitudeStrings = { "Altitude", "Alt", "ALT" };
        public static string[] RadiosondePressureStrings = { "Radiosonde Pressure" };
        public static string[] RadiosondePressureRawStrings = { "Radiosonde Pressure Raw", "Praw" };
        public static string[] RadiosondeGeopotAltitudeStrings = { "Radiosonde Geopotential Altitude" };
        public static string[] RadiosondeGeometricAltitudeStrings = { "Radiosonde Geometric Altitude" };
        /// <summary>
        /// Corrected, plain and raw temperature are kept as three separate tables, each with its
        /// own short form.
        /// </summary>
        public static string[] RadiosondeCorrTemperatureStrings = { "Radiosonde Corrected Temperature", "Tcorr" };
        public static string[] RadiosondeTemperatureStrings = { "Radiosonde Air Temperature", "Temp", "Temp.", "TEMP" };
        public static string[] RawTemperatureStrings = { "Radiosonde Air Temperature (raw)", "Traw" };
        public static string[] ThetaStrings = { "Radiosonde Theta", "Theta", "POT" };
        /// <summary>
        /// ".Hum", with its leading dot, is an alias separate from "Rel.Hum".
        /// </summary>
        public static string[] RadiosondeHumidityStrings = { "Radiosonde Humidity", "RH", ".Hum", "Rel.Hum", "HUM" };
        public static string[] RadiosondeRawHumidityStrings = { "Radiosonde Raw Humidity", "RHraw" };
        /// <summary>
        /// "Dewpoint" is grouped with the frostpoint names, so a heading of that name belongs to
        /// this table.
        /// </summary>
        public static string[] RadiosondeFrostpointStrings = { "Radiosonde Frostpoint", "TFp V", "Vais Fp", "Dewpoint" };
        /// <summary>
        /// The internal temperature has two short forms, TVaisI and TiMetI.
        /// </summary>
        public static string[] RadiosondeInternalTemperatureStrings = { "Radiosonde Internal Temperature", "TVaisI", "TiMetI" };
        public static string[] RadiosondeWaterVaporMixingRatioStrings = { "Radiosonde Water Vapor Mixing Ratio", "RS H2O Mr" };
        public static string[] RadiosondeTotalColumnWaterGasStrings = { "Radiosonde Total Column Water (Gas Phase)", "IPW Gas V" };
        public static string[] RadiosondeTotalColumnWaterLiquidStrings = { "Radiosonde Total Column Water (Liquid Phase)", "IPW V" };
        public static string[] RadiosondeBatteryVoltageStrings = { "Radiosonde Battery Voltage", "RS Bat" };
        public static string[] RadiosondePressureSensorTemperatureStrings = { "Radiosonde Pressure Sensor Temperature", "RS P Temp" };
        public static string[] RadiosondeHumiditySensorTemperatureStrings = { "Radiosonde Humidity Sensor Temperature", "RS U Temp" };
        public static string[] GPSLatitudeStrings = { "GPS Latitude", "GPS lat", "GPSLat" };
        public static string[] GPSLongitudeStrings = { "GPS Longitude", "GPS lon", "GPSLon" };
        public static string[] GPSAltitudeStrings = { "GPS Altitude", "GPS alt", "GPSAlt" };
        /// <summary>
        /// The two geopotential pressure tables differ only by the Variable Gravity suffix, and
        /// neither has a short form.
        /// </summary>
        public static string[] GPSGeopotPressureStrings = { "GPS Geopot Pressure" };
        public static string[] GPSGeopotPressureVariableGravityStrings = { "GPS Geopot Pressure (Variable Gravity)" };
        public static string[] GPSNumSatsStrings = { "GPS Num Sats", "GPS sats" };
        public static string[] GPSTimeStrings = { "GPS Time" };
        public static string[] GPSEastVelocityStrings = { "GPS East Velocity" };
        public static string[] GPSNorthVelocityStrings = { "GPS North Velocity" };
        public static string[] GPSUpVelocityStrings = { "GPS Up Velocity" };
        public static string[] GPSHeadingFromLaunchStrings = { "GPS Heading From Launch", "GPS Heading" };
        public static string[] GPSElevationAngleFromLaunchStrings = { "GPS Elevation Angle from Launch", "GPS Elev Angle" };
        public static string[] GPSDistanceFromLaunchStrings = { "GPS Distance from Launch" };
        /// <summary>
        /// The wind speed and direction tables carry GPS only in their first, long heading.
        /// </summary>
        public static string[] WindSpeedStrings = { "GPS Wind Speed", "Wind", "Wind Speed", "WindSpeed" };
        public static string[] WindDirectionStrings = { "GPS Wind Direction", "Wind Dir", "WindDir" };
        /// <summary>
        /// The four flag tables mark their long headings with (Original File).
        /// </summary>
        public static string[] RSPressFlagStrings = { "Radiosonde Pressure Flags (Original File)", "RS P Flag" };
        public static string[] RSTempFlagStrings = { "Radiosonde Temperature Flags (Original File)", "RS T Flag" };
        public static string[] RSHumFlagStrings = { "Radiosonde Humidity Flags (Original File)", "RS U Flag" };
        public static string[] GPSFlagStrings = { "GPS Flags (Original File)", "GPS Flag" };
        /// <summary>
        /// Rise rate, lapse rate and signal strength have one heading each and no short form.
        /// </summary>
        public static string[] RiseRateStrings = { "Rise Rate" };
        public static string[] LapseRateStrings = { "Lapse Rate" };
        public static string[] SignalStrengthStrings = { "Signal Strength" };

        public RadiosondeHeaderNames() {
        }

    }
}
