/*
 * Holds one reading from a tag device: identifiers, sensor values, status flags, the device clock
 * and the server receipt time, plus a battery percentage derived from VBV. The constructor stamps
 * the server time in UTC, sets RTC to 1970-01-01 and marks each numeric sensor field NaN, so an
 * unset reading differs from a real zero.
 */
using System;

namespace BELROVEL.Hardware.TAG09;
public class HardwareData
{
    public string IMEI { get; set; }
    public string SN { get; set; }
    public double Temperature1 { get; set; }
    public double Temperature2 { get; set; }
    public double Vibration { get; set; }
    public double VBV { get; set; }
    public double RSSI { get; set; }
    public string TagStatus { get; set; }
    public bool IsLowVoltage { get; set; }
    public DateTime RTC { get; set; }
    public string Serial { get; set; }
    public DateTime ServerTime { get; set; }
    public string Message { get; set; }

    /// <summary>
    /// Maps VBV to a percentage by descending thresholds, where the first match wins. For example,
    /// 3.50 misses 3.51 but meets 3.48, giving 60.
    /// </summary>
    public double Battery
    {
        get
        {
            // Every comparison with NaN is false, so without this check an unset VBV would fall
            // through to 5.
            if (double.IsNaN(VBV))
            {
                return double.NaN;
            }
            else if (VBV >= 3.60)
            {
                return 100;
            }
            else if (VBV >= 3.57)
            {
                return 90;
            }
            else if (VBV >= 3.54)
            {
                return 80;
            }
            else if (VBV >= 3.51)
            {
                return 70;
            }
            else if (VBV >= 3.48)
            {
                return 60;
            }
            else if (VBV >= 3.45)
            {
                return 50;
            }
            else if (VBV >= 3.42)
            {
                return 40;
            }
            else if (VBV >= 3.39)
            {
                return 30;
            }
            else if (VBV >= 3.35)
            {
                return 20;
            }
            else if (VBV >= 3.30)
            {
                return 10;
            }
            else
            {
                return 5;
            }
        }
    }

    public HardwareData()
    {
        ServerTime = DateTime.UtcNow;
        RTC = Convert.ToDateTime("1970/01/01");
        Temperature1 = double.NaN;
        Temperature2 = double.NaN;
        Vibration = double.NaN;
        VBV = double.NaN;
        RSSI = double.NaN;
    }
}
