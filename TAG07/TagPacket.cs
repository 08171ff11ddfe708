/*
 * Holds one tag reading; the constructor sets defaults so a field that is never filled can be told
 * apart from real data.
 */
using System;

namespace BELROVEL.Hardware.TAG07
{
    public class TagPacket
    {
        public String SN { get; set; }
        public double Temperature { get; set; }
        public double Humidity { get; set; }
        public double Pressure { get; set; }
        public double VBV { get; set; }
        public double Rssi { get; set; }
        public String TagStatus { get; set; }
        public Boolean IsLowVoltage { get; set; }
        public DateTime RTC { get; set; }
        public DateTime ServerTime { get; set; }
        public String Message { get; set; }
        public TagPacket()
        {
            // Arrival time in UTC, taken when the object is built rather than when the tag
            // measured.
            ServerTime = DateTime.UtcNow;
            // 1970-01-01 marks an RTC value that was never set.
            RTC = Convert.ToDateTime("1970/01/01");
            // NaN, unlike 0, separates a missing reading from a real zero; test it with
            // Double.IsNaN, because NaN never equals itself.
            Temperature = Double.NaN;
            Humidity = Double.NaN;
            Pressure = Double.NaN;
            VBV = Double.NaN;
            Rssi = Double.NaN;
        }
    }
}
