/*
 * Holds one decoded device report: identity, clock, cell and signal fields, battery voltage and
 * sensor readings, plus the server receive time, the raw message as hex and a serial. The decoder
 * fills it from a byte message. The constructor's defaults stand for any field the message does
 * not carry, and Battery is worked out from VBV on every read.
 */
using System;

namespace BELROVEL.Hardware.TT11
{
    public class HardwareData
    {
        #region hardware data property

        public string IMEI { get; set; }
        
        public string HardwareType { get; set; }

        public string FirmwareVersion { get; set; }

        public DateTime RTC { get; set; }

        public string LACCI { get; set; }

        public int MCC { get; set; }
        
        public int MNC { get; set; }

        public string DataTypeID { get; set; }

        public int GSMCSQ { get; set; }
        
        public string GSMStatus { get; set; }
   
        public double VBV { get; set; }

        /// <summary>
        /// Returns the percentage of the first threshold, from the top, that the voltage reaches.
        /// For example, 3.52 reaches 3.51 but not 3.54, so it gives 70. Anything below 3.30 still
        /// gives 5, and NaN (no voltage decoded) stays NaN.
        /// </summary>
        public double Battery
        {
            get
            {
                if (double.IsNaN(VBV)) return double.NaN;
                if (VBV >= 3.60) return 100;
                if (VBV >= 3.57) return 90;
                if (VBV >= 3.54) return 80;
                if (VBV >= 3.51) return 70;
                if (VBV >= 3.48) return 60;
                if (VBV >= 3.45) return 50;
                if (VBV >= 3.42) return 40;
                if (VBV >= 3.39) return 30;
                if (VBV >= 3.35) return 20;
                if (VBV >= 3.30) return 10;
                return 5;
            }
        }

        public double Temperature { get; set; }

        public double Humidity { get; set; }

        #endregion

        #region system property

        public DateTime ServerTime { get; set; }

        public string Message { get; set; }
        
        public string Serial { get; set; }

        #endregion

        public HardwareData()
        {
            this.ServerTime = DateTime.UtcNow;

            this.DataTypeID = "AA";
            this.RTC = Convert.ToDateTime("1970/01/01");
            this.LACCI = "";
            this.MCC = 460;
            this.MNC = 1;
            this.GSMCSQ = 0;
            this.GSMStatus = "";
            this.VBV = double.NaN;
            this.Temperature = double.NaN;
        }


    }
}
