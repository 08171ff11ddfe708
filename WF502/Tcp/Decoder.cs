/*
 * Turns one binary device frame into a HardwareData by reading fields at fixed byte offsets. The
 * frame has a header area with type, firmware, IMEI and clock, then a length-prefixed measurement
 * block, then a serial counted back from the end. Any exception outside the clock and temperature
 * steps, such as a frame too short for an offset or a null buffer, makes Decode return null. Those
 * two steps instead keep the constructor defaults.
 */
using System;

using System.Text;

namespace BELROVEL.Hardware.WF502.Tcp
{
    public class Decoder
    {
        /// <summary>
        /// Decode a raw message into HardwareData
        /// </summary>
        /// <returns>Decoded HardwareData, or null if the message could not be decoded</returns>
        public HardwareData Decode(byte[] rawMessage)
        {
            var oHardwareData = new HardwareData();

            try
            {
                // Keeps the whole frame as an uppercase hex string with no separators, two
                // characters per byte.
                oHardwareData.Message = BitConverter.ToString(rawMessage).Replace("-", "");

                //0~5 Header
                //6~11 Device ID        
                oHardwareData.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");
                // Each of bytes 8 to 11 becomes its decimal value padded to two digits, so 01 0A
                // 00 03 gives 01.10.00.03.
                oHardwareData.FirmwareVersion =
                        Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2")
                        + "." +
                        Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2")
                        + "." +
                        Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2")
                        + "." +
                        Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");

                //IMEI
                oHardwareData.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);
               
                // Bytes 20 to 25 are each turned into two decimal digits, so 0x18 becomes 24,
                // which gives year 2024 once the 20 prefix is added.
                string year = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
                string month = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
                string day = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
                string hour = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
                string min = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
                string second = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");

                // A date that does not parse, such as month 0, leaves RTC at its 1970 default
                // instead of failing the frame.
                try
                {
                    oHardwareData.RTC =
                        DateTime.ParseExact("20" + year + month + day + hour + min + second, "yyyyMMddHHmmss", null);

                }
                catch (Exception)
                {

                }

                int i = 26;

                // A two-byte big-endian length; if it is zero, the measurement block is skipped
                // and its fields keep their defaults.
                int dataLen = rawMessage[i] * 256 + rawMessage[i + 1];
                if (dataLen > 0)
                {
                    oHardwareData.DataTypeID = BitConverter.ToString(rawMessage, i + 2, 1).Replace("-", "");

                    //Device status                                      
                    string TerminalInfoString = Convert.ToString(rawMessage[i + 3], 2).PadLeft(8, '0');

                    oHardwareData.TerminalInfo = TerminalInfoString;
                    oHardwareData.RSSI = rawMessage[i + 4] * -1;
                    oHardwareData.WiFiStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, i + 5, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                    // Bytes 32 and 33 are one big-endian value in hundredths, so 0x015E = 350
                    // gives 3.50.
                    oHardwareData.VBV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, i + 6, 2).Replace("-", ""), 16)) / 100.00;

                    //prevent temperature not work
                    oHardwareData.Temperature = double.NaN;

                    // A failure here only leaves Temperature as NaN; the rest of the frame still
                    // decodes.
                    try
                    {
                        //check temperature is allow the value. if the bit7 is "0" then it's mean the value is correct

                        string temperatureBits = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, i + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');

                        // The value is bits 0 to 5 of byte 34 joined with byte 35 as hex digits,
                        // in tenths. For example, 0x01 and 0x2C give hex 12C = 300, which is 30.0.
                        if (Convert.ToInt32(temperatureBits.Substring(0, 1)) == 0)
                        {                            
                            int TandH_HL = Convert.ToInt32(temperatureBits.Substring(1, 1));

                            //temperature only use last 6 bits
                            temperatureBits = "00" + temperatureBits.Substring(2);

                            //high bits converted to hex and joined with the low byte, value in 0.1 degrees
                            oHardwareData.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(temperatureBits, 2), 16) + BitConverter.ToString(rawMessage, i + 9, 1), 16)) / 10.0;


                            //If TemperatureH/L bit is "1",temperature value need to *-1
                            if (TandH_HL == 1) {
                                oHardwareData.Temperature = oHardwareData.Temperature * -1;
                            }
                        }
                    }
                    catch (Exception)
                    {

                    }

                    oHardwareData.Humidity = double.NaN;

                    byte humidityByte = Convert.ToByte(BitConverter.ToString(rawMessage, i + 10, 1).Replace("-", ""), 16);

                    // Humidity is read only when bit 7 of byte 36 is 0. Bytes 36 and 37 are then
                    // one big-endian value divided by 1000, so 0x0258 = 600 gives 0.6.
                    if (Convert.ToString(humidityByte, 2).PadLeft(8, '0').Substring(0, 1) == "0")
                    {
                        oHardwareData.Humidity = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, i + 10, 2).Replace("-", ""), 16)) / 10.00 / 100.00;
                    }                  
                }

                // Two big-endian bytes starting six from the end, as a decimal string, read
                // whether or not the measurement block was present.
                oHardwareData.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();


                return oHardwareData;
            }
            catch (Exception)
            {

            }

            return null;
        }
    }
}
