/*
 * Turns one JSON report into a HardwareData, or returns null when the text cannot be decoded.
 * Decode reads the required top-level keys, then parses the nested "data" object again and fills
 * only the sections it finds. Any absent section keeps the constructor default. GetDateTime
 * handles both time fields and never throws.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using BELROVEL.Hardware.TT18D;

namespace BELROVEL.Hardware.TT18D.Http
{
    public class Decoder
    {
        public HardwareData Decode(string jsonData)
        {
            HardwareData package = new HardwareData();
            try
            {
                package.Message = jsonData;
                // If the hw, fw, imei, rtc, sn or data key is missing, the indexer returns null
                // and ToString throws. The catch turns that into a null result, and the partly
                // filled package is discarded.
                JObject _json = JObject.Parse(jsonData);
                package.HardwareType = _json["hw"].ToString();
                package.FirmwareVersion = _json["fw"].ToString();
                package.IMEI = _json["imei"].ToString();
                package.RTC = GetDateTime(_json["rtc"].ToString());
                package.ServerTime = DateTime.UtcNow;
                package.Serial = _json["sn"].ToString();
                // The data value is written back to text and parsed again, so it must itself be a
                // JSON object; an array or a plain string there throws.
                JObject _json_data = JObject.Parse(_json["data"].ToString());
                if (_json_data.Property("gps") != null)
                {
                    JObject _json_data_gps = JObject.Parse(_json_data["gps"].ToString());
                    package.Lat = Convert.ToDouble(_json_data_gps["latitude"].ToString(), CultureInfo.InvariantCulture);
                    package.Lng = Convert.ToDouble(_json_data_gps["longitude"].ToString(), CultureInfo.InvariantCulture);
                    package.TrackerTime = GetDateTime(_json_data_gps["utc"].ToString());
                }

                if (_json_data.Property("lbs") != null)
                {
                    JArray _json_data_lbs = JArray.Parse(_json_data["lbs"].ToString());
                    if (_json_data_lbs.Count <= 0) { }
                    else
                    {
                        // Each cell entry overwrites NetworkType, so the type of the last entry is
                        // kept. An entry that is not an object fails the cast and aborts the whole
                        // decode.
                        foreach (var item in _json_data_lbs)
                        {
                            string[] LACCI = new string[3];
                            JObject bs = (JObject)item;
                            string NetType = bs["type"].ToString();
                            package.NetworkType = NetType;
                            string MCC = bs["mcc"].ToString();
                            string MNC = bs["mnc"].ToString();
                            string LAC = bs["lac"].ToString();
                            string CELL = bs["cell"].ToString();
                            // A code longer than three characters loses its first character, so
                            // "0460" becomes "460" while "460" is kept as is. The lac and cell
                            // values are joined as plain text.
                            LACCI[0] = MCC.Length > 3 ? MCC.Substring(1) : MCC;
                            LACCI[1] = MNC.Length > 3 ? MNC.Substring(1) : MNC;
                            LACCI[2] = LAC + CELL;
                            package.LACCI.Add(LACCI);
                        }
                    }
                }
                if (_json_data.Property("alert") != null)
                {
                    package.DataTypeID = _json_data["alert"].ToString();
                }
                // The value is read as hex and stored as an eight-digit binary string: "1A" is 26,
                // which becomes "00011010".
                if (_json_data.Property("termsta") != null)
                {
                    package.TerminalInfo = Convert.ToString(Convert.ToInt32(_json_data["termsta"].ToString(), 16), 2).PadLeft(8, '0');
                }
                if (_json_data.Property("gsm") != null)
                {
                    JObject _json_data_gsm = JObject.Parse(_json_data["gsm"].ToString());
                    package.GSMCSQ = Convert.ToInt32(_json_data_gsm["csq"].ToString());
                    package.GSMStatus = Convert.ToString(Convert.ToInt32(_json_data_gsm["sta"].ToString(), 16), 2).PadLeft(8, '0');
                }
                if (_json_data.Property("bat") != null)
                {
                    package.VBV = Convert.ToDouble(_json_data["bat"].ToString(), CultureInfo.InvariantCulture);
                }
                if (_json_data.Property("temp") != null)
                {
                    package.Temperature = Convert.ToDouble(_json_data["temp"].ToString(), CultureInfo.InvariantCulture);
                }
                // humi is divided by 100, so a reading of 5230 is stored as 52.3; temp above is
                // stored unscaled.
                if (_json_data.Property("humi") != null)
                {
                    package.Humidity = Convert.ToDouble(_json_data["humi"].ToString(), CultureInfo.InvariantCulture) / 100;
                }
                // The reading is inverted: 0 stores 1, and any other number stores 0.
                if (_json_data.Property("light") != null)
                {
                    package.Light = Convert.ToDouble(_json_data["light"].ToString(), CultureInfo.InvariantCulture) == 0 ? 1 : 0;
                    
                }

                return package;
            }
            catch (Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// Converts using the current culture's rules. Any parse failure returns the 1970/01/01
        /// placeholder instead of throwing, so a bad rtc or utc value does not fail the decode.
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
