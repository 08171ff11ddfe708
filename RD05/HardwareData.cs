/*
 * Holds one decoded device reading. The constructor stamps ServerTime with the current UTC time
 * and sets every numeric reading to NaN, so readings a message does not carry stay recognisably
 * unset.
 */
using System;

namespace BELROVEL.Hardware.RD05
{
    public class HardwareData
    {
        public HardwareData()
        {
            ServerTime = DateTime.UtcNow;

            IMEI = "";
            // RTC starts at 1970-01-01 until a decoder sets it.
            RTC = Convert.ToDateTime("1970/01/01");

            Temperature = double.NaN;
            Humidity = double.NaN;
            VBV = double.NaN;
            RSSI = double.NaN;
        }

        public string IMEI { get; set; }
        public DateTime RTC { get; set; }
        public string SN { get; set; }
        public double Temperature { get; set; }
        public double Humidity { get; set; }
        public double VBV { get; set; }
        public double RSSI { get; set; }
        public string Message { get; set; }
        public DateTime ServerTime { get; set; }
        public string Serial { get; set; }
    }
}
