/*
 * Holds one tag reading (serial, sensor values, status, clocks); the constructor stamps ServerTime
 * and presets RTC and readings so unset values stand out.
 */
using System;

namespace BELROVEL.Hardware.TAG08
{
    public class TagPacket
    {
        public string SN { set; get; }
        public double Temperature { set; get; }
        public double Humidity { set; get; }
        public double Pressure { set; get; }
        public double VBV { set; get; }
        public double Rssi { set; get; }
        public string TagStatus { set; get; }
        public bool IsLowVoltage { set; get; }
        public DateTime RTC { set; get; }
        public DateTime ServerTime { set; get; }
        public string Message { get; set; }

        public TagPacket()
        {
            // Stamped in UTC when the object is created, not when the tag measured.
            ServerTime = DateTime.UtcNow;
            RTC = Convert.ToDateTime("1970/01/01");
            // NaN, not 0, marks a reading that was never set; check it with double.IsNaN, because
            // NaN never equals itself.
            Temperature = Double.NaN;
            Humidity = Double.NaN;
            Pressure = Double.NaN;
            VBV = Double.NaN;
            Rssi = Double.NaN;
        }
    }
}
