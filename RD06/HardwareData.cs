/*
 * Holds one decoded reader packet: device identity and clock, cell-tower entries, signal and
 * voltage readings, and one list per tag type that the decoder fills in. The constructor stamps
 * ServerTime with the current UTC time. It also presets the fields the decoder may skip, so a
 * packet with an empty section still reads as RTC 1970-01-01, DataTypeID "AA", VCS "0", isEndPack
 * 1 and zero voltages. The tag lists are never created here and stay null unless the decoder
 * assigns one.
 */
using System;
using System.Collections.Generic;
using BELROVEL.Hardware.DTU01;
using BELROVEL.Hardware.TAG06;
using BELROVEL.Hardware.TAG07;
using BELROVEL.Hardware.TAG08;
using BELROVEL.Hardware.TAG09;

namespace BELROVEL.Hardware.RD06
{
    public class HardwareData
    {
        public string IMEI { get; set; }

        public string HardwareType { get; set; }

        public string FirmwareVersion { get; set; }

        public DateTime RTC { get; set; }

        /// <summary>
        /// Each entry is a {mcc, mnc, cell} string triple. It is also reset in the constructor, so
        /// it is empty rather than null when a packet has no cell section.
        /// </summary>
        public List<string[]> LACCI = new List<string[]>();

        public string DataTypeID { get; set; }

        public string TerminalInfo { get; set; }

        public int GSMCSQ { get; set; }

        public string GSMStatus { get; set; }

        public string VCS { get; set; }

        public double VBV { get; set; }

        public double VCV { get; set; }

        public List<TAG06.HardwareData> TAG06List { get; set; }

        public List<TAG07.HardwareData> TAG07List { get; set; }

        public List<TAG07.HardwareData> TAG07CList { get; set; }

        public List<TAG08.HardwareData> TAG08List { get; set; }

        public List<TAG09.HardwareData> TAG09List { get; set; }

        public List<DTU01.HardwareData> TAG11List { get; set; }

        public string Serial { get; set; }

        /// <summary>
        /// 服务器时间
        /// </summary>
        public DateTime ServerTime { get; set; }

        public string Message { get; set; }

        public int isEndPack { get; set; }

        public HardwareData()
        {
            this.ServerTime = DateTime.UtcNow;
            this.DataTypeID = "AA";
            this.RTC = Convert.ToDateTime("1970/01/01");
            this.LACCI = new List<string[]>();
            this.TerminalInfo = "";
            this.GSMCSQ = 0;
            this.GSMStatus = "";
            this.VCS = "0";
            this.VBV = 0;
            this.VCV = 0;
            this.isEndPack = 1;
        }
    }
}
