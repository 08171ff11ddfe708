/*
 * Turns one binary device message into a HardwareData. It reads fixed byte offsets first, then a
 * length-prefixed cell block whose size moves every later offset, then the voltage and sensor
 * block, and last a two-byte serial counted from the end. A failure in the clock or temperature
 * step only leaves that field at its default. Any other exception, such as a message too short for
 * an offset, makes Decode return null.
 */
using System;

namespace BELROVEL.Hardware.TT11.Tcp
{
    public class Decoder
    {
        public HardwareData Decode(byte[] rawMessage)
        {
            var hardwareData = new HardwareData();

            try
            {

                #region hardware data
                hardwareData.Message = BitConverter.ToString(rawMessage).Replace("-", "");

                #region hardware type
                hardwareData.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");
                #endregion
                #region firmware version
                // Each of bytes 8 to 11 is printed as a two-digit decimal, so 01 0A 00 03 gives
                // 01.10.00.03.
                hardwareData.FirmwareVersion = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2")
                    + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2")
                    + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2")
                    + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");
                #endregion
                #region imei
                // Eight bytes give sixteen hex digits, and dropping the first leaves fifteen.
                hardwareData.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);
                #endregion
                #region rtc
                try
                {
                    var rtcYear = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
                    var rtcMonth = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
                    var rtcDay = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
                    var rtcHour = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
                    var rtcMinute = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
                    var rtcSecond = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");

                    // Each byte's value becomes two decimal digits after a "20" prefix, so byte
                    // 0x18 gives the year 2024. An impossible date throws and is caught, and RTC
                    // keeps its 1970 default.
                    hardwareData.RTC = DateTime.ParseExact("20" + rtcYear + rtcMonth + rtcDay + rtcHour + rtcMinute + rtcSecond, "yyyyMMddHHmmss", null);
                }
                catch (Exception) { }
                #endregion
                #endregion
                #region blegsm data

                #region gsm lac&ci

                var blegsmIndex = 26;
                // Big-endian length of the cell block that follows. Zero skips the block and keeps
                // the LACCI, MCC and MNC defaults.
                var blegsmLength = (rawMessage[blegsmIndex] * 256) + rawMessage[blegsmIndex + 1];

                if (blegsmLength > 0)
                {
                    hardwareData.LACCI = BitConverter.ToString(rawMessage, blegsmIndex + 2, 4).Replace("-", "");
                    
                    if (blegsmLength > 4)
                    {
                        var mcc = BitConverter.ToString(rawMessage, blegsmIndex + 6, 2).Replace("-", "");
                        var mnc = BitConverter.ToString(rawMessage, blegsmIndex + 8, 2).Replace("-", "");

                        // Both codes are hex text parsed as decimal, so a hex letter throws and
                        // Decode returns null. MCC drops its first digit, so 01 23 gives 123. MNC
                        // drops one digit when it starts with 8, otherwise it keeps the last two,
                        // so 00 01 gives 1.
                        hardwareData.MCC = (mcc.Length > 3) ? Convert.ToInt32(mcc.Substring(1)) : Convert.ToInt32(mcc);
                        if (mnc.Length > 3 && mnc.Substring(0, 1) == "8") hardwareData.MNC = Convert.ToInt32(mnc.Substring(1));
                        else hardwareData.MNC = Convert.ToInt32(mnc.Substring(2));
                    }
                }

                #endregion

                #region gsm csq & bv

                // Steps past the length field and the block, so a block length of 8 gives 26 + 8 +
                // 2 = 36.
                var voltageIndex = blegsmIndex + blegsmLength + 2;

                if ((rawMessage[voltageIndex] * 256) + rawMessage[voltageIndex + 1] > 0)
                {
                    hardwareData.DataTypeID = BitConverter.ToString(rawMessage, voltageIndex + 2, 1).Replace("-", "");

                    hardwareData.GSMCSQ = rawMessage[voltageIndex + 4];

                    // The status byte is kept as eight 0/1 characters, most significant bit first.
                    hardwareData.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, voltageIndex + 5, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                    // Big-endian hundredths of a volt, so 01 60 = 352 gives 3.52, which Battery
                    // maps to 70.
                    hardwareData.VBV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, voltageIndex + 6, 2).Replace("-", ""), 16)) / 100;
                    
                    #region temperature
                    hardwareData.Temperature = double.NaN;
                    try
                    {
                        // A set top bit marks the reading invalid and leaves NaN. The next bit is
                        // the sign, and the low six bits plus the next byte give hundredths. For
                        // example, 4A 1B has the sign bit set and a high part of 10, so 10*256 +
                        // 27 = 2587 gives -25.87.
                        var temperature = BitConverter.ToString(rawMessage, voltageIndex + 8, 1).Replace("-", "");
                        temperature = Convert.ToString(Convert.ToInt32(temperature, 16), 2).PadLeft(8, '0');
                        int invalidBit = Convert.ToInt32(temperature.Substring(0, 1));
                        if (invalidBit == 0)
                        {
                            int negativeFlag = Convert.ToInt32(temperature.Substring(1, 1));
                            temperature = "00" + temperature.Substring(2);

                            hardwareData.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(temperature, 2), 16) + BitConverter.ToString(rawMessage, voltageIndex + 9, 1), 16)) / 100;

                            if (negativeFlag == 1)
                                hardwareData.Temperature = hardwareData.Temperature * -1;
                        }
                    }
                    catch (Exception) { }
                    #endregion
                    #region humidity
                    hardwareData.Humidity = double.NaN;
                    if (hardwareData.HardwareType == "0402")
                    {
                        // Only hardware type 0402 reads a humidity byte, taken as hundredths; any
                        // other type keeps NaN.
                        hardwareData.Humidity = rawMessage[voltageIndex + 10] / 100d;
                    }
                    #endregion
                }
                #endregion
                #endregion
                #region serial
                // The two big-endian bytes starting six from the end, written as a decimal string.
                hardwareData.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();
                #endregion

                return hardwareData;
            }
            catch (Exception) { }

            return null;
        }
    }
}
