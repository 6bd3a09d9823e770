using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using RadiosondeParsingLibrary;
using Xunit;

namespace SkySonde_Processor.Tests
{
    public class RadiosondeParsingTests
    {
        private static readonly DateTime Time = new DateTime(2024, 5, 6, 7, 8, 9, DateTimeKind.Utc);

        // SOH, packet id, fields, then the CRC-16 (poly 0x1021, initial 0x1D0F) high byte first, as hex.
        private static string Packet(byte id, params byte[][] fields)
        {
            List<byte> b = new List<byte> { 0x01, id };
            foreach (byte[] f in fields)
                b.AddRange(f);
            int crc = 0x1D0F;
            foreach (byte x in b)
            {
                crc ^= x << 8;
                for (int i = 0; i < 8; i++)
                    crc = ((crc & 0x8000) != 0 ? crc << 1 ^ 0x1021 : crc << 1) & 0xFFFF;
            }
            b.Add((byte)(crc >> 8));
            b.Add((byte)crc);
            return BitConverter.ToString(b.ToArray()).Replace("-", "");
        }

        private static byte[] I16(double v) { return BitConverter.GetBytes((short)Math.Round(v)); }
        private static byte[] F32(float v) { return BitConverter.GetBytes(v); }
        private static byte[] U8(params int[] v) { return v.Select(x => (byte)x).ToArray(); }

        private static string PtuFields(byte id, params byte[][] extra)
        {
            // frame 7, 1013.25 hPa (int24), -45.67 degC, 56.78 %RH, 6.3 V
            return Packet(id, new[] { U8(7, 0), U8(0xCD, 0x8B, 0x01), I16(-4567), I16(5678), U8(63) }.Concat(extra).ToArray());
        }

        private class Received
        {
            public PTUMeasurements Ptu;
            public GPSMeasurements Gps;
            public bool GpsOnly;
            public string Xdata;

            public Received(iMetParserBase parser)
            {
                parser.PTUReceived = (t, p) => Ptu = p;
                parser.GPSReceived = (t, g, o) => { Gps = g; GpsOnly = o; };
                parser.XDATAReceived = (t, x) => Xdata = x;
            }
        }

        [Fact]
        public void PtuPacketGivesPressureTemperatureHumidityAndBattery()
        {
            IMet1Parser parser = new IMet1Parser();
            Received r = new Received(parser);
            parser.ParsePacket(Time, PtuFields(0x01), false);
            Assert.Equal(1013.25, r.Ptu.Pressure, 6);
            Assert.Equal(-45.67, r.Ptu.Temperature, 6);
            Assert.Equal(56.78, r.Ptu.Humidity, 6);
            Assert.Equal(6.3, r.Ptu.BatteryVoltage, 6);
            Assert.True(double.IsNaN(r.Ptu.InternalTemperature));
        }

        [Fact]
        public void PtuxPacketAddsTheThreeSensorTemperatures()
        {
            IMet1Parser parser = new IMet1Parser();
            Received r = new Received(parser);
            parser.ParsePacket(Time, PtuFields(0x04, I16(2150), I16(-1234), I16(-3001)), false);
            Assert.Equal(1013.25, r.Ptu.Pressure, 6);
            Assert.Equal(21.5, r.Ptu.InternalTemperature, 6);
            Assert.Equal(-12.34, r.Ptu.PressureSensorTemperature, 6);
            Assert.Equal(-30.01, r.Ptu.HumiditySensorTemperature, 6);
        }

        [Fact]
        public void GpsPacketGivesPositionAltitudeSatellitesAndTime()
        {
            IMet1Parser parser = new IMet1Parser();
            Received r = new Received(parser);
            // 1743 m is sent as 1743 + 5000 = 6743 = 0x1A57
            parser.ParsePacket(Time, Packet(0x02, F32(39.9491f), F32(-105.1973f), U8(0x57, 0x1A), U8(9), U8(23, 59, 58)), false);
            Assert.Equal(39.9491, r.Gps.Latitude, 4);
            Assert.Equal(-105.1973, r.Gps.Longitude, 4);
            Assert.Equal(1743, r.Gps.GPSAltitude);
            Assert.Equal(9, r.Gps.NumSats);
            Assert.Equal(new[] { 23, 59, 58 }, new[] { r.Gps.Hour, r.Gps.Minute, r.Gps.Second });
            Assert.True(double.IsNaN(r.Gps.UpVelocity));
        }

        [Fact]
        public void GpsxPacketAddsVelocitiesAndAFloatAltitude()
        {
            IMet54Parser parser = new IMet54Parser();
            Received r = new Received(parser);
            parser.ParsePacket(Time, Packet(0x05, F32(-12.5f), F32(130.25f), F32(25432.5f), U8(11),
                F32(-3.5f), F32(7.25f), F32(5.125f), U8(1, 2, 3)), false);
            Assert.Equal(-12.5, r.Gps.Latitude);
            Assert.Equal(130.25, r.Gps.Longitude);
            Assert.Equal(25432.5, r.Gps.GPSAltitude);
            Assert.Equal(11, r.Gps.NumSats);
            Assert.Equal(new[] { -3.5, 7.25, 5.125 }, new[] { r.Gps.EastVelocity, r.Gps.NorthVelocity, r.Gps.UpVelocity });
            Assert.Equal(new[] { 1, 2, 3 }, new[] { r.Gps.Hour, r.Gps.Minute, r.Gps.Second });
        }

        [Fact]
        public void XdataPacketIsHandedOnWhole()
        {
            IMet1Parser parser = new IMet1Parser();
            Received r = new Received(parser);
            // N = 8: ozone instrument 1, chain 1, cell current, pump temperature, pump current, battery
            string xdata = Packet(0x03, U8(8, 1, 1, 0x13, 0x88, 0x0A, 0x28, 0x64, 0x91));
            parser.ParsePacket(Time, xdata, false);
            Assert.Equal(26, xdata.Length);
            Assert.Equal(xdata, r.Xdata);
            Assert.Null(r.Ptu);
        }

        [Fact]
        public void PacketFailingTheCrcOrItsLengthIsDropped()
        {
            IMet1Parser parser = new IMet1Parser();
            Received r = new Received(parser);
            string good = PtuFields(0x01);
            string flipped = good.Substring(0, 8) + (good[8] == '0' ? '1' : '0') + good.Substring(9);
            parser.ParsePacket(Time, flipped, false);
            parser.ParsePacket(Time, good + "00", false);
            Assert.Null(r.Ptu);
        }

        [Fact]
        public void GetGpsOnlySkipsPtuAndXdataAndPassesTheFlagOn()
        {
            IMet1Parser parser = new IMet1Parser();
            Received r = new Received(parser);
            parser.ParsePacket(Time, PtuFields(0x01), true);
            parser.ParsePacket(Time, Packet(0x03, U8(3, 16, 0, 5)), true);
            parser.ParsePacket(Time, Packet(0x02, F32(1f), F32(2f), U8(0x88, 0x13), U8(5), U8(0, 0, 0)), true);
            Assert.Null(r.Ptu);
            Assert.Null(r.Xdata);
            Assert.True(r.GpsOnly);
        }

        [Fact]
        public void CheckHygroPacketFindsThePacketTypeAndRewindsTheReader()
        {
            // hygrometer (16), chain 0, packet type 5 (PID) with one spare byte
            string text = "2024/05/06,07:08:09," + PtuFields(0x01) + "\r\n"
                + "2024/05/06,07:08:10.500,{PKT0 " + Packet(0x03, U8(4, 16, 0, 5, 0)) + "\r\n";
            StreamReader sr = new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(text)));
            IMet54Parser parser = new IMet54Parser();
            Assert.True(parser.CheckHygroPacket(sr, 5));
            Assert.StartsWith("2024/05/06,07:08:09,", sr.ReadLine());
            Assert.False(parser.CheckHygroPacket(sr, 7));
            Assert.StartsWith("2024/05/06,07:08:09,", sr.ReadLine());
        }
    }
}
