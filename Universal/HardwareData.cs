/*
 * Holds one decoded device reading. The constructor stamps the UTC receive time and gives RTC and
 * the numeric readings placeholder defaults.
 */
using System;

namespace BELROVEL.Hardware.Universal
{
    public class HardwareData
    {
        public string DeviceID { get; set; }
        public DateTime RTC { get; set; }
        public double Temperature { get; set; }
        public double Humidity { get; set; }
        public double Voltage { get; set; }
        public string LatLng { get; set; }
        public DateTime ServerTime { get; set; }
        public string Message { get; set; }
        public string Serial { get; set; }

        public HardwareData()
        {
            ServerTime = DateTime.UtcNow;
            RTC = Convert.ToDateTime("1970/01/01");
            // NaN lets callers tell an absent Temp, RH or Voltage from a real zero, since decoders
            // only overwrite fields present in a package.
            Temperature = double.NaN;
            Humidity = double.NaN;
            Voltage = double.NaN;
        }
    }
}
