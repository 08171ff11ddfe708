/*
 * Checks the AVL11 decoders on one frame that carries a LACCI, a temperature with the minus flag,
 * two RFID cards, one TAG06 tag and one TT0103 tag. Decode fills the packet fields.
 * DecodeTagPackage_TAG06 and DecodeTagPackage_TT0103 each take that packet and turn one of its tag
 * lists into tag objects. The TCP and UDP decoders are used interchangeably for the same frame.
 */
using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class AVL11Tests
    {
        // LACCI 11223344, temperature 0x48FA (minus flag), RFID 12345 and 67890, one TAG06 tag (low voltage), one TT0103 tag
        const string Frame = "545A00000000031101000000086612345678901218010F0A141E00160800CDFE600436F8A018010F0A141E03E80003E81C5A0004112233440010AA4001231F05016804B0006400C848FA0008020501234506789000000000000D0116801122334408FA3C0E1050000E010CAABBCCDD016808FA48FA80000007A1B20D0A";

        [Fact]
        public void Decode_gives_LACCI_a_negative_temperature_and_the_card_lists()
        {
            var data = new AVL11.Tcp.Decoder().Decode(Convert.FromHexString(Frame));

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("7", data.Serial);
            Assert.Equal("11223344", data.LACCI);
            // The frame's 0x48FA carries the minus flag; without it, 0x08FA is 2298 hundredths, so
            // the packet temperature is -22.98.
            Assert.Equal(-22.98, data.Temperature);
            Assert.Equal("12345,67890", data.RFID);
            // A frame without UHF cards gives an empty string, not null.
            Assert.Equal("", data.UHF);
            // TagIDList keeps the TAG06 record as raw hex; only DecodeTagPackage_TAG06 splits it
            // into fields.
            Assert.Equal("801122334408FA3C0E1050", data.TagIDList);
        }

        [Fact]
        public void DecodeTagPackage_TAG06_reads_low_voltage_and_RSSI()
        {
            var decoder = new AVL11.Udp.Decoder();

            var tag = Assert.Single(decoder.DecodeTagPackage_TAG06(decoder.Decode(Convert.FromHexString(Frame))));

            Assert.Equal("11223344", tag.SN);
            Assert.True(tag.IsLowVoltage);
            // The tag's temperature is positive 22.98 while the packet's is negative, because each
            // is read from its own bytes.
            Assert.Equal(22.98, tag.Temperature);
            Assert.Equal(0.6, tag.Humidity);
            Assert.Equal(3.6, tag.VBV);
            Assert.Equal(-80, tag.RSSI);
        }

        [Fact]
        public void DecodeTagPackage_TT0103_applies_the_minus_and_invalid_flags_of_each_probe()
        {
            var decoder = new AVL11.Tcp.Decoder();

            var tag = Assert.Single(decoder.DecodeTagPackage_TT0103(decoder.Decode(Convert.FromHexString(Frame))));

            Assert.Equal("AABBCCDD", tag.SN);
            Assert.Equal(3.6, tag.VBV);
            Assert.Equal(22.98, tag.Temperature);
            Assert.Equal(-22.98, tag.Temperature2);
            // The invalid flag on the third probe gives NaN instead of a number.
            Assert.True(double.IsNaN(tag.Temperature3));

            // a server under a comma-decimal culture keeps the list's decimal points and reads it back
            var comma = Assert.Single(CommaCulture.Run(() => decoder.DecodeTagPackage_TT0103(decoder.Decode(Convert.FromHexString(Frame)))));
            Assert.Equal(3.6, comma.VBV);
            Assert.Equal(-22.98, comma.Temperature2);
        }
    }
}
