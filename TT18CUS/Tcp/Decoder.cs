/*
 * Turns one raw device frame into a HardwareData by reading fixed byte offsets, then two
 * length-prefixed blocks, where the second block's position depends on the first block's length.
 * Header fields come from bytes 6 to 25, a cell-information block starts at byte 26, and a
 * status-and-sensor block follows straight after it. Most multi-byte values are read big-endian,
 * often by turning bytes into a hex string and parsing that string back. An exception anywhere
 * makes the whole decode return null, while a bad clock or temperature only leaves that one field
 * at its default.
 */
using System;
using System.Text;

namespace BELROVEL.Hardware.TT18CUS.Tcp {
    public class Decoder {

        /// <summary>
        /// Expects a whole frame. A null, short or malformed array throws inside the outer try and
        /// gives null rather than a partly filled object.
        /// </summary>
        public HardwareData Decode(Byte[] rawMessage) {
            HardwareData message = new HardwareData();

            try {
                message.Message = BitConverter.ToString(rawMessage).Replace("-", "");
                message.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");
                // Each of bytes 8 to 11 becomes a two-digit decimal part, so 01 02 0A 00 gives
                // 01.02.10.00.
                message.FirmwareVersion = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");
                // Bytes 12 to 19 give 16 hex digits and the first digit is dropped, leaving 15, so
                // a frame whose IMEI bytes start 08 61 yields an IMEI starting 861.
                message.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);

                // Bytes 20 to 25 hold year, month, day, hour, minute and second as plain byte
                // values, each padded to two decimal digits. The year gets a 20 prefix below.
                string year = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
                string month = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
                string day = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
                string hour = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
                string minute = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
                string second = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");

                try {
                    // An impossible date fails ParseExact, and so does a byte of 100 or more,
                    // because it makes a three-digit part. The catch keeps RTC at the
                    // constructor's 1970 value and decoding goes on.
                    message.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                }
                catch (Exception) {
                    //Catch fail to parse
                }

                int iDataLen = 0;
                int dataIndex = 26;
                // Bytes 26 and 27 are a big-endian length for the cell block that follows, so 0x00
                // 0x08 gives 8.
                iDataLen = rawMessage[dataIndex] * 256 + rawMessage[dataIndex + 1];

                if (iDataLen > 0) {
                    string LacCi = BitConverter.ToString(rawMessage, dataIndex + 2, 4).Replace("-", "");
                    // LACCI is stored only together with MCC and MNC, so a cell block of 1 to 4
                    // bytes leaves all three unset.
                    if (iDataLen > 4) {
                        string MCC = BitConverter.ToString(rawMessage, dataIndex + 6, 2).Replace("-", "");
                        string MNC = BitConverter.ToString(rawMessage, dataIndex + 8, 2).Replace("-", "");
                        // Two bytes always give four hex characters, so the first one is dropped
                        // and 04 60 gives 460. The digits are then read as decimal, so a hex
                        // letter makes Convert.ToInt32 throw and the whole decode returns null.
                        MCC = MCC.Length > 3 ? MCC.Substring(1) : MCC;
                        // An MNC whose hex starts with 8 keeps three digits, so 80 01 gives 001
                        // and then 1. Otherwise only the last two digits are kept, so 00 05 gives
                        // 05 and then 5.
                        if (MNC.Length > 3 && MNC.Substring(0, 1) == "8") {
                            MNC = MNC.Substring(1);
                        } else {
                            MNC = MNC.Substring(2);
                        }

                        message.MCC = Convert.ToInt32(MCC);
                        message.MNC = Convert.ToInt32(MNC);
                        message.LACCI = LacCi;
                    }
                }
                // The status block's own two-byte length comes right after the cell block, at 26
                // plus the cell length plus the 2 length bytes, so a cell length of 8 puts it at
                // 36.
                int iLen2 = dataIndex + iDataLen + 2;

                // A zero status length skips every field below except Serial. Inside the block,
                // offsets from iLen2 are: +2 data type, +4 signal level, +5 GSM status as an
                // 8-character bit string (0x05 gives 00000101), +6 and +7 a big-endian voltage in
                // hundredths (0x01 0x8A is 394, so 3.94 V and Battery 80), and +8 the sensor
                // record count.
                if (rawMessage[iLen2] * 256 + rawMessage[iLen2 + 1] > 0) {
                    //DataTypeID
                    message.DataTypeID = BitConverter.ToString(rawMessage, iLen2 + 2, 1).Replace("-", "");

                    //DataByte01
                    string databitRmk = Convert.ToString(rawMessage[iLen2 + 3], 2).PadLeft(8, '0');

                    //DataByte02
                    message.GSMCSQ = rawMessage[iLen2 + 4];

                    //DataByte03
                    message.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, iLen2 + 5, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');

                    //DataByte04 DataByte05
                    message.VBV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, iLen2 + 6, 2).Replace("-", ""), 16)) / 100;

                    //DataByte06 S1 Record Count HEX
                    int S1Count = rawMessage[iLen2 + 8];
                    // Sensor records start at iLen2 + 9 and take 4 bytes each: two temperature
                    // bytes, a humidity byte divided by 100 (65 gives 0.65) and a
                    // sampling-interval byte used as is. beginIndex moves on by 4 after each
                    // record.
                    int beginIndex = iLen2 + 9;

                    // Only the first six records are decoded; a larger count leaves the rest
                    // unread.
                    if (S1Count > 0) {
                        //DataByte07
                        message.Temperature = System.Double.NaN;
                        // A conversion failure here only leaves this temperature at NaN, and the
                        // record's humidity and interval are still read.
                        try {
                            string strMsg07 = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, beginIndex, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            // A set top bit in the first temperature byte leaves the value at NaN.
                            // Otherwise bit 6 is the sign, and the low 6 bits plus the second byte
                            // form a value in hundredths. For 0x48 0x10 the sign is 1 and the low
                            // bits are 8, giving hex 8 then 10, so 0x810 = 2064, which becomes
                            // -20.64.
                            if (Convert.ToInt32(strMsg07.Substring(0, 1)) == 0) {
                                int sign = Convert.ToInt32(strMsg07.Substring(1, 1));
                                strMsg07 = "00" + strMsg07.Substring(2);
                                // The high part is formatted without padding, which still works
                                // because it is placed in front of the second byte's fixed two hex
                                // digits.
                                message.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(strMsg07, 2), 16) + BitConverter.ToString(rawMessage, beginIndex + 1, 1), 16)) / 100;
                                if (sign == 1) {
                                    message.Temperature = message.Temperature * -1;
                                }
                            }
                        }
                        catch (Exception) {
                        }
                        //DataByte08 Humidity
                        message.Humidity = Convert.ToDouble(rawMessage[beginIndex + 2]) / 100;

                        //DataByte09 Sampling Interval Min
                        message.SamplingInterval = Convert.ToDouble(rawMessage[beginIndex + 3]);

                        beginIndex = beginIndex + 4;
                    }
                    // Record 2 uses the same layout and rules on the next 4 bytes and fills the
                    // fields ending in 2.
                    if (S1Count > 1) {
                        //DataByte07
                        message.Temperature2 = System.Double.NaN;
                        try {
                            string strMsg07 = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, beginIndex, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(strMsg07.Substring(0, 1)) == 0) {
                                int sign = Convert.ToInt32(strMsg07.Substring(1, 1));
                                strMsg07 = "00" + strMsg07.Substring(2);
                                message.Temperature2 = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(strMsg07, 2), 16) + BitConverter.ToString(rawMessage, beginIndex + 1, 1), 16)) / 100;
                                if (sign == 1) {
                                    message.Temperature2 = message.Temperature2 * -1;
                                }
                            }
                        }
                        catch (Exception) {
                        }
                        //DataByte08 Humidity
                        message.Humidity2 = Convert.ToDouble(rawMessage[beginIndex + 2]) / 100;

                        //DataByte09 Sampling Interval Min
                        message.SamplingInterval2 = Convert.ToDouble(rawMessage[beginIndex + 3]);

                        beginIndex = beginIndex + 4;
                    }
                    // Record 3 uses the same layout and fills the fields ending in 3.
                    if (S1Count > 2) {
                        //DataByte07
                        message.Temperature3 = System.Double.NaN;
                        try {
                            string strMsg07 = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, beginIndex, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(strMsg07.Substring(0, 1)) == 0) {
                                int sign = Convert.ToInt32(strMsg07.Substring(1, 1));
                                strMsg07 = "00" + strMsg07.Substring(2);
                                message.Temperature3 = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(strMsg07, 2), 16) + BitConverter.ToString(rawMessage, beginIndex + 1, 1), 16)) / 100;
                                if (sign == 1) {
                                    message.Temperature3 = message.Temperature3 * -1;
                                }
                            }
                        }
                        catch (Exception) {
                        }
                        //DataByte08 Humidity
                        message.Humidity3 = Convert.ToDouble(rawMessage[beginIndex + 2]) / 100;

                        //DataByte09 Sampling Interval Min
                        message.SamplingInterval3 = Convert.ToDouble(rawMessage[beginIndex + 3]);

                        beginIndex = beginIndex + 4;
                    }
                    // Record 4 uses the same layout and fills the fields ending in 4.
                    if (S1Count > 3) {
                        //DataByte07
                        message.Temperature4 = System.Double.NaN;
                        try {
                            string strMsg07 = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, beginIndex, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(strMsg07.Substring(0, 1)) == 0) {
                                int sign = Convert.ToInt32(strMsg07.Substring(1, 1));
                                strMsg07 = "00" + strMsg07.Substring(2);
                                message.Temperature4 = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(strMsg07, 2), 16) + BitConverter.ToString(rawMessage, beginIndex + 1, 1), 16)) / 100;
                                if (sign == 1) {
                                    message.Temperature4 = message.Temperature4 * -1;
                                }
                            }
                        }
                        catch (Exception) {
                        }
                        //DataByte08 Humidity
                        message.Humidity4 = Convert.ToDouble(rawMessage[beginIndex + 2]) / 100;

                        //DataByte09 Sampling Interval Min
                        message.SamplingInterval4 = Convert.ToDouble(rawMessage[beginIndex + 3]);

                        beginIndex = beginIndex + 4;
                    }
                    // Record 5 uses the same layout and fills the fields ending in 5.
                    if (S1Count > 4) {
                        //DataByte07
                        message.Temperature5 = System.Double.NaN;
                        try {
                            string strMsg07 = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, beginIndex, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(strMsg07.Substring(0, 1)) == 0) {
                                int sign = Convert.ToInt32(strMsg07.Substring(1, 1));
                                strMsg07 = "00" + strMsg07.Substring(2);
                                message.Temperature5 = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(strMsg07, 2), 16) + BitConverter.ToString(rawMessage, beginIndex + 1, 1), 16)) / 100;
                                if (sign == 1) {
                                    message.Temperature5 = message.Temperature5 * -1;
                                }
                            }
                        }
                        catch (Exception) {
                        }
                        //DataByte08 Humidity
                        message.Humidity5 = Convert.ToDouble(rawMessage[beginIndex + 2]) / 100;

                        //DataByte09 Sampling Interval Min
                        message.SamplingInterval5 = Convert.ToDouble(rawMessage[beginIndex + 3]);

                        beginIndex = beginIndex + 4;
                    }
                    // Record 6 uses the same layout and fills the fields ending in 6.
                    if (S1Count > 5) {
                        //DataByte07
                        message.Temperature6 = System.Double.NaN;
                        try {
                            string strMsg07 = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, beginIndex, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(strMsg07.Substring(0, 1)) == 0) {
                                int sign = Convert.ToInt32(strMsg07.Substring(1, 1));
                                strMsg07 = "00" + strMsg07.Substring(2);
                                message.Temperature6 = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(strMsg07, 2), 16) + BitConverter.ToString(rawMessage, beginIndex + 1, 1), 16)) / 100;
                                if (sign == 1) {
                                    message.Temperature6 = message.Temperature6 * -1;
                                }
                            }
                        }
                        catch (Exception) {
                        }
                        //DataByte08 Humidity
                        message.Humidity6 = Convert.ToDouble(rawMessage[beginIndex + 2]) / 100;

                        //DataByte09 Sampling Interval Min
                        message.SamplingInterval6 = Convert.ToDouble(rawMessage[beginIndex + 3]);

                        beginIndex = beginIndex + 4;
                    }
                }
                // Serial comes from the two bytes sitting 6 and 5 from the end, read big-endian
                // and written as a decimal string, so 0x00 0x2A gives 42. It is read whether or
                // not the status block was present.
                message.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();
                return message;
            }
            catch (Exception) {
            }
            // Reached only after an exception, so callers must check for null.
            return null;
        }
    }
}
