/*
 * Checks RD05's DecoderFromTAG, which reads one tag report whose first byte selects the layout.
 * The 0x46 and 0x47 frames start with a three-byte reader id; the 0x7E and 0x7F frames put one
 * byte before it and add an RSSI. The reader id lands in IMEI, fields that a layout lacks come
 * back as NaN, and an unknown header gives null.
 */
using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class RD05Tests
    {
        [Fact]
        public void Decode_of_a_0x46_tag_frame_gives_reader_tag_temperature_and_humidity()
        {
            // Taken before decoding so that RTC can be bracketed; both bounds come from UtcNow, so
            // RTC is set from UTC time.
            DateTime before = DateTime.UtcNow;
            var data = new RD05.Tcp.DecoderFromTAG().Decode(Convert.FromHexString("46ABCDEF001122334408FA3C00"));

            Assert.Equal("ABCDEF", data.IMEI);
            Assert.Equal("11223344", data.SN);
            Assert.Equal(22.98, data.Temperature);
            Assert.Equal(0.6, data.Humidity);
            Assert.True(double.IsNaN(data.VBV));
            // the frame carries no time: RTC is the time of decoding
            Assert.InRange(data.RTC, before, DateTime.UtcNow);
        }

        [Fact]
        public void Decode_reads_each_header_byte_with_its_own_layout()
        {
            var decoder = new RD05.Tcp.DecoderFromTAG();

            var tag47 = decoder.Decode(Convert.FromHexString("47ABCDEF001122334440FA3C00"));
            Assert.Equal(-25, tag47.Temperature);
            // The 0x47 layout has a battery voltage instead of humidity: VBV is 2.1 and humidity
            // is NaN.
            Assert.Equal(2.1, tag47.VBV);
            Assert.True(double.IsNaN(tag47.Humidity));

            // The 7F layout has no humidity byte and the 7E layout adds one, so 7E frames are one
            // byte longer.
            var tag7F = decoder.Decode(Convert.FromHexString("7F00ABCDEF11223344000E1000FA500000"));
            Assert.Equal("ABCDEF", tag7F.IMEI);
            Assert.Equal("11223344", tag7F.SN);
            Assert.Equal(3.6, tag7F.VBV);
            Assert.Equal(25, tag7F.Temperature);
            Assert.True(double.IsNaN(tag7F.Humidity));
            Assert.Equal(-80, tag7F.RSSI);

            var tag7E = decoder.Decode(Convert.FromHexString("7E00ABCDEF11223344000E1000FA3C500000"));
            Assert.Equal(3.6, tag7E.VBV);
            Assert.Equal(25, tag7E.Temperature);
            Assert.Equal(0.6, tag7E.Humidity);
            Assert.Equal(-80, tag7E.RSSI);
        }

        [Fact]
        public void Decode_of_an_unknown_header_gives_null()
        {
            // Header 0x11 matches no layout, and Decode returns null instead of throwing.
            Assert.Null(new RD05.Tcp.DecoderFromTAG().Decode(Convert.FromHexString("110000")));
        }
    }
}
