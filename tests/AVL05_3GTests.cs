/*
 * Checks the AVL05_3G decoders against one fixed binary frame. The TCP decoder's Decode must give
 * the header, position and status fields and a TAG06 list string. The UDP decoder's
 * DecodeTagPackage_TAG06 must split that string into tag objects. The tag method always takes the
 * packet that Decode returned, so the two calls run in that order. A second frame without the tag
 * block and a run under a comma-decimal culture cover the empty and culture cases.
 */
using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class AVL05_3GTests
    {
        // GPS N 22.5, 10 knots, 1 km; status VBV 3.6, VCV 12; two TAG06 tags, the second negative and without humidity
        const string Frame = "545A00000000030101000000086612345678901218010F0A141E00160800CDFE600436F8A018010F0A141E03E80003E81C5A0000000EAA4001231F05016804B0006400C80016050211223344000E1000FA3C55667788800DAC40FAFF0007A1B20D0A";

        [Fact]
        public void Decode_gives_position_status_and_the_TAG06_list()
        {
            var data = new AVL05_3G.Tcp.Decoder().Decode(Convert.FromHexString(Frame));

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("7", data.Serial);
            Assert.Equal(22.5, data.Lat);
            Assert.Equal("N", data.NS);
            // Speed comes out in km/h: the frame's 10 knots times 1.852 gives 18.52.
            Assert.Equal(18.52, data.Speed);
            Assert.Equal(1, data.Mileage);
            Assert.Equal(3.6, data.VBV);
            Assert.Equal(12, data.VCV);
            // Each tag is written as serial_VBV_temperature_humidity, and tags are joined by
            // commas; a tag without humidity has the word Null in the last place.
            Assert.Equal("11223344_3.6_25_0.6,55667788_3.5_-25_Null", data.TagIDList);
        }

        [Fact]
        public void DecodeTagPackage_TAG06_turns_the_list_into_tags()
        {
            var decoder = new AVL05_3G.Udp.Decoder();

            var tags = decoder.DecodeTagPackage_TAG06(decoder.Decode(Convert.FromHexString(Frame)));

            Assert.Equal(2, tags.Count);
            Assert.Equal("11223344", tags[0].SN);
            Assert.Equal(3.6, tags[0].VBV);
            Assert.Equal(25, tags[0].Temperature);
            Assert.Equal(0.6, tags[0].Humidity);
            Assert.Equal("55667788", tags[1].SN);
            Assert.Equal(-25, tags[1].Temperature);
            // The Null humidity in the list becomes NaN, not zero.
            Assert.True(double.IsNaN(tags[1].Humidity));

            // a frame without a TAG06 block gives no tags
            Assert.Empty(decoder.DecodeTagPackage_TAG06(decoder.Decode(Convert.FromHexString(
                "545A00000000030101000000086612345678901218010F0A141E00160800CDFE600436F8A018010F0A141E03E80003E81C5A0000000EAA4001231F05016804B0006400C800000007A1B20D0A"))));

            // a server under a comma-decimal culture keeps the list's decimal points and reads it back
            var comma = CommaCulture.Run(() => decoder.DecodeTagPackage_TAG06(decoder.Decode(Convert.FromHexString(Frame))));
            // Message is the tag's own entry of the list; its 3.6 and 0.6 keep their points under
            // de-DE, so the list text does not follow the current culture.
            Assert.Equal(2, comma.Count);
            Assert.Equal("11223344_3.6_25_0.6", comma[0].Message);
            Assert.Equal(3.6, comma[0].VBV);
            Assert.Equal(0.6, comma[0].Humidity);
        }
    }
}
