using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Text.RegularExpressions;
namespace BELROVEL.Hardware.TT19.MQTT
{
    /// <summary>
    /// Decodes the JSON form of a TT19 report received over MQTT into HardwareData.
    /// </summary>
    public class Decoder
    {
        /// <summary>
        /// Any exception, such as a missing required key or a value that will not convert, makes
        /// this return null instead of a partial result.
        /// </summary>
        public HardwareData Decode(string jsonData)
        {
            HardwareData res = new HardwareData();
            try
            {
                res.Message = jsonData;

                // Indexing a missing top-level key gives null and ToString then throws, so "hw",
                // "fw", "imei", "rtc", "sn" and "data" must all be present.
                JObject root = JObject.Parse(jsonData);
                res.HardwareType = root["hw"].ToString();
                res.FirmwareVersion = root["fw"].ToString();
                res.IMEI = root["imei"].ToString();
                res.RTC = GetDateTime(root["rtc"].ToString());
                res.ServerTime = DateTime.UtcNow;
                res.Serial = root["sn"].ToString();

                // Parsing the text again lets "data" arrive as a nested object or as a JSON
                // string. "gps" and "gsm" are handled the same way.
                JObject data = JObject.Parse(root["data"].ToString());
                if (data.Property("gps") != null)
                {
                    JObject gps = JObject.Parse(data["gps"].ToString());

                    res.Lat = Convert.ToDouble(gps["latitude"].ToString(), CultureInfo.InvariantCulture);
                    res.Lng = Convert.ToDouble(gps["longitude"].ToString(), CultureInfo.InvariantCulture);
                    res.Direction = Convert.ToDouble(gps["angle"].ToString(), CultureInfo.InvariantCulture);
                    res.Speed = Convert.ToDouble(gps["speed"].ToString(), CultureInfo.InvariantCulture);
                    res.TrackerTime = GetDateTime(gps["utc"].ToString());
                    // Every mode other than "gps" counts as LACCI.
                    if (gps["mode"].ToString() == "gps")
                    {
                        res.LocationSource = "GPS";
                    }
                    else
                    {
                        res.LocationSource = "LACCI";
                    }
                }
                if (data.Property("lbs") != null)
                {
                    JArray arr = JArray.Parse(data["lbs"].ToString());
                    if (arr.Count > 0)
                    {
                        foreach (JToken lbs in arr)
                        {
                            string[] tmp = new string[3];
                            JObject aps = (JObject)lbs;

                            string networkType = aps["type"].ToString();
                            // Set per entry, so the last entry's type is the one kept.
                            res.NetworkType = networkType;

                            string mcc = aps["mcc"].ToString();
                            string mnc = aps["mnc"].ToString();
                            string lac = aps["lac"].ToString();
                            string cell = aps["cell"].ToString();
                            // Codes over three characters drop their first character, e.g. "0466"
                            // gives "466".
                            tmp[0] = mcc.Length > 3 ? mcc.Substring(1) : mcc;
                            tmp[1] = mnc.Length > 3 ? mnc.Substring(1) : mnc;
                            // Textual concatenation, e.g. lac "1234" and cell "5678" give
                            // "12345678".
                            tmp[2] = lac + cell;
                            res.LACCI.Add(tmp);
                        }
                    }
                }
                if (data.Property("alert") != null)
                {
                    res.DataTypeID = data["alert"].ToString();
                }
                if (data.Property("termsta") != null)
                {
                    // Hex to an 8-character bit string, e.g. "1A" gives "00011010". Longer strings
                    // result above FF.
                    res.TerminalInfo = Convert.ToString(Convert.ToInt32(data["termsta"].ToString(), 16), 2).PadLeft(8, '0');
                }
                if (data.Property("gsm") != null)
                {
                    JObject gsm = JObject.Parse(data["gsm"].ToString());

                    res.GSMCSQ = Convert.ToInt32(gsm["csq"].ToString());
                    res.GSMStatus = Convert.ToString(Convert.ToInt32(gsm["sta"].ToString(), 16), 2).PadLeft(8, '0');
                }
                if (data.Property("bat") != null)
                {
                    res.Battery = Convert.ToDouble(data["bat"].ToString(), CultureInfo.InvariantCulture);
                }
                // Absent readings stay NaN. Light and Vibration are left as they were.
                res.Temperature = double.NaN;
                res.Temperature1 = double.NaN;
                res.Humidity = double.NaN;
                res.Humidity1 = double.NaN;
                if (data.Property("temp_in") != null)
                {
                    res.Temperature = Convert.ToDouble(data["temp_in"].ToString(), CultureInfo.InvariantCulture);
                }
                if (data.Property("humi_in") != null)
                {
                    // Kept as a fraction, e.g. "55" gives 0.55.
                    res.Humidity = Convert.ToDouble(data["humi_in"].ToString(), CultureInfo.InvariantCulture) / 100;
                }
                if (data.Property("temp_ext_s") != null)
                {
                    res.Temperature1 = Convert.ToDouble(data["temp_ext_s"].ToString(), CultureInfo.InvariantCulture);
                }
                if (data.Property("temp_ext") != null)
                {
                    // Applied after temp_ext_s, so temp_ext takes precedence when both exist.
                    res.Temperature1 = Convert.ToDouble(data["temp_ext"].ToString(), CultureInfo.InvariantCulture);
                }
                if (data.Property("humi_ext") != null)
                {
                    res.Humidity1 = Convert.ToDouble(data["humi_ext"].ToString(), CultureInfo.InvariantCulture) / 100;
                }
                if (data.Property("light") != null)
                {
                    res.Light = Convert.ToDouble(data["light"].ToString(), CultureInfo.InvariantCulture);
                }
                if (data.Property("shock") != null)
                {
                    // e.g. "0.25" gives 250.
                    res.Vibration = Convert.ToDouble(data["shock"].ToString(), CultureInfo.InvariantCulture) * 1000;
                }

                if (data.Property("wifi") != null)
                {
                    JArray arr = JArray.Parse(data["wifi"].ToString());
                    if (arr.Count > 0)
                    {
                        foreach (JToken wifi in arr)
                        {
                            string[] tmp = new string[2];
                            JObject aps = (JObject)wifi;
                            string mac = aps["mac"].ToString();
                            // A non-integer rssi fails the whole report.
                            int rssi = Convert.ToInt32(aps["rssi"].ToString());
                            // Entries with a MAC that is not six colon-separated hex pairs are
                            // added with a null MAC.
                            if (Regex.IsMatch(mac, "^([0-9a-fA-F]{2}:){5}[0-9a-fA-F]{2}$"))
                            {
                                tmp[0] = mac;
                            }
                            tmp[1] = rssi.ToString();
                            res.WiFi.Add(tmp);
                        }
                    }
                }
                return res;
            }
            catch (Exception)
            {

            }
            return null;
        }
        /// <summary>
        /// Uses the current culture. On failure it returns 1970-01-01 rather than throwing.
        /// </summary>
        public DateTime GetDateTime(string dt)
        {
            try
            {
                return Convert.ToDateTime(dt);
            }
            catch (Exception)
            {

            }
            return Convert.ToDateTime("1970/01/01");
        }
    }
}
