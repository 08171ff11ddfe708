/*
 * Checks the WF502 decoders on two frames that differ in their status bytes, and the battery table
 * that turns VBV into a percentage.
 */
using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class WF502Tests
    {
        // hardware 0501, firmware 01.02.03.04, IMEI 866123456789012, RTC 2024-01-15 10:20:30, serial 7
        const string Frame = "545A00000000050101020304086612345678901218010F0A141E000AAA403701016840FA02580007A1B20D0A";
        /// <summary>
        /// Same header as Frame, with a status segment whose temperature has no sign bit and whose
        /// battery voltage is lower.
        /// </summary>
        const string UdpFrame = "545A00000000050101020304086612345678901218010F0A141E000AAA0037010154012C02580007A1B20D0A";

        [Fact]
        public void Decode_gives_identity_and_status_with_a_negative_temperature_from_the_sign_bit()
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

        [Fact]
        public void Udp_decoder_reads_a_temperature_without_sign_bit_as_positive()
        {
            var data = new WF502.Udp.Decoder().Decode(Convert.FromHexString(UdpFrame));

            Assert.Equal(30, data.Temperature);
            Assert.Equal(3.4, data.VBV);
        }

        [Fact]
        public void Battery_follows_the_3_6_volt_table_and_is_NaN_without_a_voltage()
        {
            var data = new WF502.HardwareData();
            // A fresh HardwareData has no voltage, and Battery reports NaN instead of a table
            // value.
            Assert.True(double.IsNaN(data.Battery));

            double[] vbv = { 3.6, 3.59, 3.57, 3.54, 3.51, 3.48, 3.45, 3.42, 3.39, 3.35, 3.3, 3.29 };
            double[] percent = { 100, 90, 90, 80, 70, 60, 50, 40, 30, 20, 10, 5 };
            // 3.59 and 3.57 both read 90, so that band runs from just under 3.6 down to above
            // 3.54, while 3.29 falls below the 3.3 step to 5.
            for (int i = 0; i < vbv.Length; i++)
            {
                data.VBV = vbv[i];
                Assert.Equal(percent[i], data.Battery);
            }
        }
    }
}
