/*
 * Holds the fields decoded from one reader message. JsonPacket fills most of them, while TTP sets
 * only Message, IMEI and Serial. The constructor gives the remaining fields empty strings, zeros
 * or a 1970/01/01 clock, so a field a message leaves out is not null.
 */
using System;

namespace BELROVEL.Hardware.RD06
{
    public class DataPacket
    {
        public string IMEI { get; set; }        
        public string HardwareType { get; set; }
        public string FirmwareVersion { get; set; }
        public DateTime RTC { get; set; }
        public string Alram { get; set; }
        public string TerminalInfo { get; set; }
        public int GSMCSQ { get; set; }
        public string GSMStatus { get; set; }
        public string VCS { get; set; }
        public double VBV { get; set; }
        public double VCV { get; set; }
        public string LACCI { get; set; }
        public int MCC { get; set; }
        public int MNC { get; set; }
        public string Tag06List { get; set; }
        public string LoRaList { get; set; }
        public string PressureList { get; set; }
        public string Tag08BList { get; set; }
        public string Tag09List { get; set; }
        public string Serial { get; set; }
        public DateTime ServerTime { get; set; }
        public string Message { get; set; }
        public string Address { get; set; }
        public int isEndPack { get; set; }

        /// <summary>
        /// IMEI, HardwareType, FirmwareVersion, Serial, Message and Address get no default here and
        /// stay null until a decoder assigns them.
        /// </summary>
        public DataPacket()
        {
            ServerTime = DateTime.UtcNow;
            Alram = "AA";
            // RTC starts at the same 1970/01/01 value that JsonPacket.GetDateTime returns for an
            // unparsable time string, so a missing clock and a bad clock look the same.
            RTC = Convert.ToDateTime("1970/01/01");
            LACCI = "";
            TerminalInfo = "";           
            GSMCSQ = 0;
            GSMStatus = "";
            VCS = "0";
            VBV = 0;
            VCV = 0;           
            Tag06List = "";
            LoRaList = "";
            PressureList = "";
            Tag08BList = "";
            Tag09List = "";
            isEndPack = 1;
        }
    }
}
