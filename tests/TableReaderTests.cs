/*
 * Checks that the TableReader TCP decoder reads the identity and one cell. The cell comes out as a
 * single LACCI string with numeric MCC and MNC, the signal as raw GSMCSQ, the battery voltage as
 * VBV, and four ADC inputs as V1 to V4.
 */
using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class TableReaderTests
    {
        [Fact]
        public void Decode_gives_cell_status_and_the_four_ADC_voltages()
        {
            var data = new TableReader.Tcp.Decoder().Decode(Convert.FromHexString(
                "545A00000000060101000000086612345678901218010F0A141E000811223344046000010010AA001F050E1003E807D00BB80FA00007A1B20D0A"));

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), data.RTC);
            Assert.Equal("7", data.Serial);
            Assert.Equal("11223344", data.LACCI);
            Assert.Equal(460, data.MCC);
            Assert.Equal(1, data.MNC);
            Assert.Equal(31, data.GSMCSQ);
            Assert.Equal(3.6, data.VBV);
            Assert.Equal(new[] { 1.0, 2.0, 3.0, 4.0 }, new[] { data.V1, data.V2, data.V3, data.V4 });
        }
    }
}
