/*
 * Turns a raw binary message into HardwareData (a full report) or HardwareInfo (header plus
 * battery). Both methods read a fixed header in bytes 6 to 25, then a serial from two bytes six
 * from the end; bytes 0 to 5 are never read. Decode then walks four length-prefixed segments in
 * order: GPS, cells, device info with sensors, and Wi-Fi. Each segment's 2-byte length sets where
 * the next one starts, so one wrong length shifts every later segment. Any exception not caught
 * locally makes either method return null instead of a partial object.
 */
using System;
using System.Collections.Generic;
using System.Text;
using BELROVEL.Hardware.TT19;

namespace BELROVEL.Hardware.TT19.Tcp
{
    /// <summary>
    /// Has no fields, so one instance can decode any number of messages in turn.
    /// </summary>
    public class Decoder
    {
        /// <summary>
        /// 解析設備回傳的資訊
        /// </summary>
        /// <param name="rawMessage"></param>
        /// <returns></returns>
        public HardwareData Decode(byte[] rawMessage)
        {
            // Any out-of-range index, null buffer or bad value outside the inner try blocks lands
            // in the catch below, and Decode returns null, discarding everything decoded so far.
            try
            {
                HardwareData hardwareData = new HardwareData();
                // Keeps the whole message as one uppercase hex string without separators, so bytes
                // 0A 1B become "0A1B".
                hardwareData.Message = BitConverter.ToString(rawMessage).Replace("-", "");
                // Bytes 6 and 7 as four hex digits. This exact string later selects the sensor
                // layout in the device-info segment, compared against values such as "040A".
                hardwareData.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");
                hardwareData.FirmwareVersion = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");
                // Eight bytes give 16 hex digits, and dropping the first leaves 15. For example,
                // 08 61 23 45 67 89 01 23 gives "861234567890123".
                hardwareData.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);
                // Bytes 20 to 25 hold year within the century, month, day, hour, minute and
                // second. Each is taken as its plain byte value, padded to two decimal digits.
                string year = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
                string month = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
                string day = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
                string hour = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
                string minute = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
                string second = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");

                // An impossible value, such as month 0 or a byte above 99, makes ParseExact throw.
                // The error is ignored, leaving RTC at the constructor's 1970-01-01.
                try
                {
                    hardwareData.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                }
                catch (Exception)
                {

                }
                // Segments start at byte 26, and each begins with a two-byte big-endian length
                // that excludes those two bytes. For example, 00 15 means a 21-byte body, so the
                // next segment starts 23 bytes later.
                int gpsIndex = 26;
                int segmentLength = rawMessage[gpsIndex] * 256 + rawMessage[gpsIndex + 1];
                #region 解析GPS的程式段
                // An empty GPS segment leaves position at zero, hemispheres at N/E and
                // LocationSource null.
                if (segmentLength > 0)
                {
                    // Tracker time sits after the flags byte, in body bytes 1 to 6. If it is not a
                    // valid date it falls back to RTC, which may itself still be the 1970 default.
                    try
                    {
                        string trackerYear = Convert.ToInt32(BitConverter.ToString(rawMessage, gpsIndex + 3, 1), 16).ToString("d2");
                        string trackerMonth = Convert.ToInt32(BitConverter.ToString(rawMessage, gpsIndex + 4, 1), 16).ToString("d2");
                        string trackerDay = Convert.ToInt32(BitConverter.ToString(rawMessage, gpsIndex + 5, 1), 16).ToString("d2");
                        string trackerHour = Convert.ToInt32(BitConverter.ToString(rawMessage, gpsIndex + 6, 1), 16).ToString("d2");
                        string trackerMinute = Convert.ToInt32(BitConverter.ToString(rawMessage, gpsIndex + 7, 1), 16).ToString("d2");
                        string trackerSecond = Convert.ToInt32(BitConverter.ToString(rawMessage, gpsIndex + 8, 1), 16).ToString("d2");
                        hardwareData.TrackerTime = DateTime.ParseExact("20" + trackerYear + trackerMonth + trackerDay + trackerHour + trackerMinute + trackerSecond, "yyyyMMddHHmmss", null);
                    }
                    catch (Exception)
                    {
                        hardwareData.TrackerTime = hardwareData.RTC;
                    }
                    // Latitude and longitude are 4-byte big-endian integers in millionths. The
                    // hemisphere flags below apply the sign. For example, 01 6E 36 00 = 24000000
                    // gives 24.0.
                    hardwareData.Lat = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, gpsIndex + 9, 4).Replace("-", ""), 16)) / 1000000;
                    hardwareData.Lng = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, gpsIndex + 13, 4).Replace("-", ""), 16)) / 1000000;
                    // Direction is the raw 2-byte big-endian value with no scaling.
                    hardwareData.Direction = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, gpsIndex + 17, 2).Replace("-", ""), 16));
                    // The 2-byte value is divided by 10, multiplied by 1.852 and then rounded to
                    // two decimals on the next line. For example, 00 64 = 100 gives 10 × 1.852 =
                    // 18.52.
                    hardwareData.Speed = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, gpsIndex + 19, 2).Replace("-", ""), 16)) / 10 * 1.852;
                    hardwareData.Speed = Math.Round(hardwareData.Speed, 2);
                    // The flags byte becomes an 8-character bit string, most significant bit
                    // first. Index 7 is therefore bit 0, index 6 is bit 1 and index 5 is bit 2.
                    string gpsDirection = Convert.ToString(rawMessage[gpsIndex + 2], 2).PadLeft(8, '0');
                    // Bit 1 clear means E and set means W; bit 0 set means N and clear means S.
                    // For example, flags 0x05 (00000101) give N and E, and bit 2 gives the GPS
                    // source.
                    hardwareData.WE = !Convert.ToBoolean(int.Parse(gpsDirection.Substring(6, 1)))?"E" :"W";
                    hardwareData.NS = !Convert.ToBoolean(int.Parse(gpsDirection.Substring(7, 1)))?"S": "N";
                    // S and W negate the magnitudes decoded above, so Lat and Lng end up signed.
                    if (hardwareData.NS.ToUpper() == "S")
                        hardwareData.Lat = hardwareData.Lat * -1;
                    if (hardwareData.WE.ToUpper() != "E")
                        hardwareData.Lng = hardwareData.Lng * -1;
                    // Bit 2 picks the source label, and the two checks cover both possible bit
                    // values.
                    if (gpsDirection.Substring(5, 1) == "0")
                        hardwareData.LocationSource = "LACCI";
                    else if (gpsDirection.Substring(5, 1) == "1")
                        hardwareData.LocationSource = "GPS";
                }
                #endregion

                #region 解析基站資訊

                // The cell segment follows the GPS body. segmentLength is reused and now holds the
                // cell length, which the device-info index below depends on.
                int lacciIndex = gpsIndex + segmentLength + 2;
                segmentLength = rawMessage[lacciIndex] * 256 + rawMessage[lacciIndex + 1];
                // When this segment is empty, LACCI keeps the constructor's empty list.
                if (segmentLength > 0)
                {
                    hardwareData.LACCI = new List<string[]>();
                    // Body byte 0 is the number of cell entries, and the entries start right after
                    // it.
                    int cellCount = rawMessage[lacciIndex + 2];
                    int cellIndex = lacciIndex + 3;
                    // The count, not the segment length, bounds this loop. An entry whose read
                    // runs past the buffer throws and ends the loop through break, keeping the
                    // entries already added.
                    for (int j = 0; j < cellCount; j++)
                    {
                        try
                        {
                            string[] lacci = new string[3];
                            // The entry's first byte as bits: the top two bits give the network
                            // type and the low four bits the entry length. Bits 2 and 3 are not
                            // read.
                            string cNetwork = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, cellIndex, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            int networkType = Convert.ToInt32(cNetwork.Substring(0, 2), 2);
                            // Each entry overwrites NetworkType, so the last entry read decides
                            // it. Values 0 to 3 cover every two-bit case.
                            if (networkType == 0)
                            {
                                hardwareData.NetworkType = "2G";
                            }
                            else if (networkType == 1)
                            {
                                hardwareData.NetworkType = "NB";
                            }
                            else if (networkType == 2)
                            {
                                hardwareData.NetworkType = "CATM1";
                            }
                            else if (networkType == 3)
                            {
                                hardwareData.NetworkType = "LTE";
                            }
                            // The low nibble counts the bytes after this header byte, so the next
                            // entry starts cellLength + 1 bytes on. For example, 0x4A gives type 1
                            // ("NB") and length 10, and the next entry begins 11 bytes later.
                            int cellLength = Convert.ToInt32(cNetwork.Substring(4), 2);
                            // Two bytes always give four hex digits, so the leading digit is
                            // dropped to keep three. For example, 04 60 becomes "460" and 00 01
                            // becomes "001".
                            string mcc = BitConverter.ToString(rawMessage, cellIndex + 1, 2).Replace("-", "");
                            string mnc = BitConverter.ToString(rawMessage, cellIndex + 3, 2).Replace("-", "");
                            lacci[0] = mcc.Length > 3 ? mcc.Substring(1) : mcc;
                            lacci[1] = mnc.Length > 3 ? mnc.Substring(1) : mnc;
                            // The next six bytes are kept whole as 12 hex digits, whatever
                            // cellLength says.
                            lacci[2] = BitConverter.ToString(rawMessage, cellIndex + 5, 6).Replace("-", "");
                            hardwareData.LACCI.Add(lacci);
                            cellIndex = cellIndex + cellLength + 1;
                        }
                        catch (Exception)
                        {
                            break;
                        }
                    }
                }
                #endregion

                #region 設備資訊
                // The device-info segment follows the cell body. Its body holds, in order: data
                // type, terminal bits, signal quality, status bits, a 2-byte battery value, then a
                // sensor block whose layout depends on HardwareType.
                int infoIndex = lacciIndex + segmentLength + 2;
                segmentLength = rawMessage[infoIndex] * 256 + rawMessage[infoIndex + 1];
                if (segmentLength > 0)
                {
                    // Two hex digits, which replace the constructor's default.
                    hardwareData.DataTypeID = BitConverter.ToString(rawMessage, infoIndex + 2, 1).Replace("-", "");
                    // The terminal and status bytes are kept as 8-character bit strings, most
                    // significant bit first.
                    string terminalInfo = Convert.ToString(rawMessage[infoIndex + 3], 2).PadLeft(8, '0');
                    hardwareData.TerminalInfo = terminalInfo;
                    // Raw byte; RSSI turns it into a level when read.
                    hardwareData.GSMCSQ = rawMessage[infoIndex + 4];
                    hardwareData.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 5, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                    // Raw 2-byte big-endian integer with no scaling.
                    hardwareData.Battery = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 6, 2).Replace("-", ""), 16));
                    // All four fields are reset, so any reading the layout lacks stays NaN. This
                    // includes Temperature1 and Humidity1, which the constructor leaves at 0.
                    hardwareData.Temperature = double.NaN;
                    hardwareData.Temperature1 = double.NaN;
                    hardwareData.Humidity = double.NaN;
                    hardwareData.Humidity1 = double.NaN;
                    #region 040A
                    // 040A and 041A put Temperature at +8, Humidity at +10, Light at +12 and
                    // Vibration at +14. 040B uses the same offsets for Temperature1 and Humidity1.
                    // 040C has Temperature1 at +8, Light at +10 and Vibration at +12. 040D puts
                    // Temperature1 at +12, after Humidity, with Light at +14 and Vibration at +16.
                    // 040E adds Humidity1 at +14, with Light at +16 and Vibration at +18. Any
                    // other type leaves every sensor NaN.
                    if (hardwareData.HardwareType == "040A")
                    {
                        // This inner try swallows temperature errors and leaves NaN. A failure in
                        // the humidity, light or vibration reads below reaches the outer catch and
                        // drops the whole result.
                        try
                        {
                            // Temperature uses two bytes. In the first, bit 7 set means no reading
                            // and bit 6 set makes the value negative; the low six bits join the
                            // second byte to form a 14-bit magnitude in tenths.
                            string sTemp = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp.Substring(1, 1));
                                sTemp = "00" + sTemp.Substring(2, sTemp.Length - 2);
                                // The six bits are printed as unpadded hex and joined with the
                                // second byte's two hex digits, which equals six bits × 256 +
                                // second byte. For example, 41 05 has bit 6 set and low bits 1, so
                                // "1"+"05" = 0x105 = 261, giving 26.1 and then -26.1.
                                hardwareData.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp, 2), 16) + BitConverter.ToString(rawMessage, infoIndex + 9, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    hardwareData.Temperature = hardwareData.Temperature * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // Humidity is read only when bit 7 of its first byte is clear. The two
                        // bytes form one big-endian integer divided by 1000, so 02 58 = 600 gives
                        // 0.6.
                        string sHumi = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 10, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        if (sHumi.Substring(0, 1) == "0")
                        {
                            hardwareData.Humidity = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 10, 2).Replace("-", ""), 16)) / 10 / 100;
                        }
                        // FFFF means no reading, so Light or Vibration keeps its constructor NaN.
                        // Any other value is stored as the raw 2-byte integer.
                        if (BitConverter.ToString(rawMessage, infoIndex + 12, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            hardwareData.Light = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 12, 2).Replace("-", ""), 16));
                        }
                        if (BitConverter.ToString(rawMessage, infoIndex + 14, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            hardwareData.Vibration = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 14, 2).Replace("-", ""), 16));
                        }
                    }
                    #endregion
                    #region 040B
                    else if (hardwareData.HardwareType == "040B")
                    {
                        // Same decoding as 040A, but into Temperature1 and Humidity1, so
                        // Temperature and Humidity stay NaN for this type.
                        try
                        {
                            string sTemp = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp.Substring(1, 1));
                                sTemp = "00" + sTemp.Substring(2, sTemp.Length - 2);
                                hardwareData.Temperature1 = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp, 2), 16) + BitConverter.ToString(rawMessage, infoIndex + 9, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    hardwareData.Temperature1 = hardwareData.Temperature1 * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        string sHumi = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 10, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        if (sHumi.Substring(0, 1) == "0")
                        {
                            hardwareData.Humidity1 = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 10, 2).Replace("-", ""), 16)) / 10 / 100;
                        }
                        if (BitConverter.ToString(rawMessage, infoIndex + 12, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            hardwareData.Light = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 12, 2).Replace("-", ""), 16));
                        }
                        if (BitConverter.ToString(rawMessage, infoIndex + 14, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            hardwareData.Vibration = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 14, 2).Replace("-", ""), 16));
                        }
                    }
                    #endregion
                    #region 040C
                    else if (hardwareData.HardwareType == "040C")
                    {
                        // One temperature, stored in Temperature1, and no humidity bytes, so Light
                        // and Vibration sit two bytes earlier than in 040A.
                        try
                        {
                            string sTemp = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp.Substring(1, 1));
                                sTemp = "00" + sTemp.Substring(2, sTemp.Length - 2);
                                hardwareData.Temperature1 = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp, 2), 16) + BitConverter.ToString(rawMessage, infoIndex + 9, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    hardwareData.Temperature1 = hardwareData.Temperature1 * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        if (BitConverter.ToString(rawMessage, infoIndex + 10, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            hardwareData.Light = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 10, 2).Replace("-", ""), 16));
                        }
                        if (BitConverter.ToString(rawMessage, infoIndex + 12, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            hardwareData.Vibration = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 12, 2).Replace("-", ""), 16));
                        }
                    }
                    #endregion
                    #region 040D
                    else if (hardwareData.HardwareType == "040D")
                    {
                        // Temperature and Humidity come first, then a second temperature pair at
                        // +12 and +13 goes into Temperature1. Humidity1 stays NaN.
                        try
                        {
                            string sTemp = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp.Substring(1, 1));
                                sTemp = "00" + sTemp.Substring(2, sTemp.Length - 2);
                                hardwareData.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp, 2), 16) + BitConverter.ToString(rawMessage, infoIndex + 9, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    hardwareData.Temperature = hardwareData.Temperature * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        string sHumi = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 10, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        if (sHumi.Substring(0, 1) == "0")
                        {
                            hardwareData.Humidity = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 10, 2).Replace("-", ""), 16)) / 10 / 100;
                        }
                        try
                        {
                            // Same rules as the first temperature: bit 7 set skips the reading and
                            // bit 6 negates it. Substring(2) keeps the same six low bits.
                            string sTemp1 = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 12, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp1.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp1.Substring(1, 1));
                                sTemp1 = "00" + sTemp1.Substring(2);
                                hardwareData.Temperature1 = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp1, 2), 16) + BitConverter.ToString(rawMessage, infoIndex + 13, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    hardwareData.Temperature1 = hardwareData.Temperature1 * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        if (BitConverter.ToString(rawMessage, infoIndex + 14, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            hardwareData.Light = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 14, 2).Replace("-", ""), 16));
                        }
                        if (BitConverter.ToString(rawMessage, infoIndex + 16, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            hardwareData.Vibration = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 16, 2).Replace("-", ""), 16));
                        }
                    }
                    #endregion
                    #region 040E
                    else if (hardwareData.HardwareType == "040E")
                    {
                        // Both pairs appear here: Temperature at +8, Humidity at +10, Temperature1
                        // at +12 and Humidity1 at +14.
                        try
                        {
                            string sTemp = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp.Substring(1, 1));
                                sTemp = "00" + sTemp.Substring(2, sTemp.Length - 2);
                                hardwareData.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp, 2), 16) + BitConverter.ToString(rawMessage, infoIndex + 9, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    hardwareData.Temperature = hardwareData.Temperature * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        string sHumi = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 10, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        if (sHumi.Substring(0, 1) == "0")
                        {
                            hardwareData.Humidity = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 10, 2).Replace("-", ""), 16)) / 10 / 100;
                        }
                        try
                        {
                            string sTemp1 = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 12, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp1.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp1.Substring(1, 1));
                                sTemp1 = "00" + sTemp1.Substring(2);
                                hardwareData.Temperature1 = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp1, 2), 16) + BitConverter.ToString(rawMessage, infoIndex + 13, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    hardwareData.Temperature1 = hardwareData.Temperature1 * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        // sHumi is reused for the second humidity pair, with the same bit-7 check
                        // and division by 1000.
                        sHumi = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 14, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        if (sHumi.Substring(0, 1) == "0")
                        {
                            hardwareData.Humidity1 = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 14, 2).Replace("-", ""), 16)) / 10 / 100;
                        }
                        if (BitConverter.ToString(rawMessage, infoIndex + 16, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            hardwareData.Light = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 16, 2).Replace("-", ""), 16));
                        }
                        if (BitConverter.ToString(rawMessage, infoIndex + 18, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            hardwareData.Vibration = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 18, 2).Replace("-", ""), 16));
                        }
                    }
                    #endregion
                    #region 041A
                    else if (hardwareData.HardwareType == "041A")
                    {
                        // Decoded exactly like 040A.
                        try
                        {
                            string sTemp = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp.Substring(1, 1));
                                sTemp = "00" + sTemp.Substring(2, sTemp.Length - 2);
                                hardwareData.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp, 2), 16) + BitConverter.ToString(rawMessage, infoIndex + 9, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    hardwareData.Temperature = hardwareData.Temperature * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        string sHumi = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 10, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        if (sHumi.Substring(0, 1) == "0")
                        {
                            hardwareData.Humidity = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 10, 2).Replace("-", ""), 16)) / 10 / 100;
                        }
                        if (BitConverter.ToString(rawMessage, infoIndex + 12, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            hardwareData.Light = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 12, 2).Replace("-", ""), 16));
                        }
                        if (BitConverter.ToString(rawMessage, infoIndex + 14, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            hardwareData.Vibration = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, infoIndex + 14, 2).Replace("-", ""), 16));
                        }
                    } 
                    #endregion
                }

                #endregion

                #region  解析WiFi

                // Wi-Fi follows the device-info body. If that segment was empty, segmentLength is
                // 0 and the Wi-Fi length sits two bytes after the info length field.
                int wifiIndex = infoIndex + segmentLength + 2;
                int wifiLength = rawMessage[wifiIndex] * 256 + rawMessage[wifiIndex + 1];
                // Always replaced, so an empty Wi-Fi segment yields an empty list.
                hardwareData.WiFi = new List<string[]>();
                if (wifiLength > 0)
                {
                    // Each entry takes 7 bytes, and integer division drops a trailing partial
                    // entry. For example, length 23 gives 3 entries.
                    int iWifi = wifiLength / 7;
                    for (int i = 0; i < iWifi; i++)
                    {
                        string[] wifi = new string[2];
                        int j = wifiIndex + 2 + (i * 7);
                        // The first six bytes become colon-separated uppercase hex, such as
                        // "A1:B2:C3:D4:E5:F6".
                        wifi[0] = BitConverter.ToString(rawMessage, j, 1).Replace("-", "") + ":" + BitConverter.ToString(rawMessage, j + 1, 1).Replace("-", "") + ":" + BitConverter.ToString(rawMessage, j + 2, 1).Replace("-", "") + ":" + BitConverter.ToString(rawMessage, j + 3, 1).Replace("-", "") + ":" + BitConverter.ToString(rawMessage, j + 4, 1).Replace("-", "") + ":" + BitConverter.ToString(rawMessage, j + 5, 1).Replace("-", "");
                        // The seventh byte is stored negated as a string, so 0x4B (75) becomes
                        // "-75".
                        wifi[1] = (rawMessage[j + 6] * -1).ToString();
                        hardwareData.WiFi.Add(wifi);
                    }
                }

                #endregion
                // The serial is read by absolute position from the end, independent of the
                // segments. The two bytes starting six bytes before the end are read big-endian
                // and written in decimal, so 00 2A gives "42".
                hardwareData.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();

                return hardwareData;
            }
            catch (Exception)
            {


            }
            return null;

        }
        /// <summary>
        /// Decodes the shorter message shape. It uses the same header offsets and RTC fallback as
        /// Decode, so a header change must be made in both methods. Data type is at byte 26,
        /// battery at bytes 27 and 28, and the serial six bytes from the end. No segment lengths
        /// are read, and any exception returns null.
        /// </summary>
        public HardwareInfo DecodeFromHardwareInfo(byte[] rawMessage)
        {
            try
            {
                HardwareInfo hardwareInfo = new HardwareInfo();
                hardwareInfo.Message = BitConverter.ToString(rawMessage).Replace("-", "");
                hardwareInfo.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");
                hardwareInfo.FirmwareVersion = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");
                hardwareInfo.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);
                string year = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
                string month = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
                string day = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
                string hour = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
                string minute = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
                string second = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");

                try
                {
                    hardwareInfo.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                }
                catch (Exception)
                {

                }
                // A single byte has no dashes to remove, so this gives two hex digits.
                hardwareInfo.DataTypeID = BitConverter.ToString(rawMessage, 26, 1);
                // Raw big-endian integer with no scaling, as in Decode.
                hardwareInfo.Battery = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, 27, 2).Replace("-", ""), 16));
                hardwareInfo.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();
                return hardwareInfo;
            }
            catch (Exception)
            {

            }
            return null;
        }
    }
}
