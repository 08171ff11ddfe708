/*
 * Holds one decoded tracker report, filled in by the decoder's Decode method. The constructor sets
 * defaults so that a report with missing sections still has values: a void fix "V", hemispheres N
 * and E, zero numbers, empty strings, 1970-01-01 timestamps parsed with the current culture,
 * isEndPack 1, and ServerTime as the UTC time of construction. The constructor leaves IMEI,
 * HardwareType, FirmwareVersion, Serial, Message, Address and the three DOP values unset, so those
 * strings stay null.
 */
using System;

namespace BELROVEL.Hardware.AVL11
{
    public class HardwareData
    {
        public string IMEI { get; set; }

        public string HardwareType { get; set; }

        public string FirmwareVersion { get; set; }

        public string DataTypeID { get; set; }

        public string GPRMCState { get; set; }

        public int SatelliteNumber { get; set; }

        /// <summary>
        /// After Decode this is signed decimal degrees, negated when NS is "S". Lng is negated when
        /// WE is not "E".
        /// </summary>
        public double Lat { get; set; }

        public string NS { get; set; }

        public double Lng { get; set; }

        public string WE { get; set; }

        public double Speed { get; set; }

        /// <summary>
        /// Decoded range is 0 to 511: the low byte, plus 256 when the flag bit is set.
        /// </summary>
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

        public string LACCI { get; set; }

        public double Temperature { get; set; }

        public double Mileage { get; set; }

        public string Serial { get; set; }

        public DateTime TrackerTime { get; set; }

        public DateTime ServerTime { get; set; }

        public string TerminalInfo { get; set; }

        /// <summary>
        /// Twelve-character bit string holding the low 12 bits of a 16-bit field.
        /// </summary>
        public string Status { get; set; }

        public int GSMCSQ { get; set; }

        public string GSMStatus { get; set; }

        public string Message { get; set; }



        //NFC
        public string RFID { get; set; }
        /// <summary>
        /// RFID, UHF, M1 and TagIDList hold comma-separated hex IDs built by GetCardList.
        /// </summary>
        public string UHF { get; set; }
        public string M1 { get; set; }

        //TAG06 Data
        public string TagIDList { get; set; }
        public string TemperatureList { get; set; }

        public string Address { get; set; }
        /// <summary>
        /// Second-highest bit of the state byte. It stays 1 when there is no state section.
        /// </summary>
        public int isEndPack { get; set; }

        public HardwareData()
        {
            this.ServerTime = DateTime.UtcNow;
            this.TrackerTime = Convert.ToDateTime("1970/01/01");
            this.DataTypeID = "AA";
            this.GPRMCState = "V";
            this.Lat = 0;
            this.NS = "N";
            this.Lng = 0;
            this.WE = "E";
            this.Speed = 0;
            this.Direction = 0;
            this.RTC = Convert.ToDateTime("1970/01/01");
            this.SatelliteNumber = 0;
            this.Mileage = 0;
            this.LACCI = "";
            this.VCS = "0";
            this.TerminalInfo = "";
            this.Status = "";
            this.GSMCSQ = 0;
            this.GSMStatus = "";
            this.VBV = 0;
            this.VCV = 0;
            this.ADA = 0;
            this.ADB = 0;
            this.Temperature = 0;
            this.RFID = "";
            this.UHF = "";
            this.M1 = "";
            this.TagIDList = "";
            this.TemperatureList = "";
            this.isEndPack = 1;
        }
    }
}
