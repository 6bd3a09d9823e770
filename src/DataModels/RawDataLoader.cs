/*
 * Reads a comma-separated raw radiosonde log and its rawconfig description file, and builds a
 * DataSet with one column per measured quantity. LoadRawData registers every column first, sizes a
 * shared working row to match, then hands each log line's packet to an iMet-1/4 or iMet-54 parser.
 * The parsers call back into PTUReceived, GPSReceived and XDATAReceived, and each of these
 * overwrites only its own columns of the working row, so a value holds until a newer packet
 * replaces it. Rows are appended by PTU packets, or by hygrometer data packets while those keep
 * arriving. No row is appended until both a pressure and a latitude have been seen.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using AllenLib;
using RadiosondeParsingLibrary;
using System.Windows.Forms;
using SkySonde_Processor.DataModels.Names;
using System.Globalization;
using static System.Math;

namespace SkySonde_Processor.DataModels
{
    public class RawDataLoader
    {
        /// <summary>
        /// Set by LoadRawData from the rawconfig pressure/altitude source. An empty value selects
        /// radiosonde pressure and radiosonde geopotential altitude.
        /// </summary>
        public PressureAltitudeSource.PressureSource PressureSourceType { get; protected set; }
        public PressureAltitudeSource.AltitudeSource AltitudeSourceType { get; protected set; }

        /// <summary>
        /// The constructor wires both parsers to the same three handlers, and LoadRawData picks one
        /// parser for the whole file from the radiosonde type.
        /// </summary>
        IMet1Parser iMet1_4Parser;
        IMet54Parser iMet54Parser;

        /// <summary>
        /// The DataSet under construction. Each LoadRawData call replaces it, and the callbacks
        /// append rows to whichever DataSet it holds.
        /// </summary>
        DataSet Data;
        /// <summary>
        /// Position of the next row to append. Data.AddRow followed by Data[dataRowIndex] relies on
        /// this staying equal to the number of rows built so far.
        /// </summary>
        int dataRowIndex;
        /// <summary>
        /// Working row with one slot per header column, initialised to NaN. Callbacks overwrite
        /// only their own slots, so each value carries into later rows until a newer packet
        /// replaces it.
        /// </summary>
        List<double> rowData;

        /// <summary>
        /// Column positions returned by HeaderDict.AddHeaderField, used directly as indices into
        /// rowData.
        /// </summary>
        int radiosondePressureIndex;
        int temperatureIndex;
        int rawTemperatureIndex;
        int humidityIndex;
        int radiosondeBatteryVoltageIndex;
        int radiosondeInternalTemperatureIndex;
        int radiosondePressureSensorTemperatureIndex;
        int radiosondeHumiditySensorTemperatureIndex;
        int latitudeIndex;
        int longitudeIndex;
        int gpsAltitudeIndex;
        int gpsNumSatsIndex;
        int gpsTimeIndex;
        int gpsEastVelocityIndex;
        int gpsNorthVelocityIndex;
        int gpsUpVelocityIndex;

        /// <summary>
        /// Read from rawconfig in LoadRawData. When multiple ozonesondes are attached, only XDATA
        /// packets whose daisy-chain byte equals ozonesondeDaisyChainIndex are decoded.
        /// </summary>
        private bool ozonesondeAttached;
        /// <summary>
        /// Makes the "ozonesonde found but not attached" message appear at most once per loader
        /// instance.
        /// </summary>
        private bool ozonesondeFoundButNotAttachedSoIgnoredWarningShown = false;
        private bool multipleOzonesondesAttached;
        private string ozonesondeDaisyChainNumberStr;
        /// <summary>
        /// Stays -1 when rawconfig gives no number. A daisy-chain byte is 0 to 255, so it never
        /// matches -1.
        /// </summary>
        private int ozonesondeDaisyChainIndex = -1;
        /// <summary>
        /// Each stays -1 until its column is registered, and these columns are registered only when
        /// an ozonesonde is attached.
        /// </summary>
        int ozoneCellCurrentIndex = -1;
        int ozonePumpTempIndex = -1;
        int ozonePumpCurrentIndex = -1;
        int ozoneBatteryVoltageIndex = -1;
        int ozonePumpMotorRPMIndex = -1;

        /// <summary>
        /// LoadRawData overwrites both flags from rawconfig, so these initial values never reach
        /// packet decoding.
        /// </summary>
        bool hygrometerAttached = true;
        bool multipleHygrometersAttached = true;
        string hygrometerDaisyChainNumberStr;
        int hygrometerDaisyChainIndex = -1;
        /// <summary>
        /// Hygrometer column positions. The PID value and PID gain columns are registered only if
        /// the raw file is found to contain those packets.
        /// </summary>
        int hygroFrostCoverageIndex = -1;
        int hygroFilteredFrostCoverageIndex = -1;
        private int hygroSunIndex = -1;
        private int hygroLowSunIndex = -1;
        private int hygroFrostpointADCIndex = -1;
        private int hygroOpticsTempADCIndex=-1;
        private int hygroOpticsTempIndex = -1;
        private int hygroOpticsHeatIndex = -1;
        private int hygroMirrorHeatIndex = -1;
        private int hygroPressureIndex = -1;
        private int hygroPTempIndex = -1;
        private int hygroAVRAverageFrostpointIndex = -1;
        private int hygroBatteryVoltageIndex = -1;
        private int hygroProportionalValueTxIndex = -1;
        private int hygroIntegralValueTxIndex = -1;
        private int hygroDifferentialValueTxIndex = -1;
        private int hygroPGainTxIndex = -1;
        private int hygroIGainTxIndex = -1;
        private int hygroDGainTxIndex = -1;
        private int hygroFilteredFrostCoverageErrorIndex = -1;
        private int hygroMirrorNumberIndex = -1;
        private int hygroCal0Index= -1;
        private int hygroCal45Index = -1;
        private int hygroCal79Index = -1;

        /// <summary>
        /// XDATA instrument-type codes, compared against byte 3 of each XDATA packet.
        /// </summary>
        private const byte PACKET_XDATA_OZONE = 1;
        private const byte PACKET_XDATA_OZONE_X1 = 3;
        private const byte PACKET_XDATA_HYGRO = 16;
        private const byte PACKET_XDATA_COBALD = 24;
        /// <summary>
        /// Byte position of the hygrometer sub-type within a hygrometer XDATA packet. The constants
        /// that follow are the sub-type values.
        /// </summary>
        private const byte INDEX_HYGRO_PACKET_TYPE = 5;
        private const byte HYGRO_PACKET_TYPE_DATA = 0;
        private const byte HYGRO_PACKET_TYPE_CAL = 1;
        private const byte HYGRO_2018_PACKET_TYPE_DATA = 4;
        private const byte HYGRO_PACKET_TYPE_PID = 5;
        private const byte HYGRO_PACKET_TYPE_PID_GAIN = 7;
        /// <summary>
        /// Byte offsets and sizes. Packets are hex strings with two characters per byte, so each
        /// value is doubled before it is passed to Substring. For example, CELL_CURRENT_OFFSET 5
        /// with size 2 reads characters 10 to 13.
        /// </summary>
        private const int XDATA_NUM_BYTES_OFFSET = 2;
        private const int XDATA_NUM_BYTES_SIZE = 1;
        private const int OZONE_SIZE = 13;
        private const int OZONE_X1_SIZE = 15;
        private const int CELL_CURRENT_OFFSET = 5;
        private const int CELL_CURRENT_SIZE = 2;
        private const int PUMP_TEMPERATURE_OFFSET = 7;
        private const int PUMP_TEMPERATURE_SIZE = 2;
        private const int PUMP_CURRENT_OFFSET = 9;
        private const int PUMP_CURRENT_SIZE = 1;
        private const int OZONE_BATTERY_VOLTAGE_OFFSET = 10;
        private const int OZONE_BATTERY_VOLTAGE_SIZE = 1;
        private const int PUMP_MOTOR_RPM_OFFSET = 11;
        private const int PUMP_MOTOR_RPM_SIZE = 2;
        private const int HYGRO_SIZE = 30;
        private const int HYGRO_2018_SIZE = 31;
        /// <summary>
        /// Subtracted from the open count of a 2018-firmware hygrometer packet to give the stored
        /// frost-coverage error.
        /// </summary>
        private const double OPEN_RATE = 767238.0;
        private const int FROST_COVERAGE_OFFSET = 6;
        private const int FROST_COVERAGE_SIZE = 2;
        private const int FILTERED_FROST_COVERAGE_OFFSET = 8;
        private const int FILTERED_FROST_COVERAGE_SIZE = 2;
        private const int AMBIENT_SUNLIGHT_OFFSET = 10;
        private const int AMBIENT_SUNLIGHT_SIZE = 2;
        private const int LOW_SUNLIGHT_OFFSET = 12;
        private const int LOW_SUNLIGHT_SIZE = 2;
        private const int FROSTPOINT_ADC_OFFSET = 14;
        private const int FROSTPOINT_ADC_SIZE = 2;
        private const int OPTICS_BLOCK_TEMPERATURE_OFFSET = 16;
        private const int OPTICS_BLOCK_TEMPERATURE_SIZE = 2;
        private const int OPTICS_BLOCK_HEAT_OFFSET = 18;
        private const int OPTICS_BLOCK_HEAT_SIZE = 2;
        private const int MIRROR_HEAT_OFFSET = 20;
        private const int MIRROR_HEAT_SIZE = 2;
        private const int HYGRO_PRESSURE_OFFSET = 22;
        private const int HYGRO_PRESSURE_SIZE = 2;
        private const int HYGRO_PRESSURE_SENSOR_TEMPERATURE_OFFSET = 24;
        private const int HYGRO_PRESSURE_SENSOR_TEMPERATURE_SIZE = 2;
        private const int AVR_AVERAGE_FROSTPOINT_OFFSET = 26;
        private const int AVR_AVERAGE_FROSTPOINT_SIZE = 1;
        private const int BATTERY_VOLTAGE_OFFSET = 27;
        private const int BATTERY_VOLTAGE_SIZE = 1;
        /// <summary>
        /// Old-format COBALD layout. XDATAReceived passes these values to Substring as character
        /// positions and lengths, and treats a 50-character packet as this format.
        /// </summary>
        private const int OLD_COBALD_PACKET_SIZE = 50;
        private const int OLD_COBALD_SONDE_NUMBER_OFFSET = 10;
        private const int OLD_COBALD_SONDE_NUMBER_SIZE = 2;
        private const int OLD_COBALD_INTERNAL_TEMPERATURE_OFFSET = 12;
        private const int OLD_COBALD_INTERNAL_TEMPERATURE_SIZE = 4;
        private const int OLD_COBALD_RED_SIGNAL_OFFSET = 16;
        private const int OLD_COBALD_RED_SIGNAL_SIZE = 6;
        private const int OLD_COBALD_BLUE_SIGNAL_OFFSET = 22;
        private const int OLD_COBALD_BLUE_SIGNAL_SIZE = 6;
        private const int OLD_COBALD_RED_MONITOR_OFFSET = 28;
        private const int OLD_COBALD_RED_MONITOR_SIZE = 6;
        private const int OLD_COBALD_BLUE_MONITOR_OFFSET = 34;
        private const int OLD_COBALD_BLUE_MONITOR_SIZE = 6;
        private const int OLD_COBALD_INTEGRATION_TIME_OFFSET = 40;
        private const int OLD_COBALD_INTEGRATION_TIME_SIZE = 2;
        private const int OLD_COBALD_INCREMENTAL_COUNTER_OFFSET = 42;
        private const int OLD_COBALD_INCREMENTAL_COUNTER_SIZE = 4;
        private const int LESS_OLD_COBALD_SONDE_NUMBER_OFFSET = 10;
        private const int LESS_OLD_COBALD_SONDE_NUMBER_SIZE = 3;
        private const int LESS_OLD_COBALD_INTERNAL_TEMPERATURE_OFFSET = 13;
        private const int LESS_OLD_COBALD_INTERNAL_TEMPERATURE_SIZE = 3;
        private const int NEW_COBALD_PACKET_SIZE = 40;
        private const int NEW_COBALD_SONDE_NUMBER_OFFSET = 10;
        private const int NEW_COBALD_SONDE_NUMBER_SIZE = 3;
        private const int NEW_COBALD_INTERNAL_TEMPERATURE_OFFSET = 13;
        private const int NEW_COBALD_INTERNAL_TEMPERATURE_SIZE = 3;
        private const int NEW_COBALD_BLUE_SIGNAL_OFFSET = 16;
        private const int NEW_COBALD_BLUE_SIGNAL_SIZE = 6;
        private const int NEW_COBALD_RED_SIGNAL_OFFSET = 22;
        private const int NEW_COBALD_RED_SIGNAL_SIZE = 6;
        private const int NEW_COBALD_BLUE_MONITOR_OFFSET = 28;
        private const int NEW_COBALD_BLUE_MONITOR_SIZE = 4;
        private const int NEW_COBALD_RED_MONITOR_OFFSET = 32;
        private const int NEW_COBALD_RED_MONITOR_SIZE = 4;

        /// <summary>
        /// Calibration packet layout. A calibration packet is accepted at 36 hex characters.
        /// </summary>
        private const int HYGRO_CAL_SIZE = 18;
        private const int MIRROR_NUMBER_OFFSET = 6;
        private const int MIRROR_NUMBER_SIZE = 2;
        private const int CAL_0_OFFSET = 8;
        private const int CAL_0_SIZE = 2;
        private const int CAL_45_OFFSET = 10;
        private const int CAL_45_SIZE = 2;
        private const int CAL_79_OFFSET = 12;
        private const int CAL_79_SIZE = 4;

        /// <summary>
        /// PID packet layout: three 4-byte IEEE single floats. The packet is accepted at 40 hex
        /// characters.
        /// </summary>
        private const int HYGRO_PID_SIZE = 20;
        private const int PROP_OFFSET = 6;
        private const int PROP_SIZE = 4;
        private const int INT_OFFSET = 10;
        private const int INT_SIZE = 4;
        private const int DIFF_OFFSET = 14;
        private const int DIFF_SIZE = 4;

        /// <summary>
        /// PID-gain packets repeat the three PID values at the same offsets and add three 4-byte
        /// gain floats. They are accepted at 64 hex characters.
        /// </summary>
        private const int HYGRO_PID_GAIN_SIZE = 32;
        private const int PGAIN_OFFSET = 18;
        private const int PGAIN_SIZE = 4;
        private const int IGAIN_OFFSET = 22;
        private const int IGAIN_SIZE = 4;
        private const int DGAIN_OFFSET = 26;
        private const int DGAIN_SIZE = 4;

        /// <summary>
        /// Tracks hygrometer activity. Each hygrometer data packet sets the flag and PTU packets
        /// count it down. While the flag is set, PTU packets stop appending rows, so rows follow
        /// the hygrometer packets instead.
        /// </summary>
        private int hygroPacketsDetectedCountdown = 0;
        private bool hygroPacketsDetected = false;

        /// <summary>
        /// Set on each load by scanning the raw file for a COBALD XDATA packet. The COBALD columns
        /// exist only if one is found.
        /// </summary>
        private bool cobaldAttached;
        private int cobaldSondeNumberIndex=-1;
        private int cobaldInternalTemperatureIndex=-1;
        private int cobaldRedBackscatterIndex=-1;
        private int cobaldBlueBackscatterIndex=-1;
        private int cobaldRedMonitorIndex=-1;
        private int cobaldBlueMonitorIndex=-1;
        private int cobaldIntegrationTimeIndex=-1;
        private int cobaldIncrementalCounterIndex=-1;

        /// <summary>
        /// Routes PTU, GPS and XDATA results from both parser types into the same handlers, so the
        /// rest of the class does not depend on the sonde model.
        /// </summary>
        public RawDataLoader()
        {
            iMet1_4Parser = new IMet1Parser();
            iMet1_4Parser.PTUReceived = new iMetParserBase.PTUReceivedDelegate(PTUReceived);
            iMet1_4Parser.GPSReceived = new iMetParserBase.GPSReceivedDelegate(GPSReceived);
            iMet1_4Parser.XDATAReceived = new iMetParserBase.XDATAReceivedDelegate(XDATAReceived);

            iMet54Parser = new IMet54Parser();
            iMet54Parser.PTUReceived = new iMetParserBase.PTUReceivedDelegate(PTUReceived);
            iMet54Parser.GPSReceived = new iMetParserBase.GPSReceivedDelegate(GPSReceived);
            iMet54Parser.XDATAReceived = new iMetParserBase.XDATAReceivedDelegate(XDATAReceived);
        }

        /// <summary>
        /// Loads one raw file. The steps must run in this order: read rawconfig, register every
        /// column, size rowData to the column count, then stream the packets. A column registered
        /// after rowData is sized would have no slot. The method throws on an unknown
        /// pressure/altitude source, an RS-80 or unrecognised serial number, or a malformed date or
        /// time.
        /// </summary>
        public DataSet LoadRawData(string filename,string descriptionFilename)
        {
            char[] commaSeparator = new char[] { ',' };
            char[] slashColonSeparator = new char[] { '/', ':' };

            // A fresh DataSet for each call. The callbacks write into whichever DataSet Data
            // holds.
            Data = new DataSet();
            Data.Filename = filename;
            Data.DescriptionFilename = descriptionFilename;
            Data.DescriptionDict = new DescriptionDictionary();
            Data.HeaderDict = new HeaderDictionary();
            Data.DescriptionDict.AddDescriptionPair(DescriptionNames.OriginalFileSourceStrings[0], "raw");

            // -1 leaves the launch point unset. Nothing in this loader assigns it later.
            Data.LaunchIndex = -1;
            Data.DescriptionDict.LoadFromRAWCONFIGFile(descriptionFilename);

            // One string describes both sources. Each enum parser reads it, and if either returns
            // ERROR_UNKNOWN the load is aborted.
            string pressureAltitudeSource = Data.DescriptionDict.ValueOf(DescriptionNames.PressureAltitudeSourceStrings, false);
            if (pressureAltitudeSource == "")
            {
                PressureSourceType = PressureAltitudeSource.PressureSource.RADIOSONDE_PRESSURE;
                AltitudeSourceType = PressureAltitudeSource.AltitudeSource.RADIOSONDE_GEOPOT_ALTITUDE;
            }
            else
            {
                PressureSourceType = PressureAltitudeSource.PressureSourceOperations.FromString(pressureAltitudeSource);
                AltitudeSourceType = PressureAltitudeSource.AltitudeSourceOperations.FromString(pressureAltitudeSource);
                if (PressureSourceType == PressureAltitudeSource.PressureSource.ERROR_UNKNOWN || AltitudeSourceType == PressureAltitudeSource.AltitudeSource.ERROR_UNKNOWN)
                    throw new Exception("Could not determine pressure/altitude source for raw file " + filename);
            }

            string notesAboutFlight = Data.DescriptionDict.ValueOf(RadiosondeDescriptionNames.BalloonNotesAboutTheFlightStrings, false);
            // Line breaks become U+001F so the notes stay on one line. Environment.NewLine and
            // "\r\n" are replaced before a lone "\n" or "\r", so a CRLF pair becomes one separator
            // rather than two.
            notesAboutFlight = notesAboutFlight.Replace(Environment.NewLine, "\u001F");
            notesAboutFlight = notesAboutFlight.Replace("\r\n", "\u001F");
            notesAboutFlight = notesAboutFlight.Replace("\n", "\u001F");
            notesAboutFlight = notesAboutFlight.Replace("\r", "\u001F");
            Data.DescriptionDict.SetDescriptionValue(RadiosondeDescriptionNames.BalloonNotesAboutTheFlightStrings, notesAboutFlight);

            // The same reader is passed to the packet scans below before the main read loop uses
            // it.
            StreamReader sr = new StreamReader(new FileStream(filename, FileMode.Open, FileAccess.Read));

            // Radiosonde and GPS columns are always registered, in this order, before any optional
            // instrument columns.
            radiosondePressureIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.RadiosondePressureStrings[0], "[mb]", DataRow.FlagType.RS_PRESS_FLAG);
	        temperatureIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.RadiosondeTemperatureStrings[0], "[deg C]", DataRow.FlagType.RS_TEMP_FLAG);
            rawTemperatureIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.RawTemperatureStrings[0], "[deg C]", DataRow.FlagType.RS_TEMP_FLAG);
            humidityIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.RadiosondeHumidityStrings[0], "[% RH]", DataRow.FlagType.RS_HUM_FLAG);
            radiosondeBatteryVoltageIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.RadiosondeBatteryVoltageStrings[0], "[V]", DataRow.FlagType.NONE);
            radiosondeInternalTemperatureIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.RadiosondeInternalTemperatureStrings[0], "[deg C]", DataRow.FlagType.NONE);
            radiosondePressureSensorTemperatureIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.RadiosondePressureSensorTemperatureStrings[0], "[deg C]", DataRow.FlagType.NONE);
            radiosondeHumiditySensorTemperatureIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.RadiosondeHumiditySensorTemperatureStrings[0], "[deg C]", DataRow.FlagType.NONE);
            latitudeIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.GPSLatitudeStrings[0], "[degrees]", DataRow.FlagType.GPS_FLAG);
            longitudeIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.GPSLongitudeStrings[0], "[degrees]", DataRow.FlagType.GPS_FLAG);
            // GPSReceived divides the parser's altitude by 1000 to fill this [km] column.
            gpsAltitudeIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.GPSAltitudeStrings[0], "[km]", DataRow.FlagType.GPS_FLAG);
            gpsNumSatsIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.GPSNumSatsStrings[0], "[]", DataRow.FlagType.GPS_FLAG);
            gpsTimeIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.GPSTimeStrings[0], "[GMT]", DataRow.FlagType.NONE);
            gpsEastVelocityIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.GPSEastVelocityStrings[0], "[m/s]", DataRow.FlagType.GPS_FLAG);
            gpsNorthVelocityIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.GPSNorthVelocityStrings[0], "[m/s]", DataRow.FlagType.GPS_FLAG);
            gpsUpVelocityIndex = Data.HeaderDict.AddHeaderField(RadiosondeHeaderNames.GPSUpVelocityStrings[0], "[m/s]", DataRow.FlagType.GPS_FLAG);

            // The ozonesonde counts as attached unless rawconfig says "false" in any case.
            // Multiple ozonesondes count as attached only when rawconfig says "true".
            ozonesondeAttached = true;
            if (Data.DescriptionDict.ValueOf(OzonesondeDescriptionNames.OzonesondeAttachedStrings, false).ToLower() == "false")
                ozonesondeAttached = false;
            multipleOzonesondesAttached = false;
            if (Data.DescriptionDict.ValueOf(OzonesondeDescriptionNames.MultipleOzonesondesAttachedStrings, false).ToLower() == "true")
                multipleOzonesondesAttached = true;
            ozonesondeDaisyChainNumberStr = Data.DescriptionDict.ValueOf(OzonesondeDescriptionNames.OzonesondeDaisyChainNumberStrings, false);
            // int.Parse throws on a daisy-chain number that is not numeric.
            if (ozonesondeDaisyChainNumberStr != "")
                ozonesondeDaisyChainIndex = int.Parse(ozonesondeDaisyChainNumberStr);            
            if (ozonesondeAttached)
            {
                ozoneCellCurrentIndex = Data.HeaderDict.AddHeaderField(OzonesondeHeaderNames.OzoneCellCurrentStrings[0], "[uA]", DataRow.FlagType.OZONE_FLAG);
                ozonePumpTempIndex = Data.HeaderDict.AddHeaderField(OzonesondeHeaderNames.OzonePumpTemperatureStrings[0], "[deg C]", DataRow.FlagType.OZONE_FLAG);
                ozonePumpCurrentIndex = Data.HeaderDict.AddHeaderField(OzonesondeHeaderNames.OzonePumpCurrentStrings[0], "[mA]", DataRow.FlagType.OZONE_FLAG);
                ozoneBatteryVoltageIndex = Data.HeaderDict.AddHeaderField(OzonesondeHeaderNames.OzoneBatteryStrings[0], "[V]", DataRow.FlagType.OZONE_FLAG);
                ozonePumpMotorRPMIndex = Data.HeaderDict.AddHeaderField(OzonesondeHeaderNames.OzonePumpMotorRPMStrings[0], "[RPM]", DataRow.FlagType.OZONE_FLAG);
                // Copies the configured background current into the cell-background entry and
                // fixes the flow-rate correction type to "measured".
                string backgroundCurrent = Data.DescriptionDict.ValueOf(OzonesondeDescriptionNames.BackgroundCurrentStrings, true);
                Data.DescriptionDict.AddDescriptionPair(OzonesondeDescriptionNames.CellBackgroundIB2Strings[0], backgroundCurrent);
                Data.DescriptionDict.AddDescriptionPair(OzonesondeDescriptionNames.FlowrateCorrectionTypeStrings[0], "measured");
            }

            // Same defaults as the ozonesonde: attached unless "false", and multiple only if
            // "true".
            hygrometerAttached = true;
            if (Data.DescriptionDict.ValueOf(HygrometerDescriptionNames.HygrometerAttachedStrings, false).ToLower() == "false")
                hygrometerAttached = false;
            multipleHygrometersAttached = false;
            if (Data.DescriptionDict.ValueOf(HygrometerDescriptionNames.MultipleHygrometersAttachedStrings, false).ToLower() == "true")
                multipleHygrometersAttached = true;
            hygrometerDaisyChainNumberStr = Data.DescriptionDict.ValueOf(HygrometerDescriptionNames.HygrometerDaisyChainNumberStrings, false);
            if (hygrometerDaisyChainNumberStr != "")
                hygrometerDaisyChainIndex = int.Parse(hygrometerDaisyChainNumberStr);

            if (hygrometerAttached)
            {
                hygroFrostCoverageIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerFrostCoverageStrings[0], "[ADC]", DataRow.FlagType.HYGRO_FLAG);
                hygroFilteredFrostCoverageIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerFilteredFrostCoverageStrings[0], "[ADC]", DataRow.FlagType.HYGRO_FLAG);
                hygroFilteredFrostCoverageErrorIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerFilteredFrostCoverageErrorStrings[0], "[ADC]", DataRow.FlagType.HYGRO_FLAG);
                hygroSunIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerAmbientSunlightStrings[0], "[ADC]", DataRow.FlagType.HYGRO_FLAG);
                hygroLowSunIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerLowSunlightStrings[0], "[ADC]", DataRow.FlagType.HYGRO_FLAG);
                hygroFrostpointADCIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerFrostpointADCStrings[0], "[ADC]", DataRow.FlagType.HYGRO_FLAG);
                hygroOpticsTempADCIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerOpticsTemperatureADCStrings[0], "[ADC]", DataRow.FlagType.HYGRO_FLAG);
                hygroOpticsTempIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerOpticsTemperatureStrings[0], "[deg C]", DataRow.FlagType.HYGRO_FLAG);
                hygroOpticsHeatIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerOpticsHeaterStrings[0], "[PWM]", DataRow.FlagType.HYGRO_FLAG);
                hygroMirrorHeatIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerMirrorHeaterStrings[0], "[PWM]", DataRow.FlagType.HYGRO_FLAG);
                hygroPressureIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerPressureStrings[0], "[mb]", DataRow.FlagType.NONE);
                hygroPTempIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerPressureSensorTemperatureStrings[0], "[deg C]", DataRow.FlagType.HYGRO_FLAG);
                hygroAVRAverageFrostpointIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerAVRAverageFrostpointStrings[0], "[deg C]", DataRow.FlagType.HYGRO_FLAG);
                hygroBatteryVoltageIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerBatteryVoltageStrings[0], "[V]", DataRow.FlagType.HYGRO_FLAG);			
                hygroMirrorNumberIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerMirrorNumberStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);			
                hygroCal0Index = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerCal0Strings[0], "[ohms]", DataRow.FlagType.HYGRO_FLAG);			
                hygroCal45Index = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerCal45Strings[0], "[ohms]", DataRow.FlagType.HYGRO_FLAG);			
                hygroCal79Index = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerCal79Strings[0], "[ohms]", DataRow.FlagType.HYGRO_FLAG);			

                // The file is scanned for PID packets here so their columns exist before rowData
                // is sized. iMet-54 files are checked through the iMet-54 parser, and all other
                // files through ExtraCalculations.
                bool hasPIDValPacket = false;
                bool hasPIDGainPacket = false;
                string configuredRadiosondeType = Data.DescriptionDict.ValueOf(RadiosondeDescriptionNames.RadiosondeTypeStrings, false);
                if (configuredRadiosondeType == "iMet-54")
                {
                    hasPIDValPacket = iMet54Parser.CheckHygroPacket(sr, HYGRO_PACKET_TYPE_PID);
                    hasPIDGainPacket = iMet54Parser.CheckHygroPacket(sr, HYGRO_PACKET_TYPE_PID_GAIN);
                }
                else
                {
                    hasPIDValPacket = ExtraCalculations.ContainsHygroPIDValPacket(sr);
                    hasPIDGainPacket = ExtraCalculations.ContainsHygroPIDGainPacket(sr);
                }
                if (hasPIDValPacket)
                {
                    hygroProportionalValueTxIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerProportionalValueTxStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);
                    hygroIntegralValueTxIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerIntegralValueTxStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);
                    hygroDifferentialValueTxIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerDifferentialValueTxStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);
                }
                if (hasPIDGainPacket)
                {
                    hygroPGainTxIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerPGainTxStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);
                    hygroIGainTxIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerIGainTxStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);
                    hygroDGainTxIndex = Data.HeaderDict.AddHeaderField(HygrometerHeaderNames.HygrometerDGainTxStrings[0], "[]", DataRow.FlagType.HYGRO_FLAG);
                }
            }

	        // COBALD columns are added whenever at least one COBALD XDATA packet is found. Unlike
	        // the other instruments, rawconfig has no say.
	        cobaldAttached = ExtraCalculations.ContainsXDATAInstrumentPacket(PACKET_XDATA_COBALD, sr);
	        if (cobaldAttached)
	        {
		        cobaldSondeNumberIndex = Data.HeaderDict.AddHeaderField(CobaldHeaderNames.CobaldSondeNumberStrings[0], "[]", DataRow.FlagType.COBALD_FLAG);
		        cobaldInternalTemperatureIndex = Data.HeaderDict.AddHeaderField(CobaldHeaderNames.CobaldInternalTemperatureStrings[0], "[deg C]", DataRow.FlagType.COBALD_FLAG);
                cobaldRedBackscatterIndex = Data.HeaderDict.AddHeaderField(CobaldHeaderNames.CobaldRedBackscatterStrings[0], "[counts]", DataRow.FlagType.COBALD_FLAG);
                cobaldBlueBackscatterIndex = Data.HeaderDict.AddHeaderField(CobaldHeaderNames.CobaldBlueBackscatterStrings[0], "[counts]", DataRow.FlagType.COBALD_FLAG);
                cobaldRedMonitorIndex = Data.HeaderDict.AddHeaderField(CobaldHeaderNames.CobaldRedMonitorStrings[0], "[counts]", DataRow.FlagType.COBALD_FLAG);
                cobaldBlueMonitorIndex = Data.HeaderDict.AddHeaderField(CobaldHeaderNames.CobaldBlueMonitorStrings[0], "[counts]", DataRow.FlagType.COBALD_FLAG);
                cobaldIntegrationTimeIndex = Data.HeaderDict.AddHeaderField(CobaldHeaderNames.CobaldIntegrationTimeStrings[0], "[s]", DataRow.FlagType.COBALD_FLAG);
                cobaldIncrementalCounterIndex = Data.HeaderDict.AddHeaderField(CobaldHeaderNames.CobaldIncrementalCounterStrings[0], "[counts]", DataRow.FlagType.COBALD_FLAG);
	        }

	        // Reset so that hygrometer state left from a previous load cannot hold back PTU rows
	        // in this one.
	        hygroPacketsDetected = false;
	        hygroPacketsDetectedCountdown = 0;

            // The setting is only reported. It does not change how lines are loaded.
            string startWhenDifferentDateTime = Data.DescriptionDict.ValueOf(DescriptionNames.StartAtDifferentDateTimeStrings, false).ToLower();
	        if (startWhenDifferentDateTime == "true")
                ErrorStatusHandler.ReportStatusErrorMessage("Start at different date/time is configured, but SSP is not programmed to handle it yet so the field is ignored");

            // Sized after the last AddHeaderField call so every registered column has a slot. NaN
            // marks values not yet received.
            rowData = new List<double>();
	        for (int i = 0; i < Data.HeaderDict.Count; i++)
		        rowData.Add(double.NaN);
            dataRowIndex = 0;

            string radiosondeNumber = Data.DescriptionDict.ValueOf(RadiosondeDescriptionNames.RadiosondeNumberStrings, false);
	        string radiosondeType = Data.DescriptionDict.ValueOf(RadiosondeDescriptionNames.RadiosondeTypeStrings, false);
	        // With no configured type, the serial number decides. RS-80 and unknown numbers abort
	        // the load. Anything else is loaded as iMet-1, and that choice is written back to the
	        // description.
	        if (radiosondeType == "") {
		        ExtraCalculations.RadiosondeTypeEnum radiosondeTypeEnum = ExtraCalculations.GetRadiosondeTypeFromSerialNumber(radiosondeNumber);
		        if (radiosondeTypeEnum == ExtraCalculations.RadiosondeTypeEnum.RS80)
			        throw new Exception("RS-80 radiosonde serial number detected when trying to parse iMet/SkySonde rawconfig file");
		        if (radiosondeTypeEnum == ExtraCalculations.RadiosondeTypeEnum.UNKNOWN)
			        throw new Exception("Unrecognized radiosonde type in raw/rawconfig file: " + radiosondeTypeEnum.ToString());
		        radiosondeType = "iMet-1";	// secret way to say, if we can't figure it out, assume iMet-1
		        Data.DescriptionDict.SetDescriptionValue(RadiosondeDescriptionNames.RadiosondeTypeStrings, radiosondeType);
	        }
	        // Types other than IMET1, IMET4 and IMET54 match no case in the switch below, so their
	        // packets are read but never parsed.
	        ExtraCalculations.RadiosondeTypeEnum type = ExtraCalculations.GetRadiosondeTypeFromString(radiosondeType);
	        if (type == ExtraCalculations.RadiosondeTypeEnum.IMET54)
                ErrorStatusHandler.ReportStatusMessage("iMet-54 flight detected, expect long raw loading times");

	        // Receiver selection for files that interleave packets from two receivers. The flags
	        // are decided once, at the first packet that starts with "{".
	        bool multiplePacketDetected = false;
            bool usePacketReceiver0 = false;
            bool usePacketReceiver1 = false;
            // packetCount[0] also counts every packet read before multi-receiver detection, and
            // every packet of a single-receiver file.
            int[] packetCount = new int[2];
	        while (!sr.EndOfStream)
	        {
		        string line = sr.ReadLine();
		        // The packet field must not contain commas, because any extra field makes the line
		        // count as malformed.
		        string[] splitLine = line.Split(commaSeparator);
		        // Lines without exactly three comma-separated fields (date, time and packet) are
		        // skipped rather than treated as errors.
		        if (splitLine.Length != 3)
			        continue;
		        string[] splitDate = splitLine[0].Trim().Split(slashColonSeparator);
		        string[] splitTime = splitLine[1].Trim().Split(slashColonSeparator);
		
		        // Date and time must each split into exactly three parts on "/" or ":". Otherwise
		        // the whole load throws.
		        if (splitDate.Length!=3)
			        throw new Exception("Invalid raw file date");
		        if (splitTime.Length!=3)
			        throw new Exception("Invalid raw file time");

                // Fractional seconds are split into whole seconds and milliseconds, so "56.789"
                // gives 56 and 789.
                double second = Double.Parse(splitTime[2]);
                int wholeSecond = (int)Math.Floor(second);
                int milliSecond = (int)Math.Round((second - wholeSecond) * 1000.0);

                // Date fields are read in the order year, month, day.
                int year = int.Parse(splitDate[0]), month = int.Parse(splitDate[1]), day = int.Parse(splitDate[2]);
		        DateTime dateTime = new DateTime(year,month,day,
			        int.Parse(splitTime[0]), int.Parse(splitTime[1]), wholeSecond,milliSecond,DateTimeKind.Utc);
                string packet = splitLine[2].Trim();

                //Advanced Packet code
                if (!multiplePacketDetected)
                {
                    // The dialog appears at most once per load, at the first packet that begins
                    // with "{". Answering Yes keeps both receivers. No then Yes keeps receiver 0,
                    // and No then No keeps receiver 1.
                    if (packet.StartsWith("{"))
                    {
                        multiplePacketDetected = true;
                        DialogResult dialogResult = MessageBox.Show("Multiple Receivers Detected. Load all Packets?", "Adv Packets", MessageBoxButtons.YesNo);
                        if (dialogResult==System.Windows.Forms.DialogResult.No)
                        {
                            dialogResult = MessageBox.Show("Click YES for Receiver 0, NO for Receiver 1", "Which One?", MessageBoxButtons.YesNo);
                            if (dialogResult == System.Windows.Forms.DialogResult.Yes)
                                usePacketReceiver0 = true;
                            else
                                usePacketReceiver1 = true;
                        }
                        else
                        {
                            usePacketReceiver0 = true;
                            usePacketReceiver1 = true;
                        }
                    }
                }
                bool usePacket = false;
                // Before detection every packet is used. After it, only "{PKT0" or "{PKT1" packets
                // from a selected receiver are used, so any other packet starting with "{" is
                // dropped.
                if (!multiplePacketDetected)
                {
                    usePacket = true;
                    packetCount[0]++;
                }
                else
                {
                    if (usePacketReceiver0 && packet.StartsWith("{PKT0"))
                    {
                        usePacket = true;
                        packetCount[0]++;
                    }
                    else if (usePacketReceiver1 && packet.StartsWith("{PKT1"))
                    {
                        usePacket = true;
                        packetCount[1]++;
                    }
                }
                if (usePacket)
                {
                    // Strips the six-character receiver prefix so the parser sees the bare packet.
                    if (packet.StartsWith("{"))
                        packet = packet.Remove(0, 6);

                    if (usePacket)
                    {
                        // Packets shorter than four characters never reach a parser.
                        if (packet.Length >= 4)
                        {
                            switch (type)
                            {
                                case ExtraCalculations.RadiosondeTypeEnum.IMET1:
                                    iMet1_4Parser.ParsePacket(dateTime, packet, false);
                                    break;
                                case ExtraCalculations.RadiosondeTypeEnum.IMET4:
                                    iMet1_4Parser.ParsePacket(dateTime, packet, false);
                                    break;
                                case ExtraCalculations.RadiosondeTypeEnum.IMET54:
                                    iMet54Parser.ParsePacket(dateTime, packet, false);
                                    break;
                            }
                        }
                    }
                }
            }
            // Summary counts go to the status handler. In multi-receiver mode, the receiver 0
            // count includes packets counted before detection.
            if (multiplePacketDetected)
                ErrorStatusHandler.ReportStatusMessage("Loaded Packets Receiver 0: " + packetCount[0] + " Receiver 1: " + packetCount[1]);
            else
                ErrorStatusHandler.ReportStatusMessage("Loaded " + packetCount[0] + " Packets.");

            sr.Close();

	        return Data;
        }

        /// <summary>
        /// Decodes one XDATA hex string into instrument columns of rowData. Byte 3 (characters 6–7)
        /// selects ozonesonde, hygrometer or COBALD handling, and byte 4 (characters 8–9) is the
        /// daisy-chain number. Other instrument types are ignored. Only hygrometer data packets can
        /// append a row here; ozone, calibration, PID and COBALD values wait for the next row
        /// appended by another packet.
        /// </summary>
        private void XDATAReceived(DateTime dateTime, string xdataPacket)
        {
            string packet = xdataPacket;
            // A shorter packet cannot hold both the type byte and the daisy-chain byte.
            if (packet.Length < 10)
                return;
            byte dataPacketType = byte.Parse(packet.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);
            byte daisyChainNumber = byte.Parse(packet.Substring(8, 2), System.Globalization.NumberStyles.HexNumber);

            if (dataPacketType == PACKET_XDATA_OZONE || dataPacketType == PACKET_XDATA_OZONE_X1)
            {
                if (ozonesondeAttached)
                {
                    // With a single ozonesonde, the daisy-chain byte is not checked.
                    if (!multipleOzonesondesAttached || (daisyChainNumber == ozonesondeDaisyChainIndex))
                    {
                        // An X1 packet is 30 hex characters and is the only form that carries pump
                        // motor RPM. A 26-character packet leaves RPM at its last value.
                        if (dataPacketType == PACKET_XDATA_OZONE_X1 && packet.Length == OZONE_X1_SIZE * 2)
                        {
                            // The (short) cast reads the 16-bit field as two's complement. "FFF6"
                            // gives -10, then -0.01 µA; "0BB8" gives 3000, then 3.0 µA.
                            double ozoneCellCurrentuA = (short)ExtraCalculations.IntFromMSBHexString(packet.Substring(10, 4));
                            ozoneCellCurrentuA /= 1e3;
                            // Hundredths of a degree: "0960" is 2400, giving 24.00 °C.
                            double ozonePumpTempC = (short)ExtraCalculations.IntFromMSBHexString(packet.Substring(14, 4));
                            ozonePumpTempC /= 100.0;
                            double pumpCurrentmA = ExtraCalculations.IntFromMSBHexString(packet.Substring(18, 2));
                            // Tenths of a volt: "5A" is 90, giving 9.0 V.
                            double ozoneBatteryVoltage = ExtraCalculations.IntFromMSBHexString(packet.Substring(20, 2));
                            ozoneBatteryVoltage /= 10;
                            double motorPumpRPM = ExtraCalculations.IntFromMSBHexString(packet.Substring(22, 4));
                            motorPumpRPM /= 10;

                            rowData[ozoneCellCurrentIndex] = ozoneCellCurrentuA;
                            rowData[ozonePumpTempIndex] = ozonePumpTempC;
                            rowData[ozonePumpCurrentIndex] = pumpCurrentmA;
                            rowData[ozoneBatteryVoltageIndex] = ozoneBatteryVoltage;
                            rowData[ozonePumpMotorRPMIndex] = motorPumpRPM;
                        }
                        // A standard ozone packet must be 26 characters long and must agree with
                        // its own byte count. Byte 2 must therefore read 8, since 2 × 8 + 10 = 26.
                        if (packet.Length == 26)
                        {
                            int expectedHexLength = 2 * ExtraCalculations.IntFromMSBHexString(packet.Substring(XDATA_NUM_BYTES_OFFSET * 2, XDATA_NUM_BYTES_SIZE * 2)) + 10;
                            if (packet.Length == expectedHexLength)
                            {
                                double ozoneCellCurrentuA = (short)ExtraCalculations.IntFromMSBHexString(packet.Substring(CELL_CURRENT_OFFSET * 2, CELL_CURRENT_SIZE * 2));
                                ozoneCellCurrentuA /= 1e3;
                                double ozonePumpTempC = (short)ExtraCalculations.IntFromMSBHexString(packet.Substring(PUMP_TEMPERATURE_OFFSET * 2, PUMP_TEMPERATURE_SIZE * 2));
                                ozonePumpTempC /= 100.0;
                                double pumpCurrentmA = ExtraCalculations.IntFromMSBHexString(packet.Substring(PUMP_CURRENT_OFFSET * 2, PUMP_CURRENT_SIZE * 2));
                                double ozoneBatteryVoltage = ExtraCalculations.IntFromMSBHexString(packet.Substring(OZONE_BATTERY_VOLTAGE_OFFSET * 2, OZONE_BATTERY_VOLTAGE_SIZE * 2));
                                ozoneBatteryVoltage /= 10;

                                rowData[ozoneCellCurrentIndex] = ozoneCellCurrentuA;
                                rowData[ozonePumpTempIndex] = ozonePumpTempC;
                                rowData[ozonePumpCurrentIndex] = pumpCurrentmA;
                                rowData[ozoneBatteryVoltageIndex] = ozoneBatteryVoltage;
                            }
                        }
                    }
                }
                else
                {
                    if (!ozonesondeFoundButNotAttachedSoIgnoredWarningShown)
                    {
                        ErrorStatusHandler.ReportStatusErrorMessage("Ozonesonde data found, but ozonesonde attached is false in rawconfig so it will be skipped");
                        ozonesondeFoundButNotAttachedSoIgnoredWarningShown = true;
                    }
                }
            }
            else if (dataPacketType == PACKET_XDATA_HYGRO)
            {
                if (hygrometerAttached)
                {
                    // As for ozone, the daisy-chain byte is checked only when multiple hygrometers
                    // are configured.
                    if (!multipleHygrometersAttached || (daisyChainNumber == hygrometerDaisyChainIndex))
                    {
                        // Sub-type byte 5 (characters 10–11) selects decoding for data, 2018 data,
                        // calibration, PID or PID-gain packets.
                        byte hygrometerPacketType = byte.Parse(packet.Substring(INDEX_HYGRO_PACKET_TYPE * 2, 2), System.Globalization.NumberStyles.HexNumber);
                        if (hygrometerPacketType == HYGRO_PACKET_TYPE_DATA)
                        {
                            // Older-firmware data must be 60 characters with a byte-count field of
                            // 25 (2 × 25 + 10 = 60). If it is not, the values are not updated, but
                            // the activity flag and row append below still run.
                            if (packet.Length == 60)
                            {
                                int expectedHexLength = 2 * ExtraCalculations.IntFromMSBHexString(packet.Substring(XDATA_NUM_BYTES_OFFSET * 2, XDATA_NUM_BYTES_SIZE * 2)) + 10;
                                if (packet.Length == expectedHexLength)
                                {
                                    #region 2010 hygro firmware
                                    double frostCoverageADC = ExtraCalculations.IntFromMSBHexString(packet.Substring(FROST_COVERAGE_OFFSET * 2, FROST_COVERAGE_SIZE * 2));
                                    double filteredFrostCoverageADC = ExtraCalculations.IntFromMSBHexString(packet.Substring(FILTERED_FROST_COVERAGE_OFFSET * 2, FILTERED_FROST_COVERAGE_SIZE * 2));
                                    double ambientSunlightADC = ExtraCalculations.IntFromMSBHexString(packet.Substring(AMBIENT_SUNLIGHT_OFFSET * 2, AMBIENT_SUNLIGHT_SIZE * 2));
                                    double lowSunlightADC = ExtraCalculations.IntFromMSBHexString(packet.Substring(LOW_SUNLIGHT_OFFSET * 2, LOW_SUNLIGHT_SIZE * 2));
                                    double frostpointADC = ExtraCalculations.IntFromMSBHexString(packet.Substring(FROSTPOINT_ADC_OFFSET * 2, FROSTPOINT_ADC_SIZE * 2));
                                    double opticsBlockTempADC = ExtraCalculations.IntFromMSBHexString(packet.Substring(OPTICS_BLOCK_TEMPERATURE_OFFSET * 2, OPTICS_BLOCK_TEMPERATURE_SIZE * 2));
                                    int opticsBlockHeatPWM = ExtraCalculations.IntFromMSBHexString(packet.Substring(OPTICS_BLOCK_HEAT_OFFSET * 2, OPTICS_BLOCK_HEAT_SIZE * 2));
                                    int mirrorHeatPWM = ExtraCalculations.IntFromMSBHexString(packet.Substring(MIRROR_HEAT_OFFSET * 2, MIRROR_HEAT_SIZE * 2));
                                    // Tenths of a millibar: "2710" is 10000, giving 1000.0 mb.
                                    double hygroPressureMb = ExtraCalculations.IntFromMSBHexString(packet.Substring(HYGRO_PRESSURE_OFFSET * 2, HYGRO_PRESSURE_SIZE * 2));
                                    hygroPressureMb /= 10.0;
                                    // Signed tenths of a degree: through the short cast, "FF9C" is
                                    // -100, giving -10.0 °C.
                                    double hygroPressureSensorTemperatureC = (short)ExtraCalculations.IntFromMSBHexString(packet.Substring(HYGRO_PRESSURE_SENSOR_TEMPERATURE_OFFSET * 2, HYGRO_PRESSURE_SENSOR_TEMPERATURE_SIZE * 2));
                                    hygroPressureSensorTemperatureC /= 10.0;
                                    // The sbyte cast reads one byte as signed, so "F6" gives -10.
                                    double averageFrostPoint = (sbyte)ExtraCalculations.IntFromMSBHexString(packet.Substring(AVR_AVERAGE_FROSTPOINT_OFFSET * 2, AVR_AVERAGE_FROSTPOINT_SIZE * 2));
                                    double batteryVoltage = ExtraCalculations.IntFromMSBHexString(packet.Substring(BATTERY_VOLTAGE_OFFSET * 2, BATTERY_VOLTAGE_SIZE * 2));
                                    batteryVoltage /= 10.0;

                                    // The standard Steinhart–Hart form, 1/(A + B·ln R + C·ln³R),
                                    // takes the intermediate value as a resistance, and
                                    // subtracting 273.16 gives °C. At a mid-scale ADC of
                                    // 32768, R ≈ 8200, ln R ≈ 9.012, and the result is ≈ 303.4 K ≈
                                    // 30.2 °C. An ADC of 0 or 65535 yields -273.16 rather than an
                                    // exception.
                                    double opticsThermistorResistance = 8200.0 * opticsBlockTempADC / (65535.0 - opticsBlockTempADC);
                                    double opticsBlockTemperatureInCelsius = 1 / (0.0007 + 0.00028 * Log(opticsThermistorResistance) + 0.0000000993007 * Math.Pow(Log(opticsThermistorResistance), 3)) - 273.16;
                                    #endregion

                                    #region store data in output array
                                    rowData[hygroFrostCoverageIndex] = frostCoverageADC;
                                    rowData[hygroFilteredFrostCoverageIndex] = filteredFrostCoverageADC;
                                    rowData[hygroSunIndex] = ambientSunlightADC;
                                    rowData[hygroLowSunIndex] = lowSunlightADC;
                                    rowData[hygroFrostpointADCIndex] = frostpointADC;
                                    rowData[hygroOpticsTempADCIndex] = opticsBlockTempADC;
                                    rowData[hygroOpticsTempIndex] = opticsBlockTemperatureInCelsius;
                                    rowData[hygroOpticsHeatIndex] = opticsBlockHeatPWM;
                                    rowData[hygroMirrorHeatIndex] = mirrorHeatPWM;
                                    rowData[hygroPressureIndex] = hygroPressureMb;
                                    rowData[hygroPTempIndex] = hygroPressureSensorTemperatureC;
                                    rowData[hygroAVRAverageFrostpointIndex] = averageFrostPoint;
                                    rowData[hygroBatteryVoltageIndex] = batteryVoltage;
                                    #endregion

                                    // The hardware version is recorded only if absent, so a
                                    // rawconfig value or the first hygrometer data packet, of
                                    // either firmware, wins.
                                    if (!Data.DescriptionDict.ContainsKey(HygrometerDescriptionNames.HygrometerHardwareVersionStrings))
                                        Data.DescriptionDict.AddDescriptionPair(HygrometerDescriptionNames.HygrometerHardwareVersionStrings[0],"HYGRO_2010_AVR");
                                }
                            }
                            // Every older-format data packet restarts the countdown at 20, so
                            // PTUReceived withholds its rows until 21 PTU packets pass without
                            // one. A row is appended here only once both pressure and latitude
                            // have values.
                            hygroPacketsDetected = true;
                            hygroPacketsDetectedCountdown = 20;
                            if (!double.IsNaN(rowData[radiosondePressureIndex]) && !double.IsNaN(rowData[latitudeIndex]))
                            {
                                Data.AddRow();
                                Data[dataRowIndex].AddRange(rowData);
                                Data[dataRowIndex].DateTime = dateTime;
                                dataRowIndex++;
                            }
                        }
                        else if(hygrometerPacketType==HYGRO_2018_PACKET_TYPE_DATA)	//2018 hygro firmware
                        {
                            // 2018-firmware data is 62 characters long. Fields are read back to
                            // back from byte 6 (character 12) with widths of 6, 6, 4, 6, 4, 4, 4,
                            // 4, 4, 2 and 2 characters, ending at character 58.
                            if(packet.Length==62)
                            {
                                int index = 12;
                                // Convert.ToUInt32 with base 16 reads each field as unsigned, so a
                                // 6-character field holds values up to 16777215.
                                double frostCoverageADC = Convert.ToUInt32(packet.Substring(index,6),16);
                                index += 6;
                                double openCount = Convert.ToUInt32(packet.Substring(index,6),16);
                                // The open count is stored in the filtered-frost-coverage column,
                                // and its difference from OPEN_RATE goes in the error column.
                                double frostCoverageADCError = OPEN_RATE-openCount;
                                index += 6;
                                double ambientSunlightADC = Convert.ToUInt32(packet.Substring(index,4),16);
                                index += 4;
                                double frostpointADC = Convert.ToUInt32(packet.Substring(index,6),16);
                                index += 6;
                                UInt32 opticsBlockTempADC = Convert.ToUInt32(packet.Substring(index,4), 16);
                                index += 4;
                                double opticsBlockHeatPWM = Convert.ToUInt32(packet.Substring(index,4), 16);
                                index += 4;
                                int mirrorHeatPWM = (int)Convert.ToUInt32(packet.Substring(index,4), 16);
                                index += 4;
                                double hygroPressureMb = Convert.ToUInt32(packet.Substring(index,4), 16);
                                hygroPressureMb /= 10;
                                index += 4;
                                double hygroPressureSensorTemperatureC = (short)Convert.ToUInt32(packet.Substring(index,4), 16);
                                hygroPressureSensorTemperatureC /= 10;
                                index += 4;
                                // Convert.ToSByte with base 16 reads the byte as signed, so "F6"
                                // gives -10.
                                double averageFrostPoint = Convert.ToSByte(packet.Substring(index,2), 16);
                                index += 2;
                                double batteryVoltage = Convert.ToUInt32(packet.Substring(index,2), 16);
                                batteryVoltage /= 10;
                                index += 2;
 
                                // The ADC value becomes a resistance before the same temperature
                                // formula as the older firmware. Example: ADC 32768 gives
                                // 32768/65535 × 1.158 ≈ 0.579, then 49900/(5/0.579 − 1) ≈
                                // 49900/7.636 ≈ 6535.
                                double opticsThermistorResistance = opticsBlockTempADC/65535.0*1.158;
                                opticsThermistorResistance = 49900.0/(5/opticsThermistorResistance-1);
                                double opticsBlockTemperatureInCelsius = 1 / (0.0007 + 0.00028 * Log(opticsThermistorResistance) + 0.0000000993007 * Math.Pow(Log(opticsThermistorResistance), 3)) - 273.16;



                                #region store data in output array
                                rowData[hygroFrostCoverageIndex] = frostCoverageADC;
                                rowData[hygroFilteredFrostCoverageIndex] = openCount;
                                rowData[hygroFilteredFrostCoverageErrorIndex] = frostCoverageADCError;
                                rowData[hygroSunIndex] = ambientSunlightADC;
                                // This firmware has no low-sunlight field, so the column is set to
                                // NaN rather than left holding an older value.
                                rowData[hygroLowSunIndex] = double.NaN;
                                rowData[hygroFrostpointADCIndex] = frostpointADC;
                                rowData[hygroOpticsTempADCIndex] = opticsBlockTempADC;
                                rowData[hygroOpticsTempIndex] = opticsBlockTemperatureInCelsius;
                                rowData[hygroOpticsHeatIndex] = opticsBlockHeatPWM;
                                rowData[hygroMirrorHeatIndex] = mirrorHeatPWM;
                                rowData[hygroPressureIndex] = hygroPressureMb;
                                rowData[hygroPTempIndex] = hygroPressureSensorTemperatureC;
                                rowData[hygroAVRAverageFrostpointIndex] = averageFrostPoint;				
                                rowData[hygroBatteryVoltageIndex] = batteryVoltage;
                                #endregion

                                // Follows the same first-wins version rule and row append as the
                                // older firmware, but here both happen only for a packet of the
                                // right length.
                                if (!Data.DescriptionDict.ContainsKey(HygrometerDescriptionNames.HygrometerHardwareVersionStrings))
                                    Data.DescriptionDict.AddDescriptionPair(HygrometerDescriptionNames.HygrometerHardwareVersionStrings[0],"HYGRO_2018_MSP430");
                                hygroPacketsDetected = true;
                                hygroPacketsDetectedCountdown = 20;
                                if (!double.IsNaN(rowData[radiosondePressureIndex]) && !double.IsNaN(rowData[latitudeIndex]))
                                {
                                    Data.AddRow();
                                    Data[dataRowIndex].AddRange(rowData);
                                    Data[dataRowIndex].DateTime = dateTime;
                                    dataRowIndex++;
                                }

                            }
                        }
                        else if (hygrometerPacketType == HYGRO_PACKET_TYPE_CAL)
                        {
                            // Calibration packets must be 36 characters with a byte-count field of
                            // 13 (2 × 13 + 10 = 36). They only update columns and never append a
                            // row.
                            if (packet.Length == 36)
                            {
                                int expectedHexLength = 2 * ExtraCalculations.IntFromMSBHexString(packet.Substring(XDATA_NUM_BYTES_OFFSET * 2, XDATA_NUM_BYTES_SIZE * 2)) + 10;
                                if (packet.Length == expectedHexLength)
                                {
                                    double mirrorNumber = ExtraCalculations.IntFromMSBHexString(packet.Substring(MIRROR_NUMBER_OFFSET * 2, MIRROR_NUMBER_SIZE * 2));
                                    double cal0 = ExtraCalculations.IntFromMSBHexString(packet.Substring(CAL_0_OFFSET * 2, CAL_0_SIZE * 2));
                                    double cal45 = ExtraCalculations.IntFromMSBHexString(packet.Substring(CAL_45_OFFSET * 2, CAL_45_SIZE * 2));
                                    double cal79 = ExtraCalculations.IntFromMSBHexString(packet.Substring(CAL_79_OFFSET * 2, CAL_79_SIZE * 2));
                                    rowData[hygroMirrorNumberIndex] = mirrorNumber;
                                    rowData[hygroCal0Index] = cal0;
                                    rowData[hygroCal45Index] = cal45;
                                    rowData[hygroCal79Index] = cal79;
                                }
                            }
                        }
                        else if (hygrometerPacketType == HYGRO_PACKET_TYPE_PID)
                        {
                            // Each 8-character field is parsed as a 32-bit integer, and its bits
                            // are reinterpreted as an IEEE single, so "3F800000" gives 1.0.
                            // GetBytes and ToSingle use the same byte order, so the result does
                            // not depend on the machine's endianness.
                            if (packet.Length == 40 )
                            {
					            float prop = BitConverter.ToSingle(BitConverter.GetBytes(Convert.ToUInt32(packet.Substring(PROP_OFFSET * 2, PROP_SIZE * 2), 16)), 0);
                                float integ = BitConverter.ToSingle(BitConverter.GetBytes(Convert.ToUInt32(packet.Substring(INT_OFFSET * 2, INT_SIZE * 2), 16)), 0);
                                float diff = BitConverter.ToSingle(BitConverter.GetBytes(Convert.ToUInt32(packet.Substring(DIFF_OFFSET * 2, DIFF_SIZE * 2), 16)), 0);

					            rowData[hygroProportionalValueTxIndex] = prop;
                                rowData[hygroIntegralValueTxIndex] = integ;
                                rowData[hygroDifferentialValueTxIndex] = diff;
                            }

                        }
                        else if (hygrometerPacketType == HYGRO_PACKET_TYPE_PID_GAIN)
                        {
                            // A 64-character PID-gain packet refreshes the three PID values as
                            // well as the three gains.
                            if (packet.Length == 64)
                            {
                                float prop = BitConverter.ToSingle(BitConverter.GetBytes(Convert.ToUInt32(packet.Substring(PROP_OFFSET * 2, PROP_SIZE * 2), 16)), 0);
                                float integ = BitConverter.ToSingle(BitConverter.GetBytes(Convert.ToUInt32(packet.Substring(INT_OFFSET * 2, INT_SIZE * 2), 16)), 0);
                                float diff = BitConverter.ToSingle(BitConverter.GetBytes(Convert.ToUInt32(packet.Substring(DIFF_OFFSET * 2, DIFF_SIZE * 2), 16)), 0);
                                float pgain = BitConverter.ToSingle(BitConverter.GetBytes(Convert.ToUInt32(packet.Substring(PGAIN_OFFSET * 2, PGAIN_SIZE * 2), 16)), 0);
                                float igain = BitConverter.ToSingle(BitConverter.GetBytes(Convert.ToUInt32(packet.Substring(IGAIN_OFFSET * 2, IGAIN_SIZE * 2), 16)), 0);
                                float dgain = BitConverter.ToSingle(BitConverter.GetBytes(Convert.ToUInt32(packet.Substring(DGAIN_OFFSET * 2, DGAIN_SIZE * 2), 16)), 0);
                                rowData[hygroProportionalValueTxIndex] = prop;
                                rowData[hygroIntegralValueTxIndex] = integ;
                                rowData[hygroDifferentialValueTxIndex] = diff;
                                rowData[hygroPGainTxIndex] = pgain;
                                rowData[hygroIGainTxIndex] = igain;
                                rowData[hygroDGainTxIndex] = dgain;
                            }
                        }
                    }
                }
                else
                    ErrorStatusHandler.ReportStatusErrorMessage("Hygrometer data found, but hygrometer attached is false in rawconfig so it will be skipped");
            }
            else if (dataPacketType == PACKET_XDATA_COBALD)
            {
                // Only the 50-character old COBALD format is decoded. Packets of any other length
                // change nothing.
                if(packet.Length == OLD_COBALD_PACKET_SIZE)
                {
                    double sondeNumber = (short)ExtraCalculations.IntFromMSBHexString(packet.Substring(OLD_COBALD_SONDE_NUMBER_OFFSET, OLD_COBALD_SONDE_NUMBER_SIZE));
                    // A 16-bit field in steps of 1/32 °C. Results at or above 1024 are shifted
                    // down by 2048 to make them signed: "FFE0" is 65504, 65504/32 = 2047, and 2047
                    // − 2048 = -1 °C.
                    double instrumentTemperatureDegC = (ushort)ExtraCalculations.IntFromMSBHexString(packet.Substring(OLD_COBALD_INTERNAL_TEMPERATURE_OFFSET, OLD_COBALD_INTERNAL_TEMPERATURE_SIZE));
                    instrumentTemperatureDegC /= 32.0;
                    if (instrumentTemperatureDegC >= 1024)
                        instrumentTemperatureDegC -= 2048;
                    int redCounter = ExtraCalculations.IntFromMSBHexString(packet.Substring(OLD_COBALD_RED_SIGNAL_OFFSET, OLD_COBALD_RED_SIGNAL_SIZE));
			        int blueCounter = ExtraCalculations.IntFromMSBHexString(packet.Substring(OLD_COBALD_BLUE_SIGNAL_OFFSET, OLD_COBALD_BLUE_SIGNAL_SIZE));
			        int redMonitor = ExtraCalculations.IntFromMSBHexString(packet.Substring(OLD_COBALD_RED_MONITOR_OFFSET, OLD_COBALD_RED_MONITOR_SIZE));
			        int blueMonitor = ExtraCalculations.IntFromMSBHexString(packet.Substring(OLD_COBALD_BLUE_MONITOR_OFFSET, OLD_COBALD_BLUE_MONITOR_SIZE));
                    // Shifting left then arithmetically right by 8 sign-extends the 24-bit count.
                    // "FFFFFF" becomes -256 after the left shift and -1 after the right shift,
                    // while "000010" stays 16.
                    double redBackscatter = redCounter << 8 >> 8;
                    double blueBackscatter = blueCounter << 8 >> 8;
                    double redMonitorCounts = redMonitor << 8 >> 8;
                    double blueMonitorCounts=  blueMonitor << 8 >> 8;
			        double integrationTimeInSeconds = ExtraCalculations.IntFromMSBHexString(packet.Substring(OLD_COBALD_INTEGRATION_TIME_OFFSET, OLD_COBALD_INTEGRATION_TIME_SIZE));
			        integrationTimeInSeconds /= 60.0;
			        double incrementalPacketCounter = ExtraCalculations.IntFromMSBHexString(packet.Substring(OLD_COBALD_INCREMENTAL_COUNTER_OFFSET, OLD_COBALD_INCREMENTAL_COUNTER_SIZE));
				
                    rowData[cobaldSondeNumberIndex] = sondeNumber;
                    rowData[cobaldInternalTemperatureIndex] = instrumentTemperatureDegC;
					rowData[cobaldRedBackscatterIndex] = redBackscatter;
					rowData[cobaldBlueBackscatterIndex] = blueBackscatter;
					rowData[cobaldRedMonitorIndex] = redMonitorCounts;
					rowData[cobaldBlueMonitorIndex] = blueMonitorCounts;
					rowData[cobaldIntegrationTimeIndex] = integrationTimeInSeconds;
					rowData[cobaldIncrementalCounterIndex] = incrementalPacketCounter;
                }
            }
        }

        /// <summary>
        /// Copies one GPS fix into the GPS columns without appending a row; the next PTU or
        /// hygrometer packet carries it into the DataSet. Latitude is one of the two values that
        /// gate every row append.
        /// </summary>
        private void GPSReceived(DateTime dateTime, GPSMeasurements gpsMeasurements, bool getGPSOnly)
        {
            // Combines the GPS time of day with the date of the log line, and stores the result in
            // the GPS time column as an OLE Automation date number.
            DateTime newDateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, gpsMeasurements.Hour, gpsMeasurements.Minute, gpsMeasurements.Second,DateTimeKind.Utc);
            
            rowData[latitudeIndex] = gpsMeasurements.Latitude;
            rowData[longitudeIndex] = gpsMeasurements.Longitude;
            rowData[gpsAltitudeIndex] = gpsMeasurements.GPSAltitude/1000;
            rowData[gpsNumSatsIndex] = (double)gpsMeasurements.NumSats;
            rowData[gpsTimeIndex] = newDateTime.ToOADate();
            rowData[gpsEastVelocityIndex] = gpsMeasurements.EastVelocity;
            rowData[gpsNorthVelocityIndex] = gpsMeasurements.NorthVelocity;
            rowData[gpsUpVelocityIndex] = gpsMeasurements.UpVelocity;
        }

        /// <summary>
        /// Writes the PTU columns and appends a snapshot of the whole working row, except while
        /// recent hygrometer data packets are acting as the row clock.
        /// </summary>
        private void PTUReceived(DateTime dateTime, PTUMeasurements ptuMeasurements)
        {
            // A non-positive pressure drops the packet entirely: no columns change, the countdown
            // does not step, and no row is appended.
            if (ptuMeasurements.Pressure <= 0)
                return;

             rowData[radiosondePressureIndex] = ptuMeasurements.Pressure;
             rowData[temperatureIndex] = ptuMeasurements.Temperature;
             // The raw-temperature column starts as a copy of the temperature.
             rowData[rawTemperatureIndex] = ptuMeasurements.Temperature;
             rowData[humidityIndex] = ptuMeasurements.Humidity;
             rowData[radiosondeBatteryVoltageIndex] = ptuMeasurements.BatteryVoltage;
             rowData[radiosondeInternalTemperatureIndex] = ptuMeasurements.InternalTemperature;
             rowData[radiosondePressureSensorTemperatureIndex] = ptuMeasurements.PressureSensorTemperature;
             rowData[radiosondeHumiditySensorTemperatureIndex] = ptuMeasurements.HumiditySensorTemperature;

             // Counts down one step per PTU packet. Once a hygrometer packet sets the countdown to
             // 20, the 21st PTU packet after it clears the flag and appends a row again.
             if (hygroPacketsDetected)
             {
                 if (hygroPacketsDetectedCountdown > 0)
                     hygroPacketsDetectedCountdown--;
                 else
                     hygroPacketsDetected = false;
             }
             // With no hygrometer attached, hygrometer packets never set the flag, so every
             // accepted PTU packet is a candidate row.
             if (!hygrometerAttached || !hygroPacketsDetected)
             {
                // No row is appended until both a positive pressure and a GPS latitude have been
                // seen. Packets before the first GPS fix only fill the working row.
                if (!double.IsNaN(rowData[radiosondePressureIndex]) && !double.IsNaN(rowData[latitudeIndex]))
                {
                    Data.AddRow();
                    Data[dataRowIndex].AddRange(rowData);
                    Data[dataRowIndex].DateTime = dateTime;
                    dataRowIndex++;
                }
             }
        }
    }
}
