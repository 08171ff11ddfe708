/*
 * Holds one decoded device reading: identity fields, the device clock, status bits, signal
 * strength, supply voltage and sensor values, plus the raw hex message and a serial. The
 * constructor stamps the server's UTC receive time and sets defaults, so fields a decoder cannot
 * fill stay recognizable: NaN for the measurements and a 1970 device clock. Battery is not stored;
 * it is computed from VBV on each read.
 */
using System;


namespace BELROVEL.Hardware.WF502
{
    public class HardwareData
    {
        public string IMEI { get; set; }
        public string HardwareType { get; set; }
        public string FirmwareVersion { get; set; }
        public DateTime RTC { get; set; }


        public string DataTypeID { get; set; }
        public string TerminalInfo { get; set; }

        public int RSSI { get; set; }
        public string WiFiStatus { get; set; }
        public double VBV { get; set; }

        public double Temperature { get; set; }
        public double Humidity { get; set; }
        
        public DateTime ServerTime { get; set; }

        public string Message { get; set; }
        public string Serial { get; set; }

        public HardwareData()
        {
            ServerTime = DateTime.UtcNow;
            DataTypeID = "AA";
            RTC = Convert.ToDateTime("1970/01/01");

            VBV = double.NaN;

            Temperature = double.NaN;
            Humidity = double.NaN;
        }

        /// <summary>
        /// Maps the voltage onto a stepped percentage by testing thresholds from the highest down,
        /// so the first match wins. For example, VBV 3.50 fails 3.51 but passes 3.48 and yields 60.
        /// NaN passes through unchanged, and anything below 3.3 reports 5 rather than 0.
        /// </summary>
        public double Battery
        {
            get
            {
                if (double.IsNaN(VBV))
                {
                    return double.NaN;
                }

                if (VBV >= 3.6)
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

                if (VBV >= 3.3)
                {
                    return 10;
                }

                return 5;               
            }
        }
    }
}
