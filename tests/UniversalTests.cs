using System;
using System.Text;
using Xunit;

namespace BELROVEL.Hardware.Tests
{
    public class UniversalTests
    {
        [Fact]
        public void Decode_gives_one_HardwareData_per_entry_with_a_DeviceID()
        {
            // The third entry has no DeviceID and is dropped, which is why only two entries come
            // back.
            string json = """[{"DeviceID":"D1","Temp":"21.5","RH":"45","Voltage":"3.3","LatLng":"22.5,113.9"},{"DeviceID":"D2","RTC":"1705314030000"},{"Temp":"1"}]""";
            // header, frame time 2024-01-15 10:20:30, the JSON in Base64, serial and tail
            byte[] frame = Convert.FromHexString("545A0000000018010F0A141E"
                + Convert.ToHexString(Encoding.UTF8.GetBytes(Convert.ToBase64String(Encoding.UTF8.GetBytes(json))))
                + "0007A1B20D0A");

            var list = new Universal.Tcp.Decoder().Decode(frame);

            Assert.Equal(2, list.Count);
            Assert.Equal("D1", list[0].DeviceID);
            // An entry without its own RTC takes the frame time.
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30), list[0].RTC);
            Assert.Equal(21.5, list[0].Temperature);
            Assert.Equal(0.45, list[0].Humidity);
            Assert.Equal(3.3, list[0].Voltage);
            Assert.Equal("22.5,113.9", list[0].LatLng);
            Assert.Equal("D2", list[1].DeviceID);
            // an entry's own RTC is Unix milliseconds, given in the machine's local time
            Assert.Equal(new DateTime(2024, 1, 15, 10, 20, 30, DateTimeKind.Utc), list[1].RTC.ToUniversalTime());
            // A field missing from an entry is NaN, not 0.
            Assert.True(double.IsNaN(list[1].Temperature));

            // a server under a comma-decimal culture reads the same values
            var comma = CommaCulture.Run(() => new Universal.Tcp.Decoder().Decode(frame));
            Assert.Equal(21.5, comma[0].Temperature);
            Assert.Equal(3.3, comma[0].Voltage);
        }
    }
}
