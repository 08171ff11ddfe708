/*
 * Parses a binary tracker frame into a HardwareData. Fixed offsets 6 to 25 give hardware type,
 * firmware, IMEI and RTC. From offset 26 comes a chain of sections in the order GPRMC, LBS, state,
 * RFID, UHF, M1, TAG06 and temperature. Each section starts with a 2-byte big-endian length, and
 * the next one begins at start + length + 2, so the order can't change. Tag and temperature
 * sections are flattened into comma-separated strings by GetCardList and GetTemperatureList, which
 * DecodeTagPackage_TAG06 and DecodeTagPackage_TT0103 later split into per-tag TAG06 and TT0103
 * records.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using BELROVEL.Hardware.TAG06;
using BELROVEL.Hardware.TT0103;

namespace BELROVEL.Hardware.AVL11.Tcp
{
    public class Decoder
    {
        /// <summary>
        /// Returns null when any read outside the inner try blocks fails, for example when a frame
        /// is too short for its declared section lengths.
        /// </summary>
        public HardwareData Decode(byte[] rawMessage)
        {
            HardwareData res = new HardwareData();
            try
            {
                // The whole frame as uppercase hex with no dashes: bytes 0x78 0x0A become "780A".
                res.Message = BitConverter.ToString(rawMessage).Replace("-", "");

                res.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");
                res.FirmwareVersion = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");
                // The 8 bytes give 16 hex digits. The first digit is dropped, which leaves 15.
                res.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);

                // Each byte is read as a binary number and printed in decimal, so 0x18 gives "24".
                // The "20" prefix below limits years to 2000-2099.
                string RTC_yy = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
                string RTC_MM = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
                string RTC_dd = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
                string RTC_HH = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
                string RTC_MI = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
                string RTC_SS = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");
                try
                {
                    // An invalid date is swallowed, so RTC keeps its 1970 default.
                    res.RTC = DateTime.ParseExact("20" + RTC_yy + RTC_MM + RTC_dd + RTC_HH + RTC_MI + RTC_SS, "yyyyMMddHHmmss", null);
                }
                catch (Exception) { }

                int Startindex = 26;
                // The length counts only the section body after this 2-byte field. With a length
                // of zero no fields are read, but the next section is still found 2 bytes further
                // on.
                int GPRMC_Length = rawMessage[Startindex] * 256 + rawMessage[Startindex + 1];
                if (GPRMC_Length > 0)
                {
                    res.SatelliteNumber = rawMessage[Startindex + 2];
                    // A 4-byte big-endian integer divided by 10000 and then by 60. For example, 00
                    // CD FE 60 = 13,500,000 gives 22.5. If the top bit is set, the hex parse gives
                    // a negative value.
                    res.Lat = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, Startindex + 3, 4).Replace("-", ""), 16)) / 10000 / 60;
                    res.Lng = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, Startindex + 7, 4).Replace("-", ""), 16)) / 10000 / 60;

                    // On a bad GPS date, TrackerTime falls back to RTC, which may itself still be
                    // the 1970 default.
                    try
                    {
                        RTC_yy = Convert.ToInt32(BitConverter.ToString(rawMessage, Startindex + 11, 1), 16).ToString("d2");
                        RTC_MM = Convert.ToInt32(BitConverter.ToString(rawMessage, Startindex + 12, 1), 16).ToString("d2");
                        RTC_dd = Convert.ToInt32(BitConverter.ToString(rawMessage, Startindex + 13, 1), 16).ToString("d2");
                        RTC_HH = Convert.ToInt32(BitConverter.ToString(rawMessage, Startindex + 14, 1), 16).ToString("d2");
                        RTC_MI = Convert.ToInt32(BitConverter.ToString(rawMessage, Startindex + 15, 1), 16).ToString("d2");
                        RTC_SS = Convert.ToInt32(BitConverter.ToString(rawMessage, Startindex + 16, 1), 16).ToString("d2");
                        res.TrackerTime = DateTime.ParseExact("20" + RTC_yy + RTC_MM + RTC_dd + RTC_HH + RTC_MI + RTC_SS, "yyyyMMddHHmmss", null);
                    }
                    catch (Exception)
                    {
                        res.TrackerTime = res.RTC;
                    }

                    // A 2-byte value divided by 100, multiplied by 1.852 and rounded to 2 places.
                    // For example, 0x03E8 = 1000 gives 18.52.
                    res.Speed = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, Startindex + 17, 2).Replace("-", ""), 16)) / 100 * 1.852;
                    res.Speed = Math.Round(res.Speed, 2);
                    // A 3-byte value divided by 1000, so 0x0003E8 gives 1.
                    res.Mileage = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, Startindex + 19, 3).Replace("-", ""), 16)) / 1000;

                    byte[] GPRMC_state = new byte[2];
                    Array.Copy(rawMessage, Startindex + 22, GPRMC_state, 0, 2);
                    // The string is padded to 8 characters, so indexes 4 to 7 are bits 3 to 0. For
                    // example, 0x0D = "00001101" gives A, N, E and adds 256 to Direction.
                    string GPRMC_state_byte = Convert.ToString(GPRMC_state[0], 2).PadLeft(8, '0');
                    res.GPRMCState = Convert.ToBoolean(int.Parse(GPRMC_state_byte.Substring(4, 1))) ? "A" : "V";
                    res.NS = Convert.ToBoolean(int.Parse(GPRMC_state_byte.Substring(5, 1))) ? "N" : "S";
                    res.WE = Convert.ToBoolean(int.Parse(GPRMC_state_byte.Substring(6, 1))) ? "W" : "E";
                    var Direction_index = Convert.ToInt32(GPRMC_state_byte.Substring(7, 1)) * 256;
                    // A second byte of 0x2C (44) with the bit-0 flag set gives 300.
                    res.Direction = Convert.ToInt32(BitConverter.ToString(GPRMC_state, 1, 1), 16) + Direction_index;
                    // Signs are applied only after both hemisphere flags are known, so the stored
                    // Lat and Lng are signed.
                    if (res.NS.ToUpper() == "S")
                    {
                        res.Lat = res.Lat * -1;
                    }
                    if (res.WE.ToUpper() != "E")
                    {
                        res.Lng = res.Lng * -1;
                    }
                }

                //LBS
                var LBS_Startindex = Startindex + GPRMC_Length + 2;
                // With GPRMC_Length 24, LBS starts at 26 + 24 + 2 = 52.
                var LBS_Length = rawMessage[LBS_Startindex] * 256 + rawMessage[LBS_Startindex + 1];
                if (LBS_Length > 0)
                {
                    // Only the first 4 body bytes are kept, as 8 hex characters. Later bytes in
                    // the section are skipped through the length.
                    res.LACCI = BitConverter.ToString(rawMessage, LBS_Startindex + 2, 4).Replace("-", "");
                }

                //狀態數據
                var State_Startindex = LBS_Startindex + LBS_Length + 2;
                var State_Length = rawMessage[State_Startindex] * 256 + rawMessage[State_Startindex + 1];
                if (State_Length > 0)
                {
                    // Replaces the "AA" default whenever a state section is present.
                    res.DataTypeID = BitConverter.ToString(rawMessage, State_Startindex + 2, 1).Replace("-", "");

                    // For example, 0x80 = "10000000" gives VCS "1" and isEndPack 0. TerminalInfo
                    // keeps all 8 bits.
                    string VCS_state = Convert.ToString(rawMessage[State_Startindex + 3], 2).PadLeft(8, '0');
                    res.VCS = VCS_state.Substring(0, 1);
                    res.isEndPack = Convert.ToInt32(VCS_state.Substring(1, 1));
                    res.TerminalInfo = VCS_state;

                    // The value is padded to 16 bits and the top 4 are dropped. For example,
                    // 0x0123 = "100100011" pads to "0000000100100011" and becomes "000100100011".
                    res.Status = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, State_Startindex + 4, 2).Replace("-", ""), 16), 2);

                    int NowStatusLength = res.Status.Length;
                    string insertString = "";
                    for (int i = 0; i < 16 - NowStatusLength; i++)
                    {
                        insertString += "0";
                    }
                    res.Status = (insertString + res.Status).Substring(4);
                    res.GSMCSQ = rawMessage[State_Startindex + 6];
                    res.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, State_Startindex + 7, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');

                    // Four 2-byte big-endian values, each divided by 100. For example, 0x04B0 =
                    // 1200 gives 12.
                    res.VBV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, State_Startindex + 8, 2).Replace("-", ""), 16)) / 100;
                    res.VCV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, State_Startindex + 10, 2).Replace("-", ""), 16)) / 100;
                    res.ADA = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, State_Startindex + 12, 2).Replace("-", ""), 16)) / 100;
                    res.ADB = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, State_Startindex + 14, 2).Replace("-", ""), 16)) / 100;

                    try
                    {
                        // Bit 6 of the first byte is the sign and bit 7 is ignored. The low 6
                        // bits, as unpadded hex, are joined to the second byte's two hex digits.
                        // For example, 0x49 0xC4 gives sign 1 and "9"+"C4" = 0x9C4 = 2500, so the
                        // result is -25. A failure sets 0.
                        string Temperature = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, State_Startindex + 16, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        int TemperatureIsMinus = Convert.ToInt32(Temperature.Substring(1, 1));
                        Temperature = "00" + Temperature.Substring(2);
                        res.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(Temperature, 2), 16) + BitConverter.ToString(rawMessage, State_Startindex + 17, 1), 16)) / 100;
                        if (TemperatureIsMinus == 1)
                        {
                            res.Temperature = res.Temperature * -1;
                        }
                    }
                    catch (Exception)
                    {
                        res.Temperature = 0;
                    }
                }


                //RFID
                var RFID_Startindex = State_Startindex + State_Length + 2;
                // The copy includes the 2-byte length so that GetCardList sees the count at index
                // 2 and the ID length at index 3. UHF, M1 and TAG06 below repeat this layout.
                var RFID_Length = rawMessage[RFID_Startindex] * 256 + rawMessage[RFID_Startindex + 1];
                if (RFID_Length > 0)
                {
                    byte[] rf_id_bt = new byte[RFID_Length + 2];
                    Array.Copy(rawMessage, RFID_Startindex, rf_id_bt, 0, rf_id_bt.Length);

                    res.RFID = GetCardList(rf_id_bt);
                }

                //UHF
                var UHF_Startindex = RFID_Startindex + RFID_Length + 2;
                var UHF_Length = rawMessage[UHF_Startindex] * 256 + rawMessage[UHF_Startindex + 1];
                if (UHF_Length > 0)
                {
                    byte[] uhf_id_bt = new byte[UHF_Length + 2];
                    Array.Copy(rawMessage, UHF_Startindex, uhf_id_bt, 0, uhf_id_bt.Length);

                    res.UHF = GetCardList(uhf_id_bt);
                }

                //M1
                var M1_Startindex = UHF_Startindex + UHF_Length + 2;
                var M1_Length = rawMessage[M1_Startindex] * 256 + rawMessage[M1_Startindex + 1];
                if (M1_Length > 0)
                {
                    byte[] m1_id_bt = new byte[M1_Length + 2];
                    Array.Copy(rawMessage, M1_Startindex, m1_id_bt, 0, m1_id_bt.Length);

                    res.M1 = GetCardList(m1_id_bt);
                }

                //TAG06
                var TAG06_Startindex = M1_Startindex + M1_Length + 2;
                var TAG06_Length = rawMessage[TAG06_Startindex] * 256 + rawMessage[TAG06_Startindex + 1];
                if (TAG06_Length > 0)
                {
                    byte[] tag06_id_bt = new byte[TAG06_Length + 2];
                    Array.Copy(rawMessage, TAG06_Startindex, tag06_id_bt, 0, tag06_id_bt.Length);

                    res.TagIDList = GetCardList(tag06_id_bt);
                }

                //Temperature
                var Temperature_Startindex = TAG06_Startindex + TAG06_Length + 2;
                // The last chained section is parsed by GetTemperatureList, whose output
                // DecodeTagPackage_TT0103 splits.
                var Temperature_Length = rawMessage[Temperature_Startindex] * 256 + rawMessage[Temperature_Startindex + 1];
                if (Temperature_Length > 0)
                {
                    byte[] Temperature_id_bt = new byte[Temperature_Length + 2];
                    Array.Copy(rawMessage, Temperature_Startindex, Temperature_id_bt, 0, Temperature_id_bt.Length);

                    res.TemperatureList = GetTemperatureList(Temperature_id_bt);
                }

                //serial
                res.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();


                return res;
            }
            catch (Exception) { }
            // Reached only after an exception, so partly parsed data is discarded.
            return null;
        }

        /// <summary>
        /// Hex entries shorter than 16 characters are skipped, including the single empty entry
        /// produced by an empty TagIDList. Characters 0-1 are status ("80" marks low voltage), 2-9
        /// are SN, 10-13 are temperature and 14-15 are humidity. Optional characters 16-19 give VBV
        /// and 20-21 give RSSI.
        /// </summary>
        public List<BELROVEL.Hardware.TAG06.HardwareData> DecodeTagPackage_TAG06(HardwareData dataPacket)
        {
            string[] CardArray = dataPacket.TagIDList.Split(',');

            List<BELROVEL.Hardware.TAG06.HardwareData> res = new List<BELROVEL.Hardware.TAG06.HardwareData>();
            for (int i = 0; i < CardArray.Length; i++)
            {
                string s = CardArray[i];
                if (s.Length >= 16)
                {
                    BELROVEL.Hardware.TAG06.HardwareData h = new BELROVEL.Hardware.TAG06.HardwareData();
                    if (s.Substring(0, 2) == "80")
                    {
                        h.IsLowVoltage = true;
                    }
                    h.SN = s.Substring(2, 8);

                    h.Temperature = double.NaN;
                    // With the top bit 0, bit 14 is the sign and the low 14 bits divided by 100
                    // give the value. For example, "49C4" gives 0x09C4 = 2500, so -25. With the
                    // top bit 1 the value stays NaN.
                    string Temp = Convert.ToString(Convert.ToInt32(s.Substring(10, 4), 16), 2).PadLeft(16, '0');
                    if (Temp.Substring(0, 1) == "0") //正常模式
                    {
                        h.Temperature = Convert.ToDouble(Convert.ToInt32(Temp.Substring(2, Temp.Length - 2).PadLeft(16, '0'), 2)) / 100;
                        if (Temp.Substring(1, 1) == "1") //负温度
                        {
                            h.Temperature = h.Temperature * -1;
                        }
                    }

                    h.Humidity = double.NaN;
                    if (s.Substring(14, 2).ToUpper() != "FF")
                    {
                        // "FF" means no reading (NaN). Otherwise "32" = 50 gives 0.5.
                        h.Humidity = Convert.ToDouble(Convert.ToInt32(s.Substring(14, 2), 16)) / 100;
                    }

                    if (s.Length >= 20)
                    {
                        // For example, "0E10" = 3600 gives 3.6.
                        h.VBV = Convert.ToDouble(Convert.ToInt32(s.Substring(16, 4), 16)) / 1000;
                    }

                    if (s.Length >= 22)
                    {
                        // For example, "50" = 80 gives -80.
                        h.RSSI = Convert.ToDouble(Convert.ToInt32(s.Substring(20, 2), 16)) * -1;
                    }
                    h.Message = s;

                    res.Add(h);
                }
            }
            return res;
        }

        /// <summary>
        /// Each GetTemperatureList record must split into exactly 5 underscore fields: SN, VBV and
        /// three "flag|sign|value" temperatures. Empty entries left by short records are skipped.
        /// VBV is parsed with the invariant culture that wrote it.
        /// </summary>
        public List<BELROVEL.Hardware.TT0103.HardwareData> DecodeTagPackage_TT0103(HardwareData dataPacket)
        {
            string[] TemperatureArray = dataPacket.TemperatureList.Split(',');

            List<BELROVEL.Hardware.TT0103.HardwareData> res = new List<BELROVEL.Hardware.TT0103.HardwareData>();
            for (int i = 0; i < TemperatureArray.Length; i++)
            {
                string s = TemperatureArray[i];
                if (string.IsNullOrEmpty(s) || s.Split('_').Length != 5) continue;

                string[] fields = s.Split('_');

                BELROVEL.Hardware.TT0103.HardwareData h = new BELROVEL.Hardware.TT0103.HardwareData();
                h.SN = fields[0];
                h.VBV = Convert.ToDouble(fields[1], CultureInfo.InvariantCulture);
                h.Temperature = GetTT0103Temperature(fields[2]);
                h.Temperature2 = GetTT0103Temperature(fields[3]);
                h.Temperature3 = GetTT0103Temperature(fields[4]);

                res.Add(h);
            }
            return res;
        }

        #region NFC
        /// <summary>
        /// Layout: bytes 0-1 are the length, byte 2 is the ID count and byte 3 is the ID length in
        /// hex digits. Then the IDs follow, each padded to whole bytes. Any read past the end
        /// returns "" and drops the partial list.
        /// </summary>
        public string GetCardList(byte[] temp)
        {
            try
            {
                int NFCCount = Convert.ToInt32(BitConverter.ToString(temp, 2, 1), 16);
                var NFCByteLength = Convert.ToInt32(BitConverter.ToString(temp, 3, 1), 16);
                // Rounds the digit count up to whole bytes: 5 digits take 3 bytes.
                var NFCRealLength = NFCByteLength % 2 > 0 ? NFCByteLength / 2 + 1 : NFCByteLength / 2;

                string IDlist = "";
                for (int g = 0; g < NFCCount; g++)
                {
                    // The leading pad digit of an odd-length ID is cut off, so 01 23 45 with
                    // length 5 gives "12345".
                    IDlist += BitConverter.ToString(temp, 4 + NFCRealLength * g, NFCRealLength).Replace("-", "").Substring(NFCRealLength * 2 - NFCByteLength) + ",";
                }

                return IDlist.Trim(',');
            }
            catch (Exception)
            {
                return "";
            }
        }
        #endregion

        #region 温度
        /// <summary>
        /// 溫度解碼
        /// </summary>
        public string GetTemperatureList(byte[] temp)
        {
            try
            {
                // Unlike GetCardList, byte 3 is the record length in bytes. A record needs at
                // least 12 bytes: 4 for SN, 2 divided by 100, then three 2-byte temperature words.
                // Shorter records give empty entries.
                int TemperatureCount = Convert.ToInt32(BitConverter.ToString(temp, 2, 1), 16);
                var TemperatureByteLength = Convert.ToInt32(BitConverter.ToString(temp, 3, 1), 16);

                string TemperatureList = "";
                for (int g = 0; g < TemperatureCount; g++)
                {
                    string TemperatureOneByte = BitConverter.ToString(temp, 4 + TemperatureByteLength * g, TemperatureByteLength).Replace("-", "");
                    string TemperatureListOneByte = "";

                    if (TemperatureOneByte.Length >= 24)
                    {
                        TemperatureListOneByte += TemperatureOneByte.Substring(0, 8) + "_";
                        // For example, 0x0168 = 360 gives "3.6". The invariant culture keeps '.'
                        // from clashing with the separators.
                        TemperatureListOneByte += (Convert.ToDouble(Convert.ToInt32(TemperatureOneByte.Substring(8, 4), 16)) / 100).ToString(CultureInfo.InvariantCulture) + "_";
                        string Temperature1 = Convert.ToString(Convert.ToInt32(TemperatureOneByte.Substring(12, 4), 16), 2).PadLeft(16, '0');
                        TemperatureListOneByte += Temperature1.Substring(0, 1) + "|"; //Flag
                        TemperatureListOneByte += Temperature1.Substring(1, 1) + "|"; //正负标志位
                        // Each word becomes "top bit|bit 14|low 14 bits divided by 100". For
                        // example, 49C4 gives "0|1|25" and 8000 gives "1|0|0".
                        TemperatureListOneByte += (Convert.ToDouble(Convert.ToInt32(Temperature1.Substring(2, Temperature1.Length - 2).PadLeft(16, '0'), 2)) / 100).ToString(CultureInfo.InvariantCulture) + "_"; //温度值

                        string Temperature2 = Convert.ToString(Convert.ToInt32(TemperatureOneByte.Substring(16, 4), 16), 2).PadLeft(16, '0');
                        TemperatureListOneByte += Temperature2.Substring(0, 1) + "|"; //Flag
                        TemperatureListOneByte += Temperature2.Substring(1, 1) + "|"; //正负标志位
                        TemperatureListOneByte += (Convert.ToDouble(Convert.ToInt32(Temperature2.Substring(2, Temperature2.Length - 2).PadLeft(16, '0'), 2)) / 100).ToString(CultureInfo.InvariantCulture) + "_"; //温度值

                        string Temperature3 = Convert.ToString(Convert.ToInt32(TemperatureOneByte.Substring(20, 4), 16), 2).PadLeft(16, '0');
                        TemperatureListOneByte += Temperature3.Substring(0, 1) + "|"; //Flag
                        TemperatureListOneByte += Temperature3.Substring(1, 1) + "|"; //正负标志位
                        TemperatureListOneByte += (Convert.ToDouble(Convert.ToInt32(Temperature3.Substring(2, Temperature3.Length - 2).PadLeft(16, '0'), 2)) / 100).ToString(CultureInfo.InvariantCulture); //温度值
                    }
                    TemperatureList += TemperatureListOneByte + ",";
                }

                // Trim removes commas at both ends, so empty entries survive only between records.
                return TemperatureList.Trim(',');
            }
            catch (Exception)
            {
                return "";
            }
        }

        /// <summary>
        /// Turns "flag|sign|value" into a number: flag "0" gives the value, negated when sign is
        /// "1". Any other flag gives NaN. For example, "0|1|25" gives -25 and "1|0|0" gives NaN.
        /// </summary>
        private double GetTT0103Temperature(string strTemperature)
        {
            double res = double.NaN;
            string[] arrTemp = strTemperature.Split('|');
            if (arrTemp[0] == "0") //正常模式
            {
                res = Convert.ToDouble(arrTemp[2], CultureInfo.InvariantCulture);
                if (arrTemp[1] == "1") //负温度
                {
                    res = res * -1;
                }
            }
            return res;
        }
        #endregion
    }
}
