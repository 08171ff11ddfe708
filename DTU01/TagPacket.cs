/*
 * Holds one tag packet's values as settable properties, with defaults that mark readings not yet
 * filled in.
 */
using System;


namespace BELROVEL.Hardware.DTU01
{
   
    public class TagPacket
    {
        public string SN { get; set; }
        public string TagStatus { get; set; }
        public double VBV { get; set; }
        public double V { get; set; }
        public double A { get; set; }
        public int Switch { get; set; }
        public double Rssi { get; set; }
        public DateTime RTC { get; set; }
        public string Message { get; set; }

        public TagPacket()
        {
            // Parsed with the current culture to give a fixed placeholder clock time.
            RTC = Convert.ToDateTime("1970/01/01");
            // NaN marks an absent reading; use double.IsNaN, since equality tests against NaN are
            // false.
            VBV = double.NaN;
            V = double.NaN;
            A = double.NaN;
            Switch = 0;
            Rssi = double.NaN;

        }
    }
}
