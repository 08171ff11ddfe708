/*
 * Checks that the TT18CUS decoder reads the numbered sensor records of one frame. Records 1 and 2
 * fill temperature, humidity and sampling interval, and the fields of records missing from the
 * frame stay NaN.
 */
using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class TT18CUSTests
    {
        [Fact]
        public void Decode_gives_each_record_and_leaves_the_missing_ones_NaN()
        {
            var data = new TT18CUS.Tcp.Decoder().Decode(Convert.FromHexString(
                "545A00000000040801000000086612345678901218010F0A141E00081122334404600001000FAA001F0501900208FA3C0548FA320A0007A1B20D0A"));

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("7", data.Serial);
            Assert.Equal("11223344", data.LACCI);
            Assert.Equal(460, data.MCC);
            Assert.Equal(1, data.MNC);
            Assert.Equal(4, data.VBV);
            // Humidity comes as a fraction, 0.6 for record 1 and 0.5 for record 2; record 2's
            // temperature carries the minus flag.
            Assert.Equal(new[] { 22.98, 0.6, 5 }, new[] { data.Temperature, data.Humidity, data.SamplingInterval });
            Assert.Equal(new[] { -22.98, 0.5, 10 }, new[] { data.Temperature2, data.Humidity2, data.SamplingInterval2 });
            // Only a sample of the missing fields is checked, spread over records 3 to 6.
            Assert.All(new[] { data.Temperature3, data.Humidity4, data.SamplingInterval5, data.Temperature6 }, v => Assert.True(double.IsNaN(v)));
        }
    }
}
