/*
 * Holds one decoded tracker report: identity, GPS fix, device clock, power and analog readings,
 * status bit strings, tag list and the raw hex message. The TCP decoder fills an instance field by
 * field. The constructor's defaults stay in place for any block the packet omits or that fails to
 * parse.
 */
using System;

namespace BELROVEL.Hardware.AVL05_3G
{
    public class HardwareData
    {
        public string IMEI { get; set; }
        public string HardwareType { get; set; }
        public string FirmwareVersion { get; set; }

        public string DataTypeID { get; set; }
        public string GPRMCState { get; set; } //GPRMC状态 V:数据无效 ， A：数据有效
        public int SatelliteNumber { get; set; }
        /// <summary>
        /// Signed decimal degrees once decoded, because the decoder negates a south latitude. NS
        /// records the hemisphere but is not applied to the value a second time.
        /// </summary>
        public double Lat { get; set; }
        public string NS { get; set; }
        public double Lng { get; set; }
        public string WE { get; set; }
        public double Speed { get; set; }
        public double Direction { get; set; }
        public double PDOP { get; set; }
        public double HDOP { get; set; }
        public double VDOP { get; set; }

        public DateTime RTC { get; set; }
        public string VCS { get; set; }
        public double VBV { get; set; }
        public double VCV { get; set; }
        public double ADA { get; set; }
        public double ADB { get; set; }

        public double Mileage { get; set; }
        public string Serial { get; set; }

        /// <summary>
        /// 记录时间
        /// </summary>
        public DateTime TrackerTime { get; set; }
        /// <summary>
        /// 接收时间
        /// </summary>
        public DateTime ServerTime { get; set; }
        //终端信息字
        public string TerminalInfo { get; set; }
        //状态信息字
        public string Status { get; set; }
        //CSQ
        public int GSMCSQ { get; set; }
        //GSM状态
        public string GSMStatus { get; set; }

        /// <summary>
        /// 原始报文
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// TAG06列表
        /// </summary>
        public string TagIDList { get; set; }

        /// <summary>
        /// 经纬度转换地址
        /// </summary>
        public string Address { get; set; }

        /// <summary>
        /// 数据包是否结束
        /// </summary>
        public int isEndPack { get; set; }

        /// <summary>
        /// The defaults describe a report with no valid fix: state V, zero coordinates and speed,
        /// and the 1970 epoch for both clocks. The decoder keeps the epoch when its date parsing
        /// fails.
        /// </summary>
        public HardwareData()
        {
            // Taken in UTC when the object is built, so it records decode time rather than
            // anything read from the packet.
            ServerTime = DateTime.UtcNow;
            TrackerTime = Convert.ToDateTime("1970/01/01");
            DataTypeID = "AA";//数据包类型
            GPRMCState = "V";
            Lat = 0;
            NS = "N";
            Lng = 0;
            WE = "E";
            Speed = 0;
            Direction = 0;
            RTC = Convert.ToDateTime("1970/01/01");
            SatelliteNumber = 0;
            Mileage = 0;
            VCS = "0";
            TerminalInfo = "";
            Status = "";
            GSMCSQ = 0;
            GSMStatus = "";
            VBV =0;
            VCV = 0;
            ADA = 0;
            ADB = 0;
            // An empty list makes DecodeTagPackage_TAG06 return an empty list rather than fail.
            TagIDList = "";   //TAG列表
            isEndPack = 1;   //数据包是否结束（0：不是，1：是）
        }
    }
}
