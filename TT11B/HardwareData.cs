/*
 * Holds one decoded device report: identity and firmware from the header, the device clock and GPS
 * fix, cell and network codes, status fields, battery voltage, temperature and humidity.
 * ServerTime is stamped when the instance is created. The decoder builds one instance per report,
 * and the constructor's defaults remain for any segment the report leaves empty. Battery turns the
 * stored voltage into a coarse percentage.
 */
using System;

namespace BELROVEL.Hardware.TT11B
{
    public class HardwareData
    {
        public string IMEI { get; set; }
        public string HardwareType { get; set; }
        public string FirmwareVersion { get; set; }

        public DateTime RTC { get; set; }
        public string GPSStatus { get; set; }
        public DateTime GPSTime { get; set; }
        public double Lat { get; set; }
        public double Lng { get; set; }
        public double HDOP { get; set; }
        public int Altitude { get; set; }
        public int Angle { get; set; }
        public double Speed { get; set; }
        public int SatelliteNumber { get; set; }
        public string LACCI { get; set; }
        public int MCC { get; set; }
        public int MNC { get; set; }
        public string DataTypeID { get; set; }
        public string TerminalInfo { get; set; }
        public int GSMCSQ { get; set; }
        public string GSMStatus { get; set; }
        public double VBV { get; set; }

        public double Temperature { get; set; }
        public double Humidity { get; set; }

        public DateTime ServerTime { get; set; }
        public string Message { get; set; }
        public string Serial { get; set; }

        /// <summary>
        /// These defaults stay in place when the decoder skips a zero-length segment or a date
        /// fails to parse. ServerTime is taken in UTC at construction, not from the device.
        /// </summary>
        public HardwareData()
        {
            ServerTime = DateTime.UtcNow;
            DataTypeID = "AA";
            RTC = Convert.ToDateTime("1970/01/01");
            GPSStatus = "";
            GPSTime = Convert.ToDateTime("1970/01/01");
            Lat = 0;
            Lng = 0;
            HDOP = 0;
            Altitude = 0;
            Angle = 0;
            Speed = 0;
            SatelliteNumber = 0;
            LACCI = "";
            MCC = 460;
            MNC = 1;
            GSMCSQ = 0;
            GSMStatus = "";
            // VBV and Temperature start as NaN so a missing reading can be told apart from a real
            // zero. Battery passes NaN through.
            VBV = double.NaN;
            Temperature = double.NaN;
        }

        /// <summary>
        /// Thresholds are checked from the highest down, and the first match wins. For example,
        /// 3.50 V is below 3.51 but at least 3.48, so it gives 60. Any voltage below 3.30 gives 5,
        /// never 0.
        /// </summary>
        public double Battery
        {
            get
            {
                if (double.IsNaN(VBV)) return double.NaN;

                if (VBV >= 3.60)
                {
                    return 100;
                }
                if (VBV >= 3.57)
                {
                    return 90;
                }
                if (VBV >= 3.54)
                {
                    return 80;
                }
                if (VBV >= 3.51)
                {
                    return 70;
                }
                if (VBV >= 3.48)
                {
                    return 60;
                }
                if (VBV >= 3.45)
                {
                    return 50;
                }
                if (VBV >= 3.42)
                {
                    return 40;
                }
                if (VBV >= 3.39)
                {
                    return 30;
                }

                if (VBV >= 3.35)
                {
                    return 20;
                }

                if (VBV >= 3.30)
                {
                    return 10;
                }

                return 5;
            }
        }
    }
}
