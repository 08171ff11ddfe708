/*
 * Holds one device reading: identifiers, status and message text, several numeric measurements, a
 * switch value and a timestamp, and derives a battery percentage from VBV. The constructor sets
 * unmeasured doubles to NaN and RTC to a 1970-01-01 sentinel, so readers can tell unset values
 * from real ones.
 */
using System;
namespace BELROVEL.Hardware.DTU01
{
    public class HardwareData
    {
        public string IMEI { get; set; }
        public string SN { get; set; }
        public string TagStatus { get; set; }
        public double VBV { get; set; }
        public double V { get; set; }
        public double A { get; set; }
        public int Switch { get; set; }
        public double RSSI { get; set; }
        public DateTime RTC { get; set; }
        public string Serial { get; set; }
        public string Message { get; set; }

        public HardwareData()
        {
            // The string is parsed with the current culture's date rules.
            RTC = Convert.ToDateTime("1970/01/01");
            // NaN marks VBV as not yet read, and Battery passes it through as NaN.
            VBV = double.NaN;
            V = double.NaN;
            A = double.NaN;
            Switch = 0;
            RSSI = double.NaN;
        }

        /// <summary>
        /// Maps VBV to a stepped percentage by taking the first threshold it meets, from the top
        /// down; for example, 3.85 fails 3.87 but meets 3.82, giving 50.
        /// </summary>
        public double Battery
        {
            get
            {
                if (double.IsNaN(VBV))
                {
                    return double.NaN;
                }
                else
                {
                    // The thresholds must stay in descending order, because each branch tests only
                    // a lower bound.
                    if (VBV >= 4.2)
                    {
                        return 100.0;
                    }
                    else if (VBV >= 4.08)
                    {
                        return 90.0;
                    }
                    else if (VBV >= 4.0)
                    {
                        return 80.0;
                    }
                    else if (VBV >= 3.93)
                    {
                        return 70.0;
                    }
                    else if (VBV >= 3.87)
                    {
                        return 60.0;
                    }
                    else if (VBV >= 3.82)
                    {
                        return 50.0;
                    }
                    else if (VBV >= 3.79)
                    {
                        return 40.0;
                    }
                    else if (VBV >= 3.77)
                    {
                        return 30.0;
                    }
                    else if (VBV >= 3.73)
                    {
                        return 20.0;
                    }
                    else if (VBV >= 3.7)
                    {
                        return 15.0;
                    }
                    else if (VBV >= 3.68)
                    {
                        return 10.0;
                    }
                    else if (VBV >= 3.50)
                    {
                        return 5.0;
                    }

                }
                // Reached only for a VBV below 3.50, which reports an empty battery.
                return 0.00;
            }
        }
    }
}
