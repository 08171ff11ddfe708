/*
 * Checks RD06 decoding of its three inputs: a gateway frame whose tag segments fill one list per
 * middleware type, a TTP frame carrying one tag, and a JSON message read by the HTTP decoder. It
 * also covers the older JsonPacket and TTP classes and the DTU01 battery table. Gateway builds
 * each binary frame by placing one tag segment between a fixed header and trailer, so every
 * segment constant is tested with the same gateway status. For JSON, Decode gives the gateway
 * packet, and the tag methods take that packet together with the same JSON text.
 */
using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class RD06Tests
    {
        // gateway 0601: cell 112233445566 (MCC 460, MNC 01), status CSQ 31, VBV 3.6, VCV 12, then one tag segment, serial 7
        static byte[] Gateway(string tagSegment) => Convert.FromHexString(
            "545A00000000060101000000086612345678901218010F0A141E000A112233445566046000010008AA401F05016804B0" + tagSegment + "0007A1B20D0A");

        // segment: length, middleware type, tag count, tag length, tag (SN 11223344, status, VBV 3.6, ...,  RSSI -80, RTC)
        const string TAG06 = "001400011111223344800E1000FA3C5018010F0A141E";
        /// <summary>
        /// By the segment layout, each constant's second byte is its middleware type: 01 TAG07, 03
        /// TAG07A, 02 TAG07C, 04 TAG08B, 05 TAG09, 08 DTU01. The segment length is the tag length
        /// plus 3, for example 0x12 gives 0x15.
        /// </summary>
        const string TAG07 = "001401011111223344000E1040FA3C5018010F0A141E";
        const string TAG07A = "001403011111223344800E1000FA3C5018010F0A141E";
        const string TAG07C = "001502011211223344000E1000FA00105018010F0A141E";
        const string TAG08B = "001504011211223344000E1000FA02585018010F0A141E";
        const string TAG09 = "001505011211223344000E1000FA40FA5018010F0A141E";
        const string DTU01 = "001608011311223344000E102EE003E8005018010F0A141E";

        /// <summary>
        /// In the TTP frames, the byte after 50 is the tag type: 7E for TAG08B, 7C for TAG09 and 61
        /// for DTU01. The serial byte before the trailer differs per frame, with 09, 0A and 0B.
        /// </summary>
        const string TtpTAG08B = "550020000866123456789012507E1122334408D200FA3C000018010F0A141ECC00090D0A";
        const string TtpTAG09 = "550021000866123456789012507C1122334408D200FA40FA000018010F0A141ECC000A0D0A";
        const string TtpDTU01 = "55002100086612345678901250611122334408D22EE003E8000018010F0A141ECC000B0D0A";

        /// <summary>
        /// In the JSON sample every value is a string and humidity is a percent; the tag07 entry
        /// has no humi, rssi or rtc.
        /// </summary>
        const string Json = """{"hw":"0601","fw":"01.00.00.00","imei":"866123456789012","rtc":"240115102030","sn":"12","data":{"lac":"1122","cell":"3344","alert":"A1","gsm":{"csq":"20","sta":"5"},"bat":"3.6","exvol":"12","tag06":[{"id":"11223344","temp":"25.5","humi":"60","rssi":"-70","bat":"3.5","rtc":"240115102000"}],"tag07":[{"id":"55667788","temp":"-5","bat":"3.4"}],"tag11":[{"id":"99AABBCC","voltage":"12","current":"1.5","bat":"3.3"}]}}""";

        [Fact]
        public void Decode_gives_the_gateway_status_and_its_TAG06_tags()
        {
            var data = new RD06.Tcp.Decoder().Decode(Gateway(TAG06));

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("0601", data.HardwareType);
            Assert.Equal("01.00.00.00", data.FirmwareVersion);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), data.RTC);
            Assert.Equal("7", data.Serial);
            // LACCI is a list of MCC, MNC and cell entries; this frame gives one entry, with MCC
            // 460 and MNC 01 beside the six-byte cell.
            Assert.Equal(new[] { "460", "01", "112233445566" }, Assert.Single(data.LACCI));
            Assert.Equal(31, data.GSMCSQ);
            Assert.Equal(3.6, data.VBV);
            Assert.Equal(12, data.VCV);

            // The tag takes IMEI and Serial from the gateway frame, but its RTC from its own
            // record.
            var tag = Assert.Single(data.TAG06List);
            Assert.Equal("11223344", tag.SN);
            Assert.Equal("866123456789012", tag.IMEI);
            Assert.Equal("7", tag.Serial);
            Assert.True(tag.IsLowVoltage);
            Assert.Equal(3.6, tag.VBV);
            Assert.Equal(25, tag.Temperature);
            Assert.Equal(0.6, tag.Humidity);
            Assert.Equal(-80, tag.RSSI);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), tag.RTC);
        }

        [Fact]
        public void Decode_fills_the_list_of_each_middleware_type()
        {
            var decoder = new RD06.Udp.Decoder();

            // The TAG07 record applies the minus flag (giving -25) and still carries humidity 0.6.
            var tag07 = Assert.Single(decoder.Decode(Gateway(TAG07)).TAG07List);
            Assert.Equal(-25, tag07.Temperature);
            Assert.Equal(0.6, tag07.Humidity);

            // Middleware type 03 (TAG07A) fills TAG06List and has no list of its own.
            Assert.Equal("11223344", Assert.Single(decoder.Decode(Gateway(TAG07A)).TAG06List).SN);

            var tag07C = Assert.Single(decoder.Decode(Gateway(TAG07C)).TAG07CList);
            Assert.Equal(25, tag07C.Temperature);
            Assert.Equal(16, tag07C.Vibration);
            Assert.Equal(-80, tag07C.RSSI);

            var tag08 = Assert.Single(decoder.Decode(Gateway(TAG08B)).TAG08List);
            Assert.Equal(25, tag08.Temperature);
            Assert.Equal(0.6, tag08.Humidity);
            Assert.Equal(-80, tag08.RSSI);

            var tag09 = Assert.Single(decoder.Decode(Gateway(TAG09)).TAG09List);
            Assert.Equal(25, tag09.Temperature1);
            Assert.Equal(-25, tag09.Temperature2);

            // DTU01 records go to TAG11List; the lists of types that are absent from the frame
            // stay null.
            var data = decoder.Decode(Gateway(DTU01));
            var tag11 = Assert.Single(data.TAG11List);
            Assert.Equal(12, tag11.V);
            Assert.Equal(1, tag11.A);
            Assert.Equal(1, tag11.Switch);
            Assert.Equal(-80, tag11.RSSI);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), tag11.RTC);
            Assert.Null(data.TAG06List);

            // a 10-byte record, too short for its type, is passed over and the gateway's status stays
            Assert.Empty(decoder.Decode(Gateway("000D04010A11223344000E1000FA02")).TAG08List);
            Assert.Empty(decoder.Decode(Gateway("000D05010A11223344000E1000FA40")).TAG09List);
            Assert.Empty(decoder.Decode(Gateway("000D08010A11223344000E102EE003")).TAG11List);
        }

        [Fact]
        public void DecoderFromTTP_gives_one_tag_of_the_frame_type_with_the_frame_RSSI_and_the_tag_RTC()
        {
            var tcp = new RD06.Tcp.DecoderFromTTP();

            // One TTP frame gives one packet with a single tag in the list of its type; the other
            // lists stay null.
            var data = tcp.Decode(Convert.FromHexString(TtpTAG08B));
            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("9", data.Serial);
            Assert.Null(data.TAG09List);
            var tag08 = Assert.Single(data.TAG08List);
            Assert.Equal("11223344", tag08.SN);
            Assert.Equal(3.6, tag08.VBV);
            Assert.Equal(25, tag08.Temperature);
            Assert.Equal(0.6, tag08.Humidity);
            // RSSI -80 comes from the frame, while RTC comes from the tag's own time bytes.
            Assert.Equal(-80, tag08.RSSI);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), tag08.RTC);

            var tag09 = Assert.Single(new RD06.Udp.DecoderFromTTP().Decode(Convert.FromHexString(TtpTAG09)).TAG09List);
            Assert.Equal(25, tag09.Temperature1);
            Assert.Equal(-25, tag09.Temperature2);
            Assert.Equal(-80, tag09.RSSI);

            // The same decoder instance serves frames of different tag types one after another.
            var tag11 = Assert.Single(tcp.Decode(Convert.FromHexString(TtpDTU01)).TAG11List);
            Assert.Equal(12, tag11.V);
            Assert.Equal(1, tag11.A);
            Assert.Equal(1, tag11.Switch);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), tag11.RTC);
        }

        [Fact]
        public void DecoderFromTTP_of_an_unknown_tag_type_or_a_frame_cut_short_gives_null()
        {
            // Replacing the type byte 7E with 33 gives null, and so does cutting the frame to its
            // first 28 bytes (56 hex digits).
            Assert.Null(new RD06.Tcp.DecoderFromTTP().Decode(Convert.FromHexString(TtpTAG08B.Replace("507E", "5033"))));
            Assert.Null(new RD06.Tcp.DecoderFromTTP().Decode(Convert.FromHexString(TtpTAG08B.Substring(0, 56))));
        }

        [Fact]
        public void Http_decoder_gives_the_gateway_status_and_its_TAG06_TAG07_and_TAG11_tags()
        {
            var decoder = new RD06.Http.Decoder();

            var data = decoder.Decode(Json);
            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), data.RTC);
            Assert.Equal("12", data.Serial);
            // The message has lac and cell but no MCC or MNC, yet the entry holds 460 and 0, so
            // the decoder fills these in; lac 1122 and cell 3344 join to 11223344.
            Assert.Equal(new[] { "460", "0", "11223344" }, Assert.Single(data.LACCI));
            Assert.Equal("A1", data.DataTypeID);
            Assert.Equal(20, data.GSMCSQ);
            // sta 5 is turned into its eight-bit binary form, 00000101.
            Assert.Equal("00000101", data.GSMStatus);
            Assert.Equal(3.6, data.VBV);
            Assert.Equal(12, data.VCV);

            // The tag methods take the packet and the same JSON text; the packet supplies the
            // gateway fields.
            var tag06 = Assert.Single(decoder.DecodeTAG06(data, Json));
            Assert.Equal("11223344", tag06.SN);
            Assert.Equal(25.5, tag06.Temperature);
            // humi 60 becomes 0.6, the percent divided by 100.
            Assert.Equal(0.6, tag06.Humidity);
            Assert.Equal(-70, tag06.RSSI);
            Assert.Equal(3.5, tag06.VBV);
            // The tag's rtc 240115102000 is read as yyMMddHHmmss, which gives 10:20:00.
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 0), tag06.RTC);

            var tag07 = Assert.Single(decoder.DecodeTAG07(data, Json));
            Assert.Equal(-5, tag07.Temperature);
            // tag07 has no humi, so Humidity is NaN.
            Assert.True(double.IsNaN(tag07.Humidity));

            var tag11 = Assert.Single(decoder.DecodePackageTAG11(data, Json));
            Assert.Equal("99AABBCC", tag11.SN);
            Assert.Equal(12, tag11.V);
            Assert.Equal(1.5, tag11.A);
            Assert.Equal(3.3, tag11.VBV);

            // a server under a comma-decimal culture reads the same values
            var comma = CommaCulture.Run(() => decoder.Decode(Json));
            Assert.Equal(3.6, comma.VBV);
            Assert.Equal(25.5, Assert.Single(CommaCulture.Run(() => decoder.DecodeTAG06(comma, Json))).Temperature);
            Assert.Equal(3.4, Assert.Single(CommaCulture.Run(() => decoder.DecodeTAG07(comma, Json))).VBV);
            Assert.Equal(1.5, Assert.Single(CommaCulture.Run(() => decoder.DecodePackageTAG11(comma, Json))).A);
        }

        [Fact]
        public void Http_decoder_of_json_without_its_fields_gives_null()
        {
            // JSON that holds only hw gives null, not a partly filled packet.
            Assert.Null(new RD06.Http.Decoder().Decode("""{"hw":"0601"}"""));
        }

        [Fact]
        public void Older_JsonPacket_gives_the_data_packet_and_TagPacket_lists()
        {
            var json = new RD06.Http.JsonPacket();

            // In the older API, DecodePackage puts the alert in Alram and the LACCI in one flat
            // string.
            var packet = json.DecodePackage(Json);
            Assert.Equal("A1", packet.Alram);
            Assert.Equal("11223344", packet.LACCI);
            Assert.Equal(20, packet.GSMCSQ);
            Assert.Equal(3.6, packet.VBV);

            var tag06 = Assert.Single(json.DecodePackageTAG06(packet, Json));
            Assert.Equal(25.5, tag06.Temperature);
            Assert.Equal(0.6, tag06.Humidity);
            Assert.Equal(-70, tag06.Rssi);

            Assert.Equal(-5, Assert.Single(json.DecodePackageTAG07(packet, Json)).Temperature);

            // a server under a comma-decimal culture reads the same values
            Assert.Equal(3.6, CommaCulture.Run(() => json.DecodePackage(Json)).VBV);
            Assert.Equal(25.5, Assert.Single(CommaCulture.Run(() => json.DecodePackageTAG06(packet, Json))).Temperature);
            Assert.Equal(3.4, Assert.Single(CommaCulture.Run(() => json.DecodePackageTAG07(packet, Json))).VBV);
        }

        [Fact]
        public void Older_TTP_gives_the_serial_and_one_TagPacket_per_type()
        {
            // The older TTP class decodes the same frames as DecoderFromTTP, with one method per
            // tag type that takes the raw bytes.
            var ttp = new RD06.TcpUdp.TTP();

            var packet = ttp.DecodePackage(Convert.FromHexString(TtpTAG08B));
            Assert.Equal("866123456789012", packet.IMEI);
            Assert.Equal("9", packet.Serial);

            var tag08 = Assert.Single(ttp.DecodePackage_Tag08B(Convert.FromHexString(TtpTAG08B)));
            Assert.Equal(25, tag08.Temperature);
            Assert.Equal(0.6, tag08.Humidity);
            Assert.Equal(-80, tag08.Rssi);

            var tag09 = Assert.Single(ttp.DecodePackage_TAG09(Convert.FromHexString(TtpTAG09)));
            Assert.Equal(-25, tag09.Temperature2);

            var dtu01 = Assert.Single(ttp.DecodePackage_DTU01(Convert.FromHexString(TtpDTU01)));
            Assert.Equal(12, dtu01.V);
            Assert.Equal(1, dtu01.Switch);
        }

        [Fact]
        public void DTU01_battery_follows_the_4_2_volt_table()
        {
            // Battery is derived from VBV: setting VBV alone changes it on the next read.
            var data = new DTU01.HardwareData();
            // Each voltage sits on or just below a step: 4.2 gives 100 but 4.19 already gives 90,
            // and 3.5 gives 5 while 3.49 gives 0.
            double[] vbv = { 4.2, 4.19, 4.0, 3.93, 3.87, 3.82, 3.79, 3.77, 3.73, 3.7, 3.68, 3.5, 3.49 };
            double[] percent = { 100, 90, 80, 70, 60, 50, 40, 30, 20, 15, 10, 5, 0 };
            for (int i = 0; i < vbv.Length; i++)
            {
                data.VBV = vbv[i];
                Assert.Equal(percent[i], data.Battery);
            }
        }
    }
}
