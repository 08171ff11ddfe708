/*
 * Holds one device report decoded from a raw TCP message, including identity, clock, cell, alarm,
 * signal and voltage values and the received hex text. The constructor sets defaults, so a report
 * whose optional blocks are absent still has known values.
 */
using System;

namespace BELROVEL.Hardware.TableReader
{
    public class HardwareData
    {
        public String IMEI { get; set; }
        public String HardwareType { get; set; }
        public String FirmwareVersion { get; set; }
        public DateTime RTC { get; set; }
        public String LACCI { get; set; }
        public Int32 MCC { get; set; }
        public Int32 MNC { get; set; }
        public String Alram { get; set; }
        public Int32 GSMCSQ { get; set; }
        public String GSMStatus { get; set; }
        public Double VBV { get; set; }
        public Double V1 { get; set; }
        public Double V2 { get; set; }
        public Double V3 { get; set; }
        public Double V4 { get; set; }
        public DateTime ServerTime { get; set; }
        public String Message { get; set; }
        public String Serial { get; set; }

        /// <summary>
        /// V1 to V4 start as NaN so an unread value differs from a real zero reading. ServerTime is
        /// the UTC time this object was built, not when the device sent the message.
        /// </summary>
        public HardwareData()
        {
            this.ServerTime = DateTime.UtcNow;
            this.Alram = "AA";
            this.RTC = Convert.ToDateTime("1970/01/01");
            this.LACCI = "";
            this.MCC = 460;
            this.MNC = 1;
            this.GSMCSQ = 0;
            this.GSMStatus = "";
            this.VBV = 0;
            this.V1 = Double.NaN;
            this.V2 = Double.NaN;
            this.V3 = Double.NaN;
            this.V4 = Double.NaN;
        }
    }
}
