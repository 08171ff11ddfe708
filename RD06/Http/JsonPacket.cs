/*
 * Turns a reader's JSON upload into a DataPacket and into lists of TAG06 or TAG07 tag readings.
 * DecodePackage reads the top-level keys and then the optional keys inside the nested data object.
 * Each tag decoder parses the same JSON text again on its own and walks the data.tag06 or
 * data.tag07 array. All three use GetDateTime for yyMMddHHmmss clock strings. The three decode
 * methods catch every exception and return null, so callers must test for null.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using BELROVEL.Hardware.RD06;
using BELROVEL.Hardware.TAG06;
using BELROVEL.Hardware.TAG07;

namespace BELROVEL.Hardware.RD06.Http
{
    public class JsonPacket
    {
        /// <summary>
        /// The keys hw, fw, imei, rtc, sn and data are required: indexing a missing key gives null,
        /// and ToString on it throws, which ends in the catch and returns null. Optional keys are
        /// guarded by Property checks, so when they are missing the constructor defaults remain.
        /// </summary>
        public DataPacket DecodePackage(string jsonData)
        {
            DataPacket packet = new DataPacket();
            try
            {
                packet.Message = jsonData;
                JObject json = JObject.Parse(jsonData);
                packet.HardwareType = json["hw"].ToString();
                packet.FirmwareVersion = json["fw"].ToString();
                packet.IMEI = json["imei"].ToString();
                packet.RTC = GetDateTime(json["rtc"].ToString());
                packet.ServerTime = DateTime.UtcNow;
                packet.Serial = json["sn"].ToString();
                // data is turned back into text and parsed again, so if data is not a JSON object,
                // Parse throws and the whole packet is dropped.
                JObject data = JObject.Parse(json["data"].ToString());

                if (data.Property("lac") != null && data.Property("cell") != null)
                {
                    // The two values are joined with no separator: lac "12" and cell "345" give
                    // "12345".
                    packet.LACCI = data["lac"].ToString() + data["cell"].ToString();
                }

                if (data.Property("alert") != null)
                {
                    packet.Alram = data["alert"].ToString();
                }

                if (data.Property("gsm") != null)
                {
                    JObject gsm = JObject.Parse(data["gsm"].ToString());

                    packet.GSMCSQ = Convert.ToInt32(gsm["csq"].ToString());
                    // sta becomes a binary string padded to 8 characters: 5 gives "101" and then
                    // "00000101". PadLeft never truncates, so values above 255 give more than 8
                    // characters.
                    packet.GSMStatus = Convert.ToString(Convert.ToInt32(gsm["sta"].ToString()), 2).PadLeft(8, '0');
                }

                if (data.Property("bat") != null)
                {
                    // InvariantCulture makes the dot the decimal separator whatever the server
                    // locale, so "3.6" parses as 3.6.
                    packet.VBV = Convert.ToDouble(data["bat"].ToString(), CultureInfo.InvariantCulture);
                }

                if (data.Property("exvol") != null)
                {
                    packet.VCV = Convert.ToDouble(data["exvol"].ToString(), CultureInfo.InvariantCulture);
                }

                return packet;

            }
            catch (Exception)
            {
            }
            return null;
        }
        /// <summary>
        /// Builds one TAG06 TagPacket per element of data.tag06. A missing data or tag06 key throws
        /// and returns null, while an empty-string tag06 returns an empty list. Any element that
        /// fails to parse drops the whole list.
        /// </summary>
        public List<BELROVEL.Hardware.TAG06.TagPacket> DecodePackageTAG06(DataPacket packet,string jsonData)
        {
            try
            {
                List<BELROVEL.Hardware.TAG06.TagPacket> tagList = new List<BELROVEL.Hardware.TAG06.TagPacket>();
                JObject json = JObject.Parse(jsonData);
                if (json["data"]["tag06"].ToString() != "")
                {
                    JArray tag06 = JArray.Parse(json["data"]["tag06"].ToString());
                    foreach (JObject tag in tag06)
                    {
                        BELROVEL.Hardware.TAG06.TagPacket tagPacket = new BELROVEL.Hardware.TAG06.TagPacket();
                        // id, temp and bat are required for each tag; humi, rssi and rtc are
                        // optional and leave those properties unset when absent.
                        tagPacket.SN = tag["id"].ToString();
                        tagPacket.Temperature = Convert.ToDouble(tag["temp"].ToString(), CultureInfo.InvariantCulture);

                        if (tag.Property("humi") != null)
                        {
                            // humi is an integer in hundredths, so 5432 gives 54.32. A humi with a
                            // decimal point makes ToInt32 throw, and the list becomes null.
                            tagPacket.Humidity = Convert.ToInt32(tag["humi"].ToString()) / 100.0;
                        }

                        if (tag.Property("rssi") != null)
                        {
                            tagPacket.Rssi = Convert.ToDouble(tag["rssi"].ToString(), CultureInfo.InvariantCulture);
                        }

                        tagPacket.VBV = Convert.ToDouble(tag["bat"].ToString(), CultureInfo.InvariantCulture);

                        if (tag.Property("rtc") != null)
                        {
                            tagPacket.RTC = GetDateTime(tag["rtc"].ToString());
                        }

                        tagList.Add(tagPacket);
                    }
                }

                return tagList;
            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Follows the same steps as DecodePackageTAG06, but over data.tag07 into TAG07 TagPacket
        /// objects, so a change to the field mapping must be made in both methods.
        /// </summary>
        public List<BELROVEL.Hardware.TAG07.TagPacket> DecodePackageTAG07(DataPacket packet, string jsonData)
        {
            try
            {
                List<BELROVEL.Hardware.TAG07.TagPacket> tagList = new List<BELROVEL.Hardware.TAG07.TagPacket>();
                JObject json = JObject.Parse(jsonData);

                if (json["data"]["tag07"].ToString() != "")
                {
                    JArray tag07 = JArray.Parse(json["data"]["tag07"].ToString());
                    foreach (JObject tag in tag07)
                    {
                        BELROVEL.Hardware.TAG07.TagPacket tagPacket = new BELROVEL.Hardware.TAG07.TagPacket();
                        tagPacket.SN = tag["id"].ToString();
                        tagPacket.Temperature = Convert.ToDouble(tag["temp"].ToString(), CultureInfo.InvariantCulture);

                        if (tag.Property("humi") != null)
                        {
                            tagPacket.Humidity = Convert.ToInt32(tag["humi"].ToString()) / 100.0;
                        }

                        if (tag.Property("rssi") != null)
                        {
                            tagPacket.Rssi = Convert.ToDouble(tag["rssi"].ToString(), CultureInfo.InvariantCulture);
                        }

                        tagPacket.VBV = Convert.ToDouble(tag["bat"].ToString(), CultureInfo.InvariantCulture);

                        if (tag.Property("rtc") != null)
                        {
                            tagPacket.RTC = GetDateTime(tag["rtc"].ToString());
                        }

                        tagList.Add(tagPacket);

                    }
                }

                return tagList;

            }
            catch (Exception)
            {
               
            }
            return null;
        }


        /// <summary>
        /// Reads the first 12 characters as yy MM dd HH mm ss and puts the century "20" in front,
        /// so "210425182021" gives 2021/04/25 18:02:21. Characters after the twelfth are ignored. A
        /// string that is too short, or that holds an impossible date, falls back to 1970/01/01.
        /// </summary>
        public DateTime GetDateTime(string dt)
        {
            try
            {
                //20210425182021
                string YY = dt.Substring(0, 2);
                string MM =dt.Substring(2, 2);
                string dd = dt.Substring(4, 2);
                string HH = dt.Substring(6, 2);
                string mm = dt.Substring(8, 2);
                string ss = dt.Substring(10, 2);

                return Convert.ToDateTime("20" + YY + "/" + MM + "/" + dd + " " + HH + ":" + mm + ":"+ ss);
            }
            catch (Exception)
            {
                
            }
            return Convert.ToDateTime("1970/01/01");

        }
    }
}
