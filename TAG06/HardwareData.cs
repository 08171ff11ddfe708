/*
 * Holds one device reading. The numeric sensor values start as NaN until they are set, and
 * ServerTime is stamped at construction. The Battery property derives a stepped percentage from
 * VBV each time it is read.
 */
using System;

namespace BELROVEL.Hardware.TAG06
{
    public class HardwareData
    {
        public string IMEI { get; set; } // IMEI of device  
        public string SN { get; set; }
        public double Temperature { get; set; } // Temperature (C)  
        public double Humidity { get; set; } // Humidity (%)   
        public double Vibration { get; set; } // g  
        public double VBV { get; set; } // Battery Voltage (volt)  
        public double RSSI { get; set; }
        public string TagStatus { get; set; }
        public bool IsLowVoltage { get; set; }
        public DateTime RTC { get; set; }
        public string Serial { get; set; }
        public DateTime ServerTime { get; set; }
        public string Message { get; set; }

        /// <summary>  
        /// Converts VBV value to battery percentage (5% to 100%)  
        /// Calculation: 
        /// 3.6v = 100%, 3.57 = 90%, 3.54 = 80%, 3.51 = 70%, 
        /// 3.48 = 60%, 3.45 = 50%, 3.42 = 40%, 3.39 = 30%,
        /// 3.35 = 20%, 3.3 = 10%, &lt; 3.3 = 5%
        /// </summary>  
        public double Battery
        {
            get
            {
                // This check is needed because NaN makes every >= comparison false, so a NaN
                // voltage would otherwise fall through to 5.
                if (double.IsNaN(this.VBV))
                {
                    return double.NaN;
                }
                // Thresholds are tested from highest to lowest, so the first match gives the band.
                // For example, VBV 3.52 fails 3.6, 3.57 and 3.54, then passes 3.51 and returns 70.
                if (this.VBV >= 3.6)
                {
                    return 100;
                }
                if (this.VBV >= 3.57)
                {
                    return 90;
                }
                if (this.VBV >= 3.54)
                {
                    return 80;
                }
                if (this.VBV >= 3.51)
                {
                    return 70;
                }
                if (this.VBV >= 3.48)
                {
                    return 60;
                }
                if (this.VBV >= 3.45)
                {
                    return 50;
                }
                if (this.VBV >= 3.42)
                {
                    return 40;
                }
                if (this.VBV >= 3.39)
                {
                    return 30;
                }
                if (this.VBV >= 3.35)
                {
                    return 20;
                }
                if (this.VBV >= 3.3)
                {
                    return 10;
                }
                // Any voltage below 3.3 returns 5, including zero or negative values.
                return 5;
            }
        }

        public HardwareData()
        {
            // This is the UTC time when the object was built, not a time reported by the device.
            this.ServerTime = DateTime.UtcNow;
            this.RTC = Convert.ToDateTime("1970/01/01");
            // NaN marks a reading that has not been received; Battery returns NaN while VBV is
            // unset. The string properties stay null and IsLowVoltage stays false.
            this.Temperature = double.NaN;
            this.Humidity = double.NaN;
            this.Vibration = double.NaN;
            this.VBV = double.NaN;
            this.RSSI = double.NaN;
        }
    }
}
