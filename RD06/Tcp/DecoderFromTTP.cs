/*
 * Turns one binary frame into a packet record holding the frame's hex text, a 15-digit IMEI, a
 * serial number and at most one decoded reading list. Decode reads the big-endian length in bytes
 * 1-2 and the type code at byte 13, then hands the same frame to three type-specific decoders.
 * Each decoder recomputes the payload from byte 13 and returns a one-item list only for its own
 * codes, otherwise null. The packet's IMEI and Serial must be set before those decoders run,
 * because each one copies them into its item. Any exception at any stage yields null rather than a
 * partial result.
 */
using System;
using System.Collections.Generic;
using BELROVEL.Hardware.DTU01;
using BELROVEL.Hardware.TAG08;
using BELROVEL.Hardware.TAG09;

namespace BELROVEL.Hardware.RD06.Tcp
{
    public class DecoderFromTTP
    {
        /// <summary>
        /// Returns null in several cases: the declared length is 13 or less, the type code is not
        /// one of the five handled, no decoder produced a list, or the frame is too short for an
        /// index used. Callers must check for null.
        /// </summary>
        public HardwareData Decode(byte[] rawMessage)
        {
            HardwareData packet = new HardwareData();
            try
            {
                // Whole frame as uppercase hex with no separators, e.g. bytes 0x7F 0x00 give
                // "7F00"; the decoders store only their payload's hex in their own items.
                packet.Message = BitConverter.ToString(rawMessage).Replace("-", "");
                // Bytes 1 and 2 form a big-endian length: 0x00 0x1E gives 0*256+30 = 30, which
                // passes this check.
                if (rawMessage[1] * 256 + rawMessage[2] > 13)
                {
                    // Eight bytes from offset 4 give 16 hex digits, and dropping the first digit
                    // leaves 15, e.g. "0123456789012345" becomes "123456789012345".
                    packet.IMEI = BitConverter.ToString(rawMessage, 4, 8).Replace("-", "").Substring(1);

                    // Byte 13 is the first payload byte and picks the decoder: 0x7F, 0x7E and 0x7A
                    // go to the TAG08 path, 0x7C to TAG09 and 0x61 to DTU01.
                    if (rawMessage[13] == 0x7F || rawMessage[13] == 0x7E || rawMessage[13] == 0x7A || rawMessage[13] == 0x7C || rawMessage[13] == 0x61)
                    {
                        // The serial is the bytes at Length-4 and Length-3 read as a big-endian
                        // number: 0x01 0x2C gives "012C", then 300, stored as "300". It is located
                        // from the array's real length, not the declared one.
                        packet.Serial= Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 4, 2).Replace("-", ""), 16).ToString();
                        

                        // Each decoder returns null for codes it does not handle, so at most one
                        // of these three lists is non-null for a given frame.
                        packet.TAG08List = Decode_Tag08B(packet, rawMessage);
                        packet.TAG09List =  Decode_TAG09(packet, rawMessage);
                        packet.TAG11List = Decode_DTU01(packet, rawMessage);
                        // If the matching decoder threw inside its own try, for example on a
                        // payload too short for a Substring, all three lists are null and the
                        // frame is rejected.
                        if (packet.TAG08List != null || packet.TAG09List != null || packet.TAG11List != null)
                        {
                            return packet;
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
            return null;
        }

        /// <summary>
        /// Decodes payload types 0x7F, 0x7E and 0x7A into one TAG08 item. The three branches share
        /// the field layout up to the temperature and differ in whether humidity is present, how
        /// wide it is, and so where the clock starts. Returns null for other codes or on any
        /// exception.
        /// </summary>
        private List<BELROVEL.Hardware.TAG08.HardwareData> Decode_Tag08B(HardwareData packet, byte[] rawMessage)
        {
            try
            {
                int messageLength = rawMessage[1] * 256 + rawMessage[2];

                if (messageLength > 13)
                {
                    // The payload is messageLength - 14 bytes from offset 13, e.g. a length of 30
                    // gives 16 bytes, indices 13 to 28. A length of 14 gives an empty array, so
                    // rawData[0] throws and null is returned; a length beyond the buffer makes
                    // Array.Copy throw likewise.
                    byte[] rawData = new byte[messageLength - 13 - 1];
                    Array.Copy(rawMessage, 13, rawData, 0, rawData.Length);

                    if (rawData[0] == 0x7F)
                    {
                        // In data every byte is two hex characters, so character offset 2n is
                        // payload byte n; every Substring offset below follows that rule.
                        string data = BitConverter.ToString(rawData).Replace("-", "");

                        BELROVEL.Hardware.TAG08.HardwareData item = new BELROVEL.Hardware.TAG08.HardwareData();
                        item.RTC = DateTime.UtcNow;
                        item.IMEI = packet.IMEI;
                        item.Serial = packet.Serial;
                        // SN is payload bytes 1-4 kept as eight hex characters.
                        item.SN = data.Substring(2, 8);
                        // Status byte 5 becomes an eight-character bit string, most significant
                        // bit first, so index 4 used below is bit 3: 0x08 gives "00001000".
                        string TagStatus = Convert.ToString(Convert.ToInt32(data.Substring(10, 2), 16), 2).PadLeft(8, '0');
                        item.TagStatus = TagStatus;
                        // Byte 6 is a voltage offset by 150 in hundredths: 0x96 = 150 gives
                        // (150+150)/100 = 3.0.
                        item.VBV = Convert.ToDouble(Convert.ToInt32(data.Substring(12, 2), 16) + 150) / 100;
                        // Bytes 7-8 as 16 bits: when bit 15 is set Temperature keeps its default,
                        // bit 14 is the sign, and the low 14 bits are tenths of a degree. For
                        // 0x40FA the bits are 0100000011111010, so 250 / 10 = 25.0, negated to
                        // -25.0.
                        string Temp = Convert.ToString(Convert.ToInt32(data.Substring(14, 4), 16), 2).PadLeft(16, '0');
                        if (Temp.Substring(0, 1) == "0")
                        {
                            // The 14-bit value padded back to 16 bits is at most 16383, so
                            // Convert.ToInt16 cannot overflow here.
                            item.Temperature = Convert.ToDouble(Convert.ToInt16(Temp.Substring(2, Temp.Length - 2).PadLeft(16, '0'), 2)) / 10;
                            if (Temp.Substring(1, 1) == "1")  //為負數  //極性
                            {
                                item.Temperature = item.Temperature * (-1);
                            }
                        }

                        // Only when status bit 3 is set is the clock read from the payload;
                        // otherwise RTC stays at the UtcNow set above.
                        if (TagStatus.Substring(4, 1) == "1")
                        {
                            // For 0x7F the clock is payload bytes 11-16, each a binary value
                            // printed as two digits, e.g. 0x18 gives "24"; bytes 9-10 between
                            // temperature and clock are not read.
                            string Year = Convert.ToInt32(data.Substring(22, 2), 16).ToString("d2");
                            string Month = Convert.ToInt32(data.Substring(24, 2), 16).ToString("d2");
                            string Day = Convert.ToInt32(data.Substring(26, 2), 16).ToString("d2");
                            string Hour = Convert.ToInt32(data.Substring(28, 2), 16).ToString("d2");
                            string Min = Convert.ToInt32(data.Substring(30, 2), 16).ToString("d2");
                            string Sec = Convert.ToInt32(data.Substring(32, 2), 16).ToString("d2");
                            // "20" is prefixed to the two-digit year; an impossible date such as
                            // month 13 makes ParseExact throw, which is caught here so RTC stays
                            // at UtcNow and the item is still returned.
                            try
                            {
                                item.RTC = DateTime.ParseExact("20" + Year + Month + Day + Hour + Min + Sec, "yyyyMMddHHmmss", null);
                            }
                            catch (Exception) { }
                        }

                        // Byte 12 of the full frame, just before the payload, is stored negated as
                        // RSSI: 0x50 = 80 gives -80.
                        item.RSSI = Convert.ToDouble(rawMessage[12]) * -1;

                        // Message holds only the payload hex, starting with the type code, not the
                        // full frame.
                        item.Message = data;

                        return new List<Hardware.TAG08.HardwareData>() { item };
                    }
                    else if (rawData[0] == 0x7E)
                    {
                        // 0x7E layout: as 0x7F plus a one-byte humidity at byte 9, which moves the
                        // clock to bytes 12-17.
                        string data = BitConverter.ToString(rawData).Replace("-", "");

                        BELROVEL.Hardware.TAG08.HardwareData item = new BELROVEL.Hardware.TAG08.HardwareData();
                        item.RTC = DateTime.UtcNow;
                        item.IMEI = packet.IMEI;
                        item.Serial = packet.Serial;
                        item.SN = data.Substring(2, 8);
                        string TagStatus = Convert.ToString(Convert.ToInt32(data.Substring(10, 2), 16), 2).PadLeft(8, '0');
                        item.TagStatus = TagStatus;
                        item.VBV = Convert.ToDouble(Convert.ToInt32(data.Substring(12, 2), 16) + 150) / 100;
                        string Temp = Convert.ToString(Convert.ToInt32(data.Substring(14, 4), 16), 2).PadLeft(16, '0');
                        if (Temp.Substring(0, 1) == "0")
                        {
                            item.Temperature = Convert.ToDouble(Convert.ToInt16(Temp.Substring(2, Temp.Length - 2).PadLeft(16, '0'), 2)) / 10;
                            if (Temp.Substring(1, 1) == "1")  //為負數  //極性
                            {
                                item.Temperature = item.Temperature * (-1);
                            }
                        }
                        // Humidity byte divided by 100: 0x32 = 50 gives 0.5.
                        item.Humidity = Convert.ToDouble(Convert.ToInt32(data.Substring(18, 2), 16)) / 100;

                        if (TagStatus.Substring(4, 1) == "1")
                        {
                            string Year = Convert.ToInt32(data.Substring(24, 2), 16).ToString("d2");
                            string Month = Convert.ToInt32(data.Substring(26, 2), 16).ToString("d2");
                            string Day = Convert.ToInt32(data.Substring(28, 2), 16).ToString("d2");
                            string Hour = Convert.ToInt32(data.Substring(30, 2), 16).ToString("d2");
                            string Min = Convert.ToInt32(data.Substring(32, 2), 16).ToString("d2");
                            string Sec = Convert.ToInt32(data.Substring(34, 2), 16).ToString("d2");
                            try
                            {
                                item.RTC = DateTime.ParseExact("20" + Year + Month + Day + Hour + Min + Sec, "yyyyMMddHHmmss", null);
                            }
                            catch (Exception) { }
                        }

                        item.RSSI = Convert.ToDouble(rawMessage[12]) * -1;

                        item.Message = data;
                        return new List<Hardware.TAG08.HardwareData>() { item };
                    }
                    else if (rawData[0] == 0x7A)
                    {
                        // 0x7A layout: humidity widens to two bytes (9-10), so the clock starts at
                        // byte 13.
                        string data = BitConverter.ToString(rawData).Replace("-", "");

                        BELROVEL.Hardware.TAG08.HardwareData item = new BELROVEL.Hardware.TAG08.HardwareData();
                        item.RTC = DateTime.UtcNow;
                        item.IMEI = packet.IMEI;
                        item.Serial = packet.Serial;
                        item.SN = data.Substring(2, 8);
                        string TagStatus = Convert.ToString(Convert.ToInt32(data.Substring(10, 2), 16), 2).PadLeft(8, '0');
                        item.TagStatus = TagStatus;
                        item.VBV = Convert.ToDouble(Convert.ToInt32(data.Substring(12, 2), 16) + 150) / 100;
                        string Temp = Convert.ToString(Convert.ToInt32(data.Substring(14, 4), 16), 2).PadLeft(16, '0');
                        if (Temp.Substring(0, 1) == "0")
                        {
                            item.Temperature = Convert.ToDouble(Convert.ToInt16(Temp.Substring(2, Temp.Length - 2).PadLeft(16, '0'), 2)) / 10;
                            if (Temp.Substring(1, 1) == "1")  //為負數  //極性
                            {
                                item.Temperature = item.Temperature * (-1);
                            }
                        }

                        // Two-byte humidity divided by 1000 in total: 0x01F4 = 500 gives 0.5.
                        item.Humidity = Convert.ToDouble(Convert.ToInt32(data.Substring(18, 4), 16))/10 / 100;

                        if (TagStatus.Substring(4, 1) == "1")
                        {
                            string Year = Convert.ToInt32(data.Substring(26, 2), 16).ToString("d2");
                            string Month = Convert.ToInt32(data.Substring(28, 2), 16).ToString("d2");
                            string Day = Convert.ToInt32(data.Substring(30, 2), 16).ToString("d2");
                            string Hour = Convert.ToInt32(data.Substring(32, 2), 16).ToString("d2");
                            string Min = Convert.ToInt32(data.Substring(34, 2), 16).ToString("d2");
                            string Sec = Convert.ToInt32(data.Substring(36, 2), 16).ToString("d2");
                            try
                            {
                                item.RTC = DateTime.ParseExact("20" + Year + Month + Day + Hour + Min + Sec, "yyyyMMddHHmmss", null);
                            }
                            catch (Exception) { }
                        }

                        item.RSSI = Convert.ToDouble(rawMessage[12]) * -1;

                        item.Message = data;
                        return new List<Hardware.TAG08.HardwareData>() { item };
                    }
                }
            }
            catch(Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// Handles only code 0x7C, which carries two temperatures in the same 16-bit encoding as
        /// the TAG08 path; returns null for other codes or on any exception.
        /// </summary>
        private List<BELROVEL.Hardware.TAG09.HardwareData> Decode_TAG09(HardwareData packet, byte[] rawMessage)
        {
            try
            {
                int messageLength = rawMessage[1] * 256 + rawMessage[2];

                if (messageLength > 13)
                {
                    byte[] rawData = new byte[messageLength - 13 - 1];
                    Array.Copy(rawMessage, 13, rawData, 0, rawData.Length);

                    if (rawData[0] == 0x7C)
                    {
                        string data = BitConverter.ToString(rawData).Replace("-", "");

                        BELROVEL.Hardware.TAG09.HardwareData item = new BELROVEL.Hardware.TAG09.HardwareData();
                        item.RTC = DateTime.UtcNow;
                        item.IMEI =packet.IMEI;
                        item.Serial = packet.Serial;
                        item.SN = data.Substring(2, 8);
                        string TagStatus = Convert.ToString(Convert.ToInt32(data.Substring(10, 2), 16), 2).PadLeft(8, '0');
                        item.TagStatus = TagStatus;
                        item.VBV = Convert.ToDouble(Convert.ToInt32(data.Substring(12, 2), 16) + 150) / 100;
                        string Temp = Convert.ToString(Convert.ToInt32(data.Substring(14, 4), 16), 2).PadLeft(16, '0');
                        if (Temp.Substring(0, 1) == "0")
                        {
                            item.Temperature1 = Convert.ToDouble(Convert.ToInt16(Temp.Substring(2, Temp.Length - 2).PadLeft(16, '0'), 2)) / 10;
                            if (Temp.Substring(1, 1) == "1")  //為負數  //極性
                            {
                                item.Temperature1 = item.Temperature1 * (-1);
                            }
                        }

                        // Second temperature at bytes 9-10; if its bit 15 is set, Temperature2
                        // keeps its default while Temperature1 may still have been set.
                        Temp = Convert.ToString(Convert.ToInt32(data.Substring(18, 4), 16), 2).PadLeft(16, '0');
                        if (Temp.Substring(0, 1) == "0")
                        {
                            item.Temperature2 = Convert.ToDouble(Convert.ToInt16(Temp.Substring(2, Temp.Length - 2).PadLeft(16, '0'), 2)) / 10;
                            if (Temp.Substring(1, 1) == "1")  //為負數  //極性
                            {
                                item.Temperature2 = item.Temperature2 * (-1);
                            }
                        }

                        if (TagStatus.Substring(4, 1) == "1")
                        {
                            // Bytes 11-12 are skipped, so the clock is at bytes 13-18, as in the
                            // 0x7A layout.
                            string Year = Convert.ToInt32(data.Substring(26, 2), 16).ToString("d2");
                            string Month = Convert.ToInt32(data.Substring(28, 2), 16).ToString("d2");
                            string Day = Convert.ToInt32(data.Substring(30, 2), 16).ToString("d2");
                            string Hour = Convert.ToInt32(data.Substring(32, 2), 16).ToString("d2");
                            string Min = Convert.ToInt32(data.Substring(34, 2), 16).ToString("d2");
                            string Sec = Convert.ToInt32(data.Substring(36, 2), 16).ToString("d2");
                            try
                            {
                                item.RTC = DateTime.ParseExact("20" + Year + Month + Day + Hour + Min + Sec, "yyyyMMddHHmmss", null);
                            }catch(Exception) { }
                            
                        }

                        item.RSSI = Convert.ToDouble(rawMessage[12]) * -1;

                        item.Message = data;

                        return new List<Hardware.TAG09.HardwareData>() { item };                        
                    }
                }
            }
            catch (Exception)
            {

            }

            return null;
        }

        /// <summary>
        /// Handles only code 0x61, decoding two 16-bit measurements and a switch byte instead of
        /// temperature. The header fields, clock rule and RSSI follow the same steps as the other
        /// decoders.
        /// </summary>
        private List<BELROVEL.Hardware.DTU01.HardwareData> Decode_DTU01
            (HardwareData packet, byte[] rawMessage)
        {
            try
            {
                int messageLength = rawMessage[1] * 256 + rawMessage[2];

                if (messageLength > 13)
                {
                    byte[] rawData = new byte[messageLength - 13 - 1];
                    Array.Copy(rawMessage, 13, rawData, 0, rawData.Length);

                    if (rawData[0] == 0x61)
                    {
                        string data = BitConverter.ToString(rawData).Replace("-", "");

                        BELROVEL.Hardware.DTU01.HardwareData item = new BELROVEL.Hardware.DTU01.HardwareData();
                        item.RTC = DateTime.UtcNow;
                        item.IMEI =packet.IMEI;
                        item.Serial = packet.Serial;
                        item.SN = data.Substring(2, 8);
                        string TagStatus = Convert.ToString(Convert.ToInt32(data.Substring(10, 2), 16), 2).PadLeft(8, '0');
                        item.TagStatus = TagStatus;
                        item.VBV = Convert.ToDouble(Convert.ToInt32(data.Substring(12, 2), 16) + 150) / 100;
                        // V and A are unsigned 16-bit values in thousandths: 0x2EE0 = 12000 gives
                        // 12.0.
                        item.V = Convert.ToDouble(Convert.ToInt32(data.Substring(14, 4), 16))/1000;
                        item.A = Convert.ToDouble(Convert.ToInt32(data.Substring(18, 4), 16))/1000;
                        // The switch is inverted: a raw byte of 0 stores 1 and any non-zero byte
                        // stores 0.
                        item.Switch = Convert.ToInt32(data.Substring(22, 2), 16) == 0 ? 1 : 0;

                        if (TagStatus.Substring(4, 1) == "1")
                        {
                            // Byte 12 after the switch is skipped, so the clock is bytes 13-18.
                            string Year = Convert.ToInt32(data.Substring(26, 2), 16).ToString("d2");
                            string Month = Convert.ToInt32(data.Substring(28, 2), 16).ToString("d2");
                            string Day = Convert.ToInt32(data.Substring(30, 2), 16).ToString("d2");
                            string Hour = Convert.ToInt32(data.Substring(32, 2), 16).ToString("d2");
                            string Min = Convert.ToInt32(data.Substring(34, 2), 16).ToString("d2");
                            string Sec = Convert.ToInt32(data.Substring(36, 2), 16).ToString("d2");
                            try
                            {
                                item.RTC = DateTime.ParseExact("20" + Year + Month + Day + Hour + Min + Sec, "yyyyMMddHHmmss", null);
                            }
                            catch (Exception) { }

                        }

                        item.RSSI = Convert.ToDouble(rawMessage[12]) * -1;

                        item.Message = data;

                        return new List<Hardware.DTU01.HardwareData>() { item };
                    }
                }
            }
            catch (Exception)
            {

            }

            // Reached for any other type code or any exception, including a payload too short for
            // the offsets above.
            return null;
        }
    }
}
