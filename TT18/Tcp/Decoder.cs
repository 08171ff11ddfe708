/*
 * Parses one binary report into a HardwareData by reading fixed byte offsets: header fields first,
 * then a length-prefixed cell block, then a length-prefixed sensor block, then a serial near the
 * end. Byte pairs are read big-endian, and every offset after the cell block depends on the cell
 * length read before it. Failures in clock, multi-cell or temperature parsing are swallowed so the
 * rest still decodes, while any other exception, such as reading past a short array, makes Decode
 * return null.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BELROVEL.Hardware.TT18.Tcp
{
    public class Decoder
    {
        public HardwareData Decode(byte[] rawMessage)
        {
            var item = new HardwareData();
            try
            {
                // The whole message is kept as one uppercase hex string without dashes.
                item.Message = BitConverter.ToString(rawMessage).Replace("-", "");
                item.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");
                item.FirmwareVersion = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");
                // Eight bytes give 16 hex digits; dropping the first leaves 15.
                item.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);

                // Each clock byte is zero-padded to two digits so ParseExact sees the fixed
                // yyyyMMddHHmmss width once "20" is prefixed to the year.
                var y = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
                var M = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
                var d = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
                var H = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
                var m = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
                var s = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");

                // An impossible date leaves RTC at the constructor's 1970 value.
                try
                {
                    item.RTC = DateTime.ParseExact("20" + y + M + d + H + m + s, "yyyyMMddHHmmss", null);
                }
                catch (Exception) { }

                int begin = 26;
                // Two-byte big-endian length of the cell block that follows.
                int lacciLength = rawMessage[begin] * 256 + rawMessage[begin + 1];
                if (lacciLength > 0)
                {
                    // Length 8 is read as one fixed-layout cell: four cell bytes, then two MCC
                    // bytes, then two MNC bytes.
                    if (lacciLength == 8)
                    {
                        var lacci = new string[3];
                        lacci[2] = BitConverter.ToString(rawMessage, begin + 2, 4).Replace("-", "");
                        if (lacciLength > 4)
                        {
                            string strMCC = BitConverter.ToString(rawMessage, begin + 6, 2).Replace("-", "");
                            string strMNC = BitConverter.ToString(rawMessage, begin + 8, 2).Replace("-", "");
                            // A four-digit MCC drops its first digit and is parsed as an integer,
                            // e.g. "0460" becomes 460.
                            lacci[0] = (strMCC.Length > 3 ? Convert.ToInt32(strMCC.Substring(1)) : Convert.ToInt32(strMCC)).ToString();
                            // An MNC starting with 8 keeps three digits, e.g. "8011" gives "011";
                            // otherwise two, e.g. "0001" gives "01".
                            if (strMNC.Length > 3 && strMNC.Substring(0, 1) == "8")
                            {
                                lacci[1] = strMNC.Substring(1);
                            }
                            else
                            {
                                lacci[1] = strMNC.Substring(2);
                            }
                        }
                        item.LACCI = new List<string[]>() { lacci };
                    }
                    else
                    {
                        // A malformed record stops the loop but keeps the entries already added.
                        try
                        {
                            item.LACCI = new List<string[]>();
                            // The count byte follows the length; each record is a header byte at
                            // index + 1 followed by its length bytes, so index advances by 1 +
                            // length.
                            int count = rawMessage[begin + 2];
                            int index = begin + 2;
                            for (int i = 0; i < count; i++)
                            {
                                var lacci = new string[3];
                                string code = Convert.ToString(rawMessage[index + 1], 2).PadLeft(8, '0');
                                // Header bit 7 picks a 4- or 2-byte extra width for the cell
                                // bytes; the low four bits give the record length.
                                var mccLength = code.Substring(0, 1) == "1" ? 4 : 2;
                                int length = Convert.ToInt32("0000" + code.Substring(4, 4), 2);

                                // Records too short for MCC, MNC and cell bytes are still added,
                                // with all three slots null.
                                if (length >= 6 + mccLength)
                                {
                                    string strMCC = BitConverter.ToString(rawMessage, index + 2, 2).Replace("-", "");
                                    string strMNC = BitConverter.ToString(rawMessage, index + 4, 2).Replace("-", "");
                                    // Unlike the single-cell case, the MCC stays a string and is
                                    // not parsed as a number.
                                    lacci[0] = strMCC.Length > 3 ? strMCC.Substring(1) : strMCC;
                                    if (strMNC.Length > 3 && strMNC.Substring(0, 1) == "8")
                                    {
                                        lacci[1] = strMNC.Substring(1);
                                    }
                                    else
                                    {
                                        lacci[1] = strMNC.Substring(2);
                                    }
                                    lacci[2] = BitConverter.ToString(rawMessage, index + 6, 2 + mccLength).Replace("-", "");
                                }
                                item.LACCI.Add(lacci);
                                index += 1 + length;
                            }
                        }
                        catch (Exception) { }
                    }
                }

                // Skips the two length bytes and the cell block to reach the sensor block's own
                // length field.
                int end = begin + lacciLength + 2;
                int dataLength = rawMessage[end] * 256 + rawMessage[end + 1];
                if (dataLength > 0)
                {
                    item.DataTypeID = BitConverter.ToString(rawMessage, end + 2, 1).Replace("-", "");

                    // Status bytes are stored as 8-character bit strings, most significant bit
                    // first.
                    string bit = Convert.ToString(rawMessage[end + 3], 2).PadLeft(8, '0');
                    item.TerminalInfo = bit;

                    item.GSMCSQ = rawMessage[end + 4];
                    item.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, end + 5, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                    // Big-endian hundredths of a volt, e.g. 0x0190 = 400 gives 4.00.
                    item.VBV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, end + 6, 2).Replace("-", ""), 16)) / 100;

                    item.Temperature = Double.NaN;

                    try
                    {
                        // Bit 7 must be 0 or Temperature stays NaN; bit 6 is the sign and the low
                        // six bits become hex digits placed before the next byte. E.g. 0x41 then
                        // 0x2C: sign set, high part 1, "1" + "2C" = 0x12C = 300, giving -3.00.
                        string strTemperature = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, end + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        if (Convert.ToInt32(strTemperature.Substring(0, 1)) == 0)
                        {
                            int negative = Convert.ToInt32(strTemperature.Substring(1, 1));
                            strTemperature = "00" + strTemperature.Substring(2, 6);
                            item.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(strTemperature, 2), 16) + BitConverter.ToString(rawMessage, end + 9, 1), 16)) / 100;
                            if (negative == 1)
                            {
                                item.Temperature = item.Temperature * (-1);
                            }
                        }
                    }
                    catch (Exception) { }

                    // A single byte divided by 100, e.g. 55 gives 0.55.
                    item.Humidity = (double)rawMessage[end + 10] / 100;
                }

                // The serial is the big-endian byte pair starting six bytes before the end,
                // printed in decimal.
                item.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();
                return item;
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
