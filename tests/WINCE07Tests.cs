/*
 * Checks the WINCE07 decoders. Decode turns a frame of TAG04 tags into a comma-joined tag list,
 * and DecodeTagPackage_TAG04 turns that decoded data into one reading per tag.
 */
using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class WINCE07Tests
    {
        // two TAG04 tags of 7 bytes: 11223344 22.98 / 0.6, and 55667788 with invalid temperature and no humidity
        const string Frame = "545A00000000070101000000086612345678901218010F0A141E001002071122334408FA3C55667788C8FAFF0007A1B20D0A";

        [Fact]
        public void Decode_gives_the_tag_list()
        {
            var data = new WINCE07.Tcp.Decoder().Decode(Convert.FromHexString(Frame));

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("0701", data.HardwareType);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), data.RTC);
            Assert.Equal("7", data.Serial);
            // Each 7-byte tag appears as 14 hex digits, joined with commas in frame order.
            Assert.Equal("1122334408FA3C,55667788C8FAFF", data.TagIDList);
        }

        [Fact]
        public void DecodeTagPackage_TAG04_gives_NaN_for_an_invalid_temperature_and_missing_humidity()
        {
            var decoder = new WINCE07.Udp.Decoder();

            // DecodeTagPackage_TAG04 works on the result of Decode, so Decode must run first.
            var tags = decoder.DecodeTagPackage_TAG04(decoder.Decode(Convert.FromHexString(Frame)));

            Assert.Equal(2, tags.Count);
            // The first 4 bytes of each tag, as hex, become its SN.
            Assert.Equal("11223344", tags[0].SN);
            Assert.Equal(22.98, tags[0].Temperature);
            Assert.Equal(0.6, tags[0].Humidity);
            Assert.Equal("55667788", tags[1].SN);
            Assert.True(double.IsNaN(tags[1].Temperature));
            Assert.True(double.IsNaN(tags[1].Humidity));
        }
    }
}
