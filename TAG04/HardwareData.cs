/*
 * Holds one device reading with identifiers, temperature, humidity, a low-voltage flag, a message
 * and a UTC server timestamp set at construction.
 */
using System;

namespace BELROVEL.Hardware.TAG04
{
    public class HardwareData
    {
        public string IMEI { get; set; }
        public string SN { get; set; }
        public double Temperature { get; set; }
        public double Humidity { get; set; }
        public bool IsLowVoltage { get; set; }
        public string Serial { get; set; }
        public DateTime ServerTime { get; set; }
        public string Message { get; set; }

        public HardwareData()
        {
            this.ServerTime = DateTime.UtcNow;
            // NaN rather than zero marks a measurement as not set; test it with double.IsNaN,
            // since NaN never compares equal.
            this.Temperature = double.NaN;
            this.Humidity = double.NaN;
        }
    }
}
