/*
 * Turns one binary device report into a HardwareData object. Decode reads a fixed header, then
 * picks one of two layouts by firmware version, then reads a serial number near the end of the
 * buffer. Both layout methods walk three length-prefixed segments in order (position, cell,
 * attributes), working out each segment's start from the previous one's length. They write into
 * the single HardwareData handed to them. The two layouts differ only in how many cell-ID bytes
 * are kept and where the country and network codes sit. Any exception not caught locally makes
 * Decode return null.
 */
using System;

namespace BELROVEL.Hardware.TT11B.Tcp
{
    public class Decoder
    {
        /// <summary>
        /// Byte slices are handled as hex strings throughout: BitConverter.ToString gives
        /// dash-separated pairs, the dashes are removed, and Convert.ToInt32(..., 16) reads the
        /// result big-endian. Serial comes from the two bytes starting six from the end, e.g. 00 2A
        /// → "002A" → 42, so its position depends on rawMessage.Length rather than on the segment
        /// walk.
        /// </summary>
        public HardwareData Decode(byte[] rawMessage)
        {
            HardwareData package = new HardwareData();
            // IMEI takes bytes 12–19 as 16 hex digits and drops the first one, leaving 15
            // characters.
            try
            {
                package.Message = BitConverter.ToString(rawMessage).Replace("-", "");
                package.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");
                package.FirmwareVersion = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2")
                                          + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2")
                                          + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2")
                                          + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");
                package.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);

                if (Version.Parse(package.FirmwareVersion) >= Version.Parse("1.04.0.0"))
                {
                    Decode_v1_4(rawMessage, ref package);
                }
                else
                {
                    Decode_v1(rawMessage, ref package);
                }

                package.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();

                return package;
            }
            catch (Exception)
            {
            }
            // Reached only when something above throws, e.g. a buffer too short for an offset, or
            // a code field containing hex letters. Any partially filled data is dropped.
            return null;
        }

        /// <summary>
        /// Bytes 20–25 hold the device clock. From byte 26, three segments follow, each starting
        /// with a two-byte big-endian length that tells how far to skip to the next. Fields inside
        /// a segment are read at fixed offsets from its start, so only the skip depends on the
        /// length.
        /// </summary>
        private void Decode_v1_4(byte[] rawMessage, ref HardwareData package)
        {
            // Each clock byte is read as a decimal number, e.g. 0x18 → 24 → "24". A byte above 99
            // gives three digits, the exact 14-character parse then fails, and RTC keeps its 1970
            // default.
            string yy = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
            string MM = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
            string dd = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
            string hh = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
            string mm = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
            string ss = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");

            try
            {
                package.RTC = DateTime.ParseExact("20" + yy + MM + dd + hh + mm + ss, "yyyyMMddHHmmss", null);
            }
            catch (Exception)
            {
            }

            int PositionIndex = 26;
            // Big-endian: bytes 00 18 give 0*256 + 24 = 24.
            int PositionSegmentLength = (rawMessage[PositionIndex] * 256) + rawMessage[PositionIndex + 1];
            // Within the segment, HDOP and Speed are two-byte values in tenths (00 19 → 2.5),
            // Altitude and Angle are raw two-byte values, and the satellite count is a single
            // byte.
            if (PositionSegmentLength > 0)
            {
                package.GPSStatus = BitConverter.ToString(rawMessage, PositionIndex + 2, 1).Replace("-", "");

                try
                {
                    // Uses the same decimal-per-byte encoding as the device clock. A failed parse
                    // leaves GPSTime at its default, but the rest of the segment is still read.
                    string yyg = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 3, 1), 16).ToString("d2");
                    string MMg = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 4, 1), 16).ToString("d2");
                    string ddg = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 5, 1), 16).ToString("d2");
                    string hhg = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 6, 1), 16).ToString("d2");
                    string mmg = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 7, 1), 16).ToString("d2");
                    string ssg = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 8, 1), 16).ToString("d2");

                    package.GPSTime = DateTime.ParseExact("20" + yyg + MMg + ddg + hhg + mmg + ssg, "yyyyMMddHHmmss", null);
                }
                catch (Exception)
                {
                }
                package.Lat = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 9, 4).Replace("-", ""), 16)) / 100000 / 60;
                package.Lng = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 13, 4).Replace("-", ""), 16)) / 100000 / 60;


                // The coordinates just read are four-byte counts of 1/100000 minute, e.g.
                // 180000000 / 100000 / 60 = 30 degrees. Their signs come from the GPS status byte:
                // bit 0 (the last character of this string) clear means south, and bit 1 set means
                // west. So status 0x01 keeps both signs positive, 0x00 negates latitude, and 0x03
                // negates longitude.
                string bit = Convert.ToString(rawMessage[PositionIndex + 2], 2).PadLeft(8, '0');
                string lat = Convert.ToBoolean(int.Parse(bit.Substring(7, 1))) == false ? "S" : "N";
                string lng = Convert.ToBoolean(int.Parse(bit.Substring(6, 1))) == false ? "E" : "W";

                if (lat.ToUpper() == "S")
                {
                    package.Lat = package.Lat * -1;
                }
                if (lng.ToUpper() != "E")
                {
                    package.Lng = package.Lng * -1;
                }

                package.HDOP = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 17, 2).Replace("-", ""), 16)) / 10;
                package.Altitude = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 19, 2).Replace("-", ""), 16);
                package.Angle = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 21, 2).Replace("-", ""), 16);
                package.Speed = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 23, 2).Replace("-", ""), 16)) / 10;
                package.SatelliteNumber = rawMessage[PositionIndex + 25];
            }

            // The cell segment starts after the position segment's two length bytes and its body,
            // e.g. 26 + 24 + 2 = 52.
            int LacciIndex = PositionIndex + PositionSegmentLength + 2;
            int LacciSegmentLength = (rawMessage[LacciIndex] * 256) + rawMessage[LacciIndex + 1];
            if (LacciSegmentLength > 0)
            {
                package.LACCI = BitConverter.ToString(rawMessage, LacciIndex + 2, 4).Replace("-", "");

                // Country and network codes are read only when the segment is longer than the four
                // cell-ID bytes.
                if (LacciSegmentLength > 4)
                {
                    // Each code is two bytes shown as four hex digits, so mcc.Length is always 4
                    // and the first digit is dropped before a decimal parse: 04 60 → "0460" →
                    // "460" → 460. Hex letters in these bytes throw, and Decode then returns null.
                    string mcc = BitConverter.ToString(rawMessage, LacciIndex + 6, 2).Replace("-", "");
                    string mnc = BitConverter.ToString(rawMessage, LacciIndex + 8, 2).Replace("-", "");
                    package.MCC = mcc.Length > 3 ? Convert.ToInt32(mcc.Substring(1)) : Convert.ToInt32(mcc);

                    // A leading 8 drops one digit, otherwise two are dropped: 80 12 → "8012" →
                    // "012" → 12, and 00 01 → "01" → 1.
                    if (mnc.Length > 3 && mnc.Substring(0, 1) == "8")
                    {
                        package.MNC = Convert.ToInt32(mnc.Substring(1));
                    }
                    else
                    {
                        package.MNC = Convert.ToInt32(mnc.Substring(2));
                    }
                }
            }


            int AttributeIndex = LacciIndex + LacciSegmentLength + 2;

            // Only whether the length is non-zero matters here; the attribute fields are read at
            // fixed offsets from the segment start.
            bool hasAttribute = ((rawMessage[AttributeIndex] * 256) + rawMessage[AttributeIndex + 1]) > 0;
            if (hasAttribute == true)
            {
                package.DataTypeID = BitConverter.ToString(rawMessage, AttributeIndex + 2, 1).Replace("-", "");
                // TerminalInfo and GSMStatus are kept as eight-character binary strings, most
                // significant bit first (0x05 → "00000101"). VBV, just below, is two bytes in
                // hundredths: 01 68 → 360 → 3.60, which Battery maps to 100.
                string terminalInfoChar = Convert.ToString(rawMessage[AttributeIndex + 3], 2).PadLeft(8, '0');
                package.TerminalInfo = terminalInfoChar;
                package.GSMCSQ = rawMessage[AttributeIndex + 4];
                package.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, AttributeIndex + 5, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                package.VBV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, AttributeIndex + 6, 2).Replace("-", ""), 16)) / 100;


                package.Temperature = double.NaN;
                try
                {
                    // The top two bits of this byte are flags and the low six bits are the high
                    // part of the value. If the top bit is set, Temperature stays NaN.
                    string bTemperature = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, AttributeIndex + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                    if (Convert.ToInt32(bTemperature.Substring(0, 1)) == 0)
                    {
                        int tempPN = Convert.ToInt32(bTemperature.Substring(1, 1));
                        // Clearing both flag bits and appending the next byte's two hex digits
                        // gives the value in hundredths: 09 C4 → "9" + "C4" = 0x9C4 = 2500 →
                        // 25.00.
                        bTemperature = "00" + bTemperature.Substring(2);
                        package.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(bTemperature, 2), 16) + BitConverter.ToString(rawMessage, AttributeIndex + 9, 1), 16)) / 100;
                        // Bit 6 set means below zero, so 49 C4 gives −25.00. Humidity, read after
                        // this block, is the byte at offset 10 divided by 100, so 50 → 0.5.
                        if (tempPN == 1) package.Temperature *= -1;
                    }
                }
                catch (Exception)
                {
                }

                package.Humidity = rawMessage[AttributeIndex + 10] / 100d;

            }
        }

        /// <summary>
        /// Older layout, identical to Decode_v1_4 except in the cell segment. Here six cell-ID
        /// bytes are kept, and the country and network codes sit two bytes further on, at offsets 8
        /// and 10.
        /// </summary>
        private void Decode_v1(byte[] rawMessage, ref HardwareData package)
        {
            string yy = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
            string MM = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
            string dd = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
            string hh = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
            string mm = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
            string ss = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");

            try
            {
                package.RTC = DateTime.ParseExact("20" + yy + MM + dd + hh + mm + ss, "yyyyMMddHHmmss", null);
            }
            catch (Exception)
            {
            }

            int PositionIndex = 26;
            int PositionSegmentLength = (rawMessage[PositionIndex] * 256) + rawMessage[PositionIndex + 1];
            if (PositionSegmentLength > 0)
            {
                package.GPSStatus = BitConverter.ToString(rawMessage, PositionIndex + 2, 1).Replace("-", "");

                try
                {
                    string yyg = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 3, 1), 16).ToString("d2");
                    string MMg = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 4, 1), 16).ToString("d2");
                    string ddg = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 5, 1), 16).ToString("d2");
                    string hhg = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 6, 1), 16).ToString("d2");
                    string mmg = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 7, 1), 16).ToString("d2");
                    string ssg = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 8, 1), 16).ToString("d2");

                    package.GPSTime = DateTime.ParseExact("20" + yyg + MMg + ddg + hhg + mmg + ssg, "yyyyMMddHHmmss", null);
                }
                catch (Exception)
                {
                }
                package.Lat = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 9, 4).Replace("-", ""), 16)) / 100000 / 60;
                package.Lng = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 13, 4).Replace("-", ""), 16)) / 100000 / 60;


                string bit = Convert.ToString(rawMessage[PositionIndex + 2], 2).PadLeft(8, '0');
                string lat = Convert.ToBoolean(int.Parse(bit.Substring(7, 1))) == false ? "S" : "N";
                string lng = Convert.ToBoolean(int.Parse(bit.Substring(6, 1))) == false ? "E" : "W";

                if (lat.ToUpper() == "S")
                {
                    package.Lat = package.Lat * -1;
                }
                if (lng.ToUpper() != "E")
                {
                    package.Lng = package.Lng * -1;
                }

                package.HDOP = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 17, 2).Replace("-", ""), 16)) / 10;
                package.Altitude = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 19, 2).Replace("-", ""), 16);
                package.Angle = Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 21, 2).Replace("-", ""), 16);
                package.Speed = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, PositionIndex + 23, 2).Replace("-", ""), 16)) / 10;
                package.SatelliteNumber = rawMessage[PositionIndex + 25];
            }

            int LacciIndex = PositionIndex + PositionSegmentLength + 2;
            int LacciSegmentLength = (rawMessage[LacciIndex] * 256) + rawMessage[LacciIndex + 1];
            if (LacciSegmentLength > 0)
            {
                package.LACCI = BitConverter.ToString(rawMessage, LacciIndex + 2, 6).Replace("-", "");

                if (LacciSegmentLength > 4)
                {
                    // Shifted by two from the v1.4 layout to follow the six-byte cell ID; the
                    // digit handling is unchanged.
                    string mcc = BitConverter.ToString(rawMessage, LacciIndex + 8, 2).Replace("-", "");
                    string mnc = BitConverter.ToString(rawMessage, LacciIndex + 10, 2).Replace("-", "");
                    package.MCC = mcc.Length > 3 ? Convert.ToInt32(mcc.Substring(1)) : Convert.ToInt32(mcc);

                    if (mnc.Length > 3 && mnc.Substring(0, 1) == "8")
                    {
                        package.MNC = Convert.ToInt32(mnc.Substring(1));
                    }
                    else
                    {
                        package.MNC = Convert.ToInt32(mnc.Substring(2));
                    }
                }
            }


            // As in the v1.4 layout, this position depends only on the two previous segment
            // lengths.
            int AttributeIndex = LacciIndex + LacciSegmentLength + 2;

            bool hasAttribute = ((rawMessage[AttributeIndex] * 256) + rawMessage[AttributeIndex + 1]) > 0;
            if (hasAttribute == true)
            {
                package.DataTypeID = BitConverter.ToString(rawMessage, AttributeIndex + 2, 1).Replace("-", "");
                string terminalInfoChar = Convert.ToString(rawMessage[AttributeIndex + 3], 2).PadLeft(8, '0');
                package.TerminalInfo = terminalInfoChar;
                package.GSMCSQ = rawMessage[AttributeIndex + 4];
                package.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, AttributeIndex + 5, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                package.VBV = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, AttributeIndex + 6, 2).Replace("-", ""), 16)) / 100;


                package.Temperature = double.NaN;
                try
                {
                    // Same temperature encoding and worked values as in Decode_v1_4.
                    string bTemperature = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, AttributeIndex + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                    if (Convert.ToInt32(bTemperature.Substring(0, 1)) == 0)
                    {
                        int tempPN = Convert.ToInt32(bTemperature.Substring(1, 1));
                        bTemperature = "00" + bTemperature.Substring(2);
                        package.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(bTemperature, 2), 16) + BitConverter.ToString(rawMessage, AttributeIndex + 9, 1), 16)) / 100;
                        if (tempPN == 1) package.Temperature *= -1;
                    }
                }
                catch (Exception)
                {
                }

                package.Humidity = rawMessage[AttributeIndex + 10] / 100d;

            }
        }
    }
}
