/*
 * Holds one sensor reading together with its time stamps and transport details. The constructor
 * marks every numeric measurement as unavailable and stamps ServerTime, and Battery turns VBV into
 * a percentage step through a threshold ladder, checked from highest down; for example VBV 3.50
 * fails 3.51 but meets 3.48, giving 60, and anything under 3.3 gives 5.
 */
using System;

namespace BELROVEL.Hardware.TAG08
{
    /// <summary>
    /// ##自訂硬體資料模型格式,供KEPServerEX串接使用
    /// </summary>
    public class HardwareData
    {
        /// <summary>
        /// 硬體機碼(如果是Http上傳,可為null)
        /// </summary>
        public string IMEI { get; set; }

        /// <summary>
        /// 硬體序號(如果是Http上傳,可為null)
        /// </summary>
        public string SN { get; set; }

        /// <summary>
        /// 溫度,NaN代表無法取得該值
        /// </summary>
        public double Temperature { get; set; }

        /// <summary>
        /// 濕度,NaN代表無法取得該值
        /// </summary>
        public double Humidity { get; set; }

        /// <summary>
        /// 震動次數
        /// </summary>
        public double Vibration { get; set; }

        /// <summary>
        /// 電池電壓
        /// </summary>
        public double VBV { get; set; }

        /// <summary>
        /// 訊號強度
        /// </summary>
        public double RSSI { get; set; }

        /// <summary>
        /// 標籤狀態
        /// </summary>
        public string TagStatus { get; set; }

        /// <summary>
        /// 是否為電量不足
        /// </summary>
        public bool IsLowVoltage { get; set; }

        /// <summary>
        /// 硬體回傳RTC時間
        /// </summary>
        public DateTime RTC { get; set; }

        /// <summary>
        /// 伺服器端接收到訊息點
        /// </summary>
        public DateTime ServerTime { get; set; }

        /// <summary>
        /// 目前電量
        /// </summary>
        public double Battery => double.IsNaN(VBV) ? double.NaN :
                                 VBV >= 3.6 ? 100 :
                                 VBV >= 3.57 ? 90 :
                                 VBV >= 3.54 ? 80 :
                                 VBV >= 3.51 ? 70 :
                                 VBV >= 3.48 ? 60 :
                                 VBV >= 3.45 ? 50 :
                                 VBV >= 3.42 ? 40 :
                                 VBV >= 3.39 ? 30 :
                                 VBV >= 3.35 ? 20 :
                                 VBV >= 3.3  ? 10 : 5;

        /// <summary>
        /// 串口
        /// </summary>
        public string Serial { get; set; }

        /// <summary>
        /// TCP傳輸時的原始Base64訊息
        /// </summary>
        public string Message { get; set; }

        public HardwareData()
        {
            // Set at construction, so it records when this object was created, in UTC.
            ServerTime = DateTime.UtcNow;
            // A fixed placeholder that stays until a real hardware time is assigned.
            RTC = Convert.ToDateTime("1970/01/01");
            // NaN stands for a value that could not be read, as the property comments say.
            Temperature = double.NaN;
            Humidity = double.NaN;
            Vibration = double.NaN;
            // Battery must test for NaN first, because every comparison with NaN is false and an
            // unread voltage would otherwise fall through to 5.
            VBV = double.NaN;
            RSSI = double.NaN;
        }
    }
}
