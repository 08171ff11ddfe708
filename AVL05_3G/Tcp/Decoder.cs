/*
 * Parses one binary tracker packet into a HardwareData and unpacks its tag sensor list. Decode
 * reads a fixed header (type, firmware, IMEI, device clock) at offsets 6 to 25. It then walks
 * length-prefixed blocks from offset 26, where each block's two-byte big-endian length tells where
 * the next block starts. The fix, status and tag blocks are decoded, and the second block is only
 * skipped. GetTag06List turns the tag block into comma-separated text stored on the packet, which
 * DecodeTagPackage_TAG06 later splits back into per-tag objects.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using BELROVEL.Hardware.TAG06;

namespace BELROVEL.Hardware.AVL05_3G.Tcp
{
    public class Decoder
    {
        public HardwareData Decode(byte[] rawMessage)
        {
            // Start from defaults so that empty or skipped blocks still leave usable values.
            HardwareData data = new HardwareData();
            try
            {
                // Keeps the whole packet as uppercase hex without dashes; for example, bytes 0x0A
                // 0xFF become "0AFF".
                data.Message = BitConverter.ToString(rawMessage).Replace("-", "");

                //设备型号（6 - 7）
                data.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");
                //固件版本(8 - 11))
                data.FirmwareVersion = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2") + "."
                    + Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2") + "."
                    + Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2") + "."
                    + Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");
                //IMEI(12-19)
                data.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);


                //设备时间(20-25)
                string Year = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
                // Each clock byte is read as a decimal number padded to two digits, so 0x09 gives
                // "09". A byte above 99 yields three digits and makes the exact parse below fail.
                string Month = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
                string Day = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
                string Hour = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
                string Minute = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
                string Second = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");
                try
                {
                    // The year is taken as 2000 plus the byte value. On a bad date, RTC keeps the
                    // 1970 default instead of failing the whole decode.
                    data.RTC = DateTime.ParseExact("20" + Year + Month + Day + Hour + Minute + Second, "yyyyMMddHHmmss", null);
                }
                catch (Exception) { }

                // The first length-prefixed block begins right after the 26-byte header; the
                // offsets below are relative to it.
                int currentIndex = 26;  //当前索引

                //ID包1

                //ID包1长度
                int OIB_Length = rawMessage[currentIndex] * 256 + rawMessage[currentIndex + 1];

                //定位包长度为0时无卫星信息，直接解析ID包2
                if (OIB_Length > 0)
                {
                    // Fix block layout after the length: satellites at +2, latitude +3..+6,
                    // longitude +7..+10, fix time +11..+16, speed +17..+18, mileage +19..+21,
                    // flags +22..+23.
                    data.SatelliteNumber = rawMessage[currentIndex + 2]; //卫星数
                    // The raw value is in ten-thousandths of a minute, so 18000000 / 10000 / 60
                    // gives 30 degrees. The hemisphere sign is applied after the flags are read.
                    data.Lat = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, currentIndex + 3, 4).Replace("-", ""), 16)) / 10000.0 / 60;    //纬度
                    data.Lng = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, currentIndex + 7, 4).Replace("-", ""), 16)) / 10000.0 / 60;    //经度
                    //位置时间
                    try
                    {
                        Year = Convert.ToInt32(BitConverter.ToString(rawMessage, currentIndex + 11, 1), 16).ToString("d2");
                        Month = Convert.ToInt32(BitConverter.ToString(rawMessage, currentIndex + 12, 1), 16).ToString("d2");
                        Day = Convert.ToInt32(BitConverter.ToString(rawMessage, currentIndex + 13, 1), 16).ToString("d2");
                        Hour = Convert.ToInt32(BitConverter.ToString(rawMessage, currentIndex + 14, 1), 16).ToString("d2");
                        Minute = Convert.ToInt32(BitConverter.ToString(rawMessage, currentIndex + 15, 1), 16).ToString("d2");
                        Second = Convert.ToInt32(BitConverter.ToString(rawMessage, currentIndex + 16, 1), 16).ToString("d2");
                        data.TrackerTime = DateTime.ParseExact("20" + Year + Month + Day + Hour + Minute + Second, "yyyyMMddHHmmss", null);
                    }
                    catch (Exception)
                    {
                        // If the fix time cannot be parsed, the device clock stands in for it.
                        data.TrackerTime = data.RTC;
                    }

                    //定位速度
                    data.Speed = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, currentIndex + 17, 2).Replace("-", ""), 16)) / 100 * 1.852;
                    // Speed is a two-byte value in hundredths, multiplied by 1.852 (the knot to
                    // km/h factor) and then rounded. For example, raw 1000 gives 10 × 1.852 =
                    // 18.52.
                    data.Speed = Math.Round(data.Speed, 2);
                    //定位时里程
                    data.Mileage = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, currentIndex + 19, 3).Replace("-", ""), 16)) / 1000;

                    //定位标识
                    byte[] LocationFlag = new byte[2];
                    // The first flag byte becomes an 8-character bit string, most significant bit
                    // first. Substring(4) is therefore mask 0x08, (5) is 0x04, (6) is 0x02 and (7)
                    // is 0x01.
                    Array.Copy(rawMessage, currentIndex + 22, LocationFlag, 0, 2);
                    string Bits = Convert.ToString(LocationFlag[0], 2).PadLeft(8, '0');
                    data.GPRMCState = !Convert.ToBoolean(Int32.Parse(Bits.Substring(4, 1))) ? "V" : "A"; //数据是否有效：D4
                    data.NS = !Convert.ToBoolean(Int32.Parse(Bits.Substring(5, 1))) ? "S" : "N";         //南北 D5
                    data.WE = !Convert.ToBoolean(Int32.Parse(Bits.Substring(6, 1))) ? "E" : "W";      //东西 D6
                    // The lowest flag bit is the ninth bit of the heading and is added to the
                    // second byte, giving 0 to 511. For example, first byte 0x0D and second byte
                    // 0x2C give A, N, E and 256 + 44 = 300.
                    Int32 D8D9 = (Convert.ToInt32(Bits.Substring(7, 1)) * 256);
                    data.Direction = Convert.ToInt32(BitConverter.ToString(LocationFlag, 1, 1), 16) + D8D9;
                    // The hemisphere sign is applied only here, so Lat and Lng end as signed
                    // degrees.
                    if (data.NS == "S")
                    {
                        data.Lat = data.Lat * (-1);
                    }
                    if (data.WE.ToUpper() != "E")
                    {
                        data.Lng = data.Lng * (-1);
                    }
                }

                // Skips the two length bytes plus the block body; with an empty fix block, the
                // next length sits at offset 28. The second block is never read, and only its
                // length is used to find the third.
                int index = currentIndex + OIB_Length + 2;

                //ID包2

                //ID包2长度
                int OIB2_Length = rawMessage[index] * 256 + rawMessage[index + 1];

                //ID包3长度位置
                int OIB3_Location = index + OIB2_Length + 2;
                //ID包3长度
                int OIB3_Length = rawMessage[OIB3_Location] * 256 + rawMessage[OIB3_Location + 1];

                //终端状态
                if (OIB3_Length > 0)
                {
                    // Status block layout: type byte at +2, terminal info byte at +3, 16 status
                    // bits at +4..+5, signal at +6, GSM byte at +7, then four two-byte readings at
                    // +8..+15.
                    data.DataTypeID = BitConverter.ToString(rawMessage, OIB3_Location + 2, 1).Replace("-", "");
                    string Bits = Convert.ToString(rawMessage[OIB3_Location + 3], 2).PadLeft(8, '0');
                    // The leftmost character is the top bit of the terminal info byte. The next
                    // character is the end-of-packet flag, which is 0 or 1.
                    data.VCS = Bits.Substring(0, 1);
                    data.isEndPack = Convert.ToInt32(Bits.Substring(1, 1));
                    data.TerminalInfo = Bits;
                    //status
                    data.Status = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, OIB3_Location + 4, 2).Replace("-", ""), 16), 2);
                    // Pads the status bits to 16 and then drops the first four, so Status holds
                    // the low 12 bits. For example, 0x8003 gives 000000000011.
                    int sLength = data.Status.Length;
                    string fillString = "";
                    for (int i = 0; i < 16 - sLength; i++)
                    {
                        fillString += "0";
                    }
                    data.Status = (fillString + data.Status).Substring(4);
                    data.GSMCSQ = rawMessage[OIB3_Location + 6];
                    //GSM终端状态
                    data.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, OIB3_Location + 7, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                    // Each of the four readings is a big-endian value in hundredths, so 0x04B0 =
                    // 1200 gives 12.00.
                    data.VBV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, OIB3_Location + 8, 2).Replace("-", ""), 16)) / 100;
                    data.VCV= Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, OIB3_Location + 10, 2).Replace("-", ""), 16)) / 100;
                    data.ADA = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, OIB3_Location + 12, 2).Replace("-", ""), 16)) / 100;
                    data.ADB = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, OIB3_Location + 14, 2).Replace("-", ""), 16)) / 100;                   
                }

                //ID包4：TAG06列表
                int OIB4_Location = OIB3_Location + OIB3_Length + 2;
                // The fourth block follows the third the same way, two bytes past its length
                // field, even when the third block is empty.
                int OIB4_Length = rawMessage[OIB4_Location] * 256 + rawMessage[OIB4_Location + 1];
                // Tags are read only when the block's first byte is 5. The copy skips that byte,
                // so the payload is one byte shorter than the stated length.
                if (OIB4_Length > 0 && rawMessage[OIB4_Location + 2] == 5)
                {
                    byte[] OIB4Rec = new byte[OIB4_Length - 1];
                    Array.Copy(rawMessage, OIB4_Location + 3, OIB4Rec, 0, OIB4Rec.Length);
                    // A payload too short for its tag count makes GetTag06List return an empty
                    // string instead of raising an error here.
                    data.TagIDList = GetTag06List(OIB4Rec);
                }

                //序号
                index = rawMessage.Length - 6;
                // The serial number is the two bytes starting six from the end, read big-endian,
                // independent of the block walk above.
                byte[] serialNumByte = new byte[2];
                Array.Copy(rawMessage, index, serialNumByte, 0, 2);
                data.Serial = Convert.ToInt32(BitConverter.ToString(serialNumByte).Replace("-", ""), 16).ToString();
                return data;
            }
            catch (Exception) { }
            // Any out-of-range index or bad hex during decoding lands here, so callers must handle
            // a null result.
            return null;
        }

        /// <summary>
        /// Rebuilds per-tag objects from the comma-separated text produced by GetTag06List, where
        /// each entry is SN_voltage_temperature_humidity.
        /// </summary>
        public List<BELROVEL.Hardware.TAG06.HardwareData> DecodeTagPackage_TAG06(HardwareData packet)
        {
            string[] TagList = packet.TagIDList.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<BELROVEL.Hardware.TAG06.HardwareData> TagDataList = new List<BELROVEL.Hardware.TAG06.HardwareData>();
            for (int i = 0; i < TagList.Length; i++)
            {
                string tagItem = TagList[i];
                BELROVEL.Hardware.TAG06.HardwareData TagData = new BELROVEL.Hardware.TAG06.HardwareData();
                // Each entry needs four underscore-separated parts; with fewer, the indexing
                // throws out of this method.
                TagData.SN = tagItem.Split('_')[0];
                // A "Null" field is left unassigned on the tag object. Numbers are parsed with the
                // invariant culture, matching how GetTag06List wrote them.
                if (tagItem.Split('_')[1] != "Null")
                    TagData.VBV = Convert.ToDouble(tagItem.Split('_')[1], CultureInfo.InvariantCulture);
                if (tagItem.Split('_')[2] != "Null")
                    TagData.Temperature = Convert.ToDouble(tagItem.Split('_')[2], CultureInfo.InvariantCulture);
                if (tagItem.Split('_')[3] != "Null")
                    TagData.Humidity = Convert.ToDouble(tagItem.Split('_')[3], CultureInfo.InvariantCulture);
                TagData.Message = tagItem;
                TagDataList.Add(TagData);
            }

            return TagDataList;
        }

        /// <summary>
        /// The first byte is the tag count, followed by one 10-byte record per tag. Each record is
        /// written as SN_voltage_temperature_humidity, and records are joined by commas.
        /// </summary>
        private string GetTag06List(byte[] rawMessage)
        {
            try
            {
                int cnt = rawMessage[0];
                int len = 10;
                string TagLists = "";
                for (int i = 0; i < cnt; i++)
                {
                    // Record i starts at 1 + 10 × i. If the payload ends early, ToString throws
                    // and the whole list becomes empty.
                    string BaseTagMessage = BitConverter.ToString(rawMessage, 1 + len * i, len).Replace("-", "");
                    string TagMessage = "";
                    if (BaseTagMessage.Length >= len * 2)
                    {
                        // Hex characters 0-7 (bytes 0-3) are the serial, and byte 4 is not used.
                        // Bytes 5-6 give voltage in thousandths, so 0x0BB8 = 3000 gives 3.
                        TagMessage += BaseTagMessage.Substring(0, 8) + "_";
                        TagMessage += (Convert.ToDouble(Convert.ToInt32(BaseTagMessage.Substring(10, 4), 16)) / 1000).ToString(CultureInfo.InvariantCulture) + "_";
                        string temperatureHex = BaseTagMessage.Substring(14, 4);
                        // In the temperature word, a set top bit marks the value as absent.
                        // Otherwise bit 14 is the sign and the low 14 bits are tenths, so 0x40FA
                        // gives -25.
                        if (Convert.ToString(Convert.ToInt32(temperatureHex, 16), 2).PadLeft(16, '0').Substring(0, 1) == "0")
                        {
                            double temp = Convert.ToInt32("00" + Convert.ToString(Convert.ToInt32(temperatureHex, 16), 2).PadLeft(16, '0').Substring(2), 2) / 10.0;
                            if (Convert.ToString(Convert.ToInt32(temperatureHex, 16), 2).PadLeft(16, '0').Substring(1, 1) == "1")
                            {
                                temp = temp * (-1);
                            }
                            TagMessage += temp.ToString(CultureInfo.InvariantCulture) + "_";
                        }
                        else
                        {
                            TagMessage += "Null_";
                        }
                        string humidityHex = BaseTagMessage.Substring(18, 2);
                        // A humidity byte of 0xFF means absent; any other value is divided by 100,
                        // so 0x32 gives 0.5.
                        if (humidityHex != "FF")
                        {
                            TagMessage += (Convert.ToDouble(Convert.ToInt32(humidityHex, 16)) / 100).ToString(CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            TagMessage += "Null";
                        }
                    }
                    TagLists = TagLists + TagMessage + ",";
                }
                // Trim removes the trailing comma, and a count of zero yields an empty string.
                return TagLists.Trim(',');

            }
            catch (Exception) { }
            // Any failure returns empty text, which DecodeTagPackage_TAG06 treats as no tags.
            return "";
        }
    }
}
