/*
 * Decodes a binary tracker frame into a HardwareData. Decode reads the fixed header, picks a
 * layout by comparing the firmware string as a Version, passes the rest to Decode_v0_00 or
 * Decode_v3_03, and then reads the serial near the end of the frame. Both layout methods walk
 * three blocks in order: GPS, cell list and status. Each block starts at the previous block's
 * start plus its big-endian two-byte length plus two. The two layouts differ only in coordinate
 * scaling and cell-id length. Any exception that escapes them makes Decode return null.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BELROVEL.Hardware.TT18D.Tcp
{
    public class Decoder
    {
        public BELROVEL.Hardware.TT18D.HardwareData Decode(byte[] rawMessage)
        {
            #region Common

            // The layout method fills this object in place through the ref parameter. It is
            // returned only if every step up to the serial succeeds.
            HardwareData package = new HardwareData();

            // Message keeps the whole frame as uppercase hex with no dashes. Bytes 6-7 become
            // HardwareType as four hex digits, and each of bytes 8-11 becomes a two-digit decimal
            // part of FirmwareVersion. Bytes 12-19 give sixteen hex digits; the first is dropped,
            // leaving a fifteen-character IMEI. A frame shorter than these offsets throws and
            // yields null.
            try
            {
                package.Message = BitConverter.ToString(rawMessage).Replace("-", "");
                package.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");
                package.FirmwareVersion = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2") + "."
                    + Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2") + "."
                    + Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2")
                    + "."
                    + Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");
                package.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);

                if (Version.Parse(package.FirmwareVersion) >= Version.Parse("03.03.0.0"))
                {
                    Decode_v3_03(rawMessage, ref package);
                }
                else if (Version.Parse(package.FirmwareVersion) >= Version.Parse("00.00.0.0"))
                {
                    Decode_v0_00(rawMessage, ref package);
                }
                else
                    return null;
                package.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();
                return package;
            }
            catch (Exception)
            {

            }
            return null;
            #endregion Common

        }

        /// <summary>
        /// Walks the frame from byte 20: six RTC bytes, then the GPS, cell and status blocks. Only
        /// the time parsing, the temperature and the cell loop catch their own errors. An index
        /// past the frame anywhere else throws back to Decode.
        /// </summary>
        public void Decode_v0_00(byte[] rawMessage, ref HardwareData package)
        {
            // Each byte's value is written as two decimal digits rather than read as BCD, so byte
            // 0x0C gives "12". If the digits do not form a valid time, such as month 13, the catch
            // leaves RTC at its default.
            string yy = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
            string mm = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
            string dd = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
            string hh = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
            string mi = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
            string ss = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");
            try
            {
                package.RTC = DateTime.ParseExact("20" + yy + mm + dd + hh + mi + ss, "yyyyMMddHHmmss", null);
            }
            catch (Exception) { }

            #region GPS Data
            // The GPS block starts at byte 26 with a big-endian two-byte length. A length of 0
            // skips it and leaves the position, TrackerTime and hemispheres at their defaults.
            int gps_data_len_index = 26;
            int gps_data_len = rawMessage[gps_data_len_index] * 256 + rawMessage[gps_data_len_index + 1];
            if (gps_data_len > 0)
            {
                // After the length comes a status byte at +2, six time bytes at +3..+8, latitude
                // and longitude as big-endian four-byte integers at +9 and +13, then direction at
                // +17 and speed at +19 as two-byte values. A time that fails to parse falls back
                // to RTC. A raw coordinate of 1,000,000 becomes 1,000,000 / 100000 / 60 ≈ 0.1667.
                // A raw speed of 100 becomes 100 / 10 * 1.852 = 18.52.
                try
                {
                    string yy1 = Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 3, 1), 16).ToString("d2");
                    string mm1 = Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 4, 1), 16).ToString("d2");
                    string dd1 = Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 5, 1), 16).ToString("d2");
                    string hh1 = Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 6, 1), 16).ToString("d2");
                    string mi1 = Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 7, 1), 16).ToString("d2");
                    string ss1 = Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 8, 1), 16).ToString("d2");
                    package.TrackerTime = DateTime.ParseExact("20" + yy1 + mm1 + dd1 + hh1 + mi1 + ss1, "yyyyMMddHHmmss", null);
                }
                catch (Exception)
                {
                    package.TrackerTime = package.RTC;
                }

                package.Lat = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 9, 4).Replace("-", ""), 16)) / 100000 / 60;

                package.Lng = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 13, 4).Replace("-", ""), 16)) / 100000 / 60;

                package.Direction = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 17, 2).Replace("-", ""), 16));

                package.Speed = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 19, 2).Replace("-", ""), 16)) / 10 * 1.852;

                package.Speed = Math.Round(package.Speed, 2);

                // Bit 1 of the status byte (string index 6) selects W, and bit 0 (index 7) selects
                // N; a clear bit 0 means S. Status 0x02 is "00000010", giving W and S, so both
                // coordinates below are negated.
                string gpsStatus = Convert.ToString(rawMessage[gps_data_len_index + 2], 2).PadLeft(8, '0');
                package.WE = Convert.ToBoolean(int.Parse(gpsStatus.Substring(6, 1))) ? "W" : "E";
                package.NS = Convert.ToBoolean(int.Parse(gpsStatus.Substring(7, 1))) ? "N" : "S";

                if (package.NS.ToUpper() == "S")
                {
                    package.Lat *= -1;
                }

                if (package.WE.ToUpper() != "E")
                {
                    package.Lng *= -1;
                }
            }
            #endregion GPS Data

            #region LACCI Data
            // The cell block starts right after the GPS block, at 26 + length + 2 for the GPS
            // length bytes. With a 21-byte GPS block, it starts at 49.
            int lbs_data_len_index = gps_data_len_index + gps_data_len + 2;
            int lbs_data_len = rawMessage[lbs_data_len_index] * 256 + rawMessage[lbs_data_len_index + 1];
            // A non-zero length replaces the LACCI list, so the list holds only entries from this
            // frame.
            if (lbs_data_len > 0)
            {
                package.LACCI = new List<string[]>();

                // Byte +2 holds the entry count. Entries start at +3, and each one is a header
                // byte followed by its body.
                int LACCI_NUM = rawMessage[lbs_data_len_index + 2];
                int start_source_index = lbs_data_len_index + 3;
                for (int i = 0; i < LACCI_NUM; i++)
                {
                    try
                    {
                        string[] LACCI = new string[3];

                        string LACCI_Type_Len = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, start_source_index, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        // The top two bits of the header give the network type, the low four bits
                        // give the body length, and bits 2-3 are ignored. Header 0x4A is
                        // "01001010": type 1, so "NB", with length 10.
                        int NetType = Convert.ToInt32(LACCI_Type_Len.Substring(0, 2), 2);
                        if (NetType == 0)
                            package.NetworkType = "2G";
                        else if (NetType == 1)
                            package.NetworkType = "NB";
                        else if (NetType == 2)
                            package.NetworkType = "CATM1";
                        else if (NetType == 3)
                            package.NetworkType = "LTE";
                        // Substring(4) takes the low four bits, so a body is at most 15 bytes. Its
                        // first four bytes are MCC and MNC, and the remaining length minus 4 bytes
                        // are the cell id, so length 10 gives 6 bytes.
                        int LACCI_Len = Convert.ToInt32(LACCI_Type_Len.Substring(4), 2);
                        string MCC = BitConverter.ToString(rawMessage, start_source_index + 1, 2).Replace("-", "");
                        string MNC = BitConverter.ToString(rawMessage, start_source_index + 3, 2).Replace("-", "");

                        // MCC bytes 04 60 give "0460", which is trimmed to "460". A two-byte field
                        // always yields four characters, so its first character is always dropped.
                        LACCI[0] = MCC.Length > 3 ? MCC.Substring(1) : MCC;
                        LACCI[1] = MNC.Length > 3 ? MNC.Substring(1) : MNC;
                        LACCI[2] = BitConverter.ToString(rawMessage, start_source_index + 5, LACCI_Len - 4).Replace("-", "");

                        package.LACCI.Add(LACCI);
                        // Moves past the header byte and the body, 11 bytes for length 10. A read
                        // past the frame or a length below 4 throws and stops the loop, keeping
                        // the entries already added.
                        start_source_index += LACCI_Len + 1;
                    }
                    catch (Exception) { break; }
                }
            }
            #endregion LACCI Data

            #region Data Type + GSM/Terminal and Terminal Staus + Battery + External Port 1 Status + External Port 2 Status + External Port 3 Status + temperature
            // The status block is located from the cell block's declared length, not from the
            // bytes the loop actually read.
            int data_type_len_index = lbs_data_len_index + lbs_data_len + 2;
            int data_type_len = rawMessage[data_type_len_index] * 256 + rawMessage[data_type_len_index + 1];
            if (data_type_len > 0)
            {
                package.DataTypeID = BitConverter.ToString(rawMessage, data_type_len_index + 2, 1).Replace("-", "");

                // Byte +2 is the data type as two hex digits, and +3 is the terminal status as
                // eight binary digits, highest bit first. Byte +4 is CSQ and +5 holds the GSM
                // status bits. Bytes +6..+7 are a big-endian voltage in hundredths: 0x0190 is 400,
                // giving VBV 4.00 and Battery 90.
                string bitbyte = Convert.ToString(rawMessage[data_type_len_index + 3], 2).PadLeft(8, '0');
                package.TerminalInfo = bitbyte;

                package.GSMCSQ = rawMessage[data_type_len_index + 4];

                package.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, data_type_len_index + 5, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                package.VBV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, data_type_len_index + 6, 2).Replace("-", ""), 16)) / 100;

                package.Temperature = double.NaN;
                // Temperature stays NaN unless the top bit of byte +8 is clear. Bit 6 is the sign,
                // and the low six bits together with byte +9 form a 14-bit value in tenths. For
                // example, 0x41 0x05 gives sign 1 and 0x105 = 261, so -26.1.
                try
                {
                    string t1 = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, data_type_len_index + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                    if (Convert.ToInt32(t1.Substring(0, 1)) == 0)
                    {
                        int negativeFlag = Convert.ToInt32(t1.Substring(1, 1));
                        // The two flag bits are cleared first. The high part is then written as
                        // unpadded hex and joined to the two hex digits of byte +9.
                        t1 = "00" + t1.Substring(2);
                        package.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(t1, 2), 16) + BitConverter.ToString(rawMessage, data_type_len_index + 9, 1), 16)) / 10;
                        if (negativeFlag == 1) package.Temperature *= -1;
                    }
                }
                catch (Exception) { }

                // Humidity is read only when the top bit of byte +10 is clear. It is bytes
                // +10..+11 big-endian divided by 1000, so 0x0208 is 520, giving 0.52; otherwise it
                // is NaN. A zero byte at +12 stores Light as 1, and any other value stores 0.
                if (Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, data_type_len_index + 10, 1).Replace("-", ""), 16), 2).PadLeft(8, '0').Substring(0, 1) == "0")
                {
                    package.Humidity = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, data_type_len_index + 10, 2).Replace("-", ""), 16)) / 10 / 100;
                }
                else package.Humidity = double.NaN;

                package.Light = rawMessage[data_type_len_index + 12] == 0 ? 1 : 0;
            }
            #endregion Data Type + GSM/Terminal and Terminal Staus + Battery + External Port 1 Status + External Port 2 Status + External Port 3 Status + temperature

        }

        /// <summary>
        /// Uses the same offsets and steps as Decode_v0_00. Only the coordinate scale and the
        /// cell-id size differ.
        /// </summary>
        public void Decode_v3_03(byte[] rawMessage, ref HardwareData package)
        {
            // The RTC bytes are handled as in the older layout; a parse failure keeps the default
            // date.
            string yy = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
            string mm = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
            string dd = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
            string hh = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
            string mi = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
            string ss = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");
            try
            {
                package.RTC = DateTime.ParseExact("20" + yy + mm + dd + hh + mi + ss, "yyyyMMddHHmmss", null);
            }
            catch (Exception) { }

            #region GPS Data
            // The GPS block starts at byte 26 and is skipped when its two-byte length is 0.
            int gps_data_len_index = 26;
            int gps_data_len = rawMessage[gps_data_len_index] * 256 + rawMessage[gps_data_len_index + 1];
            if (gps_data_len > 0)
            {
                // The time falls back to RTC as before. Here the coordinates are divided by
                // 1000000 only, so a raw 1,000,000 gives 1.0 instead of about 0.1667. Speed is
                // converted the same way, so 100 gives 18.52.
                try
                {
                    string yy1 = Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 3, 1), 16).ToString("d2");
                    string mm1 = Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 4, 1), 16).ToString("d2");
                    string dd1 = Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 5, 1), 16).ToString("d2");
                    string hh1 = Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 6, 1), 16).ToString("d2");
                    string mi1 = Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 7, 1), 16).ToString("d2");
                    string ss1 = Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 8, 1), 16).ToString("d2");
                    package.TrackerTime = DateTime.ParseExact("20" + yy1 + mm1 + dd1 + hh1 + mi1 + ss1, "yyyyMMddHHmmss", null);
                }
                catch (Exception)
                {
                    package.TrackerTime = package.RTC;
                }

                package.Lat = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 9, 4).Replace("-", ""), 16)) / 1000000;

                package.Lng = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 13, 4).Replace("-", ""), 16)) / 1000000;

                package.Direction = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 17, 2).Replace("-", ""), 16));

                package.Speed = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, gps_data_len_index + 19, 2).Replace("-", ""), 16)) / 10 * 1.852;

                package.Speed = Math.Round(package.Speed, 2);

                // Bit 1 set gives W and a negative longitude; bit 0 clear gives S and a negative
                // latitude.
                string gpsStatus = Convert.ToString(rawMessage[gps_data_len_index + 2], 2).PadLeft(8, '0');
                package.WE = Convert.ToBoolean(int.Parse(gpsStatus.Substring(6, 1))) ? "W" : "E";
                package.NS = Convert.ToBoolean(int.Parse(gpsStatus.Substring(7, 1))) ? "N" : "S";

                if (package.NS.ToUpper() == "S")
                {
                    package.Lat *= -1;
                }

                if (package.WE.ToUpper() != "E")
                {
                    package.Lng *= -1;
                }
            }
            #endregion GPS Data

            #region LACCI Data
            // The cell block starts after the GPS block, at 26 + GPS length + 2.
            int lbs_data_len_index = gps_data_len_index + gps_data_len + 2;
            int lbs_data_len = rawMessage[lbs_data_len_index] * 256 + rawMessage[lbs_data_len_index + 1];
            if (lbs_data_len > 0)
            {
                package.LACCI = new List<string[]>();

                int LACCI_NUM = rawMessage[lbs_data_len_index + 2];
                int start_source_index = lbs_data_len_index + 3;
                for (int i = 0; i < LACCI_NUM; i++)
                {
                    try
                    {
                        string[] LACCI = new string[3];

                        string LACCI_Type_Len = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, start_source_index, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        // The top two bits pick the network type, as in the older layout; a type
                        // with no listed value leaves NetworkType unchanged.
                        int NetType = Convert.ToInt32(LACCI_Type_Len.Substring(0, 2), 2);
                        if (NetType == 0)
                            package.NetworkType = "2G";
                        else if (NetType == 1)
                            package.NetworkType = "NB";
                        else if (NetType == 2)
                            package.NetworkType = "CATM1";
                        else if (NetType == 3)
                            package.NetworkType = "LTE";
                        // Here the header length only sets the step to the next entry. The cell id
                        // below is always the 6 bytes after MCC and MNC, whatever the length.
                        int LACCI_Len = Convert.ToInt32(LACCI_Type_Len.Substring(4), 2);
                        string MCC = BitConverter.ToString(rawMessage, start_source_index + 1, 2).Replace("-", "");
                        string MNC = BitConverter.ToString(rawMessage, start_source_index + 3, 2).Replace("-", "");

                        LACCI[0] = MCC.Length > 3 ? MCC.Substring(1) : MCC;
                        LACCI[1] = MNC.Length > 3 ? MNC.Substring(1) : MNC;
                        LACCI[2] = BitConverter.ToString(rawMessage, start_source_index + 5, 6).Replace("-", "");

                        package.LACCI.Add(LACCI);
                        // Steps past the header and the body. A read past the frame ends the loop
                        // and keeps the earlier entries.
                        start_source_index += LACCI_Len + 1;
                    }
                    catch (Exception) { break; }
                }
            }
            #endregion LACCI Data

            #region Data Type + GSM/Terminal and Terminal Staus + Battery + External Port 1 Status + External Port 2 Status + External Port 3 Status + temperature
            // The status block offsets and scaling match the older layout exactly.
            int data_type_len_index = lbs_data_len_index + lbs_data_len + 2;
            int data_type_len = rawMessage[data_type_len_index] * 256 + rawMessage[data_type_len_index + 1];
            if (data_type_len > 0)
            {
                package.DataTypeID = BitConverter.ToString(rawMessage, data_type_len_index + 2, 1).Replace("-", "");

                string bitbyte = Convert.ToString(rawMessage[data_type_len_index + 3], 2).PadLeft(8, '0');
                package.TerminalInfo = bitbyte;

                package.GSMCSQ = rawMessage[data_type_len_index + 4];

                package.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, data_type_len_index + 5, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                package.VBV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, data_type_len_index + 6, 2).Replace("-", ""), 16)) / 100;

                package.Temperature = double.NaN;
                // The temperature bits are decoded the same way: top bit clear, bit 6 as the sign,
                // 14 bits in tenths.
                try
                {
                    string t1 = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, data_type_len_index + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                    if (Convert.ToInt32(t1.Substring(0, 1)) == 0)
                    {
                        int negativeFlag = Convert.ToInt32(t1.Substring(1, 1));
                        t1 = "00" + t1.Substring(2);
                        package.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(t1, 2), 16) + BitConverter.ToString(rawMessage, data_type_len_index + 9, 1), 16)) / 10;
                        if (negativeFlag == 1) package.Temperature *= -1;
                    }
                }
                catch (Exception) { }

                // Humidity is in thousandths and is NaN when the top bit of byte +10 is set.
                if (Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, data_type_len_index + 10, 1).Replace("-", ""), 16), 2).PadLeft(8, '0').Substring(0, 1) == "0")
                {
                    package.Humidity = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, data_type_len_index + 10, 2).Replace("-", ""), 16)) / 10 / 100;
                }
                else package.Humidity = double.NaN;

                package.Light = rawMessage[data_type_len_index + 12] == 0 ? 1 : 0;
            }
            #endregion Data Type + GSM/Terminal and Terminal Staus + Battery + External Port 1 Status + External Port 2 Status + External Port 3 Status + temperature

        }
    }
}
