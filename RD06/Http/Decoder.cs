using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BELROVEL.Hardware.RD06.Http
{
    /// <summary>
    /// Turns the device's JSON upload into a gateway record and per-tag lists. Every method returns
    /// null instead of throwing.
    /// </summary>
    public class Decoder
    {
        /// <summary>
        /// hw, fw, imei, rtc, sn and data are required, and a missing key makes the whole packet
        /// null. Every member inside data is optional.
        /// </summary>
        public HardwareData Decode(string jsonData)
        {
            HardwareData packet = new HardwareData();
            try
            {
                packet.Message = jsonData;

                JObject jsonObject = JObject.Parse(jsonData);
                packet.HardwareType = jsonObject["hw"].ToString();
                packet.FirmwareVersion = jsonObject["fw"].ToString();
                packet.IMEI = jsonObject["imei"].ToString();
                packet.RTC = GetDateTime(jsonObject["rtc"].ToString());
                packet.ServerTime = DateTime.UtcNow;
                packet.Serial = jsonObject["sn"].ToString();

                // data is serialized and parsed again, so it must be a JSON object. An array or
                // scalar there fails the whole packet.
                JObject jsonObjectData = JObject.Parse(jsonObject["data"].ToString());
                if (jsonObjectData.Property("lac") != null && jsonObjectData.Property("cell") != null)
                {
                    // LACCI holds a single entry whose first two fields are fixed. The third is
                    // lac and cell joined as text, e.g. "1234" and "5678" give "12345678".
                    packet.LACCI = new List<string[]>() { new string[] { "460", "0", jsonObjectData["lac"].ToString() + jsonObjectData["cell"].ToString() } };
                }

                if (jsonObjectData.Property("alert") != null)
                {
                    packet.DataTypeID = jsonObjectData["alert"].ToString();
                }

                if (jsonObjectData.Property("gsm") != null)
                {
                    JObject gsmObject = JObject.Parse(jsonObjectData["gsm"].ToString());
                    packet.GSMCSQ = Convert.ToInt32(gsmObject["csq"].ToString());
                    // sta becomes a zero-padded binary string, e.g. 5 gives "00000101". Values
                    // above 255 give more than eight digits, because PadLeft never truncates.
                    packet.GSMStatus = Convert.ToString(Convert.ToInt32(gsmObject["sta"].ToString()), 2).PadLeft(8, '0');
                }

                if (jsonObjectData.Property("bat") != null)
                {
                    // Invariant culture keeps "3.6" parsing as 3.6 on servers whose locale uses a
                    // decimal comma.
                    packet.VBV = Convert.ToDouble(jsonObjectData["bat"].ToString(), CultureInfo.InvariantCulture);
                }

                if (jsonObjectData.Property("exvol") != null)
                {
                    packet.VCV = Convert.ToDouble(jsonObjectData["exvol"].ToString(), CultureInfo.InvariantCulture);
                }

                return packet;
            }
            catch (Exception)
            {
            }

            return null;
        }


        /// <summary>
        /// Builds one record per element of data.tag06 and copies IMEI and Serial from the gateway
        /// packet. A missing data or tag06 key, a non-object element, or one bad required field
        /// discards the whole batch as null, not just that row.
        /// </summary>
        public List<BELROVEL.Hardware.TAG06.HardwareData> DecodeTAG06(HardwareData packet, string jsonData)
        {
            try
            {
                List<BELROVEL.Hardware.TAG06.HardwareData> items = new List<Hardware.TAG06.HardwareData>();
                JObject jsonObject = JObject.Parse(jsonData);
                // A tag06 value that reads as an empty string yields an empty list, not null.
                if (jsonObject["data"]["tag06"].ToString() != "")
                {
                    foreach (JObject row in JArray.Parse(jsonObject["data"]["tag06"].ToString()))
                    {
                        BELROVEL.Hardware.TAG06.HardwareData item = new BELROVEL.Hardware.TAG06.HardwareData();
                        item.IMEI = packet.IMEI;
                        item.SN = row["id"].ToString();
                        // id, temp and bat are required in every row. humi, rssi and rtc are
                        // optional and stay unset when absent.
                        item.Temperature = Convert.ToDouble(row["temp"].ToString(), CultureInfo.InvariantCulture);
                        if (row.Property("humi") != null)
                        {
                            // humi arrives as integer hundredths, e.g. 4550 gives 45.5. Decimal
                            // text such as "45.5" throws and drops the batch.
                            item.Humidity = Convert.ToInt32(row["humi"].ToString()) / 100d;
                        }

                        if (row.Property("rssi") != null)
                        {
                            item.RSSI = Convert.ToDouble(row["rssi"].ToString(), CultureInfo.InvariantCulture);
                        }

                        item.VBV = Convert.ToDouble(row["bat"].ToString(), CultureInfo.InvariantCulture);

                        if (row.Property("rtc") != null)
                        {
                            item.RTC = GetDateTime(row["rtc"].ToString());
                        }

                        item.Serial = packet.Serial;
                        // Message keeps the row's own JSON, so each record can be traced without
                        // the rest of the upload.
                        item.Message = row.ToString();
                        items.Add(item);
                    }
                }
                return items;
            }
            catch(Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// Same row rules as DecodeTAG06, read from data.tag07.
        /// </summary>
        public List<BELROVEL.Hardware.TAG07.HardwareData> DecodeTAG07(HardwareData packet, string jsonData)
        {
            try
            {
                List<BELROVEL.Hardware.TAG07.HardwareData> items = new List<Hardware.TAG07.HardwareData>();
                JObject jsonObject = JObject.Parse(jsonData);
                if (jsonObject["data"]["tag07"].ToString() != "")
                {
                    foreach (JObject row in JArray.Parse(jsonObject["data"]["tag07"].ToString()))
                    {
                        BELROVEL.Hardware.TAG07.HardwareData item = new BELROVEL.Hardware.TAG07.HardwareData();
                        item.IMEI = packet.IMEI;
                        item.SN = row["id"].ToString();
                        item.Temperature = Convert.ToDouble(row["temp"].ToString(), CultureInfo.InvariantCulture);
                        if (row.Property("humi") != null)
                        {
                            item.Humidity = Convert.ToInt32(row["humi"].ToString()) / 100d;
                        }

                        if (row.Property("rssi") != null)
                        {
                            item.RSSI = Convert.ToDouble(row["rssi"].ToString(), CultureInfo.InvariantCulture);
                        }

                        item.VBV = Convert.ToDouble(row["bat"].ToString(), CultureInfo.InvariantCulture);

                        if (row.Property("rtc") != null)
                        {
                            item.RTC = GetDateTime(row["rtc"].ToString());
                        }

                        item.Serial = packet.Serial;
                        item.Message = row.ToString();
                        items.Add(item);
                    }
                }
                return items;
            }
            catch (Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// Reads data.tag11, where only id is required. voltage, current, rssi, bat and rtc are
        /// optional.
        /// </summary>
        public List<BELROVEL.Hardware.DTU01.HardwareData> DecodePackageTAG11(HardwareData packet, string jsonData)
        {
            try
            {
                List<BELROVEL.Hardware.DTU01.HardwareData> items = new List<Hardware.DTU01.HardwareData>();
                JObject jsonObject = JObject.Parse(jsonData);
                if (jsonObject["data"]["tag11"].ToString() != "")
                {
                    foreach (JObject row in JArray.Parse(jsonObject["data"]["tag11"].ToString()))
                    {
                        BELROVEL.Hardware.DTU01.HardwareData item = new BELROVEL.Hardware.DTU01.HardwareData();
                        item.IMEI = packet.IMEI;
                        item.SN = row["id"].ToString();

                        if (row.Property("voltage") != null)
                        {
                            item.V = Convert.ToDouble(row["voltage"].ToString(), CultureInfo.InvariantCulture);
                        }

                        if (row.Property("current") != null)
                        {
                            item.A = Convert.ToDouble(row["current"].ToString(), CultureInfo.InvariantCulture);
                        }

                        if (row.Property("rssi") != null)
                        {
                            item.RSSI = Convert.ToDouble(row["rssi"].ToString(), CultureInfo.InvariantCulture);
                        }

                        if (row.Property("bat") != null)
                        {
                            item.VBV = Convert.ToDouble(row["bat"].ToString(), CultureInfo.InvariantCulture);
                        }

                        if (row.Property("rtc") != null)
                        {
                            item.RTC = GetDateTime(row["rtc"].ToString());
                        }

                        item.Serial = packet.Serial;
                        item.Message = row.ToString();
                        items.Add(item);
                    }
                }
                return items;
            }
            catch (Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// Parses a twelve-digit yyMMddHHmmss stamp with the century 20 prefixed, so years run
        /// 2000-2099. Example: "210425182021" gives 2021-04-25 18:20:21, with no time-zone
        /// conversion.
        /// </summary>
        public DateTime GetDateTime(string dt)
        {
            try
            {
                string yy = dt.Substring(0, 2);
                string mon = dt.Substring(2, 2);
                string dd = dt.Substring(4, 2);
                string hh = dt.Substring(6, 2);
                string min = dt.Substring(8, 2);
                string ss = dt.Substring(10, 2);
                return Convert.ToDateTime("20" + yy + "/" + mon + "/" + dd + " " + hh + ":" + min + ":" + ss);
            }
            catch (Exception)
            {

            }
            // Short or unparseable input returns 1970-01-01 instead of throwing, so callers see
            // that date rather than an error.
            return Convert.ToDateTime("1970/01/01");
        }
    }
}
