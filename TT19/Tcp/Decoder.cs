using System;
using System.Collections.Generic;
using System.Text;
using BELROVEL.Hardware.TT19;

namespace BELROVEL.Hardware.TT19.Tcp
{
    public class Decoder
    {
        /// <summary>
        /// 解析設備回傳的資訊
        /// </summary>
        /// <param name="rawMessage"></param>
        /// <returns></returns>
        public HardwareData Decode(byte[] rawMessage)
        {
            try
            {
                HardwareData HardwareInfo = new HardwareData();
                HardwareInfo.Message = BitConverter.ToString(rawMessage).Replace("-", "");
                HardwareInfo.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");
                HardwareInfo.FirmwareVersion = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");
                HardwareInfo.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);
                string year = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
                string month = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
                string day = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
                string hour = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
                string minute = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
                string second = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");

                try
                {
                    HardwareInfo.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                }
                catch (Exception)
                {

                }
                int DataAreaLength = 26;
                int gpsLength = rawMessage[DataAreaLength] * 256 + rawMessage[DataAreaLength + 1];
                #region 解析GPS的程式段
                if (gpsLength > 0)
                {
                    try
                    {
                        string trackerYear = Convert.ToInt32(BitConverter.ToString(rawMessage, DataAreaLength + 3, 1), 16).ToString("d2");
                        string trackerMonth = Convert.ToInt32(BitConverter.ToString(rawMessage, DataAreaLength + 4, 1), 16).ToString("d2");
                        string trackerDay = Convert.ToInt32(BitConverter.ToString(rawMessage, DataAreaLength + 5, 1), 16).ToString("d2");
                        string trackerHour = Convert.ToInt32(BitConverter.ToString(rawMessage, DataAreaLength + 6, 1), 16).ToString("d2");
                        string trackerMinute = Convert.ToInt32(BitConverter.ToString(rawMessage, DataAreaLength + 7, 1), 16).ToString("d2");
                        string trackerSecond = Convert.ToInt32(BitConverter.ToString(rawMessage, DataAreaLength + 8, 1), 16).ToString("d2");
                        HardwareInfo.TrackerTime = DateTime.ParseExact("20" + trackerYear + trackerMonth + trackerDay + trackerHour + trackerMinute + trackerSecond, "yyyyMMddHHmmss", null);
                    }
                    catch (Exception)
                    {
                        HardwareInfo.TrackerTime = HardwareInfo.RTC;
                    }
                    HardwareInfo.Lat = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataAreaLength + 9, 4).Replace("-", ""), 16)) / 1000000;
                    HardwareInfo.Lng = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataAreaLength + 13, 4).Replace("-", ""), 16)) / 1000000;
                    HardwareInfo.Direction = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataAreaLength + 17, 2).Replace("-", ""), 16));
                    HardwareInfo.Speed = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataAreaLength + 19, 2).Replace("-", ""), 16)) / 10 * 1.852;
                    HardwareInfo.Speed = Math.Round(HardwareInfo.Speed, 2);
                    string gpsDirection = Convert.ToString(rawMessage[DataAreaLength + 2], 2).PadLeft(8, '0');
                    HardwareInfo.WE = !Convert.ToBoolean(int.Parse(gpsDirection.Substring(6, 1)))?"E" :"W";
                    HardwareInfo.NS = !Convert.ToBoolean(int.Parse(gpsDirection.Substring(7, 1)))?"S": "N";
                    if (HardwareInfo.NS.ToUpper() == "S")
                        HardwareInfo.Lat = HardwareInfo.Lat * -1;
                    if (HardwareInfo.WE.ToUpper() != "E")
                        HardwareInfo.Lng = HardwareInfo.Lng * -1;
                    if (gpsDirection.Substring(5, 1) == "0")
                        HardwareInfo.LocationSource = "LACCI";
                    else if (gpsDirection.Substring(5, 1) == "1")
                        HardwareInfo.LocationSource = "GPS";
                }
                #endregion

                #region 解析基站資訊

                int laccLength = DataAreaLength + gpsLength + 2;
                gpsLength = rawMessage[laccLength] * 256 + rawMessage[laccLength + 1];
                if (gpsLength > 0)
                {
                    HardwareInfo.LACCI = new List<string[]>();
                    int jlacci = rawMessage[laccLength + 2];
                    int j1 = laccLength + 3;
                    for (int j = 0; j < jlacci; j++)
                    {
                        try
                        {
                            string[] lacci = new string[3];
                            string cNetwork = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, j1, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            int networkType = Convert.ToInt32(cNetwork.Substring(0, 2), 2);
                            if (networkType == 0)
                            {
                                HardwareInfo.NetworkType = "2G";
                            }
                            else if (networkType == 1)
                            {
                                HardwareInfo.NetworkType = "NB";
                            }
                            else if (networkType == 2)
                            {
                                HardwareInfo.NetworkType = "CATM1";
                            }
                            else if (networkType == 3)
                            {
                                HardwareInfo.NetworkType = "LTE";
                            }
                            int LAMLbs = Convert.ToInt32(cNetwork.Substring(4), 2);
                            string lac = BitConverter.ToString(rawMessage, j1 + 1, 2).Replace("-", "");
                            string ci = BitConverter.ToString(rawMessage, j1 + 3, 2).Replace("-", "");
                            lacci[0] = lac.Length > 3 ? lac.Substring(1) : lac;
                            lacci[1] = ci.Length > 3 ? ci.Substring(1) : ci;
                            lacci[2] = BitConverter.ToString(rawMessage, j1 + 5, 6).Replace("-", "");
                            HardwareInfo.LACCI.Add(lacci);
                            j1 = j1 + LAMLbs + 1;
                        }
                        catch (Exception)
                        {
                            break;
                        }
                    }
                }
                #endregion

                #region 設備資訊
                int DataArea3Length = laccLength + gpsLength + 2;
                gpsLength = rawMessage[DataArea3Length] * 256 + rawMessage[DataArea3Length + 1];
                if (gpsLength > 0)
                {
                    HardwareInfo.DataTypeID = BitConverter.ToString(rawMessage, DataArea3Length + 2, 1).Replace("-", "");
                    byte[] defVal = new byte[1];
                    Array.Copy(rawMessage, DataArea3Length + 3, defVal, 0, 1);
                    string str = Convert.ToString(defVal[0], 2).PadLeft(8, '0');
                    HardwareInfo.TerminalInfo = str;
                    HardwareInfo.GSMCSQ = rawMessage[DataArea3Length + 4];
                    HardwareInfo.GSMStatus = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 5, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                    HardwareInfo.Battery = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 6, 2).Replace("-", ""), 16));
                    HardwareInfo.Temperature = double.NaN;
                    HardwareInfo.Temperature1 = double.NaN;
                    HardwareInfo.Humidity = double.NaN;
                    HardwareInfo.Humidity1 = double.NaN;
                    #region 040A
                    if (HardwareInfo.HardwareType == "040A")
                    {
                        try
                        {
                            string sTemp = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp.Substring(1, 1));
                                sTemp = "00" + sTemp.Substring(2, sTemp.Length - 2);
                                HardwareInfo.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp, 2), 16) + BitConverter.ToString(rawMessage, DataArea3Length + 9, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    HardwareInfo.Temperature = HardwareInfo.Temperature * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        string sHumi = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 10, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        if (sHumi.Substring(0, 1) == "0")
                        {
                            HardwareInfo.Humidity = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 10, 2).Replace("-", ""), 16)) / 10 / 100;
                        }
                        if (BitConverter.ToString(rawMessage, DataArea3Length + 12, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            HardwareInfo.Light = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 12, 2).Replace("-", ""), 16));
                        }
                        if (BitConverter.ToString(rawMessage, DataArea3Length + 14, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            HardwareInfo.Vibration = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 14, 2).Replace("-", ""), 16));
                        }
                    }
                    #endregion
                    #region 040B
                    else if (HardwareInfo.HardwareType == "040B")
                    {
                        try
                        {
                            string sTemp = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp.Substring(1, 1));
                                sTemp = "00" + sTemp.Substring(2, sTemp.Length - 2);
                                HardwareInfo.Temperature1 = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp, 2), 16) + BitConverter.ToString(rawMessage, DataArea3Length + 9, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    HardwareInfo.Temperature1 = HardwareInfo.Temperature1 * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        string sHumi = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 10, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        if (sHumi.Substring(0, 1) == "0")
                        {
                            HardwareInfo.Humidity1 = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 10, 2).Replace("-", ""), 16)) / 10 / 100;
                        }
                        if (BitConverter.ToString(rawMessage, DataArea3Length + 12, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            HardwareInfo.Light = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 12, 2).Replace("-", ""), 16));
                        }
                        if (BitConverter.ToString(rawMessage, DataArea3Length + 14, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            HardwareInfo.Vibration = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 14, 2).Replace("-", ""), 16));
                        }
                    }
                    #endregion
                    #region 040C
                    else if (HardwareInfo.HardwareType == "040C")
                    {
                        try
                        {
                            string sTemp = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp.Substring(1, 1));
                                sTemp = "00" + sTemp.Substring(2, sTemp.Length - 2);
                                HardwareInfo.Temperature1 = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp, 2), 16) + BitConverter.ToString(rawMessage, DataArea3Length + 9, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    HardwareInfo.Temperature1 = HardwareInfo.Temperature1 * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        if (BitConverter.ToString(rawMessage, DataArea3Length + 10, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            HardwareInfo.Light = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 10, 2).Replace("-", ""), 16));
                        }
                        if (BitConverter.ToString(rawMessage, DataArea3Length + 12, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            HardwareInfo.Vibration = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 12, 2).Replace("-", ""), 16));
                        }
                    }
                    #endregion
                    #region 040D
                    else if (HardwareInfo.HardwareType == "040D")
                    {
                        try
                        {
                            string sTemp = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp.Substring(1, 1));
                                sTemp = "00" + sTemp.Substring(2, sTemp.Length - 2);
                                HardwareInfo.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp, 2), 16) + BitConverter.ToString(rawMessage, DataArea3Length + 9, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    HardwareInfo.Temperature = HardwareInfo.Temperature * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        string sHumi = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 10, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        if (sHumi.Substring(0, 1) == "0")
                        {
                            HardwareInfo.Humidity = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 10, 2).Replace("-", ""), 16)) / 10 / 100;
                        }
                        try
                        {
                            string sTemp1 = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 12, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp1.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp1.Substring(1, 1));
                                sTemp1 = "00" + sTemp1.Substring(2);
                                HardwareInfo.Temperature1 = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp1, 2), 16) + BitConverter.ToString(rawMessage, DataArea3Length + 13, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    HardwareInfo.Temperature1 = HardwareInfo.Temperature1 * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        if (BitConverter.ToString(rawMessage, DataArea3Length + 14, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            HardwareInfo.Light = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 14, 2).Replace("-", ""), 16));
                        }
                        if (BitConverter.ToString(rawMessage, DataArea3Length + 16, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            HardwareInfo.Vibration = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 16, 2).Replace("-", ""), 16));
                        }
                    }
                    #endregion
                    #region 040E
                    else if (HardwareInfo.HardwareType == "040E")
                    {
                        try
                        {
                            string sTemp = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp.Substring(1, 1));
                                sTemp = "00" + sTemp.Substring(2, sTemp.Length - 2);
                                HardwareInfo.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp, 2), 16) + BitConverter.ToString(rawMessage, DataArea3Length + 9, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    HardwareInfo.Temperature = HardwareInfo.Temperature * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        string sHumi = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 10, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        if (sHumi.Substring(0, 1) == "0")
                        {
                            HardwareInfo.Humidity = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 10, 2).Replace("-", ""), 16)) / 10 / 100;
                        }
                        try
                        {
                            string sTemp1 = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 12, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp1.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp1.Substring(1, 1));
                                sTemp1 = "00" + sTemp1.Substring(2);
                                HardwareInfo.Temperature1 = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp1, 2), 16) + BitConverter.ToString(rawMessage, DataArea3Length + 13, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    HardwareInfo.Temperature1 = HardwareInfo.Temperature1 * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        sHumi = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 14, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        if (sHumi.Substring(0, 1) == "0")
                        {
                            HardwareInfo.Humidity1 = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 14, 2).Replace("-", ""), 16)) / 10 / 100;
                        }
                        if (BitConverter.ToString(rawMessage, DataArea3Length + 16, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            HardwareInfo.Light = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 16, 2).Replace("-", ""), 16));
                        }
                        if (BitConverter.ToString(rawMessage, DataArea3Length + 18, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            HardwareInfo.Vibration = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 18, 2).Replace("-", ""), 16));
                        }
                    }
                    #endregion
                    #region 041A
                    else if (HardwareInfo.HardwareType == "041A")
                    {
                        try
                        {
                            string sTemp = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 8, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                            if (Convert.ToInt32(sTemp.Substring(0, 1)) == 0)
                            {
                                int OffsetMode = Convert.ToInt32(sTemp.Substring(1, 1));
                                sTemp = "00" + sTemp.Substring(2, sTemp.Length - 2);
                                HardwareInfo.Temperature = Convert.ToDouble(Convert.ToInt32(Convert.ToString(Convert.ToInt32(sTemp, 2), 16) + BitConverter.ToString(rawMessage, DataArea3Length + 9, 1), 16)) / 10;
                                //上下偏移
                                if (OffsetMode == 1)
                                    HardwareInfo.Temperature = HardwareInfo.Temperature * -1;
                            }
                        }
                        catch (Exception)
                        {
                        }
                        string sHumi = Convert.ToString(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 10, 1).Replace("-", ""), 16), 2).PadLeft(8, '0');
                        if (sHumi.Substring(0, 1) == "0")
                        {
                            HardwareInfo.Humidity = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 10, 2).Replace("-", ""), 16)) / 10 / 100;
                        }
                        if (BitConverter.ToString(rawMessage, DataArea3Length + 12, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            HardwareInfo.Light = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 12, 2).Replace("-", ""), 16));
                        }
                        if (BitConverter.ToString(rawMessage, DataArea3Length + 14, 2).Replace("-", "").ToUpper() != "FFFF")
                        {
                            HardwareInfo.Vibration = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, DataArea3Length + 14, 2).Replace("-", ""), 16));
                        }
                    } 
                    #endregion
                }

                #endregion

                #region  解析WiFi

                int DataArea4Length = DataArea3Length + gpsLength + 2;
                int wifiLength = rawMessage[DataArea4Length] * 256 + rawMessage[DataArea4Length + 1];
                HardwareInfo.WiFi = new List<string[]>();
                if (wifiLength > 0)
                {
                    int iWifi = wifiLength / 7;
                    for (int i = 0; i < iWifi; i++)
                    {
                        string[] wifi = new string[2];
                        int j = DataArea4Length + 2 + (i * 7);
                        wifi[0] = BitConverter.ToString(rawMessage, j, 1).Replace("-", "") + ":" + BitConverter.ToString(rawMessage, j + 1, 1).Replace("-", "") + ":" + BitConverter.ToString(rawMessage, j + 2, 1).Replace("-", "") + ":" + BitConverter.ToString(rawMessage, j + 3, 1).Replace("-", "") + ":" + BitConverter.ToString(rawMessage, j + 4, 1).Replace("-", "") + ":" + BitConverter.ToString(rawMessage, j + 5, 1).Replace("-", "");
                        wifi[1] = (rawMessage[j + 6] * -1).ToString();
                        HardwareInfo.WiFi.Add(wifi);
                    }
                }

                #endregion
                HardwareInfo.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();

                return HardwareInfo;
            }
            catch (Exception)
            {


            }
            return null;

        }
        public HardwareInfo DecodeFromHardwareInfo(byte[] rawMessage)
        {
            try
            {
                HardwareInfo HardwareInfo = new HardwareInfo();
                HardwareInfo.Message = BitConverter.ToString(rawMessage).Replace("-", "");
                HardwareInfo.HardwareType = BitConverter.ToString(rawMessage, 6, 2).Replace("-", "");
                HardwareInfo.FirmwareVersion = Convert.ToInt32(BitConverter.ToString(rawMessage, 8, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 9, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 10, 1), 16).ToString("d2") + "." + Convert.ToInt32(BitConverter.ToString(rawMessage, 11, 1), 16).ToString("d2");
                HardwareInfo.IMEI = BitConverter.ToString(rawMessage, 12, 8).Replace("-", "").Substring(1);
                string year = Convert.ToInt32(BitConverter.ToString(rawMessage, 20, 1), 16).ToString("d2");
                string month = Convert.ToInt32(BitConverter.ToString(rawMessage, 21, 1), 16).ToString("d2");
                string day = Convert.ToInt32(BitConverter.ToString(rawMessage, 22, 1), 16).ToString("d2");
                string hour = Convert.ToInt32(BitConverter.ToString(rawMessage, 23, 1), 16).ToString("d2");
                string minute = Convert.ToInt32(BitConverter.ToString(rawMessage, 24, 1), 16).ToString("d2");
                string second = Convert.ToInt32(BitConverter.ToString(rawMessage, 25, 1), 16).ToString("d2");

                try
                {
                    HardwareInfo.RTC = DateTime.ParseExact("20" + year + month + day + hour + minute + second, "yyyyMMddHHmmss", null);
                }
                catch (Exception)
                {

                }
                HardwareInfo.DataTypeID = BitConverter.ToString(rawMessage, 26, 1);
                HardwareInfo.Battery = Convert.ToDouble(Convert.ToInt32(BitConverter.ToString(rawMessage, 27, 2).Replace("-", ""), 16));
                HardwareInfo.Serial = Convert.ToInt32(BitConverter.ToString(rawMessage, rawMessage.Length - 6, 2).Replace("-", ""), 16).ToString();
                return HardwareInfo;
            }
            catch (Exception)
            {

            }
            return null;
        }
    }
}
