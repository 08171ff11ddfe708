/*
 * Holds one tag reading as settable properties; a new instance marks each numeric reading as
 * absent until a caller fills it in.
 */
using System;

namespace BELROVEL.Hardware.TAG06
{
    public class TagPacket
    {
        public string SN { get; set; }
        public double Temperature { get; set; }
        public double Humidity { get; set; }
        public double Pressure { get; set; }
        public double VBV { get; set; }
        public double Rssi { get; set; }
        public string TagStatus { get; set; }
        public bool IsLowVoltage { get; set; }
        public DateTime RTC { get; set; }
        public DateTime ServerTime { get; set; }
        public string Message { get; set; }

        public TagPacket()
        {
            // ServerTime records when the object was created, in UTC, not when its values were
            // read.
            ServerTime = DateTime.UtcNow;
            RTC = Convert.ToDateTime("1970/01/01");
            // NaN means no reading; test it with double.IsNaN, because NaN never equals itself.
            Temperature = double.NaN;
            Humidity = double.NaN;
            Pressure = double.NaN;
            VBV = double.NaN;
            Rssi = double.NaN;
        }
    }
}
