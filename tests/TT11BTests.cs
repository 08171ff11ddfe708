/*
 * Checks that the TT11B decoders choose the LACCI width by firmware version. From 1.04 on, the
 * frame holds a GPS segment and a four-byte LACCI; below 1.04, the LACCI is six bytes. Both frames
 * share the same GPS and sensor bytes, so the second test checks only what the width changes.
 */
using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class TT11BTests
    {
        [Fact]
        public void Decode_from_firmware_1_04_gives_the_GPS_segment_and_a_4_byte_LACCI()
        {
            var data = new TT11B.Tcp.Decoder().Decode(Convert.FromHexString(
                "545A00000000040301040000086612345678901218010F0A141E00180318010F0A141E0149970C06B4C12C000C0032005A006407000811223344046000010009AA001F05016808FA3C0007A1B20D0A"));

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("01.04.00.00", data.FirmwareVersion);
            Assert.Equal("7", data.Serial);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), data.GPSTime);
            // Only the signs of the position are checked; the negative longitude shows that the
            // hemisphere is applied.
            Assert.True(data.Lat > 0);
            Assert.True(data.Lng < 0);
            Assert.Equal(1.2, data.HDOP);
            Assert.Equal(50, data.Altitude);
            Assert.Equal(90, data.Angle);
            Assert.Equal(10, data.Speed);
            Assert.Equal(7, data.SatelliteNumber);
            // Under firmware 1.04 only four LACCI bytes are read.
            Assert.Equal("11223344", data.LACCI);
            Assert.Equal(22.98, data.Temperature);
            Assert.Equal(0.6, data.Humidity);
        }

        [Fact]
        public void Decode_below_firmware_1_04_reads_a_6_byte_LACCI()
        {
            var data = new TT11B.Udp.Decoder().Decode(Convert.FromHexString(
                "545A00000000040301030000086612345678901218010F0A141E00180318010F0A141E0149970C06B4C12C000C0032005A006407000A112233445566046000010009AA001F05016808FA3C0007A1B20D0A"));

            // With six LACCI bytes read, MCC and MNC still come out as 460 and 1, so the width
            // decides where the next fields start.
            Assert.Equal("112233445566", data.LACCI);
            Assert.Equal(460, data.MCC);
            Assert.Equal(1, data.MNC);
            Assert.Equal(3.6, data.VBV);
            Assert.Equal(22.98, data.Temperature);
        }
    }
}
