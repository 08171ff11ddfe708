/*
 * Checks the TT18D decoders on binary, HTTP and MQTT input. Binary frames give the position in
 * millionths of a degree from firmware 3.03 and in minutes below it. Both text decoders take the
 * same JSON message and must read it the same under a comma-decimal culture. The last test shows
 * that RSSI is worked out from GSMCSQ and HardwareType each time it is read.
 */
using System;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class TT18DTests
    {
        // GPS (status 03: N, W), one LTE cell, status VBV 4, temperature 25, humidity 0.6, light 0 (on)
        const string V303 = "545A00000000040903030000086612345678901218010F0A141E00130318010F0A141E0157DB1806C6D0C0005A0064000C01CA04600001112233445566000BAA001F05019000FA0258000007A1B20D0A";
        const string V0 = "545A00000000040901000000086612345678901218010F0A141E00130318010F0A141E0149970C06B4C12C005A0064000C01CA04600001112233445566000BAA001F05019000FA0258000007A1B20D0A";
        const string Json = """{"hw":"0409","fw":"03.03.00.00","imei":"866123456789012","rtc":"2024-01-15 10:20:30","sn":"5","data":{"gps":{"latitude":"22.5","longitude":"113.9","utc":"2024-01-15 10:20:00"},"lbs":[{"type":"LTE","mcc":"460","mnc":"0001","lac":"1122","cell":"3344"}],"alert":"AB","termsta":"41","gsm":{"csq":"20","sta":"05"},"bat":"3.9","temp":"-5.5","humi":"55","light":"0"}}""";

        [Fact]
        public void Decode_from_firmware_3_03_gives_position_in_millionths_cell_and_sensors()
        {
            var data = new TT18D.Udp.Decoder().Decode(Convert.FromHexString(V303));

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("03.03.00.00", data.FirmwareVersion);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), data.RTC);
            Assert.Equal("7", data.Serial);
            // From 3.03 the raw value is divided by one million, giving 22.534936 degrees.
            Assert.Equal(22.534936, data.Lat);
            // The W flag of the GPS status makes the longitude negative.
            Assert.Equal(-113.692864, data.Lng);
            Assert.Equal(18.52, data.Speed);
            Assert.Equal("LTE", data.NetworkType);
            // Each LACCI entry holds the MCC, an MNC written with three digits, and the six-byte
            // cell.
            Assert.Equal(new[] { "460", "001", "112233445566" }, Assert.Single(data.LACCI));
            Assert.Equal(4, data.VBV);
            Assert.Equal(25, data.Temperature);
            Assert.Equal(0.6, data.Humidity);
            // The raw light value 0, which means on, reads as Light 1.
            Assert.Equal(1, data.Light);
        }

        [Fact]
        public void Decode_below_firmware_3_03_reads_the_position_in_minutes()
        {
            var data = new TT18D.Tcp.Decoder().Decode(Convert.FromHexString(V0));

            // Below 3.03 the raw value is in hundred-thousandths of a minute: it is divided by
            // 100000 and then by 60 to give degrees, and compared to nine places because the
            // division is inexact.
            Assert.Equal(21600012 / 100000.0 / 60, data.Lat, 9);
            Assert.Equal(-112509228 / 100000.0 / 60, data.Lng, 9);
            Assert.Equal(25, data.Temperature);
        }

        [Fact]
        public void Http_decoder_gives_the_message_values()
        {
            var data = new TT18D.Http.Decoder().Decode(Json);

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), data.RTC);
            Assert.Equal("5", data.Serial);
            Assert.Equal(22.5, data.Lat);
            // mnc 0001 is written with three digits, and lac 1122 and cell 3344 join to 11223344.
            Assert.Equal(new[] { "460", "001", "11223344" }, Assert.Single(data.LACCI));
            Assert.Equal("LTE", data.NetworkType);
            Assert.Equal("AB", data.DataTypeID);
            // termsta 41 is read as hex and written as eight bits, so 0x41 gives 01000001.
            Assert.Equal("01000001", data.TerminalInfo);
            Assert.Equal(20, data.GSMCSQ);
            Assert.Equal(3.9, data.VBV);
            Assert.Equal(-5.5, data.Temperature);
            // humi 55 percent becomes 0.55.
            Assert.Equal(0.55, data.Humidity);
            Assert.Equal(1, data.Light);

            // a server under a comma-decimal culture reads the same values
            var comma = CommaCulture.Run(() => new TT18D.Http.Decoder().Decode(Json));
            Assert.Equal(22.5, comma.Lat);
            Assert.Equal(3.9, comma.VBV);
            Assert.Equal(0.55, comma.Humidity);
        }

        [Fact]
        public void MQTT_decoder_gives_the_message_values()
        {
            var data = new TT18D.MQTT.Decoder().Decode(Json);

            Assert.Equal("866123456789012", data.IMEI);
            Assert.Equal("01000001", data.TerminalInfo);
            Assert.Equal(-5.5, data.Temperature);
            Assert.Equal(0.55, data.Humidity);
            // The MQTT decoder also reads -5.5 under de-DE.
            Assert.Equal(-5.5, CommaCulture.Run(() => new TT18D.MQTT.Decoder().Decode(Json)).Temperature);
        }

        [Fact]
        public void RSSI_follows_the_CSQ_with_its_own_scale_for_hardware_0409()
        {
            var data = new TT18D.HardwareData();
            int[] csq = { 31, 20, 1, 0 };
            int[] dbm0409 = { -51, -73, -111, -113 };
            int[] dbm = { -52, -74, -111, -115 };
            for (int i = 0; i < csq.Length; i++)
            {
                data.GSMCSQ = csq[i];
                // For hardware 0409 the values fit -113 plus twice the CSQ: 31 gives -51 and 0
                // gives -113.
                data.HardwareType = "0409";
                Assert.Equal(dbm0409[i], data.RSSI);
                // Changing HardwareType without touching GSMCSQ changes RSSI, so RSSI is computed
                // on each read.
                data.HardwareType = "0408";
                Assert.Equal(dbm[i], data.RSSI);
            }
        }
    }
}
