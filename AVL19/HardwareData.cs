using System;
using System.Collections.Generic;



namespace BELROVEL.Hardware.AVL19
{
    /// <summary>
    /// Holds one decoded report. The constructor fills defaults that read as no valid fix: status
    /// "V", position 0 with N and E, and zero speed and heading.
    /// </summary>
    public class HardwareData
    {
        /// <summary>
        /// Tracker IMEI
        /// </summary>
        public String IMEI { get; set; }

        /// <summary>
        /// 设备类型，B0：AVL19
        /// </summary>
        public string HardwareType { get; set; }

        /// <summary>
        /// 设备软件版本
        /// </summary>
        public string FirmwareVersion { get; set; }

        /// <summary>
        /// AA：単包數據
        /// BB：組包發送，需要後端解析
        /// </summary>
        public String DataTypeID { get; set; }

        /// <summary>
        /// @枚舉：GPRMC有效位
        /// A：有效定位        
        /// V：无效定位
        /// https://zh.wikipedia.org/zh-sg/GPRMC
        /// </summary>
        public String GPRMCState { get; set; }

        /// <summary>        
        /// @枚舉：衛星顆數
        /// >=3:有效定位        
        /// https://zh.wikipedia.org/zh-sg/GPRMC
        /// </summary>
        public int SatelliteNumber { get; set; }

        /// <summary>
        /// ㏑10
        /// Latitude: 22.597312 NS: N
        /// </summary>
        public double Lat { get; set; }

        /// <summary>
        /// ㏑11
        /// N S
        /// </summary>
        public String NS { get; set; }

        /// <summary>
        /// ㏑12
        /// Longitude: 113.883473 WE: E
        /// </summary>
        public double Lng { get; set; }

        /// <summary>
        /// ㏑13
        /// W E
        /// </summary>
        public String WE { get; set; }

        /// <summary>
        /// ㏑14
        /// SPD, Speed over ground in knots (1.0 knot = 1.852 km/hour)
        /// 转换成公里/时
        /// </summary>
        public double Speed { get; set; }

        /// <summary>
        /// @未啟用
        /// </summary>
        public double Direction { get; set; }

        /// <summary>
        /// ㏑17 PDOP
        /// ---
        /// 精确性衰减因子
        /// DOP的值越小代表精确度越佳，在0-1001范围内，一般数值范围在 1-20 之间。
        /// </summary>
        public double PDOP { get; set; }

        /// <summary>
        /// @沒有啟用
        /// ---
        /// 精确性衰减因子
        /// DOP的值越小代表精确度越佳，在0-1001范围内，一般数值范围在 1-20 之间。
        /// </summary>
        public double HDOP { get; set; }

        /// <summary>
        /// @沒有啟用
        /// ---
        /// 精确性衰减因子
        /// DOP的值越小代表精确度越佳，在0-1001范围内，一般数值范围在 1-20 之间。
        /// </summary>
        public double VDOP { get; set; }

        /// <summary>
        /// @沒有啟用，並未看見東估在空包中傳出
        /// </summary>
        public DateTime RTC { get; set; }

        /// <summary>
        /// ㏑20 VCS，当时供电方式
        /// [0, 3.6V]:电池供电
        /// [3.6, 5V]:USB供电
        /// </summary>
        public string VCS { get; set; }

        /// <summary>
        /// ㏑21 AVB
        /// 电池电压
        /// </summary>
        public double VBV { get; set; }

        /// <summary>
        /// @沒有啟用
        /// </summary>
        public double VCV { get; set; }

        /// <summary>
        /// ㏑23
        /// ADC 相关类型定义请参考 ADC 类型定义
        /// </summary>
        public double ADA { get; set; }

        /// <summary>
        /// ㏑24
        /// ADC 相关类型定义请参考 ADC 类型定义
        /// </summary>
        public double ADB { get; set; }

        /// <summary>
        /// ㏑25  LACCI
        /// 基站信息，请参考 LACCI 基站信息定义 以低16位与高16位进行分离
        /// </summary>
        public string LACCI { get; set; }
        /// <summary>
        /// @温度℃
        /// </summary>
        public double Temperature { get; set; }

        /// <summary>
        /// 設備記錄的里程，單位km       
        /// 小數點：2
        /// 里程计数 单位为米,改小数点单位为公里
        /// </summary>
        public double Mileage { get; set; }

        /// <summary>
        /// 設備包序號
        /// </summary>
        public String Serial { get; set; }

        /// <summary>
        /// 設備執行此條記錄的UTC時間秒倒數N秒
        /// rtc + offset
        /// </summary>
        public DateTime TrackerTime { get; set; }

        /// <summary>
        /// 服務器接收到數據的UTC時間秒
        /// </summary>
        public DateTime ServerTime { get; set; }
        /// <summary>
        /// @终端返回的设备信息，不加入DB
        /// </summary>
        public String TerminalInfo { get; set; }

        /// <summary>
        /// ㏑22
        /// 状态，不是一个定义好的长度，一共分为：
        /// （1）0-7及（3）p-u为一级状态，通过空格分隔
        /// （2）v-z为二级状态《2-5状态符号定义》
        /// 《3-v状态定义》、《4-w状态定义》、《5-x状态定义》
        /// </summary>
        public String Status { get; set; }

        /// <summary>
        /// ㏑26
        /// GSM 信号强度 该信息显示有误，如有需要请借助开放出来的协议进行二次处理（
        /// 该信息显示的协议借助了 PPP 协议，但该协议存在 BUG 影响）
        /// </summary>
        public int GSMCSQ { get; set; }
        /// <summary>
        /// ㏑27
        /// GSM 状态 通讯模块状态信息，比如通讯模块类型，网络注册状态，附着状态，SIM 卡信息，WIFI
        /// 错误原因等， 不是一个定义好的长度，根据不同信息分离
        /// .不同的通讯模块状态会有所不同；
        /// .网络注册类型比较多（一般注册：＞5＜，漫游注册：＞6＜，注册失败：＞X＜，短信模式注
        /// 册：＞S＜...等等）
        /// .SIM 卡注册信息，IMSI 号，ICCID 号信息显示的是在最近一次附着网络的卡（备用卡附着网
        /// 络时），
        /// </summary>
        public string GSMStatus { get; set; }

        /// <summary>
        /// 設備自定義消息，如報警信息
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// @RFID
        /// 舊格式
        /// ID*IsValid#
        /// </summary>
        public String RFID { get; set; }

        /// <summary>
        /// @UHF
        /// 传出的是 UHF 数组，@数组 ID
        /// 格式为：ID:IsValid+ID:IsValid
        /// 原始命令格式:ID*IsValid+ID*IsValid
        /// </summary>
        public String UHF { get; set; }

        /// <summary>
        /// @M1
        /// </summary>
        public String M1 { get; set; }
        /// <summary>
        /// Starts empty in the constructor, so a report without tags has "" here.
        /// </summary>
        public String TagIDList { get; set; }
        public String TagIDList_On { get; set; }
        /// <summary>
        /// Stays 0 unless set outside the constructor.
        /// </summary>
        public Int32 TagIDList_On_TotalCount { get; set; }
        public String TagIDList_Out { get; set; }
        public Int32 TagIDList_Out_TotalCount { get; set; }
        /// <summary>
        /// List&lt;Temperature&gt;
        /// Temperature Info
        /// </summary>
        public String TemperatureList { get; set; }

        /// <summary>
        /// @L
        /// List&lt;LockInfo&gt;
        /// </summary>
        public String LockList { get; set; }
        public String IbuttonList { get; set; }
        /// <summary>單位距離門控天線標籤匙圈
        /// List&lt;TT0601&gt;
        /// </summary>
        public String Tag06List { get; set; }

        /// <summary>
        /// @q
        /// </summary>
        public String Address { get; set; }

        /// <summary>
        /// ㏑18
        /// Report ID ：Report ID:@P,@D,@H,@A
        /// 上报原因 ID： Report ID:@E
        ///   #define PACK_END_OF_GROUP     0x00
        ///	   #define PACK_BACK_TO_NOMAL    0x01
        ///	   #define PACK_IGNITION_OFF     0x02
        ///	   #define PACK_IGNITION_ON      0x03
        ///	   #define PACK_ANGLE_CHG        0x04
        ///	   #define PACK_INPUT1_LOW_ALARM 0x05
        ///	   #define PACK_INPUT1_HIGH_ALARM 0x06
        ///	   #define PACK_GPS_OPEN  0x07
        ///	   #define PACK_GPS_OVER  0x08
        ///	   #define PACK_VCC_LOW_ALARM  0x09
        ///	   #define PACK_VCC_HIGH_ALARM 0x0A
        ///	   #define PACK_OVER_SPEED     0x0B
        ///	   #define PACK_OUT_GEO        0x0C
        ///	   #define PACK_BACK_GEO       0x0D
        ///	   #define PACK_ACC_MOVING     0x0E
        ///	   #define PACK_DEEP_SLEEP     0x0F
        ///	   #define PACK_M1_CARD        0x10
        ///	   #define PACK_OWI_TEMP       0x11
        ///	   #define PACK_GSM_OVER       0x12
        ///	   #define PACK_TIME_MODE      0x13
        ///	   #define PACK_DIS_MODE       0x14
        ///	   #define PACK_HEAD_MODE      0x15
        ///	   #define PACK_TAIL_MODE      0x16
        ///	   #define PACK_VDR_DATA	   0x17
        ///	   #define PACK_ROLL_OVER	   0x18
        ///	   #define PACK_RDALARM_DATA   0x19
        ///	   #define PACK_SPEED_UP       0x1A
        ///	   #define PACK_SPEED_DOWN     0x1B
        ///    #define PACK_LOW_SPEED      0x1D
        /// </summary>
        public int isEndPack { get; set; }
        public HardwareData()
        {
            // Stamped in UTC when the object is created.
            this.ServerTime = DateTime.UtcNow;
            // 1970/01/01 is the placeholder until a time is decoded. Convert.ToDateTime parses it
            // with the current culture and gives an Unspecified kind.
            TrackerTime = Convert.ToDateTime("1970/01/01");

            // "AA" makes a fresh object a single packet.
            DataTypeID = "AA";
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
            LACCI = "";
            // VCS is kept as the one-character string "0", not a number.
            VCS = "0";
            TerminalInfo = "";
            Status = "";
            GSMCSQ = 0;
            GSMStatus = "";
            VBV = 0;
            VCV = 0;
            ADA = 0;
            ADB = 0;
            Temperature = 0;
            // List and text members start as empty strings, so they can be split or appended
            // without a null check. IMEI, HardwareType, FirmwareVersion, Serial, Address, Message,
            // IbuttonList, TagIDList_On and TagIDList_Out are not set here and stay null.
            RFID = "";
            TagIDList = "";
            UHF = "";
            M1 = "";
            TemperatureList = "";
            LockList = "";
            Tag06List = "";

            // Starts at 1 until a decoder sets it.
            isEndPack = 1;
        }
    }
}
