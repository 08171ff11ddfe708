/*
 * Decodes binary reader frames. Each method reads a big-endian length from bytes 1 and 2 and goes
 * on only when that length exceeds 13. The header supplies the IMEI from bytes 4 to 11 and the
 * Rssi from byte 12, and byte 13 is a type byte that selects the decoder. DecodePackage accepts
 * exactly the five type bytes that the tag decoders handle. Each tag decoder turns its payload
 * into a hex string and reads fields by character offset. A short frame, an unhandled type or any
 * exception yields null.
 */
using System;
using System.Collections.Generic;
using BELROVEL.Hardware.DTU01;
using BELROVEL.Hardware.TAG08;
using BELROVEL.Hardware.TAG09;

namespace BELROVEL.Hardware.RD06.TcpUdp
{
    public class TTP
    {
        public DataPacket DecodePackage(Byte[] rawMessage)
        {
            DataPacket packet = new DataPacket();
            try
            {
                packet.Message = BitConverter.ToString(rawMessage).Replace("-","");
                // The declared length is rawMessage[1]*256+rawMessage[2], so 0x00 0x20 gives 32.
                if ((rawMessage[1] * 256 + rawMessage[2]) > 13)
                {
                    // Bytes 4 to 11 become 16 hex digits, and the first digit is dropped to leave
                    // 15: 0123456789012345 gives 123456789012345.
                    packet.IMEI = BitConverter.ToString(rawMessage, 4, 8).Replace("-", "").Substring(1);
                    if ((rawMessage[13] == 0x7F) || (rawMessage[13] == 0x7E) || (rawMessage[13] == 0x7A) || (rawMessage[13] == 0x7C) || (rawMessage[13] == 0x61))
                    {
                        // Serial is the two bytes starting four from the end, read big-endian, so
                        // 00 2A gives "42". The position comes from rawMessage.Length, not from
                        // the declared length.
                        packet.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 4, 2).Replace("-", ""), 16).ToString();
                        return packet;
                    }
                }

            }
            catch (Exception)
            {
            }
            return null;
        }

        /// <summary>
        /// Returns a one-element list for type bytes 0x7F, 0x7E and 0x7A, and null otherwise. In
        /// tagMessage, all three branches read SN from characters 2-9, status from 10-11, VBV from
        /// 12-13 and the temperature word from 14-17. They differ in humidity and in where the six
        /// clock bytes start: 22, 24 or 26.
        /// </summary>
        public List<BELROVEL.Hardware.TAG08.TagPacket> DecodePackage_Tag08B(byte[] rawMessage)
        {
            try
            {
                int messageLength = rawMessage[1] * 256 + rawMessage[2];
                if (messageLength > 13)
                {
                    //data:從13 開始到檢查碼前，檢查碼：1Byte
                    Byte[] data = new Byte[messageLength - 13 - 1];
                    Array.Copy(rawMessage, 13, data, 0, data.Length);

                    // data[0] is the same byte that DecodePackage tests at rawMessage[13].
                    if (data[0] == 0x7F)
                    {
                        //壓力                       
                        string tagMessage = BitConverter.ToString(data).Replace("-", "");                    
                        BELROVEL.Hardware.TAG08.TagPacket tagpacket = new BELROVEL.Hardware.TAG08.TagPacket();
                        // RTC starts as the server's UTC time and is replaced only when the status
                        // bit is set and the embedded clock parses.
                        tagpacket.RTC = DateTime.UtcNow;
                        tagpacket.SN = tagMessage.Substring(2,8);
                        // The status byte is kept as 8 bits with the most significant bit first,
                        // so Substring(4,1) below is the 0x08 bit: status 0x08 gives "00001000".
                        string tagStatus = Convert.ToString( Convert.ToInt32(tagMessage.Substring(10, 2), 16), 2).PadLeft(8, '0');
                        tagpacket.TagStatus = tagStatus;                      
                        // The raw byte plus 150, divided by 100, gives VBV: 0x64 (100) gives 2.5,
                        // and the full range is 1.50 to 4.05.
                        tagpacket.VBV = Convert.ToDouble(Convert.ToInt32(tagMessage.Substring(12, 2), 16) + 150) / 100;
                        // The top bit of this 16-bit word must be 0, or Temperature stays unset.
                        // The next bit is the sign, and the low 14 bits are tenths. For example,
                        // 0x40FA is 0100000011111010, which gives sign 1 and value 250, so the
                        // result is -25.0.
                        string TemHum= Convert.ToString(Convert.ToInt32(tagMessage.Substring(14, 4), 16), 2).PadLeft(16, '0') ;
                        if (TemHum.Substring(0, 1) == "0")
                        {
                            tagpacket.Temperature = Convert.ToDouble(Convert.ToInt32(TemHum.Substring(2, TemHum.Length - 2).PadLeft(16, '0'), 2)) / 10;  //正溫
                            if (TemHum.Substring(1, 1) == "1")
                            {
                                tagpacket.Temperature *= -1; //負溫
                            }
                        }

                        // The clock bytes are read only when the 0x08 status bit is set; otherwise
                        // RTC keeps the server time.
                        if (tagStatus.Substring(4, 1) == "1")
                        {
                        
                            // Each clock byte becomes two decimal digits, so bytes 15 04 19 0E 1E
                            // 00 give "20210425143000", which is 2021-04-25 14:30:00. A byte above
                            // 99 or an impossible date makes ParseExact fail, and the server time
                            // is kept.
                            string YY = Convert.ToInt32(tagMessage.Substring(22, 2), 16).ToString("d2");
                            string MM = Convert.ToInt32(tagMessage.Substring(24, 2), 16).ToString("d2");
                            string dd = Convert.ToInt32(tagMessage.Substring(26, 2), 16).ToString("d2");
                            string HH = Convert.ToInt32(tagMessage.Substring(28, 2), 16).ToString("d2");
                            string mm = Convert.ToInt32(tagMessage.Substring(30, 2), 16).ToString("d2");
                            string ss = Convert.ToInt32(tagMessage.Substring(32, 2), 16).ToString("d2");
                            try
                            {
                                tagpacket.RTC = DateTime.ParseExact("20" + YY + MM + dd + HH + mm + ss, "yyyyMMddHHmmss", null);
                            }
                            catch (Exception)
                            {
                                // 日期有誤則不用保存                             
                            }
                        }
                        // Rssi is header byte 12 negated, so 0x50 (80) gives -80.
                        tagpacket.Rssi = Convert.ToDouble(rawMessage[12]) * (-1);
                        // The tag's Message holds only the payload hex, from the type byte to the
                        // end.
                        tagpacket.Message = tagMessage;
                        return new List<BELROVEL.Hardware.TAG08.TagPacket> { tagpacket };
                    }
                    else if (data[0] == 0x7E)
                    {
                        // For type 0x7E, humidity is one byte at characters 18-19 read as
                        // hundredths, so 0x32 (50) gives 0.5. This moves the clock to character
                        // 24.
                        string tagMessage = BitConverter.ToString(data).Replace("-", "");
                        BELROVEL.Hardware.TAG08.TagPacket tagpacket = new BELROVEL.Hardware.TAG08.TagPacket();
                        tagpacket.RTC = DateTime.UtcNow;

                        tagpacket.SN = tagMessage.Substring(2, 8);
                        string tagStatus = Convert.ToString(Convert.ToInt32(tagMessage.Substring(10, 2), 16), 2).PadLeft(8, '0');
                        tagpacket.TagStatus = tagStatus;
                        tagpacket.VBV = Convert.ToDouble(Convert.ToInt32(tagMessage.Substring(12, 2), 16) + 150) / 100;
                        // 溫度 temperature
                        string TemHum = Convert.ToString(Convert.ToInt32(tagMessage.Substring(14, 4), 16), 2).PadLeft(16, '0');
                        if (TemHum.Substring(0, 1) == "0")
                        {
                            tagpacket.Temperature = Convert.ToDouble(Convert.ToInt32(TemHum.Substring(2, TemHum.Length - 2).PadLeft(16, '0'), 2)) / 10;  //正溫
                            if (TemHum.Substring(1, 1) == "1")
                            {
                                tagpacket.Temperature *= -1; //負溫
                            }
                        }
                        // 濕度 humidity                    
                        tagpacket.Humidity = Convert.ToDouble(Convert.ToInt32(tagMessage.Substring(18, 2), 16)) / 100;

                        if (tagStatus.Substring(4, 1) == "1")
                        {
                            string YY = Convert.ToInt32(tagMessage.Substring(24, 2), 16).ToString("d2");
                            string MM = Convert.ToInt32(tagMessage.Substring(26, 2), 16).ToString("d2");
                            string dd = Convert.ToInt32(tagMessage.Substring(28, 2), 16).ToString("d2");
                            string HH = Convert.ToInt32(tagMessage.Substring(30, 2), 16).ToString("d2");
                            string mm = Convert.ToInt32(tagMessage.Substring(32, 2), 16).ToString("d2");
                            string ss = Convert.ToInt32(tagMessage.Substring(34, 2), 16).ToString("d2");
                            try
                            {
                                tagpacket.RTC = DateTime.ParseExact("20" + YY + MM + dd + HH + mm + ss, "yyyyMMddHHmmss", null);
                            }
                            catch (Exception)
                            {
                                // 日期有誤則不用保存
                            }
                        }

                        tagpacket.Rssi = Convert.ToDouble(rawMessage[12]) * (-1);
                        tagpacket.Message = tagMessage;
                        return new List<BELROVEL.Hardware.TAG08.TagPacket> { tagpacket };
                    }
                    else if (data[0] == 0x7A)
                    {
                        // For type 0x7A, humidity is two bytes at characters 18-21 divided by
                        // 1000, so 0x01F4 (500) gives 0.5. This moves the clock to character 26.
                        string tagMessage = BitConverter.ToString(data).Replace("-", "");
                        BELROVEL.Hardware.TAG08.TagPacket tagpacket = new BELROVEL.Hardware.TAG08.TagPacket();
                        tagpacket.RTC = DateTime.UtcNow;

                        tagpacket.SN = tagMessage.Substring(2, 8);
                        string tagStatus = Convert.ToString(Convert.ToInt32(tagMessage.Substring(10, 2), 16), 2).PadLeft(8, '0');
                        tagpacket.TagStatus = tagStatus;
                        tagpacket.VBV = Convert.ToDouble(Convert.ToInt32(tagMessage.Substring(12, 2), 16) + 150) / 100;
                        // 溫度 temperature
                        string TemHum = Convert.ToString(Convert.ToInt32(tagMessage.Substring(14, 4), 16), 2).PadLeft(16, '0');
                        if (TemHum.Substring(0, 1) == "0")
                        {
                            tagpacket.Temperature = Convert.ToDouble(Convert.ToInt32(TemHum.Substring(2, TemHum.Length - 2).PadLeft(16, '0'), 2)) / 10;  //正溫

                            if (TemHum.Substring(1, 1) == "1")
                            {                                
                                tagpacket.Temperature *= -1; //負溫                                
                            }
                        }
                        // 濕度 humidity                    
                        tagpacket.Humidity = Convert.ToDouble(Convert.ToInt32(tagMessage.Substring(18, 4), 16)) / 10 / 100;

                        if (tagStatus.Substring(4, 1) == "1")
                        {
                            string YY = Convert.ToInt32(tagMessage.Substring(26, 2), 16).ToString("d2");
                            string MM = Convert.ToInt32(tagMessage.Substring(28, 2), 16).ToString("d2");
                            string dd = Convert.ToInt32(tagMessage.Substring(30, 2), 16).ToString("d2");
                            string HH = Convert.ToInt32(tagMessage.Substring(32, 2), 16).ToString("d2");
                            string mm = Convert.ToInt32(tagMessage.Substring(34, 2), 16).ToString("d2");
                            string ss = Convert.ToInt32(tagMessage.Substring(36, 2), 16).ToString("d2");
                            try
                            {
                                tagpacket.RTC = DateTime.ParseExact("20" + YY + MM + dd + HH + mm + ss, "yyyyMMddHHmmss", null);
                            }
                            catch (Exception)
                            {
                                // 日期有誤則不用保存
                            }
                        }
                        tagpacket.Rssi = Convert.ToDouble(rawMessage[12]) * (-1);
                        tagpacket.Message = tagMessage;
                        return new List<BELROVEL.Hardware.TAG08.TagPacket> { tagpacket };
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Handles only type byte 0x7C. It decodes two temperature words, at characters 14-17 and
        /// 18-21, with the same bit layout as the TAG08 branches. Characters 22-25 are skipped, and
        /// the clock starts at 26. Other types, short frames and errors return null.
        /// </summary>
        public List<Hardware.TAG09.TagPacket> DecodePackage_TAG09(byte[] rawMessage)
        {
            try
            {
                int messageLength = rawMessage[1] * 256 + rawMessage[2];
                if (messageLength > 13)
                {
                    //data:從13 開始到檢查碼前，檢查碼：1Byte
                    Byte[] data = new Byte[messageLength - 13 - 1];
                    Array.Copy(rawMessage, 13, data, 0, data.Length);

                    if (data[0] == 0x7C)
                    {
                        //畜牧
                        string tagMessage = BitConverter.ToString(data).Replace("-", "");
                        BELROVEL.Hardware.TAG09.TagPacket tagpacket = new BELROVEL.Hardware.TAG09.TagPacket();
                        tagpacket.RTC = DateTime.UtcNow;

                        tagpacket.SN = tagMessage.Substring(2, 8);
                        string tagStatus = Convert.ToString(Convert.ToInt32(tagMessage.Substring(10, 2), 16), 2).PadLeft(8, '0');
                        tagpacket.TagStatus = tagStatus;
                        tagpacket.VBV = Convert.ToDouble(Convert.ToInt32(tagMessage.Substring(12, 2), 16) + 150) / 100;
                        // 溫度1 temperature1
                        string TemHum = Convert.ToString(Convert.ToInt32(tagMessage.Substring(14, 4), 16), 2).PadLeft(16, '0');
                        if (TemHum.Substring(0, 1) == "0")
                        {
                            tagpacket.Temperature1 = Convert.ToDouble(Convert.ToInt32(TemHum.Substring(2, TemHum.Length - 2).PadLeft(16, '0'), 2)) / 10;  //正溫  
                            if (TemHum.Substring(1, 1) == "1")
                            {
                                tagpacket.Temperature1 *= -1; //負溫
                            }                           
                        }
                        // 溫度2 temperature2
                        TemHum = Convert.ToString(Convert.ToInt32(tagMessage.Substring(18, 4), 16), 2).PadLeft(16, '0');
                        // TemHum is reused for the second word. If that word's top bit is set,
                        // Temperature2 stays unset even when Temperature1 was filled.
                        if (TemHum.Substring(0, 1) == "0")
                        {
                            tagpacket.Temperature2 = Convert.ToDouble(Convert.ToInt32(TemHum.Substring(2, TemHum.Length - 2).PadLeft(16, '0'), 2)) / 10;  //正溫
                            if (TemHum.Substring(1, 1) == "1")
                            {
                                tagpacket.Temperature2 *= -1;  //負溫
                            }   
                        }

                        if (tagStatus.Substring(4, 1) == "1")
                        {                           
                            string YY = Convert.ToInt32(tagMessage.Substring(26, 2), 16).ToString("d2");
                            string MM = Convert.ToInt32(tagMessage.Substring(28, 2), 16).ToString("d2");
                            string dd = Convert.ToInt32(tagMessage.Substring(30, 2), 16).ToString("d2");
                            string HH = Convert.ToInt32(tagMessage.Substring(32, 2), 16).ToString("d2");
                            string mm = Convert.ToInt32(tagMessage.Substring(34, 2), 16).ToString("d2");
                            string ss = Convert.ToInt32(tagMessage.Substring(36, 2), 16).ToString("d2");
                            try
                            {
                                tagpacket.RTC = DateTime.ParseExact("20" + YY + MM + dd + HH + mm + ss, "yyyyMMddHHmmss", null);
                            }
                            catch (Exception)
                            {
                                // 日期有誤則不用保存                                
                            }
                        }
                        tagpacket.Rssi = Convert.ToDouble(rawMessage[12]) * (-1);
                        tagpacket.Message = tagMessage;
                        return new List<BELROVEL.Hardware.TAG09.TagPacket> { tagpacket };
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }

        /// <summary>
        /// Handles only type byte 0x61. It reads two big-endian 16-bit values, at characters 14-17
        /// and 18-21, each divided by 1000 (0x0BB8, 3000, gives 3.0). One byte at 22-23 goes to
        /// Switch, characters 24-25 are skipped, and the clock starts at 26.
        /// </summary>
        public List<BELROVEL.Hardware.DTU01.TagPacket> DecodePackage_DTU01(byte[] rawMessage)
        {
            try
            {
                int messageLength = rawMessage[1] * 256 + rawMessage[2];
                if (messageLength > 13)
                {
                    //data:從13 開始到檢查碼前，檢查碼：1Byte
                    Byte[] data = new Byte[messageLength - 13 - 1];
                    Array.Copy(rawMessage, 13, data, 0, data.Length);

                    if (data[0] == 0x61)
                    {                        
                        string tagMessage = BitConverter.ToString(data).Replace("-", "");
                        BELROVEL.Hardware.DTU01.TagPacket tagpacket = new BELROVEL.Hardware.DTU01.TagPacket();
                        tagpacket.RTC = DateTime.UtcNow;

                        tagpacket.SN = tagMessage.Substring(2, 8);
                        string tagStatus = Convert.ToString(Convert.ToInt32(tagMessage.Substring(10, 2), 16), 2).PadLeft(8, '0');
                        tagpacket.TagStatus = tagStatus;
                        tagpacket.VBV = Convert.ToDouble(Convert.ToInt32(tagMessage.Substring(12, 2), 16) + 150) / 100;

                        tagpacket.V = Convert.ToDouble(Convert.ToInt32(tagMessage.Substring(14, 4), 16)) / 1000;
                        tagpacket.A = (Convert.ToDouble(Convert.ToInt32(tagMessage.Substring(18, 4), 16)) / 1000);
                        // The raw byte is inverted: 0 gives 1, and any non-zero value gives 0.
                        tagpacket.Switch = Convert.ToInt32(tagMessage.Substring(22, 2), 16) == 0 ? 1 : 0;
                        if (tagStatus.Substring(4, 1) == "1")
                        {                          
                            string YY = Convert.ToInt32(tagMessage.Substring(26, 2), 16).ToString("d2");
                            string MM = Convert.ToInt32(tagMessage.Substring(28, 2), 16).ToString("d2");
                            string dd = Convert.ToInt32(tagMessage.Substring(30, 2), 16).ToString("d2");
                            string HH = Convert.ToInt32(tagMessage.Substring(32, 2), 16).ToString("d2");
                            string mm = Convert.ToInt32(tagMessage.Substring(34, 2), 16).ToString("d2");
                            string ss = Convert.ToInt32(tagMessage.Substring(36, 2), 16).ToString("d2");
                            try
                            {
                                tagpacket.RTC = DateTime.ParseExact("20" + YY + MM + dd + HH + mm + ss, "yyyyMMddHHmmss", null);
                            }
                            catch (Exception)
                            {
                                // 日期有誤則不用保存
                            }
                        }
                        tagpacket.Rssi = Convert.ToDouble(rawMessage[12]) * (-1);
                        tagpacket.Message = tagMessage;
                        // On success the result is always a list holding exactly one packet.
                        return new List<BELROVEL.Hardware.DTU01.TagPacket> { tagpacket };
                    }
                }
            }
            catch (Exception)
            {
            }

            return null;
        }
    }
}
