/*
 * Checks the TT11 decoder. Frames from hardware 0402 carry humidity after the temperature, frames
 * from other hardware do not, and a frame cut short gives null. The two full frames differ only in
 * the hardware byte and in the temperature's minus flag.
 */
using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class TT11Tests
    {
        [Fact]
        public void Decode_of_hardware_0402_gives_temperature_and_humidity()
        {
            var data = new TT11.Tcp.Decoder().Decode(Convert.FromHexString(
                "545A00000000040201000000086612345678901218010F0A141E000811223344046000010009AA001F05016808FA3C0007A1B20D0A"));

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("0402", data.HardwareType);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), data.RTC);
            Assert.Equal("7", data.Serial);
            Assert.Equal("11223344", data.LACCI);
            Assert.Equal(460, data.MCC);
            Assert.Equal(3.6, data.VBV);
            // 0x08FA is 2298 hundredths of a degree, which gives 22.98.
            Assert.Equal(22.98, data.Temperature);
            Assert.Equal(0.6, data.Humidity);
        }

        [Fact]
        public void Decode_of_another_hardware_gives_no_humidity_and_applies_the_minus_flag()
        {
            var data = new TT11.Udp.Decoder().Decode(Convert.FromHexString(
                "545A00000000040101000000086612345678901218010F0A141E000811223344046000010009AA001F05016848FA3C0007A1B20D0A"));

            Assert.Equal(-22.98, data.Temperature);
            // The 3C byte is still in the frame, but for this hardware it is not read as humidity.
            Assert.True(double.IsNaN(data.Humidity));
        }

        [Fact]
        public void Decode_of_a_frame_cut_short_gives_null()
        {
            // Ten bytes give null instead of an exception.
            Assert.Null(new TT11.Tcp.Decoder().Decode(Convert.FromHexString("545A0000000004020100")));
        }
    }
}
