/*
 * Turns a raw TCP frame into device readings. Decode reads a timestamp from bytes 6 to 11. It then
 * takes the bytes from offset 12 up to the last six, reads them as Base64 text and parses the
 * result as a JSON array. DecodePackage maps each array object to a HardwareData and uses the
 * frame's timestamp as the fallback RTC.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;

namespace BELROVEL.Hardware.Universal.Tcp
{
    public class Decoder
    {
        /// <summary>
        /// Returns null if the frame fails anywhere, such as a short array, bad Base64 or JSON, or
        /// an array item that is not an object. Otherwise it returns the packages that decoded,
        /// possibly none.
        /// </summary>
        public List<HardwareData> Decode(byte[] rawMessage)
        {
            try
            {
                // Each byte's value becomes two decimal digits. BitConverter gives hex text and
                // base 16 turns it back into the number, so 0x18 becomes "24" and then the year
                // 2024.
                string yy = Convert.ToInt32(BitConverter.ToString(rawMessage, 6, 1), 16).ToString("d2");
                string MM = Convert.ToInt32(BitConverter.ToString(rawMessage, 7, 1), 16).ToString("d2");
                string dd = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2");
                string HH = Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2");
                string mm = Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2");
                string ss = Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");
                // An impossible field such as month 13 makes ParseExact throw, so the whole frame
                // yields null.
                DateTime rtc = DateTime.ParseExact("20" + yy + MM + dd + HH + mm + ss, "yyyyMMddHHmmss", null);

                // The payload starts at offset 12 and leaves out the final 6 bytes. For a 100-byte
                // frame, indexes 12 through 93 are copied.
                int rawBase64Length = rawMessage.Length - 18;
                byte[] rawBase64 = new byte[rawBase64Length];
                Array.Copy(rawMessage, 12, rawBase64, 0, rawBase64Length);
                JArray packages = JArray.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(Encoding.UTF8.GetString(rawBase64))));
                List<HardwareData> datas = new List<HardwareData>();
                foreach (JToken package in packages)
                {
                    JObject p = (JObject)package;
                    HardwareData hd = DecodePackage(p, rtc);
                    // A package that fails to decode comes back null and is dropped without
                    // failing the rest.
                    if (hd != null) datas.Add(hd);
                }
                return datas;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Any exception, such as a missing DeviceID making obj["DeviceID"] null, returns null for
        /// this package only.
        /// </summary>
        private HardwareData DecodePackage(JObject obj, DateTime rtc)
        {
            HardwareData data = new HardwareData();
            try
            {
                data.Message = obj.ToString();
                data.DeviceID = obj["DeviceID"].ToString();
                data.ServerTime = DateTime.UtcNow;
                data.RTC = rtc;

                // A package RTC in Unix milliseconds replaces the frame time and is converted to
                // local time.
                if (obj.Property("RTC") != null)
                    data.RTC = DateTimeOffset.FromUnixTimeMilliseconds(Convert.ToInt64(obj["RTC"].ToString())).LocalDateTime;

                if (obj.Property("Temp") != null)
                    data.Temperature = Convert.ToDouble(obj["Temp"].ToString(), CultureInfo.InvariantCulture);

                // RH is divided by 100, so 55 is stored as 0.55.
                if (obj.Property("RH") != null)
                    data.Humidity = Convert.ToDouble(obj["RH"].ToString(), CultureInfo.InvariantCulture) / 100.0;

                if (obj.Property("Voltage") != null)
                    data.Voltage = Convert.ToDouble(obj["Voltage"].ToString(), CultureInfo.InvariantCulture);

                if (obj.Property("LatLng") != null)
                    data.LatLng = obj["LatLng"].ToString();

                return data;
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
