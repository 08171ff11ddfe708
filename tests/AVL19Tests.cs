/*
 * Checks the AVL19 decoders across firmware versions. Frames from 2.29 and 2.36 must decode, with
 * 2.36 adding a TAG06 segment, and a frame from 2.16 must give null. Decode fills the packet,
 * including its raw hex lists. The DecodeTagPackage_ methods then take that packet and split one
 * list into tag objects, so every tag test decodes first. The A2 frame checks how the cards are
 * split into those going in and those going out.
 */
using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class AVL19Tests
    {
        // firmware 2.29: temperature 0x48FA (minus flag), RFID, TAG04 list, TT0103 list, lock list 12345, ticket counts 3 / 4
        const string V229 = "545A00000000B000021D0000086612345678901218010F0A141E00160800CDFE600436F8A018010F0A141E03E80003E81C5A0004112233440010AA4001231F05016804B0006400C848FA000200000008020501234506789000000000000A0110801122334408FA3C000E010CAABBCCDD016808FA48FA80000005010501234500060000030000040007A1B20D0A";
        // firmware 2.29, data type A2 (tank check): one card in, two out
        const string A2 = "545A00000000B000021D0000086612345678901218010F0A141E00160800CDFE600436F8A018010F0A141E03E80003E81C5A0004112233440010A24001231F05016804B0006400C848FA000200000008020501234506789000000000000C0102050123450678900ABCDE0000000000000007A1B20D0A";
        // firmware 2.36: the same segments and a TAG06 segment with one tag
        const string V236 = "545A00000000B00002240000086612345678901218010F0A141E00160800CDFE600436F8A018010F0A141E03E80003E81C5A0004112233440010AA4001231F05016804B0006400C848FA000200000008020501234506789000000000000A0110801122334408FA3C000E010CAABBCCDD016808FA48FA800000050105012345000600000300000400000000000D010B11223344800E1000FA3C500007A1B20D0A";
        // firmware 2.36 without TAG06 segment
        const string V236NoTag06 = "545A00000000B00002240000086612345678901218010F0A141E00160800CDFE600436F8A018010F0A141E03E80003E81C5A0004112233440010AA4001231F05016804B0006400C848FA000200000008020501234506789000000000000A0110801122334408FA3C000E010CAABBCCDD016808FA48FA80000005010501234500060000030000040000000000000007A1B20D0A";
        // firmware 2.16
        const string OldFirmware = "545A00000000B00002100000086612345678901218010F0A141E00160800CDFE600436F8A018010F0A141E03E80003E81C5A0004112233440010AA4001231F05016804B0006400C848FA0007A1B20D0A";

        [Fact]
        public void Decode_v2_29_gives_the_lists_the_ticket_counts_and_a_negative_temperature()
        {
            var data = new AVL19.Tcp.Decoder().Decode(Convert.FromHexString(V229));

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("B000", data.HardwareType);
            // The version bytes print as two-digit decimals, so 02 1D 00 00 becomes 02.29.00.00.
            Assert.Equal("02.29.00.00", data.FirmwareVersion);
            // RTC is the clock carried in the frame, not the time of decoding.
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), data.RTC);
            Assert.Equal("7", data.Serial);
            Assert.Equal("11223344", data.LACCI);
            Assert.Equal(-22.98, data.Temperature);
            Assert.Equal("12345,67890", data.RFID);
            // TagIDList holds only the TAG04 record as raw hex; the TT0103 record is not part of
            // it.
            Assert.Equal("801122334408FA3C", data.TagIDList);
            Assert.Equal("12345", data.LockList);
            // The ticket counts come from the segment after the lock list: 3 in and 4 out.
            Assert.Equal(3, data.TagIDList_On_TotalCount);
            Assert.Equal(4, data.TagIDList_Out_TotalCount);
        }

        [Fact]
        public void Decode_of_an_A2_frame_splits_the_cards_in_and_out()
        {
            var data = new AVL19.Tcp.Decoder().Decode(Convert.FromHexString(A2));

            Assert.Equal("A2", data.DataTypeID);
            // For data type A2, TagIDList joins all three cards; the first goes to the in list and
            // the other two to the out list, as the frame comment says.
            Assert.Equal("12345,67890,ABCDE", data.TagIDList);
            Assert.Equal("12345", data.TagIDList_On);
            Assert.Equal("67890,ABCDE", data.TagIDList_Out);
        }

        [Fact]
        public void Decode_v2_36_gives_the_TAG06_list_and_a_negative_temperature()
        {
            var data = new AVL19.Tcp.Decoder().Decode(Convert.FromHexString(V236));

            Assert.Equal("02.36.00.00", data.FirmwareVersion);
            Assert.Equal(-22.98, data.Temperature);
            // Tag06List keeps the TAG06 record as raw hex, starting with the serial.
            Assert.Equal("11223344800E1000FA3C50", data.Tag06List);
        }

        [Fact]
        public void Decode_of_a_firmware_below_2_29_gives_null()
        {
            // Below 2.29, Decode returns null instead of a partial packet, so a caller must check
            // for null before calling the tag methods.
            Assert.Null(new AVL19.Tcp.Decoder().Decode(Convert.FromHexString(OldFirmware)));
        }

        [Fact]
        public void DecodeTagPackage_TAG04_reads_the_TAG02_list()
        {
            var decoder = new AVL19.Tcp.Decoder();

            // The method reads the TagIDList hex asserted in the v2.29 test; it yields low
            // voltage, the serial, 22.98 and humidity as the fraction 0.6.
            var tag = Assert.Single(decoder.DecodeTagPackage_TAG04(decoder.Decode(Convert.FromHexString(V229))));

            Assert.Equal("11223344", tag.SN);
            Assert.True(tag.IsLowVoltage);
            Assert.Equal(22.98, tag.Temperature);
            Assert.Equal(0.6, tag.Humidity);
        }

        [Fact]
        public void DecodeTagPackage_TAG06_reads_the_TAG06_list()
        {
            var decoder = new AVL19.Tcp.Decoder();

            var tag = Assert.Single(decoder.DecodeTagPackage_TAG06(decoder.Decode(Convert.FromHexString(V236))));

            Assert.Equal("11223344", tag.SN);
            Assert.True(tag.IsLowVoltage);
            Assert.Equal(3.6, tag.VBV);
            // The TAG06 record has its own layout: it gives 25 where TAG04 gives 22.98, and VBV
            // and RSSI come only from this record.
            Assert.Equal(25, tag.Temperature);
            Assert.Equal(0.6, tag.Humidity);
            Assert.Equal(-80, tag.RSSI);
        }

        [Fact]
        public void DecodeTagPackage_TAG06_of_a_frame_without_TAG06_segment_is_empty()
        {
            var decoder = new AVL19.Tcp.Decoder();

            // A 2.36 frame without a TAG06 segment gives an empty list, not null.
            Assert.Empty(decoder.DecodeTagPackage_TAG06(decoder.Decode(Convert.FromHexString(V236NoTag06))));
        }

        [Fact]
        public void DecodeTagPackage_TT0103_reads_the_temperature_list()
        {
            // The UDP decoder reads the same lists as the TCP decoder.
            var decoder = new AVL19.Udp.Decoder();

            var tag = Assert.Single(decoder.DecodeTagPackage_TT0103(decoder.Decode(Convert.FromHexString(V229))));

            Assert.Equal("AABBCCDD", tag.SN);
            Assert.Equal(22.98, tag.Temperature);
            Assert.Equal(-22.98, tag.Temperature2);
            // NaN marks the probe that the frame flags as invalid.
            Assert.True(double.IsNaN(tag.Temperature3));

            // a server under a comma-decimal culture keeps the list's decimal points and reads it back
            var comma = Assert.Single(CommaCulture.Run(() => decoder.DecodeTagPackage_TT0103(decoder.Decode(Convert.FromHexString(V229)))));
            // VBV 3.6 and -22.98 come back unchanged under de-DE: the list text keeps its points
            // and is parsed back regardless of the current culture.
            Assert.Equal(3.6, comma.VBV);
            Assert.Equal(-22.98, comma.Temperature2);
        }
    }
}
