/*
 * Holds one decoded device report, which Decoder.Decode fills from a raw message: header identity
 * and clock, position, cell and Wi-Fi lists, signal and status bits, and sensor readings. The
 * constructor sets placeholders so a reader can tell which values the message did not carry.
 * Battery, Temperature, Humidity, Light and Vibration start as NaN, both clocks start at
 * 1970-01-01, and position starts at zero with N/E hemispheres. ServerTime records the UTC moment
 * of construction, and RSSI is computed from GSMCSQ on each read rather than stored.
 */
using System;
using System.Collections.Generic;

namespace BELROVEL.Hardware.TT19
{
    public class HardwareData
    {
        public string IMEI { get; set; }
        public string HardwareType { get; set; }
        public string FirmwareVersion { get; set; }
        public DateTime RTC { get; set; }
        public DateTime TrackerTime { get; set; }

        public double Lat { get; set; }
        public string NS { get; set; }
        public double Lng { get; set; }
        public string WE { get; set; }
        public double Direction { get; set; }
        public double Speed { get; set; }

        /// <summary>
        /// The decoder fills each entry as [mcc, mnc, cell value as 12 hex digits]. The list is
        /// replaced only when the cell segment is non-empty.
        /// </summary>
        public List<string[]> LACCI = new List<string[]>();
        /// <summary>
        /// Each entry is [six bytes as colon-separated hex, negated signal byte as a decimal
        /// string].
        /// </summary>
        public List<string[]> WiFi = new List<string[]>();
        public string NetworkType { get; set; }
        public string DataTypeID { get; set; }
        public string TerminalInfo { get; set; }
        public int GSMCSQ { get; set; }
        /// <summary>
        /// Maps GSMCSQ on every read. Values of 31 and above give -51, and 2 to 30 give -109 plus 2
        /// per step above 2 (10 gives -93). A value of 1 gives -111, and 0 or less gives -113.
        /// </summary>
        public int RSSI
        {
            get
            {
                if (GSMCSQ >= 31)
                {
                    return -51;
                }
                else if (GSMCSQ >= 2)
                {
                    return ((-109) + (GSMCSQ - 2) * 2);
                }
                else if (GSMCSQ >= 1)
                {
                    return -111;
                }
                else
                {
                    return -113;
                }
            }
        }
        public string GSMStatus { get; set; }
        public double VBV { get; set; }
        public double Battery { get; set; }
        public double Temperature { get; set; }
        /// <summary>
        /// The constructor does not set Temperature1 and Humidity1, so they stay 0 unless Decode
        /// reaches a non-empty device-info segment, which resets them to NaN.
        /// </summary>
        public double Temperature1 { get; set; }
        public double Humidity { get; set; }
        public double Humidity1 { get; set; }
        public double Light { get; set; }
        public double Vibration { get; set; }

        public string LocationSource { get; set; }
        public DateTime ServerTime { get; set; }
        public string Message { get; set; }
        public HardwareData()
        {
            this.ServerTime = DateTime.UtcNow;
            this.DataTypeID = "AA";
            this.RTC = System.Convert.ToDateTime("1970/01/01");
            this.TrackerTime = System.Convert.ToDateTime("1970/01/01");
            this.Lat = 0;
            this.NS = "N";
            this.Lng = 0;
            this.WE = "E";
            this.Speed = 0;
            this.Direction = 0;
            this.GSMCSQ = 0;
            this.GSMStatus = "";
            this.VBV = double.NaN;
            this.Battery = double.NaN;
            this.Temperature = double.NaN;
            this.Humidity = double.NaN;
            this.Light = double.NaN;
            this.Vibration = double.NaN;
        }
        /// <summary>
        /// The decoder sets this from the two bytes that start six bytes before the message end,
        /// written as a decimal string.
        /// </summary>
        public string Serial { get; set; }
    }
}
