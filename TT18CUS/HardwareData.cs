/*
 * Holds one decoded device report: identity, clock, cell and battery fields, plus up to six sets
 * of temperature, humidity and sampling-interval readings. The decoder creates one instance and
 * fills only the fields found in the frame, so the constructor's defaults show what was not
 * received. Battery is not stored; it is worked out from VBV each time it is read.
 */
using System;

namespace BELROVEL.Hardware.TT18CUS {
    public class HardwareData {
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
        public DateTime ServerTime { get; set; }
        public string Message { get; set; }
        public string Serial { get; set; }
        public double Temperature { get; set; }
        public double Humidity { get; set; }
        public double SamplingInterval { get; set; }
        public double Temperature2 { get; set; }
        public double Humidity2 { get; set; }
        public double SamplingInterval2 { get; set; }
        public double Temperature3 { get; set; }
        public double Humidity3 { get; set; }
        public double SamplingInterval3 { get; set; }
        public double Temperature4 { get; set; }
        public double Humidity4 { get; set; }
        public double SamplingInterval4 { get; set; }
        public double Temperature5 { get; set; }
        public double Humidity5 { get; set; }
        public double SamplingInterval5 { get; set; }
        public double Temperature6 { get; set; }
        public double Humidity6 { get; set; }
        public double SamplingInterval6 { get; set; }

        /// <summary>
        /// Numeric readings start as NaN so callers can tell a missing value from a real zero.
        /// ServerTime is the UTC time when this object was built, not when the device sent the
        /// frame. RTC keeps the 1970 placeholder if the device clock cannot be parsed.
        /// </summary>
        public HardwareData() {
            ServerTime = DateTime.UtcNow;
            DataTypeID = "AA";
            RTC = Convert.ToDateTime("1970/01/01");
            GSMCSQ = 0;
            GSMStatus = "";
            VBV = System.Double.NaN;
            Temperature = System.Double.NaN;
            Humidity = System.Double.NaN;
            SamplingInterval = System.Double.NaN;
            Temperature2 = System.Double.NaN;
            Humidity2 = System.Double.NaN;
            SamplingInterval2 = System.Double.NaN;
            Temperature3 = System.Double.NaN;
            Humidity3 = System.Double.NaN;
            SamplingInterval3 = System.Double.NaN;
            Temperature4 = System.Double.NaN;
            Humidity4 = System.Double.NaN;
            SamplingInterval4 = System.Double.NaN;
            Temperature5 = System.Double.NaN;
            Humidity5 = System.Double.NaN;
            SamplingInterval5 = System.Double.NaN;
            Temperature6 = System.Double.NaN;
            Humidity6 = System.Double.NaN;
            SamplingInterval6 = System.Double.NaN;
        }
        /// <summary>
        /// Maps the voltage in VBV to a percentage in steps of ten. It tests thresholds from the
        /// highest down and the first one met wins, so 3.85 fails 3.87, meets 3.82 and gives 60.
        /// Anything under 3.5 gives 5, never 0, and a NaN voltage gives NaN.
        /// </summary>
        public double Battery {
            get {
                if (double.IsNaN(VBV)) {
                    return System.Double.NaN;
                }
                if (VBV >= 4.04) {
                    return 100;
                } else if (VBV >= 4.0) {
                    return 90;
                } else if (VBV >= 3.93) {
                    return 80;
                } else if (VBV >= 3.87) {
                    return 70;
                } else if (VBV >= 3.82) {
                    return 60;
                } else if (VBV >= 3.75) {
                    return 50;
                } else if (VBV >= 3.70) {
                    return 40;
                } else if (VBV >= 3.67) {
                    return 30;
                } else if (VBV >= 3.60) {
                    return 20;
                } else if (VBV >= 3.5) {
                    return 10;
                } else {
                    return 5;
                }
            }
        }
    }
}
