/*
 * Decode reads fields at fixed byte offsets in a raw packet and renders most of them as hex or
 * decimal strings. It also reads the serial from the two bytes starting six bytes before the end.
 * The sensor block at offset 26 goes to GetCardList, which returns a comma-separated TagIDList.
 * DecodeTagPackage_TAG04 splits that list and turns each 14-hex-digit entry into a TAG04 record
 * with temperature and humidity. Decode returns null on any exception, so callers must check for
 * null before using the result.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace BELROVEL.Hardware.WINCE07.Tcp
{
    public class Decoder
    {
        public HardwareData Decode(byte[] rawMessage)
        {

            HardwareData hardwareDataResult = new HardwareData();

            try
            {

                // 取得封包內容
                hardwareDataResult.Message = BitConverter.ToString(rawMessage).Replace("-", "");

                // 取得硬體型號
                hardwareDataResult.HardwareType =
                    BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");

                // 取得硬體韌體版號
                hardwareDataResult.FirmwareVersion =
                    Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2") + "." +
                    Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2") + "." +
                    Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2") + "." +
                    Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");

                // Eight bytes give 16 hex digits, and Substring(1) drops the first one, leaving
                // 15.
                hardwareDataResult.IMEI =
                    BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);

                // 取得硬體RTC
                string sYear = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
                string sMonth = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
                string sDay = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
                string sHour = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
                string sMinute = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
                string sSecond = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");
                try
                {
                    // The year byte holds two digits, so 0x18 gives "24" and then "2024". An
                    // invalid date throws here and is swallowed, so RTC keeps its default.
                    hardwareDataResult.RTC = DateTime.ParseExact("20" + sYear + sMonth + sDay + sHour + sMinute + sSecond, "yyyyMMddHHmmss", null);
                }
                catch (Exception)
                { }

                //起始(以0表示)

                //位置26 感測器總字節數 high
                //位置27                low

                int start = 26;
                // The length is big-endian: bytes 0x01 0x02 give 258.
                int length = (rawMessage[start] * 256) + rawMessage[start + 1];
                if (length > 0)
                {
                    // The buffer holds the two length bytes plus the block, so GetCardList finds
                    // the count at index 2 and the entry width at index 3. A length past the
                    // packet end makes Array.Copy throw, and Decode then returns null.
                    byte[] temp = new byte[length + 2];
                    Array.Copy(rawMessage, start, temp, 0, temp.Length);
                    hardwareDataResult.TagIDList = GetCardList(temp);
                }

                // 取得硬體Serial
                hardwareDataResult.Serial =
                    Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();

                return hardwareDataResult;
            }
            catch (Exception)
            {

            }

            // This is reached only after an exception, for example when a packet is too short for
            // any of the fixed offsets.
            return null;
        }

        public List<BELROVEL.Hardware.TAG04.HardwareData> DecodeTagPackage_TAG04(HardwareData packet)
        {

            string[] tagMessages = packet.TagIDList.Split(',');

            List<BELROVEL.Hardware.TAG04.HardwareData> tagPackets = new List<BELROVEL.Hardware.TAG04.HardwareData>();
            for (int i = 0; i < tagMessages.Length; i++)
            {

                string tagMessage = tagMessages[i];

                // Entries of any other length are skipped without notice.
                if (tagMessage.Length == 14)// 8+4+2
                {

                    BELROVEL.Hardware.TAG04.HardwareData tagPacket = new BELROVEL.Hardware.TAG04.HardwareData();

                    tagPacket.SN = tagMessage.Substring(0, 8);

                    tagPacket.Temperature = double.NaN;
                    string temperatureBits = Convert.ToString(Convert.ToInt32(tagMessage.Substring(8, 4), 16), 2).PadLeft(16, '0');
                    // A set top bit means there is no reading, so Temperature stays NaN. Otherwise
                    // the second bit is the sign and the low 14 bits are hundredths. For example,
                    // 0x4A10 has sign bit 1 and low bits 0x0A10 = 2576, giving -25.76.
                    if (temperatureBits.Substring(0, 1) == "0")
                    {
                        tagPacket.Temperature = Convert.ToDouble(Convert.ToInt32(temperatureBits.Substring(2, temperatureBits.Length - 2).PadLeft(16, '0'), 2)) / 100;
                        if (temperatureBits.Substring(1, 1) == "1")
                        {
                            tagPacket.Temperature = tagPacket.Temperature * -1;
                        }
                    }

                    tagPacket.Humidity = double.NaN;
                    // The value "FF" marks a missing humidity. Otherwise the byte is divided by
                    // 100, so "3C" = 60 gives 0.6.
                    if (tagMessage.Substring(12, 2).ToUpper() != "FF")
                    {
                        tagPacket.Humidity = Convert.ToDouble(Convert.ToInt32(tagMessage.Substring(12, 2), 16)) / 100;
                    }

                    tagPacket.Message = tagMessage;

                    tagPackets.Add(tagPacket);

                }

            }

            return tagPackets;

        }

        public string GetCardList(byte[] temp)
        {
            try
            {

                int counts = Convert.ToInt32(BitConverter.ToString(temp, 2, 1), 16);

                // listLength counts hex digits, which is twice the entry width in bytes.
                int listLength = Convert.ToInt32(BitConverter.ToString(temp, 3, 1), 16) * 2;
                // listLength is even, so everyLength equals temp[3] and the Substring start below
                // is 0, keeping every digit.
                int everyLength = (listLength % 2 > 0) ? ((listLength / 2) + 1) : (listLength / 2);
                string cards = "";
                for (int i = 0; i < counts; i++)
                {
                    // Entries lie back to back from temp[4]. A width of 7 gives 14 digits, which
                    // matches the length DecodeTagPackage_TAG04 accepts.
                    cards += BitConverter.ToString(temp, 4 + (everyLength * i), everyLength).Replace("-", "").Substring(everyLength * 2 - listLength) + ",";
                }
                // With a count of 0 this returns "".
                return cards.Trim(',');
            }
            catch (Exception)
            {
                // Reading past the buffer yields an empty list, and Decode continues with the
                // serial.
                return "";
            }
        }


    }
}
