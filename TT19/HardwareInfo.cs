/*
 * Carries the header fields and battery value that Decoder.DecodeFromHardwareInfo extracts. RTC
 * starts at 1970-01-01 and Battery at NaN, so a failed clock parse stays recognisable.
 */
using System;

namespace BELROVEL.Hardware.TT19
{
    public class HardwareInfo
    {
        public string IMEI { get; set; }
        public string HardwareType { get; set; }
        public string FirmwareVersion { get; set; }
        public DateTime RTC { get; set; }
        public string DataTypeID { get; set; }
        public double Battery { get; set; }
        public DateTime ServerTime { get; set; }
        public string Message { get; set; }
        public HardwareInfo()
        {
            this.ServerTime = DateTime.UtcNow;
            this.RTC = System.Convert.ToDateTime("1970/01/01");
            this.Battery = double.NaN;
        }
        public string Serial { get; set; }
    }
}
