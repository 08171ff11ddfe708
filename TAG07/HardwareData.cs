/*
 * Holds one tag reading as settable properties, starting each numeric reading as NaN until it is
 * assigned, and derives a stepped battery percentage from the VBV voltage.
 */
using System;

namespace BELROVEL.Hardware.TAG07
{
    public class HardwareData
    {


        #region 屬性
        public string IMEI { get; set; }
        public string SN { get; set; }
        public double Temperature { get; set; }
        public double Humidity { get; set; }
        public double Vibration { get; set; }

        public double VBV { get; set; }
        public double RSSI { get; set; }
        public string TagStatus { get; set; }
        public bool IsLowVoltage { get; set; }
        public DateTime RTC { get; set; }
        public string Serial { get; set; }
        public DateTime ServerTime { get; set; }
        public string Message { get; set; }

        #endregion

        #region 建構式

        public HardwareData()
        {

            this.ServerTime = DateTime.UtcNow;
            // RTC gets a fixed default parsed with the current culture, so its Kind is
            // Unspecified, unlike the UTC ServerTime.
            this.RTC = Convert.ToDateTime("1970/01/01");
            // NaN marks a reading that has not been set; Battery checks VBV for it.
            this.Temperature = Double.NaN;
            this.Humidity = Double.NaN;
            this.Vibration = Double.NaN;
            this.VBV = Double.NaN;
            this.RSSI = Double.NaN;
        }

        #endregion
        #region 方法

        public double Battery
        {
            get
            {
                // 計算電量
                if (Double.IsNaN(VBV)) return Double.NaN;
                // The first threshold that VBV reaches decides the result, in steps of ten from
                // 3.3 to 3.6. For example, 3.50 misses 3.51 but reaches 3.48, giving 60.
                if (VBV >= 3.6) return 100;
                if (VBV >= 3.57) return 90;
                if (VBV >= 3.54) return 80;
                if (VBV >= 3.51) return 70;
                if (VBV >= 3.48) return 60;
                if (VBV >= 3.45) return 50;
                if (VBV >= 3.42) return 40;
                if (VBV >= 3.39) return 30;
                if (VBV >= 3.35) return 20;
                if (VBV >= 3.3) return 10;
                // Anything below 3.3 still reports 5, never 0.
                return 5;
            }
            
        }

        #endregion


    }
}
