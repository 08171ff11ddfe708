using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class WF502Tests
    {
        // hardware 0501, firmware 01.02.03.04, IMEI 866123456789012, RTC 2024-01-15 10:20:30, serial 7
        const string Frame = "545A00000000050101020304086612345678901218010F0A141E000AAA403701016840FA02580007A1B20D0A";

        [Fact]
        public void Decode_gives_identity_status_and_a_negative_temperature_from_the_sign_bit()
        {
            var data = new WF502.Tcp.Decoder().Decode(Convert.FromHexString(Frame));

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("0501", data.HardwareType);
            Assert.Equal("01.02.03.04", data.FirmwareVersion);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), data.RTC);
            Assert.Equal("7", data.Serial);
            Assert.Equal(-55, data.RSSI);
            Assert.Equal(3.6, data.VBV);
            Assert.Equal(-25, data.Temperature);
            Assert.Equal(0.6, data.Humidity);
        }
    }
}
