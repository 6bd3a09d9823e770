// Stand-in for the outside library RadiosondeParsingLibrary: decodes iMet radiosonde telemetry packets
// (one packet per .raw line, as hex text of the packet's bytes) and hands PTU, GPS and XDATA on to the
// caller's delegates. Own code, written from its callers (RawDataLoader) and the iMet-1 packet protocol.
//
// Packets (byte offsets; multi-byte fields little-endian; every packet starts with SOH 0x01 and the
// packet id, and ends with a CRC-16 over all bytes before it; a packet of the wrong length or with a
// bad CRC is dropped):
//   PTU   0x01, 14 bytes: 2-3 frame number (uint16, unused), 4-6 pressure (int24, hPa*100),
//         7-8 temperature (int16, degC*100), 9-10 humidity (int16, %RH*100), 11 battery (uint8, V*10)
//   GPS   0x02, 18 bytes: 2-5 latitude, 6-9 longitude (float32, degrees), 10-11 altitude (uint16,
//         m + 5000), 12 satellites (uint8), 13 hour, 14 minute, 15 second (uint8, UTC)
//   XDATA 0x03, N+5 bytes: 2 N (uint8), 3..N+2 the instrument's N bytes (3 instrument id, 4 daisy-chain
//         number, then the instrument's own fields); handed on whole as hex text
//   PTUX  0x04, 20 bytes: 2-11 as PTU, then 12-13 internal temperature, 14-15 pressure sensor
//         temperature, 16-17 humidity sensor temperature (int16, degC*100)
//   GPSX  0x05, 32 bytes: 2-5 latitude, 6-9 longitude (float32, degrees), 10-13 altitude (float32, m),
//         14 satellites (uint8), 15-18 east, 19-22 north, 23-26 up velocity (float32, m/s),
//         27 hour, 28 minute, 29 second (uint8, UTC)
// Chosen where the layout could not be known: the GPSX field order above; the CRC is CRC-16/AUG-CCITT
// (polynomial 0x1021, initial value 0x1D0F, not reflected, no final xor), sent high byte first. The
// iMet-54 parser reads the same framing, packet ids and layouts: its XDATA reaches the same handler as
// the iMet-1/iMet-4 XDATA, and the PTUX and GPSX packets carry every field the callers take.
// Fields a packet does not carry (sensor temperatures in PTU, velocities in GPS) are NaN.
using System;
using System.Globalization;
using System.IO;

namespace RadiosondeParsingLibrary
{
    /// <summary>
    /// Pressure, temperature and humidity from one PTU or PTUX packet.
    /// </summary>
    public class PTUMeasurements
    {
        public double Pressure { get; internal set; }
        public double Temperature { get; internal set; }
        public double Humidity { get; internal set; }
        public double BatteryVoltage { get; internal set; }
        public double InternalTemperature { get; internal set; } = double.NaN;
        public double PressureSensorTemperature { get; internal set; } = double.NaN;
        public double HumiditySensorTemperature { get; internal set; } = double.NaN;
    }

    /// <summary>
    /// Time, position and velocity from one GPS or GPSX packet.
    /// </summary>
    public class GPSMeasurements
    {
        public int Hour { get; internal set; }
        public int Minute { get; internal set; }
        public int Second { get; internal set; }
        public double Latitude { get; internal set; }
        public double Longitude { get; internal set; }
        public double GPSAltitude { get; internal set; }
        public int NumSats { get; internal set; }
        public double EastVelocity { get; internal set; } = double.NaN;
        public double NorthVelocity { get; internal set; } = double.NaN;
        public double UpVelocity { get; internal set; } = double.NaN;
    }

    /// <summary>
    /// Checks and decodes one packet and calls the delegate of its kind; delegates left null are skipped.
    /// </summary>
    public class iMetParserBase
    {
        public delegate void PTUReceivedDelegate(DateTime dateTime, PTUMeasurements ptuMeasurements);
        public delegate void GPSReceivedDelegate(DateTime dateTime, GPSMeasurements gpsMeasurements, bool getGPSOnly);
        public delegate void XDATAReceivedDelegate(DateTime dateTime, string xdataPacket);

        public PTUReceivedDelegate PTUReceived { get; set; }
        public GPSReceivedDelegate GPSReceived { get; set; }
        public XDATAReceivedDelegate XDATAReceived { get; set; }

        protected const byte SOH = 0x01;
        protected const byte PACKET_PTU = 0x01;
        protected const byte PACKET_GPS = 0x02;
        protected const byte PACKET_XDATA = 0x03;
        protected const byte PACKET_PTUX = 0x04;
        protected const byte PACKET_GPSX = 0x05;

        /// <summary>
        /// Decodes one packet given as hex text. With getGPSOnly only GPS and GPSX packets are decoded
        /// (a pass that wants the track alone); the flag is handed on to GPSReceived. Malformed packets,
        /// unknown ids and packets failing the CRC are dropped without a call.
        /// </summary>
        public void ParsePacket(DateTime dateTime, string packet, bool getGPSOnly)
        {
            byte[] b = CheckedPacket(packet);
            if (b == null)
                return;
            byte id = b[1];
            if (id == PACKET_GPS || id == PACKET_GPSX)
            {
                GPSMeasurements gps = new GPSMeasurements();
                gps.Latitude = BitConverter.ToSingle(b, 2);
                gps.Longitude = BitConverter.ToSingle(b, 6);
                int t;
                if (id == PACKET_GPS)
                {
                    gps.GPSAltitude = (b[10] | b[11] << 8) - 5000;
                    gps.NumSats = b[12];
                    t = 13;
                }
                else
                {
                    gps.GPSAltitude = BitConverter.ToSingle(b, 10);
                    gps.NumSats = b[14];
                    gps.EastVelocity = BitConverter.ToSingle(b, 15);
                    gps.NorthVelocity = BitConverter.ToSingle(b, 19);
                    gps.UpVelocity = BitConverter.ToSingle(b, 23);
                    t = 27;
                }
                gps.Hour = b[t];
                gps.Minute = b[t + 1];
                gps.Second = b[t + 2];
                GPSReceived?.Invoke(dateTime, gps, getGPSOnly);
            }
            else if (getGPSOnly)
                return;
            else if (id == PACKET_PTU || id == PACKET_PTUX)
            {
                PTUMeasurements ptu = new PTUMeasurements();
                // 24-bit signed: shifted up to the top of an int and back down to extend the sign.
                ptu.Pressure = ((b[4] | b[5] << 8 | b[6] << 16) << 8 >> 8) / 100.0;
                ptu.Temperature = Int16(b, 7) / 100.0;
                ptu.Humidity = Int16(b, 9) / 100.0;
                ptu.BatteryVoltage = b[11] / 10.0;
                if (id == PACKET_PTUX)
                {
                    ptu.InternalTemperature = Int16(b, 12) / 100.0;
                    ptu.PressureSensorTemperature = Int16(b, 14) / 100.0;
                    ptu.HumiditySensorTemperature = Int16(b, 16) / 100.0;
                }
                PTUReceived?.Invoke(dateTime, ptu);
            }
            else if (id == PACKET_XDATA)
                XDATAReceived?.Invoke(dateTime, packet);
        }

        /// <summary>
        /// The packet's bytes if the text is hex, starts with SOH, has the length of its packet id and
        /// passes the CRC; null otherwise.
        /// </summary>
        protected static byte[] CheckedPacket(string packet)
        {
            if (packet.Length < 8 || packet.Length % 2 != 0)
                return null;
            byte[] b = new byte[packet.Length / 2];
            for (int i = 0; i < b.Length; i++)
                if (!byte.TryParse(packet.Substring(2 * i, 2), NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out b[i]))
                    return null;
            int length;
            switch (b[1])
            {
                case PACKET_PTU: length = 14; break;
                case PACKET_GPS: length = 18; break;
                case PACKET_XDATA: length = b[2] + 5; break;
                case PACKET_PTUX: length = 20; break;
                case PACKET_GPSX: length = 32; break;
                default: return null;
            }
            if (b[0] != SOH || b.Length != length)
                return null;
            if (Crc16(b, length - 2) != (b[length - 2] << 8 | b[length - 1]))
                return null;
            return b;
        }

        /// <summary>
        /// CRC-16/AUG-CCITT of the first count bytes: polynomial 0x1021, initial value 0x1D0F.
        /// </summary>
        private static int Crc16(byte[] bytes, int count)
        {
            int crc = 0x1D0F;
            for (int i = 0; i < count; i++)
            {
                crc ^= bytes[i] << 8;
                for (int bit = 0; bit < 8; bit++)
                    crc = (crc & 0x8000) != 0 ? (crc << 1 ^ 0x1021) & 0xFFFF : crc << 1 & 0xFFFF;
            }
            return crc;
        }

        private static short Int16(byte[] b, int offset)
        {
            return (short)(b[offset] | b[offset + 1] << 8);
        }
    }

    /// <summary>
    /// Parser for the iMet-1 and iMet-4 radiosondes.
    /// </summary>
    public class IMet1Parser : iMetParserBase
    {
    }

    /// <summary>
    /// Parser for the iMet-54 radiosonde.
    /// </summary>
    public class IMet54Parser : iMetParserBase
    {
        private const byte XDATA_INSTRUMENT_HYGRO = 16;

        /// <summary>
        /// Scans the .raw lines (date,time,packet) for a valid hygrometer XDATA packet whose hygrometer
        /// packet type (byte 5) is packetType, then rewinds the reader to the start of the file so the
        /// caller can read it again from the first line.
        /// </summary>
        public bool CheckHygroPacket(StreamReader streamReader, byte packetType)
        {
            bool found = false;
            string line;
            while (!found && (line = streamReader.ReadLine()) != null)
            {
                string[] fields = line.Split(',');
                if (fields.Length != 3)
                    continue;
                string packet = fields[2].Trim();
                // A multi-receiver line carries a six-character "{PKTn " tag before the packet.
                if (packet.StartsWith("{") && packet.Length >= 6)
                    packet = packet.Remove(0, 6);
                byte[] b = CheckedPacket(packet);
                found = b != null && b[1] == PACKET_XDATA && b[2] >= 3 && b[3] == XDATA_INSTRUMENT_HYGRO && b[5] == packetType;
            }
            streamReader.BaseStream.Seek(0, SeekOrigin.Begin);
            streamReader.DiscardBufferedData();
            return found;
        }
    }
}
