/*
 * Turns one raw binary device message into a HardwareData by branching on its first byte, which
 * selects one of four fixed byte layouts (0x46, 0x47, 0x7f, 0x7e). Each branch reads IMEI and SN
 * as uppercase hex text, sets RTC to the current UTC time and decodes a signed temperature from
 * two bytes with one shared bit scheme. The branches differ in offsets, scale, and which of
 * humidity, battery voltage and RSSI they fill; anything not filled keeps its NaN default. An
 * unknown first byte, or an exception outside the temperature step, yields null instead of
 * throwing.
 */
using System;

namespace BELROVEL.Hardware.RD05.Tcp
{
    public class DecoderFromTAG
    {
        public HardwareData Decode(byte[] rawMessage)
        {
            try
            {
                var returnObject = new HardwareData();
                // The whole frame is kept as contiguous hex, so bytes 46 0A become "460A",
                // alongside the decoded fields.
                returnObject.Message = BitConverter.ToString(rawMessage).Replace("-", "");

                if (rawMessage[0] == 0x46)
                {
                    // Bytes 1 to 3 give a six-character hex IMEI, and SN comes from bytes 5 to 8.
                    returnObject.IMEI = BitConverter.ToString(rawMessage, 1, 3).Replace("-", "");
                    returnObject.RTC = DateTime.UtcNow;
                    returnObject.SN = BitConverter.ToString(rawMessage, 5, 4).Replace("-", "");

                    returnObject.Temperature = double.NaN;
                    // A failure while decoding temperature leaves it NaN and lets the remaining
                    // fields still decode.
                    try
                    {
                        // Byte 9 becomes an 8-character binary string so each top bit can be
                        // tested; if the top bit is set, the reading counts as absent and stays
                        // NaN.
                        var tempBinaryData = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');

                        if (Convert.ToInt32(tempBinaryData.Substring(0, 1)) == 0)
                        {
                            int negativeFlag = Convert.ToInt32(tempBinaryData.Substring(1, 1));
                            tempBinaryData = "00" + tempBinaryData.Substring(2);
                            // The low six bits of byte 9 and all of byte 10 form a magnitude in
                            // hundredths. For example, bytes 0x41 0x2C give sign flag 1 and hex
                            // "1" + "2C" = 0x12C = 300, so 3.00, then -3.00 after the sign step.
                            // The high part needs no zero padding because it only supplies the
                            // leading hex digits.
                            returnObject.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(tempBinaryData, 2), 16) + BitConverter.ToString(rawMessage, 10, 1), 16)) / 100;
                            if (negativeFlag == 1)
                                returnObject.Temperature = returnObject.Temperature * -1;
                        }
                    }
                    catch (Exception)
                    {
                        // ignore
                    }

                    // Humidity is byte 11 in hundredths, so 0x32 (50) gives 0.5.
                    returnObject.Humidity = rawMessage[11] / 100d;
                }
                else if (rawMessage[0] == 0x47)
                {
                    returnObject.IMEI = BitConverter.ToString(rawMessage, 1, 3).Replace("-", "");
                    returnObject.RTC = DateTime.UtcNow;
                    returnObject.SN = BitConverter.ToString(rawMessage, 5, 4).Replace("-", "");

                    returnObject.Temperature = double.NaN;
                    try
                    {
                        var tempBinaryData = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');

                        if (Convert.ToInt32(tempBinaryData.Substring(0, 1)) == 0)
                        {
                            int negativeFlag = Convert.ToInt32(tempBinaryData.Substring(1, 1));
                            tempBinaryData = "00" + tempBinaryData.Substring(2);
                            // This is the same scheme as the 0x46 layout but in tenths, so bytes
                            // 0x01 0x2C give 30.0.
                            returnObject.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(tempBinaryData, 2), 16) + BitConverter.ToString(rawMessage, 10, 1), 16)) / 10;
                            if (negativeFlag == 1)
                                returnObject.Temperature = returnObject.Temperature * -1;
                        }
                    }
                    catch (Exception)
                    {
                        // ignore
                    }

                    returnObject.Humidity = double.NaN;
                    // Battery voltage is byte 11 plus an offset of 150, in hundredths: 0xB4 (180)
                    // gives 330 / 100 = 3.30.
                    returnObject.VBV = (Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1).Replace("-", ""), 16) + 150) / 100d;
                }
                else if (rawMessage[0] == 0x7f)
                {
                    // Here the IMEI starts at byte 2 rather than byte 1; SN stays at bytes 5 to 8.
                    returnObject.IMEI = BitConverter.ToString(rawMessage, 2, 3).Replace("-", "");
                    returnObject.RTC = DateTime.UtcNow;
                    returnObject.SN = BitConverter.ToString(rawMessage, 5, 4).Replace("-", "");
                    // Bytes 10 and 11 form a big-endian value in thousandths: 0x0C 0xE4 is 3300,
                    // giving 3.300.
                    returnObject.VBV = Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 2).Replace("-", ""), 16) / 1000d;

                    returnObject.Temperature = double.NaN;
                    try
                    {
                        var tempBinaryData = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, 12, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');

                        if (Convert.ToInt32(tempBinaryData.Substring(0, 1)) == 0)
                        {
                            int negativeFlag = Convert.ToInt32(tempBinaryData.Substring(1, 1));
                            tempBinaryData = "00" + tempBinaryData.Substring(2);
                            returnObject.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(tempBinaryData, 2), 16) + BitConverter.ToString(rawMessage, 13, 1), 16)) / 10;
                            if (negativeFlag == 1)
                                returnObject.Temperature = returnObject.Temperature * -1;
                        }
                    }
                    catch (Exception)
                    {
                        // ignore
                    }

                    returnObject.Humidity = double.NaN;

                    // RSSI is read only from frames longer than 16 bytes. Byte 14 is the magnitude
                    // of a negative value, so 0x50 becomes -80; shorter frames leave it NaN.
                    if (rawMessage.Length > 16)
                        returnObject.RSSI = Convert.ToInt32(BitConverter.ToString(rawMessage, 14, 1).Replace("-", ""), 16) * -1;
                }
                else if (rawMessage[0] == 0x7e)
                {
                    returnObject.IMEI = BitConverter.ToString(rawMessage, 2, 3).Replace("-", "");
                    returnObject.RTC = DateTime.UtcNow;
                    returnObject.SN = BitConverter.ToString(rawMessage, 5, 4).Replace("-", "");
                    returnObject.VBV = Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 2).Replace("-", ""), 16) / 1000d;

                    returnObject.Temperature = double.NaN;
                    try
                    {
                        var tempBinaryData = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, 12, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');

                        if (Convert.ToInt32(tempBinaryData.Substring(0, 1)) == 0)
                        {
                            int negativeFlag = Convert.ToInt32(tempBinaryData.Substring(1, 1));
                            tempBinaryData = "00" + tempBinaryData.Substring(2);
                            returnObject.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(tempBinaryData, 2), 16) + BitConverter.ToString(rawMessage, 13, 1), 16)) / 10;
                            if (negativeFlag == 1)
                                returnObject.Temperature = returnObject.Temperature * -1;
                        }
                    }
                    catch (Exception)
                    {
                        // ignore
                    }

                    // This layout adds humidity at byte 14 in hundredths, which pushes RSSI to
                    // byte 15 and the length threshold to 17.
                    returnObject.Humidity = rawMessage[14] / 100d;

                    // A raw 255 means no reading and maps back to NaN.
                    if (returnObject.Humidity < 0 || rawMessage[14] == 255)
                        returnObject.Humidity = double.NaN;

                    if (rawMessage.Length > 17)
                        returnObject.RSSI = Convert.ToInt32(BitConverter.ToString(rawMessage, 15, 1).Replace("-", ""), 16) * -1;
                }
                else
                {
                    // not supported
                    return null;
                }

                return returnObject;

            }
            catch (Exception)
            {
                // ignore
            }

            // Reached after any exception in the outer try, such as a null array or a frame too
            // short for the SN bytes.
            return null;
        }
    }
}
