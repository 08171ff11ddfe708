/*
 * Holds one decoded device report: the decoder fills its fields from a raw message, and two
 * computed properties turn the raw voltage and GSM signal value into a battery percentage and a
 * dBm figure.
 */
using System;
using System.Collections.Generic;

namespace BELROVEL.Hardware.TT18 {
    public class HardwareData {
        public string IMEI { get; set; }
        public string HardwareType { get; set; }
        public string FirmwareVersion { get; set; }
        public DateTime RTC { get; set; }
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
        /// Each entry is a three-string array the decoder fills as MCC, MNC and hex cell bytes;
        /// records too short to parse stay all null.
        /// </summary>
        public List<string[]> LACCI = new List<string[]> { };

        /// <summary>
        /// NaN marks voltage and temperature as not reported; Humidity is not set here and stays 0.
        /// </summary>
        public HardwareData()
        {
            ServerTime = DateTime.UtcNow;
            DataTypeID = "AA";

            RTC = Convert.ToDateTime("1970/01/01");
            GSMCSQ = 0;

            GSMStatus = "";
            VBV = double.NaN;
            Temperature = double.NaN;
        }

        /// <summary>
        /// Steps the voltage down a fixed table, e.g. VBV 3.85 passes 3.82 and returns 60; anything
        /// under 3.50 gives 5.
        /// </summary>
        public double Battery
        {
            get
            {
                if (double.IsNaN(VBV)) return double.NaN;
                if (VBV >= 4.04) return 100;
                if (VBV >= 4.00) return 90;
                if (VBV >= 3.93) return 80;
                if (VBV >= 3.87) return 70;
                if (VBV >= 3.82) return 60;
                if (VBV >= 3.75) return 50;
                if (VBV >= 3.70) return 40;
                if (VBV >= 3.67) return 30;
                if (VBV >= 3.60) return 20;
                if (VBV >= 3.50) return 10;
                return 5;
            }
        }
        
        /// <summary>
        /// Linear map, e.g. CSQ 10 gives -110 + 16 = -94; any value 31 or above caps at -52, and 0
        /// or below gives -115.
        /// </summary>
        public int RSSI
        {
            get
            {
                if (GSMCSQ >= 31) return -52;
                if (GSMCSQ >= 2) return -110 + (GSMCSQ - 2) * 2;
                if (GSMCSQ >= 1) return -111;
                return -115;
            }
        }
    }
}
