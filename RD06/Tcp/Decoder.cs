/*
 * Parses a binary reader packet into a HardwareData. A fixed header at bytes 6–25 holds type,
 * firmware, IMEI and clock. Three length-prefixed sections follow in sequence, each starting where
 * the previous one ends: cell info, status and voltages, then a tag block. The tag block's type
 * byte picks one private decoder: GetTAG06List first slices the block into comma-joined hex
 * strings, and each decoder reads those strings by character offset, copying the packet's IMEI,
 * Serial and RTC into every tag. Any exception inside Decode discards the whole result.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BELROVEL.Hardware.RD06;
using BELROVEL.Hardware.TAG06;
using BELROVEL.Hardware.TAG07;
using BELROVEL.Hardware.TAG08;
using BELROVEL.Hardware.TAG09;
using BELROVEL.Hardware.DTU01;

namespace BELROVEL.Hardware.RD06.Tcp
{
    /// <summary>
    /// Has no fields, so each Decode call builds a fresh HardwareData and one instance can be
    /// reused across packets.
    /// </summary>
    public class Decoder
    {
        /// <summary>
        /// Returns null when any read runs past the buffer or a conversion fails, including a null
        /// rawMessage, so callers must check the result. Offsets are byte indexes into rawMessage,
        /// and multi-byte integers are read high byte first.
        /// </summary>
        public HardwareData Decode(byte[] rawMessage)
        {
            HardwareData myData = new HardwareData();

            try
            {
                // Keeps the whole packet as uppercase hex without separators, e.g. bytes 0A 1B
                // become "0A1B".
                myData.Message = BitConverter.ToString(rawMessage).Replace("-", "");
                myData.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");
                myData.FirmwareVersion = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2") + "." +
                                         Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2") + "." +
                                         Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2") + "." +
                                         Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");
                // Eight bytes give 16 hex digits, and dropping the first leaves 15, e.g.
                // 0861234567890123 becomes "861234567890123".
                myData.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);

                #region BCD码变为日期

                // Each clock byte's value is written in decimal, so 0x18 becomes "24" and a year
                // byte of 0x18 gives 2024.
                string year = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
                string month = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
                string day = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
                string hour = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
                string minute = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
                string second = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");
                //判断时间是否正确
                try
                {
                    // A byte of 100 or more yields three digits, and an out-of-range month, day or
                    // time fails ParseExact; in either case the catch leaves RTC at the
                    // constructor's 1970-01-01.
                    myData.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                }
                catch (Exception)
                {
                }
                #endregion
                // Length of the cell section whose data starts at byte 28. Zero leaves LACCI as
                // the empty list.
                int workCellLength = rawMessage[26] * 256 + rawMessage[27];
                if (workCellLength > 0)
                {
                    // A 10-byte section is read as 6 cell bytes, 2 MCC bytes and 2 MNC bytes. Any
                    // other positive length takes only its first 4 bytes as the cell and fixes
                    // MCC/MNC at 460/0.
                    if (workCellLength == 10)
                    {
                        string cell1 = BitConverter.ToString(rawMessage, 26 + 2, 6).Replace("-", "");
                        string mcc = BitConverter.ToString(rawMessage, 26 + 8, 2).Replace("-", "");
                        string mnc = BitConverter.ToString(rawMessage, 26 + 10, 2).Replace("-", "");
                        // The two MCC bytes give 4 hex digits, so the leading one is dropped: 0460
                        // becomes "460".
                        mcc = mcc.Length > 3 ? mcc.Substring(1) : mcc;
                        // An MNC starting with 8 keeps three digits (8011 gives "011"); otherwise
                        // only the last two are kept (0001 gives "01").
                        if (mnc.Length > 3 && mnc.Substring(0, 1) == "8")
                        {
                            mnc = mnc.Substring(1);
                        }
                        else
                        {
                            mnc = mnc.Substring(2);
                        }
                        myData.LACCI = new List<string[]>() { new string[] { mcc, mnc, cell1 } };
                    }
                    else
                    {
                        //数据是CMDA-IS2000基站
                        string cell2 = BitConverter.ToString(rawMessage, 26 + 2, 4).Replace("-", "");
                        myData.LACCI = new List<string[]>() { new string[] { "460", "0", cell2 } };
                    }
                }

                // Offset of the status section's 2-byte length, just after the cell section; with
                // a 10-byte cell section it is 38. The cell length must be read first, because
                // this offset depends on it.
                int gsmCellIndex = 26 + workCellLength + 2;
                int dataLength = rawMessage[gsmCellIndex] * 256 + rawMessage[gsmCellIndex + 1];

                // When this section is empty, the GSM and voltage fields keep the constructor
                // defaults.
                if (dataLength > 0)
                {
                    // First byte of the section as hex text, replacing the default "AA".
                    myData.DataTypeID = BitConverter.ToString(rawMessage, gsmCellIndex + 2, 1).Replace("-", "");
                    // The terminal byte as an 8-character bit string, most significant bit first.
                    // 0x40 gives "01000000", so VCS is "0" and isEndPack is 1.
                    string terminalBin = Convert.ToString(rawMessage[gsmCellIndex + 3], 2).PadLeft(8, '0');
                    myData.VCS = terminalBin.Substring(0, 1); //最低电
                    myData.isEndPack = Convert.ToInt32(terminalBin.Substring(1, 1));//是否有数据 1 无数据 0有数据
                    myData.TerminalInfo = terminalBin;
                    myData.GSMCSQ = rawMessage[gsmCellIndex + 4];
                    // Kept as bits, e.g. 0x05 becomes "00000101".
                    myData.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, gsmCellIndex + 5, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                    // Two bytes in hundredths: 0x0172 = 370 gives 3.70. VCV below uses the same
                    // scale.
                    myData.VBV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, gsmCellIndex + 6, 2).Replace("-", ""), 16)) / 100;
                    myData.VCV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, gsmCellIndex + 8, 2).Replace("-", ""), 16)) / 100;
                }
                // The two bytes starting 6 from the end of the packet, read as a decimal number
                // regardless of section lengths. Serial must be set before the tag block is
                // decoded, because every tag decoder copies it, along with IMEI and RTC, into each
                // tag.
                myData.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();
                // The tag block follows the status section. Its 2-byte length counts only the
                // bytes after that length field.
                int tagCellIndex = gsmCellIndex + dataLength + 2;
                int tagLength = rawMessage[tagCellIndex] * 256 + rawMessage[tagCellIndex + 1];
                if (tagLength > 0)
                {
                    // The copy keeps the 2-byte length header, so in temp the type is at index 2,
                    // the tag count at 3, the per-tag size at 4 and tag data from 5. A length
                    // reaching past the packet makes Array.Copy throw, and Decode returns null.
                    byte[] temp = new byte[tagLength + 2];
                    Array.Copy(rawMessage, tagCellIndex, temp, 0, temp.Length);
                    int middlewareType = Convert.ToInt32(BitConverter.ToString(temp, 2, 1), 16);
                    // Types 0 and 3 both use the TAG06 decoder and fill TAG06List. Type 2 fills
                    // TAG07CList with TAG07 objects, and 8 fills TAG11List. Any other type sets no
                    // list, so all tag lists stay null.
                    if (middlewareType == 0)//TAG06 D
                    {
                        myData.TAG06List = DecodeTagPackage_TAG06(myData, GetTAG06List(temp));
                    }
                    else if (middlewareType == 1)//TAG07 E
                    {
                        myData.TAG07List = DecodeTagPackage_TAG07(myData, GetTAG06List(temp));
                    }
                    else if (middlewareType == 2)//TAG07C 
                    {
                        myData.TAG07CList = DecodeTagPackage_TAG07C(myData, GetTAG06List(temp));
                    }
                    else if (middlewareType == 3)//TAG07A 
                    {
                        myData.TAG06List = DecodeTagPackage_TAG06(myData, GetTAG06List(temp));
                    }
                    else if (middlewareType == 4)//TAG08B 湿度与温度
                    {
                        myData.TAG08List = DecodeTagPackage_TAG08B(myData, GetTAG06List(temp));
                    }
                    else if (middlewareType == 5)//TAG09 铁路专用温度
                    {
                        myData.TAG09List = DecodeTagPackage_TAG09(myData, GetTAG06List(temp));
                    }
                    else if (middlewareType == 8)//DTU01
                    {
                        myData.TAG11List = DecodePackage_DTU01(myData, GetTAG06List(temp));
                    }
                }

                return myData;
            }
            catch (Exception)
            {

            }


            return null;
        }
        /// <summary>
        ///  00 - 22000000 - 00 - 2A - 10 - 40270F140050 000000000000000000000000000000003C000003F84400006046300001 - 3B06E0
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="tagList"></param>
        /// <returns></returns>
        private List<TAG06.HardwareData> DecodeTagPackage_TAG06(HardwareData packet, string tagList)
        {
            // Offsets in this decoder count hex characters, two per byte, in each comma-separated
            // tag string from GetTAG06List. An empty tagList splits into one empty string, which
            // fails the length check and yields an empty list.
            string[] tagARR = tagList.Split(',');
            List<TAG06.HardwareData> tag6list = new List<TAG06.HardwareData>();
            for (int i = 0; i < tagARR.Length; i++)
            {
                string tempStr = tagARR[i];
                // 20 characters (10 bytes) cover SN, status, battery, temperature and humidity.
                // RSSI and the tag clock are read only when the string is longer.
                if (tempStr.Length >= 20)
                {
                    TAG06.HardwareData tagData = new TAG06.HardwareData();
                    tagData.RTC = packet.RTC;
                    tagData.IMEI = packet.IMEI;
                    tagData.Serial = packet.Serial;
                    // SN is the first 4 bytes as 8 hex digits, kept as text.
                    tagData.SN = tempStr.Substring(0, 8);

                    string tag_status_string = Convert.ToString(Convert.ToInt32(tempStr.Substring(8, 2), 16), 2).PadLeft(8, '0');
                    tagData.TagStatus = tag_status_string;
                    // Low voltage is flagged only when the status byte is exactly 0x80; other
                    // patterns with the top bit set leave IsLowVoltage as constructed.
                    if (tempStr.Substring(8, 2) == "80")
                    {
                        tagData.IsLowVoltage = true;
                    }
                    // Thousandths: 0x0BB8 = 3000 gives 3.0.
                    tagData.VBV = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(10, 4), 16)) / 1000;
                    tagData.Temperature = double.NaN;
                    // Temperature is decoded only when the top bit of this 16-bit word is 0; then
                    // bit 14 is the sign and the low 14 bits are tenths. Example: 0x40FA is
                    // 0100000011111010, so the low 14 bits are 250 and the sign bit gives -25.0.
                    // With the top bit set, the value stays NaN.
                    string tempbin1 = Convert.ToString(Convert.ToInt32(tempStr.Substring(14, 4), 16), 2).PadLeft(16, '0');
                    if (tempbin1.Substring(0, 1) == "0") //检测到是正数
                    {
                        tagData.Temperature = Convert.ToDouble(Convert.ToInt32(tempbin1.Substring(2, tempbin1.Length - 2).PadLeft(16, '0'), 2)) / 10;
                        if (tempbin1.Substring(1, 1) == "1")
                        {
                            tagData.Temperature = tagData.Temperature * -1;
                        }
                    }
                    // One byte in hundredths: 0x32 = 50 gives 0.5.
                    tagData.Humidity = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(18, 2), 16)) / 100;
                    tagData.RSSI = double.NaN;
                    if (tempStr.Length >= 22)
                    {
                        // The byte value is negated: 0x50 = 80 gives -80.
                        tagData.RSSI = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(20, 2), 16)) * -1;
                    }


                    // Characters 22–33 hold the tag's own clock, with the same per-byte decimal
                    // rule as the packet header. It replaces the packet RTC copied above, and the
                    // packet RTC stays when parsing fails.
                    if (tempStr.Length >= 34)
                    {
                        string year = Convert.ToInt32(tempStr.Substring(22, 2), 16).ToString("d2");
                        string month = Convert.ToInt32(tempStr.Substring(24, 2), 16).ToString("d2");
                        string day = Convert.ToInt32(tempStr.Substring(26, 2), 16).ToString("d2");
                        string hour = Convert.ToInt32(tempStr.Substring(28, 2), 16).ToString("d2");
                        string minute = Convert.ToInt32(tempStr.Substring(30, 2), 16).ToString("d2");
                        string second = Convert.ToInt32(tempStr.Substring(32, 2), 16).ToString("d2");
                        try
                        {
                            tagData.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                        }
                        catch (Exception)
                        {

                        }
                    }

                    tagData.Message = tempStr;
                    tag6list.Add(tagData);
                }
            }

            return tag6list;
        }

        /// <summary>
        ///  00 - 22000000 - 00 - 2A - 10 - 40270F140050 000000000000000000000000000000003C000003F84400006046300001 - 3B06E0
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="tagList"></param>
        /// <returns></returns>
        private List<TAG07.HardwareData> DecodeTagPackage_TAG07(HardwareData packet, string tagList)
        {
            // Uses the same layout, thresholds and arithmetic as the TAG06 decoder; only the type
            // of the built objects differs.
            string[] tagARR = tagList.Split(',');
            List<TAG07.HardwareData> tag7list = new List<TAG07.HardwareData>();
            for (int i = 0; i < tagARR.Length; i++)
            {
                string tempStr = tagARR[i];
                if (tempStr.Length >= 20)
                {
                    TAG07.HardwareData tagData = new TAG07.HardwareData();
                    tagData.RTC = packet.RTC;
                    tagData.IMEI = packet.IMEI;
                    tagData.Serial = packet.Serial;
                    tagData.SN = tempStr.Substring(0, 8);

                    string tag_status_string = Convert.ToString(Convert.ToInt32(tempStr.Substring(8, 2), 16), 2).PadLeft(8, '0');
                    tagData.TagStatus = tag_status_string;
                    if (tempStr.Substring(8, 2) == "80")
                    {
                        tagData.IsLowVoltage = true;
                    }
                    tagData.VBV = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(10, 4), 16)) / 1000;
                    tagData.Temperature = double.NaN;
                    string tempbin1 = Convert.ToString(Convert.ToInt32(tempStr.Substring(14, 4), 16), 2).PadLeft(16, '0');
                    if (tempbin1.Substring(0, 1) == "0") //检测到是正数
                    {
                        tagData.Temperature = Convert.ToDouble(Convert.ToInt32(tempbin1.Substring(2, tempbin1.Length - 2).PadLeft(16, '0'), 2)) / 10;
                        if (tempbin1.Substring(1, 1) == "1")
                        {
                            tagData.Temperature = tagData.Temperature * -1;
                        }
                    }
                    tagData.Humidity = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(18, 2), 16)) / 100;
                    tagData.RSSI = double.NaN;
                    if (tempStr.Length >= 22)
                    {
                        tagData.RSSI = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(20, 2), 16)) * -1;
                    }


                    if (tempStr.Length >= 34)
                    {
                        string year = Convert.ToInt32(tempStr.Substring(22, 2), 16).ToString("d2");
                        string month = Convert.ToInt32(tempStr.Substring(24, 2), 16).ToString("d2");
                        string day = Convert.ToInt32(tempStr.Substring(26, 2), 16).ToString("d2");
                        string hour = Convert.ToInt32(tempStr.Substring(28, 2), 16).ToString("d2");
                        string minute = Convert.ToInt32(tempStr.Substring(30, 2), 16).ToString("d2");
                        string second = Convert.ToInt32(tempStr.Substring(32, 2), 16).ToString("d2");
                        try
                        {
                            tagData.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                        }
                        catch (Exception)
                        {

                        }
                    }

                    tagData.Message = tempStr;
                    tag7list.Add(tagData);
                }
            }

            return tag7list;
        }
        /// <summary>
        ///  00 - 22000000 - 00 - 2A - 10 - 40270F140050 000000000000000000000000000000003C000003F84400006046300001 - 3B06E0
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="tagList"></param>
        /// <returns></returns>
        private List<TAG07.HardwareData> DecodeTagPackage_TAG07C(HardwareData packet, string tagList)
        {
            // Unlike TAG06, RSSI and the tag clock are mandatory here, so strings under 36
            // characters are skipped entirely.
            string[] tagARR = tagList.Split(',');
            List<TAG07.HardwareData> tag7list = new List<TAG07.HardwareData>();
            for (int i = 0; i < tagARR.Length; i++)
            {
                string tempStr = tagARR[i];
                if (tempStr.Length >= 36)
                {
                    TAG07.HardwareData tagData = new TAG07.HardwareData();
                    tagData.RTC = packet.RTC;
                    tagData.IMEI = packet.IMEI;
                    tagData.Serial = packet.Serial;
                    tagData.SN = tempStr.Substring(0, 8);

                    string tag_status_string = Convert.ToString(Convert.ToInt32(tempStr.Substring(8, 2), 16), 2).PadLeft(8, '0');
                    tagData.TagStatus = tag_status_string;
                    if (tempStr.Substring(8, 2) == "80")
                    {
                        tagData.IsLowVoltage = true;
                    }
                    tagData.VBV = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(10, 4), 16)) / 1000;
                    tagData.Temperature = double.NaN;
                    string tempbin1 = Convert.ToString(Convert.ToInt32(tempStr.Substring(14, 4), 16), 2).PadLeft(16, '0');
                    if (tempbin1.Substring(0, 1) == "0") //检测到是正数
                    {
                        tagData.Temperature = Convert.ToDouble(Convert.ToInt32(tempbin1.Substring(2, tempbin1.Length - 2).PadLeft(16, '0'), 2)) / 10;
                        if (tempbin1.Substring(1, 1) == "1")
                        {
                            tagData.Temperature = tagData.Temperature * -1;
                        }
                    }
                    // Humidity is not carried in this layout and is always NaN; characters 18–21
                    // hold vibration instead.
                    tagData.Humidity = double.NaN;
                    tagData.Vibration = double.NaN;
                    // Vibration is taken only when the top bit is 0, as the low 15 bits with no
                    // scaling: 0x0123 gives 291. Otherwise it stays NaN.
                    string tempbin2 = Convert.ToString(Convert.ToInt32(tempStr.Substring(18, 4), 16), 2).PadLeft(16, '0');
                    if (tempbin2.Substring(0, 1) == "0") //检测到是正整数
                    {
                        tagData.Vibration = Convert.ToDouble(Convert.ToInt32(tempbin2.Substring(1, tempbin2.Length - 1).PadLeft(16, '0'), 2));
                    }

                    // RSSI is at characters 22–23 and the clock at 24–35, two characters later
                    // than in TAG06 because of the wider vibration field.
                    tagData.RSSI = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(22, 2), 16)) * -1;


                    string year = Convert.ToInt32(tempStr.Substring(24, 2), 16).ToString("d2");
                    string month = Convert.ToInt32(tempStr.Substring(26, 2), 16).ToString("d2");
                    string day = Convert.ToInt32(tempStr.Substring(28, 2), 16).ToString("d2");
                    string hour = Convert.ToInt32(tempStr.Substring(30, 2), 16).ToString("d2");
                    string minute = Convert.ToInt32(tempStr.Substring(32, 2), 16).ToString("d2");
                    string second = Convert.ToInt32(tempStr.Substring(34, 2), 16).ToString("d2");
                    try
                    {
                        tagData.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                    }
                    catch (Exception)
                    {

                    }


                    tagData.Message = tempStr;
                    tag7list.Add(tagData);
                }
            }

            return tag7list;
        }
        /// <summary>
        ///  00 - 22000000 - 00 - 2A - 10 - 40270F140050 000000000000000000000000000000003C000003F84400006046300001 - 3B06E0
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="tagList"></param>
        /// <returns></returns>
        private List<BELROVEL.Hardware.TAG08.HardwareData> DecodeTagPackage_TAG08B(HardwareData packet, string tagList)
        {
            // Humidity takes two bytes here, which moves RSSI to characters 22–23 and the tag
            // clock to 24–35. That is why the thresholds are 22, 24 and 36.
            string[] tagARR = tagList.Split(',');
            List<BELROVEL.Hardware.TAG08.HardwareData> tag8list = new List<BELROVEL.Hardware.TAG08.HardwareData>();
            for (int i = 0; i < tagARR.Length; i++)
            {
                string tempStr = tagARR[i];
                if (tempStr.Length >= 22)
                {
                    BELROVEL.Hardware.TAG08.HardwareData tagData = new BELROVEL.Hardware.TAG08.HardwareData();
                    tagData.RTC = packet.RTC;
                    tagData.IMEI = packet.IMEI;
                    tagData.Serial = packet.Serial;
                    tagData.SN = tempStr.Substring(0, 8);

                    string tag_status_string = Convert.ToString(Convert.ToInt32(tempStr.Substring(8, 2), 16), 2).PadLeft(8, '0');
                    tagData.TagStatus = tag_status_string;
                    if (tempStr.Substring(8, 2) == "80")
                    {
                        tagData.IsLowVoltage = true;
                    }

                    tagData.VBV = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(10, 4), 16)) / 1000;
                    tagData.Temperature = double.NaN;
                    string tempbin1 = Convert.ToString(Convert.ToInt32(tempStr.Substring(14, 4), 16), 2).PadLeft(16, '0');
                    if (tempbin1.Substring(0, 1) == "0") //检测到是正数
                    {
                        tagData.Temperature = Convert.ToDouble(Convert.ToInt32(tempbin1.Substring(2, tempbin1.Length - 2).PadLeft(16, '0'), 2)) / 10;
                        if (tempbin1.Substring(1, 1) == "1")
                        {
                            tagData.Temperature = tagData.Temperature * -1;
                        }
                    }

                    // Thousandths: 0x1F40 = 8000 gives 8.0.
                    tagData.Humidity = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(18, 4), 16)) / 1000;
                    tagData.RSSI = double.NaN;
                    if (tempStr.Length >= 24)
                    {
                        tagData.RSSI = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(22, 2), 16)) * -1;
                    }


                    if (tempStr.Length >= 36)
                    {
                        string year = Convert.ToInt32(tempStr.Substring(24, 2), 16).ToString("d2");
                        string month = Convert.ToInt32(tempStr.Substring(26, 2), 16).ToString("d2");
                        string day = Convert.ToInt32(tempStr.Substring(28, 2), 16).ToString("d2");
                        string hour = Convert.ToInt32(tempStr.Substring(30, 2), 16).ToString("d2");
                        string minute = Convert.ToInt32(tempStr.Substring(32, 2), 16).ToString("d2");
                        string second = Convert.ToInt32(tempStr.Substring(34, 2), 16).ToString("d2");
                        try
                        {
                            tagData.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                        }
                        catch (Exception)
                        {

                        }
                    }

                    tagData.Message = tempStr;
                    tag8list.Add(tagData);
                }
            }

            return tag8list;
        }
        /// <summary>
        /// 00 - 220000 00 - 00 - 0E - B1 - 40270F140050 00000000000000000000 DE1E 0947 FF610F0140
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="tagList"></param>
        /// <returns></returns>
        private List<BELROVEL.Hardware.TAG09.HardwareData> DecodeTagPackage_TAG09(HardwareData packet, string tagList)
        {
            // Carries two temperatures and no humidity. Unlike the other decoders, it sets no
            // low-voltage flag and does not preset the temperatures to NaN, so a word with the top
            // bit set leaves that temperature unassigned.
            string[] tagARR = tagList.Split(',');
            List<BELROVEL.Hardware.TAG09.HardwareData> tag9list = new List<BELROVEL.Hardware.TAG09.HardwareData>();
            for (int i = 0; i < tagARR.Length; i++)
            {
                string tempStr = tagARR[i];
                if (tempStr.Length >= 22)
                {
                    BELROVEL.Hardware.TAG09.HardwareData tagData = new BELROVEL.Hardware.TAG09.HardwareData();
                    tagData.RTC = packet.RTC;
                    tagData.IMEI = packet.IMEI;
                    tagData.Serial = packet.Serial;
                    tagData.SN = tempStr.Substring(0, 8);
                    tagData.TagStatus = Convert.ToString(Convert.ToInt32(tempStr.Substring(8, 2), 16), 2).PadLeft(8, '0');
                    tagData.VBV = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(10, 4), 16)) / 1000;
                    string tempbin1 = Convert.ToString(Convert.ToInt32(tempStr.Substring(14, 4), 16), 2).PadLeft(16, '0');
                    if (tempbin1.Substring(0, 1) == "0") //检测到是正数
                    {
                        tagData.Temperature1 = Convert.ToDouble(Convert.ToInt32(tempbin1.Substring(2, tempbin1.Length - 2).PadLeft(16, '0'), 2)) / 10;
                        if (tempbin1.Substring(1, 1) == "1")
                        {
                            tagData.Temperature1 = tagData.Temperature1 * -1;
                        }
                    }
                    // The second temperature word follows the same sign and magnitude rule as the
                    // first: 0x00FA gives 25.0.
                    string tempbin2 = Convert.ToString(Convert.ToInt32(tempStr.Substring(18, 4), 16), 2).PadLeft(16, '0');
                    if (tempbin2.Substring(0, 1) == "0") //检测到是正数
                    {
                        tagData.Temperature2 = Convert.ToDouble(Convert.ToInt32(tempbin2.Substring(2, tempbin2.Length - 2).PadLeft(16, '0'), 2)) / 10;
                        if (tempbin2.Substring(1, 1) == "1")
                        {
                            tagData.Temperature2 = tagData.Temperature2 * -1;
                        }
                    }
                    tagData.RSSI = double.NaN;
                    if (tempStr.Length >= 24)
                    {
                        tagData.RSSI = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(22, 2), 16)) * -1;
                    }


                    if (tempStr.Length >= 36)
                    {
                        string year = Convert.ToInt32(tempStr.Substring(24, 2), 16).ToString("d2");
                        string month = Convert.ToInt32(tempStr.Substring(26, 2), 16).ToString("d2");
                        string day = Convert.ToInt32(tempStr.Substring(28, 2), 16).ToString("d2");
                        string hour = Convert.ToInt32(tempStr.Substring(30, 2), 16).ToString("d2");
                        string minute = Convert.ToInt32(tempStr.Substring(32, 2), 16).ToString("d2");
                        string second = Convert.ToInt32(tempStr.Substring(34, 2), 16).ToString("d2");
                        try
                        {
                            tagData.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                        }
                        catch (Exception)
                        {

                        }
                    }

                    tagData.Message = tempStr;
                    tag9list.Add(tagData);
                }
            }

            return tag9list;
        }

        /// <summary>
        /// DTU 包的解析
        /// 00 - 220000 00 - 00 - 0E - B1 - 40270F140050 00000000000000000000 DE1E 0947 FF610F0140
        /// </summary>
        /// <param name="packet"></param>
        /// <param name="tagList"></param>
        /// <returns></returns>
        private List<DTU01.HardwareData> DecodePackage_DTU01(HardwareData packet, string tagList)
        {
            // Each string needs all 38 characters, since nothing in this layout is optional.
            string[] tagARR = tagList.Split(',');
            List<DTU01.HardwareData> tag11list = new List<DTU01.HardwareData>();
            for (int i = 0; i < tagARR.Length; i++)
            {
                string tempStr = tagARR[i];
                if (tempStr.Length >= 38)
                {
                    DTU01.HardwareData tagData = new DTU01.HardwareData();
                    // Starts from the current UTC time instead of the packet clock, so a tag whose
                    // clock fails to parse keeps the time of decoding.
                    tagData.RTC = DateTime.UtcNow;
                    tagData.IMEI = packet.IMEI;
                    tagData.Serial = packet.Serial;
                    tagData.SN = tempStr.Substring(0, 8);
                    string tag_status_string = Convert.ToString(Convert.ToInt32(tempStr.Substring(8, 2), 16), 2).PadLeft(8, '0');
                    tagData.TagStatus = tag_status_string;
                    tagData.VBV = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(10, 4), 16)) / 1000;
                    // V and A are two-byte values in thousandths, like VBV: 0x2EE0 = 12000 gives
                    // 12.0.
                    tagData.V = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(14, 4), 16)) / 1000;
                    tagData.A = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(18, 4), 16)) / 1000;
                    // A zero byte maps to Switch 1, and any non-zero byte maps to 0.
                    tagData.Switch = Convert.ToInt32(tempStr.Substring(22, 2), 16) == 0 ? 1 : 0;
                    tagData.RSSI = Convert.ToDouble(Convert.ToInt32(tempStr.Substring(24, 2), 16)) * -1;

                    // The clock sits at characters 26–37, after the switch byte and RSSI.
                    string year = Convert.ToInt32(tempStr.Substring(26, 2), 16).ToString("d2");
                    string month = Convert.ToInt32(tempStr.Substring(28, 2), 16).ToString("d2");
                    string day = Convert.ToInt32(tempStr.Substring(30, 2), 16).ToString("d2");
                    string hour = Convert.ToInt32(tempStr.Substring(32, 2), 16).ToString("d2");
                    string minute = Convert.ToInt32(tempStr.Substring(34, 2), 16).ToString("d2");
                    string second = Convert.ToInt32(tempStr.Substring(36, 2), 16).ToString("d2");
                    try
                    {
                        tagData.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                    }
                    catch (Exception)
                    {

                    }
                    tagData.Message = tempStr;
                    tag11list.Add(tagData);
                }
            }
            return tag11list;
        }

        /// <summary>
        /// Slices the tag block, as copied in Decode, into per-tag hex strings joined by commas; it
        /// is used for every block type. temp[3] is the tag count and temp[4] the bytes per tag, so
        /// with 2 tags of 10 bytes the tags are temp[5..14] and temp[15..24], each 20 hex
        /// characters. If the count or size reaches past temp, the tags already built are dropped
        /// and "" is returned, which the decoders turn into an empty list.
        /// </summary>
        private string GetTAG06List(byte[] temp)
        {
            try
            {
                int txCount = Convert.ToInt32(BitConverter.ToString(temp, 3, 1), 16);
                int tagLength = Convert.ToInt32(BitConverter.ToString(temp, 4, 1), 16);
                string tags = "";
                for (int j = 0; j < txCount; j++)
                {
                    tags += BitConverter.ToString(temp, 5 + tagLength * j, tagLength).Replace("-", "") + ",";
                }
                // Trim drops the trailing comma; a count of zero returns "".
                return tags.Trim(',');
            }
            catch (Exception)
            {

            }
            return "";
        }


    }
}
