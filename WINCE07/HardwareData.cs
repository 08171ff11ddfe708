/*
 * Carries the fields decoded from one device packet. The constructor stamps the UTC receive time
 * and sets defaults that remain whenever decoding leaves a field unset.
 */
using System;

namespace BELROVEL.Hardware.WINCE07
{
    public class HardwareData
    {
        public string IMEI { get; set; }
        public string HardwareType { get; set; }
        public string FirmwareVersion { get; set; }
        public string Serial { get; set; }
        public DateTime RTC { get; set; }
        public DateTime ServerTime { get; set; }
        public string Message { get; set; }
        public string TagIDList { get; set; }
        public int isEndPack { get; set; }

        public HardwareData()
        {
            ServerTime = DateTime.UtcNow;
            // RTC keeps this 1970-01-01 value when the packet's clock bytes fail to parse in
            // Decode.
            RTC = Convert.ToDateTime("1970/01/01");
            TagIDList = "";
            isEndPack = 1;
        }

    }

}
