/*
 * Turns one binary tracker packet into a HardwareData object, then lets callers split its tag
 * strings into per-tag objects. Decode reads fixed header fields, picks a body parser by the
 * firmware version in bytes 8 to 11, and reads the serial near the end of the array. Both body
 * parsers walk a chain of sections, each led by a two-byte big-endian length, so every section's
 * offset depends on all the lengths before it. Card and tag sections are turned into
 * comma-separated hex strings on the package, and DecodeTagPackage_TAG04, _TAG06 and _TT0103 later
 * split those strings, so they need a package that Decode has filled.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;

namespace BELROVEL.Hardware.AVL19.Tcp
{
    /// <summary>
    /// Holds no fields, so one instance can decode any number of packets and calls share no state.
    /// </summary>
    public class Decoder
    {
        public HardwareData Decode(byte[] rawMessage)
        {
            // Created outside the try, but handed back only when every step inside it completes;
            // any exception that reaches the catch makes the method return null.
            HardwareData package = new HardwareData();
            try
            {
                // 原始封包 HEX
                package.Message = BitConverter.ToString(rawMessage).Replace("-", "");

                // 机型代码
                package.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");

                // 固件版本号
                package.FirmwareVersion = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2") + "." +
                                          Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2") + "." +
                                          Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2") + "." +
                                          Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");

                // IMEI 号码
                package.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);

                if (Version.Parse(package.FirmwareVersion) >= Version.Parse("2.36.0.0"))
                {
                    Decode_v2_36(rawMessage, ref package);
                }
                else if(Version.Parse(package.FirmwareVersion) >= Version.Parse("2.29.0.0"))
                {
                    Decode_v2_29(rawMessage, ref package);
                }
                else
                {
                    // Packets from firmware older than 2.29 give null before the serial is read,
                    // just as a failed parse does.
                    return null;
                }

                // 封包序号
                package.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();

                // The serial comes from the two bytes at Length-6 and Length-5 as a big-endian
                // number, so 00 2A gives "42". It is read only after the body parser returns, so a
                // body that throws never reaches here.
                return package;
            }
            catch (Exception) { }

            // Reached only through the catch, for example when the array is shorter than an offset
            // used above or a section length points past its end.
            return null;
        }

        /// <summary>
        /// Parses the body layout for firmware 2.29 up to but not including 2.36. Bytes 20 to 25
        /// hold the RTC, and the section chain starts at offset 26. Each section is a two-byte
        /// length N and then N bytes, so the next section starts N+2 bytes later. A length of zero
        /// only skips the section's two-byte header.
        /// </summary>
        private void Decode_v2_29(byte[] rawMessage, ref HardwareData package)
        {
            // 日期时间 RTC
            string year = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
            // Each date byte is read as a number and printed as two decimal digits, so byte 0x0C
            // becomes "12". The year gets "20" in front of it when the string is built below.
            string month = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
            string day = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
            string hour = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
            string minute = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
            string second = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");
            // ParseExact gets a null provider, so the current culture is used. An impossible
            // value, such as a month byte of 0x0D giving "13", leaves RTC at whatever it already
            // held.
            try
            {
                package.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
            }
            catch (Exception) { }

            // === GPS 定位封包 ===
            int iNum = 26;
            // Big-endian length of the GPS section, so bytes 00 18 mean 24. Inside the block
            // below, fields are read at fixed offsets up to iNum+23 whatever nonzero length is
            // given.
            int iGPSdataLength = rawMessage[iNum] * 256 + rawMessage[iNum + 1];
            // With a zero length, none of the position, speed or direction fields are set, and the
            // area section starts at offset 28.
            if (iGPSdataLength > 0)
            {
                // 卫星个数
                package.SatelliteNumber = rawMessage[iNum + 2];

                // 纬度
                package.Lat = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 3, 4).Replace("-", ""), 16)) / 10000 / 60;

                // 经度
                package.Lng = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 7, 4).Replace("-", ""), 16)) / 10000 / 60;

                // GPS 日期时间
                try
                {
                    // GPS time uses the same two-digit encoding as the RTC. If it fails to parse,
                    // the RTC value is used instead, and that may itself be unset when the RTC
                    // failed too.
                    year = Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 11, 1), 16).ToString("d2");
                    month = Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 12, 1), 16).ToString("d2");
                    day = Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 13, 1), 16).ToString("d2");
                    hour = Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 14, 1), 16).ToString("d2");
                    minute = Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 15, 1), 16).ToString("d2");
                    second = Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 16, 1), 16).ToString("d2");
                    package.TrackerTime = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                }
                catch (Exception)
                {
                    package.TrackerTime = package.RTC;
                }

                // 速度
                package.Speed = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 17, 2).Replace("-", ""), 16)) / 100 * 1.852;
                package.Speed = Math.Round(package.Speed, 2);

                // GPS 里程
                package.Mileage = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 19, 3).Replace("-", ""), 16)) / 1000;

                // === 分离状态位 ===
                byte[] bAndStatus = new byte[2];
                // The first copied byte holds flag bits and the ninth bit of the direction. The
                // second byte holds the low eight bits of the direction.
                Array.Copy(rawMessage, iNum + 22, bAndStatus, 0, 2);
                // The bits are padded to eight characters with the most significant bit first.
                // Index 4 is mask 0x08 (set gives "A"), index 5 is 0x04 (set gives "N"), and index
                // 6 is 0x02 (set gives "W").
                string tmpStatus = Convert.ToString(bAndStatus[0], 2).PadLeft(8, '0');
                package.GPRMCState = (!Convert.ToBoolean(int.Parse(tmpStatus.Substring(4, 1)))) ? "V" : "A";
                package.NS = (!Convert.ToBoolean(int.Parse(tmpStatus.Substring(5, 1)))) ? "S" : "N";
                package.WE = (!Convert.ToBoolean(int.Parse(tmpStatus.Substring(6, 1)))) ? "E" : "W";
                // Mask 0x01 adds 256 to the direction. A status byte of 0x0F with a second byte of
                // 0x2C gives 256+44 = 300.
                int iDhex = Convert.ToInt32(tmpStatus.Substring(7, 1)) * 256;
                package.Direction = Convert.ToInt32(BitConverter.ToString(bAndStatus, 1, 1), 16) + iDhex;
                // Latitude was computed unsigned above, by dividing by 10000 and then by 60, so
                // 0x0012D687 = 1234567 gives about 2.0576. The sign is applied only here.
                if (package.NS.ToUpper() == "S")
                {
                    package.Lat = package.Lat * -1;
                }
                // Any value other than "E" is taken as west and negates the longitude; only "E" or
                // "W" can reach this point.
                if (package.WE.ToUpper() != "E")
                {
                    package.Lng = package.Lng * -1;
                }
            }

            // === 区域划分位置信息 ===
            int iNum2 = iNum + iGPSdataLength + 2;
            // Area section. When it is nonzero, its first four body bytes become the LACCI hex
            // string, whatever the section's actual length.
            int iAreaInfoLength = rawMessage[iNum2] * 256 + rawMessage[iNum2 + 1];
            if (iAreaInfoLength > 0)
            {
                package.LACCI = BitConverter.ToString(rawMessage, iNum2 + 2, 4).Replace("-", "");
            }

            // === 传输监控信息 ===
            int iNum3 = iNum2 + iAreaInfoLength + 2;
            // Monitoring section. DataTypeID is set only inside this block, and the TAG02 branch
            // below compares against it.
            int iMonitoringInfoLength = rawMessage[iNum3] * 256 + rawMessage[iNum3 + 1];
            if (iMonitoringInfoLength > 0)
            {
                // 数据类型
                package.DataTypeID = BitConverter.ToString(rawMessage, iNum3 + 2, 1).Replace("-", "");

                // 解析终端信息
                string bTIBinary = Convert.ToString(rawMessage[iNum3 + 3], 2).PadLeft(8, '0');
                package.VCS = bTIBinary.Substring(0, 1);
                package.isEndPack = Convert.ToInt32(bTIBinary.Substring(1, 1));
                package.TerminalInfo = bTIBinary;

                // 终端状态
                package.Status = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum3 + 4, 2).Replace("-", ""), 16), 2);
                // Left-pads the binary status to 16 characters and then drops the first four,
                // keeping the low 12 bits. For example, 0x0A05 becomes "0000101000000101" and then
                // "101000000101".
                int iLength = package.Status.Length;
                string addZero = "";
                for (int i = 0; i < 16 - iLength; i++)
                {
                    addZero = addZero + "0";
                }
                package.Status = (addZero + package.Status).Substring(4);

                // GSM 信号强度
                package.GSMCSQ = rawMessage[iNum3 + 6];

                // GSM 註册状态
                package.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum3 + 7, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');

                // 备用电池电压
                package.VBV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum3 + 8, 2).Replace("-", ""), 16)) / 100;

                // 系统电压
                package.VCV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum3 + 10, 2).Replace("-", ""), 16)) / 100;

                // AD0 电压
                package.ADA = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum3 + 12, 2).Replace("-", ""), 16)) / 100;

                // AD1 电压
                package.ADB = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum3 + 14, 2).Replace("-", ""), 16)) / 100;

                //temperature
                try
                {
                    // In the first temperature byte, bit 0x40 is the sign and the low six bits are
                    // the high part of the magnitude. Bit 0x80 is ignored.
                    string Temperature_Binary = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum3 + 16, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                    int Temperature_Status = Convert.ToInt32(Temperature_Binary.Substring(1, 1));
                    Temperature_Binary = ("00" + Temperature_Binary.Substring(2));

                    // The high part is printed in hex without padding, and the second byte is
                    // appended as two hex digits. Bytes 0x41 0x2C give "1" + "2C", which is 0x12C
                    // = 300, so 3.00 degrees, negated by the sign bit to -3.00.
                    var temperature = Convert.ToString(Convert.ToInt32((Temperature_Binary), 2), 16) + BitConverter.ToString(rawMessage, iNum3 + 17, 1);

                    package.Temperature = Convert.ToDouble(Convert.ToInt32(temperature, 16)) / 100;
                    if (Temperature_Status == 1)
                    {
                        package.Temperature = package.Temperature * -1;
                    }
                }
                catch (Exception)
                {
                    package.Temperature = 0;
                }
            }

            // === 识读器工作状态 ===
            int iNum4 = iNum3 + iMonitoringInfoLength + 2;
            // Only the length of the reader status section is read, to skip it; its contents are
            // not decoded.
            int iHardwareStatusLength = rawMessage[iNum4] * 256 + rawMessage[iNum4 + 1];

            // === 人员卡卡号信息 ===
            int iNum5 = iNum4 + iHardwareStatusLength + 2;
            int iRfidInfoLength = rawMessage[iNum5] * 256 + rawMessage[iNum5 + 1];
            if (iRfidInfoLength > 0)
            {
                // The copy keeps the two-byte length prefix, so GetCardList finds the count at
                // index 2 and the digit length at index 3. If the section runs past the end of
                // rawMessage, Array.Copy throws and Decode returns null.
                byte[] RFID_Temp = new byte[iRfidInfoLength + 2];
                Array.Copy(rawMessage, iNum5, RFID_Temp, 0, RFID_Temp.Length);
                package.RFID = GetCardList(RFID_Temp);
            }

            // === 资产卡卡号信息 ===
            int iNum6 = iNum5 + iRfidInfoLength + 2;
            // Asset card section, decoded in the same way as the RFID section.
            int iUhfInfoLength = rawMessage[iNum6] * 256 + rawMessage[iNum6 + 1];
            if (iUhfInfoLength > 0)
            {
                byte[] UHF_Temp = new byte[iUhfInfoLength + 2];
                Array.Copy(rawMessage, iNum6, UHF_Temp, 0, UHF_Temp.Length);
                package.UHF = GetCardList(UHF_Temp);
            }

            // === 门禁卡卡号信息 ===
            int iNum7 = iNum6 + iUhfInfoLength + 2;
            // Access card section, decoded in the same way as the RFID section.
            int iM1InfoLength = rawMessage[iNum7] * 256 + rawMessage[iNum7 + 1];
            if (iM1InfoLength > 0)
            {
                byte[] M1_Temp = new byte[iM1InfoLength + 2];
                Array.Copy(rawMessage, iNum7, M1_Temp, 0, M1_Temp.Length);
                package.M1 = GetCardList(M1_Temp);
            }

            // === TAG02 Label 扫描信息 ===
            int iNum8 = iNum7 + iM1InfoLength + 2;
            int iTagInfoLength = rawMessage[iNum8] * 256 + rawMessage[iNum8 + 1];
            if (iTagInfoLength > 0)
            {
                byte[] TagID_Temp = new byte[iTagInfoLength + 2];
                Array.Copy(rawMessage, iNum8, TagID_Temp, 0, TagID_Temp.Length);
                // For data type "A2", the TAG02 body holds an "on" count at index 2, an "out"
                // count at index 3 and a digit length at index 4, with the IDs starting at index
                // 5. Every other data type uses the plain card list layout.
                if (package.DataTypeID.Equals("A2"))  // 出入罐交验
                {
                    try
                    {
                        // 落罐数量
                        int iTicketFlag_Count = Convert.ToInt32(BitConverter.ToString(TagID_Temp, 2, 1), 16);

                        // 出罐数量
                        int iTicketFlag_Count_Out = Convert.ToInt32(BitConverter.ToString(TagID_Temp, 3, 1), 16);

                        // Total出入罐数量
                        int iTicketFlag_Count_Total = iTicketFlag_Count + iTicketFlag_Count_Out;

                        // ID 字节长度
                        int TagID_Length = Convert.ToInt32(BitConverter.ToString(TagID_Temp, 4, 1), 16);

                        // Bytes per ID is the digit count divided by two and rounded up, so 5
                        // digits take 3 bytes.
                        int TagID_ByteLength = (TagID_Length % 2) > 0 ? (TagID_Length / 2) + 1 : TagID_Length / 2;

                        // 出入罐卡号容器（总）
                        string TagID_List = "";

                        // 出入罐卡号容器（落罐）
                        string TagID_List_On = "";

                        // 出入罐卡号容器（出罐）
                        string TagID_List_Out = "";

                        for (int i = 0; i < iTicketFlag_Count_Total; i++)
                        {
                            // The ID bytes are printed as hex and the surplus leading characters
                            // are dropped. Three bytes "012345" with 5 digits give "12345".
                            string TagID_value = BitConverter.ToString(TagID_Temp, 5 + (TagID_ByteLength * i), TagID_ByteLength).Replace("-", "").Substring((TagID_ByteLength * 2) - TagID_Length);
                            TagID_List = TagID_List + TagID_value + ",";
                            // The first iTicketFlag_Count IDs go to the on list and the rest go to
                            // the out list. Every ID also goes to the combined TagIDList.
                            if (i < iTicketFlag_Count)
                            {
                                TagID_List_On = TagID_List_On + TagID_value + ",";
                            }
                            else if (i >= iTicketFlag_Count)
                            {
                                TagID_List_Out = TagID_List_Out + TagID_value + ",";
                            }
                        }

                        package.TagIDList = TagID_List.Trim(',');
                        package.TagIDList_On = TagID_List_On.Trim(',');
                        package.TagIDList_Out = TagID_List_Out.Trim(',');
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    package.TagIDList = GetCardList(TagID_Temp);
                }
            }

            // === TAG04 Label 扫描信息 ===
            int iNum9 = iNum8 + iTagInfoLength + 2;
            // TAG04 section. Its entries are formatted by GetTemperatureList and later split by
            // DecodeTagPackage_TT0103.
            int iTemperatureInfoLength = rawMessage[iNum9] * 256 + rawMessage[iNum9 + 1];
            if (iTemperatureInfoLength > 0)
            {
                byte[] Temperature_Temp = new byte[iTemperatureInfoLength + 2];
                Array.Copy(rawMessage, iNum9, Temperature_Temp, 0, Temperature_Temp.Length);
                package.TemperatureList = GetTemperatureList(Temperature_Temp);
            }

            // === ACCODE RFID_BLACK 信息 ===
            int iNum10 = iNum9 + iTemperatureInfoLength + 2;
            // Lock list section, using the same card list layout as the RFID section.
            int iLockListInfoLength = rawMessage[iNum10] * 256 + rawMessage[iNum10 + 1];
            if (iLockListInfoLength > 0)
            {
                byte[] LockList_Temp = new byte[iLockListInfoLength + 2];
                Array.Copy(rawMessage, iNum10, LockList_Temp, 0, LockList_Temp.Length);
                package.LockList = GetCardList(LockList_Temp);
            }

            // === 出入库车辆标签列表 ===
            int iNum11 = iNum10 + iLockListInfoLength + 2;
            // When present, the ticket section body holds two 3-byte big-endian totals. 00 01 2C
            // gives 300.
            int iTicketInfoLength = rawMessage[iNum11] * 256 + rawMessage[iNum11 + 1];
            if (iTicketInfoLength > 0)
            {
                package.TagIDList_On_TotalCount = Convert.ToInt32(BitConverter.ToString(rawMessage, iNum11 + 2, 3).Replace("-", ""), 16);
                package.TagIDList_Out_TotalCount = Convert.ToInt32(BitConverter.ToString(rawMessage, iNum11 + 5, 3).Replace("-", ""), 16);
            }
        }

        /// <summary>
        /// Parses the body layout for firmware 2.36 and later. The RTC, GPS, area, monitoring,
        /// TAG02 and TAG04 steps match the 2.29 parser. The RFID, asset, access card, lock and
        /// ticket sections are only skipped here, and three more sections follow, ending with
        /// TAG06.
        /// </summary>
        private void Decode_v2_36(byte[] rawMessage, ref HardwareData package)
        {
            // 日期时间 RTC
            string year = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
            string month = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
            string day = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
            string hour = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
            string minute = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
            string second = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");
            try
            {
                package.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
            }
            catch (Exception) { }

            // === GPS 定位封包 ===
            int iNum = 26;
            // Same GPS section layout and scaling as the 2.29 parser; for example, a raw speed of
            // 1000 becomes 10.00 × 1.852 = 18.52.
            int iGPSdataLength = rawMessage[iNum] * 256 + rawMessage[iNum + 1];
            if (iGPSdataLength > 0)
            {
                // 卫星个数
                package.SatelliteNumber = rawMessage[iNum + 2];

                // 纬度
                package.Lat = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 3, 4).Replace("-", ""), 16)) / 10000 / 60;

                // 经度
                package.Lng = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 7, 4).Replace("-", ""), 16)) / 10000 / 60;

                // GPS 日期时间
                try
                {
                    year = Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 11, 1), 16).ToString("d2");
                    month = Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 12, 1), 16).ToString("d2");
                    day = Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 13, 1), 16).ToString("d2");
                    hour = Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 14, 1), 16).ToString("d2");
                    minute = Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 15, 1), 16).ToString("d2");
                    second = Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 16, 1), 16).ToString("d2");
                    package.TrackerTime = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                }
                catch (Exception)
                {
                    package.TrackerTime = package.RTC;
                }

                // 速度
                package.Speed = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 17, 2).Replace("-", ""), 16)) / 100 * 1.852;
                package.Speed = Math.Round(package.Speed, 2);

                // GPS 里程
                package.Mileage = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum + 19, 3).Replace("-", ""), 16)) / 1000;

                // === 分离状态位 ===
                byte[] bAndStatus = new byte[2];
                // Same bit masks as the 2.29 parser: 0x08 for "A", 0x04 for "N", 0x02 for "W", and
                // 0x01 as the ninth direction bit.
                Array.Copy(rawMessage, iNum + 22, bAndStatus, 0, 2);
                string tmpStatus = Convert.ToString(bAndStatus[0], 2).PadLeft(8, '0');
                package.GPRMCState = (!Convert.ToBoolean(int.Parse(tmpStatus.Substring(4, 1)))) ? "V" : "A";
                package.NS = (!Convert.ToBoolean(int.Parse(tmpStatus.Substring(5, 1)))) ? "S" : "N";
                package.WE = (!Convert.ToBoolean(int.Parse(tmpStatus.Substring(6, 1)))) ? "E" : "W";
                int iDhex = Convert.ToInt32(tmpStatus.Substring(7, 1)) * 256;
                package.Direction = Convert.ToInt32(BitConverter.ToString(bAndStatus, 1, 1), 16) + iDhex;
                if (package.NS.ToUpper() == "S")
                {
                    package.Lat = package.Lat * -1;
                }
                if (package.WE.ToUpper() != "E")
                {
                    package.Lng = package.Lng * -1;
                }
            }

            // === 区域划分位置信息 ===
            int iNum2 = iNum + iGPSdataLength + 2;
            int iAreaInfoLength = rawMessage[iNum2] * 256 + rawMessage[iNum2 + 1];
            if (iAreaInfoLength > 0)
            {
                package.LACCI = BitConverter.ToString(rawMessage, iNum2 + 2, 4).Replace("-", "");
            }

            // === 传输监控信息 ===
            int iNum3 = iNum2 + iAreaInfoLength + 2;
            int iMonitoringInfoLength = rawMessage[iNum3] * 256 + rawMessage[iNum3 + 1];
            if (iMonitoringInfoLength > 0)
            {
                // 数据类型
                package.DataTypeID = BitConverter.ToString(rawMessage, iNum3 + 2, 1).Replace("-", "");

                // 解析终端信息
                string bTIBinary = Convert.ToString(rawMessage[iNum3 + 3], 2).PadLeft(8, '0');
                package.VCS = bTIBinary.Substring(0, 1);
                package.isEndPack = Convert.ToInt32(bTIBinary.Substring(1, 1));
                package.TerminalInfo = bTIBinary;

                // 终端状态
                package.Status = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum3 + 4, 2).Replace("-", ""), 16), 2);
                // Keeps the low 12 bits of the status word as a 12-character bit string.
                int iLength = package.Status.Length;
                string addZero = "";
                for (int i = 0; i < 16 - iLength; i++)
                {
                    addZero = addZero + "0";
                }
                package.Status = (addZero + package.Status).Substring(4);

                // GSM 信号强度
                package.GSMCSQ = rawMessage[iNum3 + 6];

                // GSM 註册状态
                package.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum3 + 7, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');

                // 备用电池电压
                package.VBV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum3 + 8, 2).Replace("-", ""), 16)) / 100;

                // 系统电压
                package.VCV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum3 + 10, 2).Replace("-", ""), 16)) / 100;

                // AD0 电压
                package.ADA = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum3 + 12, 2).Replace("-", ""), 16)) / 100;

                // AD1 电压
                package.ADB = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum3 + 14, 2).Replace("-", ""), 16)) / 100;

                //temperature
                try
                {
                    // Bit 0x40 is the sign and the low six bits are the high part of the
                    // magnitude, joined with the next byte as in the 2.29 parser.
                    string Temperature_Binary = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, iNum3 + 16, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                    int Temperature_Status = Convert.ToInt32(Temperature_Binary.Substring(1, 1));
                    Temperature_Binary = ("00" + Temperature_Binary.Substring(2));

                    var temperature = Convert.ToString(Convert.ToInt32((Temperature_Binary), 2), 16) + BitConverter.ToString(rawMessage, iNum3 + 17, 1);

                    package.Temperature = Convert.ToDouble(Convert.ToInt32(temperature, 16)) / 100;
                    if (Temperature_Status == 1)
                    {
                        package.Temperature = package.Temperature * -1;
                    }
                }
                catch (Exception)
                {
                    package.Temperature = 0;
                }
            }

            // === 识读器工作状态 ===
            int iNum4 = iNum3 + iMonitoringInfoLength + 2;
            int iHardwareStatusLength = rawMessage[iNum4] * 256 + rawMessage[iNum4 + 1];

            // === 人员卡卡号信息 ===
            int iNum5 = iNum4 + iHardwareStatusLength + 2;
            // This section and the asset, access card, lock and ticket sections below are read
            // only for their lengths, so that the chain reaches the TAG06 section; their fields on
            // the package are left unset.
            int iRfidInfoLength = rawMessage[iNum5] * 256 + rawMessage[iNum5 + 1];

            // === 资产卡卡号信息 ===
            int iNum6 = iNum5 + iRfidInfoLength + 2;
            int iUhfInfoLength = rawMessage[iNum6] * 256 + rawMessage[iNum6 + 1];

            // === 门禁卡卡号信息 ===
            int iNum7 = iNum6 + iUhfInfoLength + 2;
            int iM1InfoLength = rawMessage[iNum7] * 256 + rawMessage[iNum7 + 1];

            // === TAG02 Label 扫描信息 ===
            int iNum8 = iNum7 + iM1InfoLength + 2;
            int iTagInfoLength = rawMessage[iNum8] * 256 + rawMessage[iNum8 + 1];
            if (iTagInfoLength > 0)
            {
                byte[] TagID_Temp = new byte[iTagInfoLength + 2];
                Array.Copy(rawMessage, iNum8, TagID_Temp, 0, TagID_Temp.Length);
                // Same "A2" split into on and out ID lists as the 2.29 parser.
                if (package.DataTypeID.Equals("A2"))  // 出入罐交验
                {
                    try
                    {
                        // 落罐数量
                        int iTicketFlag_Count = Convert.ToInt32(BitConverter.ToString(TagID_Temp, 2, 1), 16);

                        // 出罐数量
                        int iTicketFlag_Count_Out = Convert.ToInt32(BitConverter.ToString(TagID_Temp, 3, 1), 16);

                        // Total出入罐数量
                        int iTicketFlag_Count_Total = iTicketFlag_Count + iTicketFlag_Count_Out;

                        // ID 字节长度
                        int TagID_Length = Convert.ToInt32(BitConverter.ToString(TagID_Temp, 4, 1), 16);

                        // Bytes per ID is the digit count rounded up to whole bytes, so 7 digits
                        // take 4 bytes.
                        int TagID_ByteLength = (TagID_Length % 2) > 0 ? (TagID_Length / 2) + 1 : TagID_Length / 2;

                        // 出入罐卡号容器（总）
                        string TagID_List = "";

                        // 出入罐卡号容器（落罐）
                        string TagID_List_On = "";

                        // 出入罐卡号容器（出罐）
                        string TagID_List_Out = "";

                        for (int i = 0; i < iTicketFlag_Count_Total; i++)
                        {
                            string TagID_value = BitConverter.ToString(TagID_Temp, 5 + (TagID_ByteLength * i), TagID_ByteLength).Replace("-", "").Substring((TagID_ByteLength * 2) - TagID_Length);
                            TagID_List = TagID_List + TagID_value + ",";
                            if (i < iTicketFlag_Count)
                            {
                                TagID_List_On = TagID_List_On + TagID_value + ",";
                            }
                            else if (i >= iTicketFlag_Count)
                            {
                                TagID_List_Out = TagID_List_Out + TagID_value + ",";
                            }
                        }

                        package.TagIDList = TagID_List.Trim(',');
                        package.TagIDList_On = TagID_List_On.Trim(',');
                        package.TagIDList_Out = TagID_List_Out.Trim(',');
                    }
                    catch (Exception)
                    {
                    }
                }
                else
                {
                    package.TagIDList = GetCardList(TagID_Temp);
                }
            }

            // === TAG04 Label 扫描信息 ===
            int iNum9 = iNum8 + iTagInfoLength + 2;
            // TAG04 section; its entries are formatted by GetTemperatureList.
            int iTemperatureInfoLength = rawMessage[iNum9] * 256 + rawMessage[iNum9 + 1];
            if (iTemperatureInfoLength > 0)
            {
                byte[] Temperature_Temp = new byte[iTemperatureInfoLength + 2];
                Array.Copy(rawMessage, iNum9, Temperature_Temp, 0, Temperature_Temp.Length);
                package.TemperatureList = GetTemperatureList(Temperature_Temp);
            }

            // === ACCODE RFID_BLACK 信息 ===
            int iNum10 = iNum9 + iTemperatureInfoLength + 2;
            int iLockListInfoLength = rawMessage[iNum10] * 256 + rawMessage[iNum10 + 1];

            // === 出入库车辆标签列表 ===
            int iNum11 = iNum10 + iLockListInfoLength + 2;
            int iTicketInfoLength = rawMessage[iNum11] * 256 + rawMessage[iNum11 + 1];

            // === 开关量触发 ===
            int iNum12 = iNum11 + iTicketInfoLength + 2;
            // Switch trigger section, skipped by its length only.
            int iOnOffTriggerLength = rawMessage[iNum12] * 256 + rawMessage[iNum12 + 1];

            // === ZigBee 各个Gateway 引起的监控数据 ===
            int iNum13 = iNum12 + iOnOffTriggerLength + 2;
            // ZigBee section, skipped by its length only.
            int iZigBeeLength = rawMessage[iNum13] * 256 + rawMessage[iNum13 + 1];

            // === TAG06 Label 扫描信息 ===
            int iNum14 = iNum13 + iZigBeeLength + 2;
            // Last section in this layout. Its entries keep every hex character and are split
            // later by DecodeTagPackage_TAG06.
            int iTag06InfoLength = rawMessage[iNum14] * 256 + rawMessage[iNum14 + 1];
            if (iTag06InfoLength > 0)
            {
                byte[] TAG06List_Temp = new byte[iTag06InfoLength + 2];
                Array.Copy(rawMessage, iNum14, TAG06List_Temp, 0, TAG06List_Temp.Length);
                package.Tag06List = GetTAG06List(TAG06List_Temp);
            }
        }

        /// <summary>
        /// Splits TagIDList on commas and keeps only entries of exactly 16 hex characters.
        /// Characters 0 to 1 are a flag ("80" marks low voltage), 2 to 9 the SN, 10 to 13 the
        /// temperature word and 14 to 15 the humidity. Entries of any other length, such as the
        /// digit-only IDs from an "A2" packet, are dropped.
        /// </summary>
        public List<TAG04.HardwareData> DecodeTagPackage_TAG04(HardwareData packet)
        {
            string[] TagInfoList = packet.TagIDList.Split(',');

            List<TAG04.HardwareData> packageList = new List<TAG04.HardwareData>();

            for (int i = 0; i < TagInfoList.Length; i++)
            {
                string strTagPackage = TagInfoList[i];
                if (strTagPackage.Length == 16)
                {
                    TAG04.HardwareData package = new TAG04.HardwareData();

                    //低压告警
                    if (strTagPackage.Substring(0, 2) == "80")
                        package.IsLowVoltage = true;

                    //SN
                    package.SN = strTagPackage.Substring(2, 8);

                    package.Temperature = Double.NaN;
                    //温度值
                    string temperature8Binary = Convert.ToString(Convert.ToInt32(strTagPackage.Substring(10, 4), 16), 2).PadLeft(16, '0');
                    // A set top bit leaves Temperature as NaN. Otherwise bit 14 is the sign and
                    // the low 14 bits are hundredths, so "0BB8" = 3000 gives 30.00, "4BB8" gives
                    // -30.00 and "8BB8" gives NaN.
                    if (temperature8Binary.Substring(0, 1) == "0")
                    {
                        package.Temperature = Convert.ToDouble(Convert.ToInt32(temperature8Binary.Substring(2, temperature8Binary.Length - 2).PadLeft(16, '0'), 2)) / 100;
                        if (temperature8Binary.Substring(1, 1) == "1")
                        {
                            package.Temperature = package.Temperature * -1;
                        }
                    }

                    //湿度
                    package.Humidity = Convert.ToDouble(Convert.ToInt32(strTagPackage.Substring(14, 2), 16)) / 100;

                    //指令原文
                    package.Message = strTagPackage;

                    packageList.Add(package);
                }
            }

            return packageList;
        }

        /// <summary>
        /// Splits Tag06List on commas and keeps entries of at least 20 hex characters. The fields
        /// are SN (0 to 7), flag (8 to 9), battery (10 to 13, in thousandths, so "0E10" gives 3.6),
        /// temperature (14 to 17), humidity (18 to 19) and an optional RSSI (20 to 21).
        /// </summary>
        public List<TAG06.HardwareData> DecodeTagPackage_TAG06(HardwareData packet)
        {
            string[] TagInfoList = packet.Tag06List.Split(',');

            List<TAG06.HardwareData> packageList = new List<TAG06.HardwareData>();

            for (int i = 0; i < TagInfoList.Length; i++)
            {
                string strTagPackage = TagInfoList[i];
                if (strTagPackage.Length >= 20) //TAG06USERID + ModulePowerState + VBV + TagTemperature + TagHumidity + TagRSSI
                {
                    TAG06.HardwareData package = new TAG06.HardwareData();

                    //UserID SN
                    package.SN = strTagPackage.Substring(0, 8);

                    //低压告警
                    if (strTagPackage.Substring(8, 2) == "80")
                        package.IsLowVoltage = true;

                    //Battery Voltage
                    package.VBV = Convert.ToDouble(Convert.ToInt32(strTagPackage.Substring(10, 4), 16)) / 1000;

                    //Temperature
                    package.Temperature = Double.NaN;
                    // Same bit layout as TAG04, but in tenths: "00FA" = 250 gives 25.0. A set top
                    // bit leaves NaN.
                    string temperature8Binary = Convert.ToString(Convert.ToInt32(strTagPackage.Substring(14, 4), 16), 2).PadLeft(16, '0');
                    if (temperature8Binary.Substring(0, 1) == "0")
                    {
                        package.Temperature = Convert.ToDouble(Convert.ToInt32(temperature8Binary.Substring(2, temperature8Binary.Length - 2).PadLeft(16, '0'), 2)) / 10;
                        if (temperature8Binary.Substring(1, 1) == "1")
                        {
                            package.Temperature = package.Temperature * -1;
                        }
                    }

                    //Humidity
                    package.Humidity = Convert.ToDouble(Convert.ToInt32(strTagPackage.Substring(18, 2), 16)) / 100;

                    //RSSI
                    package.RSSI = Double.NaN;
                    // RSSI is read only when the entry is exactly 22 characters and is stored
                    // negated, so "50" = 80 gives -80. Entries of 20, 21 or 23 or more characters
                    // keep NaN.
                    if (strTagPackage.Length == 22)
                    {
                        package.RSSI = Convert.ToDouble(Convert.ToInt32(strTagPackage.Substring(20, 2), 16)) * -1;
                    }

                    //指令原文
                    package.Message = strTagPackage;

                    packageList.Add(package);
                }
            }

            return packageList;
        }

        /// <summary>
        /// Splits TemperatureList into entries built by GetTemperatureList. Each entry must have
        /// exactly five '_' fields: the SN, the battery voltage and three "status|sign|value"
        /// temperatures. Empty entries, left by tags that were too short to format, are skipped.
        /// </summary>
        public List<TT0103.HardwareData> DecodeTagPackage_TT0103(HardwareData packet)
        {
            string[] TagInfoList = packet.TemperatureList.Split(',');

            List<TT0103.HardwareData> packageList = new List<TT0103.HardwareData>();

            for (int i = 0; i < TagInfoList.Length; i++)
            {
                string strTagPackage = TagInfoList[i];
                if (!String.IsNullOrEmpty(strTagPackage))
                {
                    string[] fields = strTagPackage.Split('_');

                    if (fields.Length == 5)
                    {
                        TT0103.HardwareData package = new TT0103.HardwareData();

                        //SN
                        package.SN = fields[0];

                        //VBV
                        package.VBV = Convert.ToDouble(fields[1], CultureInfo.InvariantCulture);

                        //温度值1
                        package.Temperature = GetTT0103Temperature(fields[2]);

                        //温度值2
                        package.Temperature2 = GetTT0103Temperature(fields[3]);

                        //温度值3
                        package.Temperature3 = GetTT0103Temperature(fields[4]);

                        //指令原文
                        package.Message = strTagPackage;

                        packageList.Add(package);
                    }
                }
            }


            return packageList;
        }

        #region Temperature

        /// <summary>
        /// temp still holds the section's two-byte length prefix. Index 2 is the tag count and
        /// index 3 is the byte length of each tag. A tag of at least 12 bytes (24 hex characters)
        /// becomes "SN_BV_T1_T2_T3", and a shorter tag adds an empty entry.
        /// </summary>
        private string GetTemperatureList(byte[] temp)
        {
            try
            {
                //Byte-2 for count of HumidityTemperature
                int iTempCount = Convert.ToInt32(BitConverter.ToString(temp, 2, 1), 16);
                //Byte-3 for temperature bytes length
                int iTempLenth = Convert.ToInt32(BitConverter.ToString(temp, 3, 1), 16);
                string tempInfoList = "";

                for (int i = 0; i < iTempCount; i++)
                {
                    // Full Label
                    string strTagInfo = BitConverter.ToString(temp, 4 + (iTempLenth * i), iTempLenth).Replace("-", "");
                    string packageInfo = "";
                    // Fewer than 24 hex characters would make the fixed Substring calls below
                    // throw, which would empty the whole list, so short tags give an empty entry
                    // instead.
                    if (strTagInfo.Length >= 24)
                    {
                        // Tag SN
                        packageInfo = packageInfo + strTagInfo.Substring(0, 8) + "_";

                        // Tag BV
                        packageInfo = packageInfo + (Convert.ToDouble(Convert.ToInt32(strTagInfo.Substring(8, 4), 16)) / 100).ToString(CultureInfo.InvariantCulture) + "_";

                        //Tag Temperature 1
                        string temperature8Binary = Convert.ToString(Convert.ToInt32(strTagInfo.Substring(12, 4), 16), 2).PadLeft(16, '0');
                        // Each temperature is written as its top bit, its sign bit and its low 14
                        // bits in hundredths, formatted with the invariant culture. "4BB8" gives
                        // "0|1|30".
                        packageInfo = packageInfo + temperature8Binary.Substring(0, 1) + "|";
                        packageInfo = packageInfo + temperature8Binary.Substring(1, 1) + "|";
                        packageInfo = packageInfo + (Convert.ToDouble(Convert.ToInt32(temperature8Binary.Substring(2, temperature8Binary.Length - 2).PadLeft(16, '0'), 2)) / 100).ToString(CultureInfo.InvariantCulture) + "_";

                        //Tag Temperature 2
                        string temperature8Binary2 = Convert.ToString(Convert.ToInt32(strTagInfo.Substring(16, 4), 16), 2).PadLeft(16, '0');
                        packageInfo = packageInfo + temperature8Binary2.Substring(0, 1) + "|";
                        packageInfo = packageInfo + temperature8Binary2.Substring(1, 1) + "|";
                        packageInfo = packageInfo + (Convert.ToDouble(Convert.ToInt32(temperature8Binary2.Substring(2, temperature8Binary2.Length - 2).PadLeft(16, '0'), 2)) / 100).ToString(CultureInfo.InvariantCulture) + "_";

                        //Tag Temperature 3
                        string temperature8Binary3 = Convert.ToString(Convert.ToInt32(strTagInfo.Substring(20, 4), 16), 2).PadLeft(16, '0');
                        packageInfo = packageInfo + temperature8Binary3.Substring(0, 1) + "|";
                        packageInfo = packageInfo + temperature8Binary3.Substring(1, 1) + "|";
                        packageInfo += (Convert.ToDouble(Convert.ToInt32(temperature8Binary3.Substring(2, temperature8Binary3.Length - 2).PadLeft(16, '0'), 2)) / 100).ToString(CultureInfo.InvariantCulture);
                    }

                    // Commas stay between entries even when an entry is empty. Trim removes only
                    // those at the ends, so empty entries in the middle stay for the consumer to
                    // skip.
                    tempInfoList = tempInfoList + packageInfo + ",";
                }

                return tempInfoList.Trim(',');
            }
            catch (Exception)
            {
                // Any failure, such as a count or length that reaches past the array, discards
                // every entry, including those already built.
                return "";
            }
        }

        /// <summary>
        /// Takes one "status|sign|value" field. The result is NaN unless the status is "0", and a
        /// sign of "1" negates it: "0|1|30" gives -30 and "1|0|30" gives NaN.
        /// </summary>
        private double GetTT0103Temperature(string strTemperature)
        {
            //默认温度值
            double fTemperature = Double.NaN;

            //状态位
            string fTemperature_Status = strTemperature.Split('|')[0];

            //正负数状态位
            string fTemperature_NegativeStatus = strTemperature.Split('|')[1];


            // Only status "0" yields a value, matching the TAG04 rule where a set top bit means no
            // reading.
            if (fTemperature_Status == "0")
            {
                //温度值
                fTemperature = Convert.ToDouble(strTemperature.Split('|')[2], CultureInfo.InvariantCulture);

                if (fTemperature_NegativeStatus == "1")
                {
                    fTemperature = fTemperature * -1;
                }
            }

            return fTemperature;
        }

        #endregion

        #region RFID | M1 | UHF | LOCK

        /// <summary>
        /// temp still holds the two-byte length prefix. Index 2 is the card count and index 3 is
        /// the number of digits per card. Each card takes that digit count divided by two and
        /// rounded up in bytes, and is printed as hex with the surplus leading characters dropped.
        /// </summary>
        private string GetCardList(byte[] temp)
        {
            try
            {
                int Card_Count = Convert.ToInt32(BitConverter.ToString(temp, 2, 1), 16);
                int Card_Length = Convert.ToInt32(BitConverter.ToString(temp, 3, 1), 16);
                int Card_ByteLength = (Card_Length % 2) > 0 ? (Card_Length / 2) + 1 : Card_Length / 2;
                string Card_List = "";

                for (int i = 0; i < Card_Count; i++)
                {
                    // With 7 digits, each card takes 4 bytes, so bytes 01 23 45 67 give "01234567"
                    // and then "1234567". Cards follow each other with no separator bytes.
                    string Card_value = BitConverter.ToString(temp, 4 + (Card_ByteLength * i), Card_ByteLength).Replace("-", "").Substring((Card_ByteLength * 2) - Card_Length);
                    Card_List = Card_List + Card_value + ",";
                }

                return Card_List.Trim(',');
            }
            catch (Exception)
            {
                // A count or length that reaches past the buffer makes the whole list "" rather
                // than a partial list.
                return "";
            }
        }

        #endregion

        #region TAG06

        /// <summary>
        /// Unlike GetCardList, index 3 here is already a byte length and every hex character is
        /// kept. So 11-byte entries give 22-character strings, which DecodeTagPackage_TAG06 treats
        /// as carrying an RSSI.
        /// </summary>
        private string GetTAG06List(byte[] temp)
        {
            try
            {
                int Card_Count = Convert.ToInt32(BitConverter.ToString(temp, 2, 1), 16);

                int Card_ByteLength = Convert.ToInt32(BitConverter.ToString(temp, 3, 1), 16);
                string Card_List = "";

                for (int i = 0; i < Card_Count; i++)
                {
                    string Card_value = BitConverter.ToString(temp, 4 + (Card_ByteLength * i), Card_ByteLength).Replace("-", "");
                    Card_List = Card_List + Card_value + ",";
                }

                return Card_List.Trim(',');
            }
            catch (Exception)
            {
                // Any out-of-range read discards the whole TAG06 list.
                return "";
            }
        }

        #endregion

    }
}
