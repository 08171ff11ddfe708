/*
 * Checks the TT19 binary decoders, the HTTP and MQTT JSON decoders, and the CSQ-to-RSSI mapping.
 * Two fixed frames cover status segments with and without a second probe and WiFi entries.
 * AsHardware rewrites only the hardware type of such a frame, showing how each type places the
 * same status bytes into different fields. The JSON tests rerun a decode under a comma-decimal
 * culture to check that the numbers come out unchanged.
 */
using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class TT19Tests
    {
        // 040A: GPS (N, W), one LTE cell, status battery 3600, temperature 25, humidity 0.6, light 100, vibration 3, two WiFi entries
        const string T040A = "545A00000000040A01000000086612345678901218010F0A141E00130718010F0A141E0157DB1806C6D0C0005A0064000C01CA04600001112233445566000EAA001F050E1000FA025800640003000E11223344556646AABBCCDDEEFF500007A1B20D0A";
        // 040E: status with a second probe 0x40FA (-25) / 0x01F4 (0.5), light 100, vibration 3, no WiFi
        const string T040E = "545A00000000040E01000000086612345678901218010F0A141E00130718010F0A141E0157DB1806C6D0C0005A0064000C01CA046000011122334455660012AA001F050E1000FA025840FA01F40064000300000007A1B20D0A";
        /// <summary>
        /// Every value in the message is a string, numbers included, and the second WiFi entry
        /// carries a MAC that is not in colon-hex form.
        /// </summary>
        const string Json = """{"hw":"040A","fw":"01.00.00.00","imei":"866123456789012","rtc":"2024-01-15 10:20:30","sn":"5","data":{"gps":{"latitude":"22.5","longitude":"113.9","angle":"90","speed":"10","utc":"2024-01-15 10:20:00","mode":"gps"},"alert":"AB","bat":"80","temp_in":"21.5","humi_in":"45","temp_ext":"-3","light":"100","shock":"0.5","wifi":[{"mac":"11:22:33:44:55:66","rssi":"-70"},{"mac":"bad","rssi":"-80"}]}}""";

        /// <summary>
        /// Keeps the first 12 hex characters (6 bytes), drops the next 4 (the 2-byte hardware type)
        /// and inserts the given type in their place. For example, "040A" becomes "040B" with every
        /// other byte unchanged.
        /// </summary>
        static byte[] AsHardware(string frame, string hardwareType) => Convert.FromHexString(frame.Substring(0, 12) + hardwareType + frame.Substring(16));

        [Fact]
        public void Decode_of_040A_gives_position_sensors_and_WiFi()
        {
            var data = new TT19.Tcp.Decoder().Decode(Convert.FromHexString(T040A));

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("040A", data.HardwareType);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), data.RTC);
            Assert.Equal("7", data.Serial);
            Assert.Equal(22.534936, data.Lat);
            Assert.Equal(-113.692864, data.Lng);
            Assert.Equal("GPS", data.LocationSource);
            // Unlike TT18, a TT19 cell entry has a three-digit MNC and a twelve-hex-digit cell ID.
            Assert.Equal(new[] { "460", "001", "112233445566" }, Assert.Single(data.LACCI));
            // Battery here is the status value as it stands, not looked up from a voltage table as
            // in TT18.
            Assert.Equal(3600, data.Battery);
            Assert.Equal(25, data.Temperature);
            Assert.Equal(0.6, data.Humidity);
            Assert.Equal(100, data.Light);
            Assert.Equal(3, data.Vibration);
            Assert.Equal(2, data.WiFi.Count);
            Assert.Equal(new[] { "11:22:33:44:55:66", "-70" }, data.WiFi[0]);
            Assert.Equal(new[] { "AA:BB:CC:DD:EE:FF", "-80" }, data.WiFi[1]);
        }

        [Fact]
        public void Decode_of_040E_gives_the_second_probe()
        {
            var data = new TT19.Udp.Decoder().Decode(Convert.FromHexString(T040E));

            Assert.Equal(25, data.Temperature);
            Assert.Equal(0.6, data.Humidity);
            Assert.Equal(-25, data.Temperature1);
            Assert.Equal(0.5, data.Humidity1);
            Assert.Equal(100, data.Light);
            Assert.Equal(3, data.Vibration);
            // The WiFi list exists but is empty when the frame has no entries.
            Assert.Empty(data.WiFi);
        }

        [Fact]
        public void Decode_reads_the_status_segment_by_hardware_type()
        {
            var decoder = new TT19.Tcp.Decoder();

            // Under 040B the first probe's reading lands in Temperature1/Humidity1 and Temperature
            // stays NaN, so the hardware type, not the bytes, decides which probe a reading
            // belongs to.
            var t040B = decoder.Decode(AsHardware(T040A, "040B"));
            Assert.True(double.IsNaN(t040B.Temperature));
            Assert.Equal(25, t040B.Temperature1);
            Assert.Equal(0.6, t040B.Humidity1);
            Assert.Equal(100, t040B.Light);
            Assert.Equal(3, t040B.Vibration);

            // Under 040C the same bytes give no Humidity1 and put Light and Vibration at 600 and
            // 100, so this type lays out the status fields differently.
            var t040C = decoder.Decode(AsHardware(T040A, "040C"));
            Assert.Equal(25, t040C.Temperature1);
            Assert.True(double.IsNaN(t040C.Humidity1));
            Assert.Equal(600, t040C.Light);
            Assert.Equal(100, t040C.Vibration);

            // 040D reads the two-probe T040E payload, again with Light and Vibration at 500 and
            // 100 rather than 100 and 3.
            var t040D = decoder.Decode(AsHardware(T040E, "040D"));
            Assert.Equal(25, t040D.Temperature);
            Assert.Equal(0.6, t040D.Humidity);
            Assert.Equal(-25, t040D.Temperature1);
            Assert.Equal(500, t040D.Light);
            Assert.Equal(100, t040D.Vibration);

            // 041A decodes the payload exactly like 040A.
            var t041A = decoder.Decode(AsHardware(T040A, "041A"));
            Assert.Equal(25, t041A.Temperature);
            Assert.Equal(0.6, t041A.Humidity);
            Assert.Equal(100, t041A.Light);
            Assert.Equal(3, t041A.Vibration);
        }

        [Fact]
        public void DecodeFromHardwareInfo_gives_data_type_and_battery()
        {
            // A shorter frame whose payload after the RTC yields the data type ID and the battery
            // value.
            var info = new TT19.Tcp.Decoder().DecodeFromHardwareInfo(Convert.FromHexString(
                "545A00000000040A01000000086612345678901218010F0A141EAB0E100007A1B20D0A"));

            Assert.Equal("866123456789012", info.IMEI);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), info.RTC);
            Assert.Equal("AB", info.DataTypeID);
            Assert.Equal(3600, info.Battery);
            Assert.Equal("7", info.Serial);
        }

        [Fact]
        public void Http_decoder_gives_the_message_values_and_keeps_a_bad_MAC_null()
        {
            // The asserts show the mapping: alert becomes DataTypeID, humi_in 45 becomes 0.45,
            // temp_ext becomes Temperature1, shock 0.5 becomes Vibration 500, and gps mode "gps"
            // becomes LocationSource "GPS".
            var data = new TT19.Http.Decoder().Decode(Json);

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("5", data.Serial);
            Assert.Equal(22.5, data.Lat);
            Assert.Equal("GPS", data.LocationSource);
            Assert.Equal("AB", data.DataTypeID);
            Assert.Equal(80, data.Battery);
            Assert.Equal(21.5, data.Temperature);
            Assert.Equal(0.45, data.Humidity);
            Assert.Equal(-3, data.Temperature1);
            Assert.Equal(500, data.Vibration);
            Assert.Equal(new[] { "11:22:33:44:55:66", "-70" }, data.WiFi[0]);
            // A MAC that does not parse leaves that entry's MAC null but keeps its RSSI.
            Assert.Equal(new[] { null, "-80" }, data.WiFi[1]);

            // a server under a comma-decimal culture reads the same values
            var comma = CommaCulture.Run(() => new TT19.Http.Decoder().Decode(Json));
            // These values match only if the decoder does not parse with the thread culture, under
            // which "22.5" would not read as 22.5.
            Assert.Equal(22.5, comma.Lat);
            Assert.Equal(21.5, comma.Temperature);
            Assert.Equal(500, comma.Vibration);
        }

        [Fact]
        public void MQTT_decoder_gives_the_message_values()
        {
            // The MQTT decoder takes the same JSON message and maps it the same way as the HTTP
            // one.
            var data = new TT19.MQTT.Decoder().Decode(Json);

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal(21.5, data.Temperature);
            Assert.Equal(500, data.Vibration);
            Assert.Null(data.WiFi[1][0]);
            Assert.Equal(22.5, CommaCulture.Run(() => new TT19.MQTT.Decoder().Decode(Json)).Lat);
        }

        [Fact]
        public void Http_decoder_of_json_without_its_fields_gives_null()
        {
            // A message holding only hw and none of the other fields decodes to null, not to an
            // empty HardwareData.
            Assert.Null(new TT19.Http.Decoder().Decode("""{"hw":"040A"}"""));
        }

        [Fact]
        public void RSSI_follows_the_CSQ()
        {
            var data = new TT19.HardwareData();
            int[] csq = { 31, 20, 2, 1, 0 };
            int[] dbm = { -51, -73, -109, -111, -113 };
            // Every entry fits -113 + 2·CSQ: 20 gives -73 and 0 gives -113, and at 31 this is one
            // dB above the TT18 mapping.
            for (int i = 0; i < csq.Length; i++)
            {
                data.GSMCSQ = csq[i];
                Assert.Equal(dbm[i], data.RSSI);
            }
        }
    }
}
