namespace BELROVEL.Hardware.TT0103
{
    public class HardwareData
    {
        /// <summary>
        /// Description: 產品序號
        /// </summary>
        public string SN { get; set; }
        /// <summary>
        /// Description: 電池電壓(單位: V)
        /// Default: NaN
        /// </summary>
        public double VBV { get; set; }

        /// <summary>
        /// Description: 溫度(單位: °C)
        /// Default: NaN
        /// </summary>
        public double Temperature { get; set; }

        /// <summary>
        /// Description: 溫度(單位: °C)
        /// Default: NaN
        /// </summary>
        public double Temperature2 { get; set; }

        /// <summary>
        /// Description: 溫度(單位: °C)
        /// Default: NaN
        /// </summary>
        public double Temperature3 { get; set; }

        public string Message { get; set; }

        public HardwareData()
        {
            // NaN marks a reading that is not set. Battery returns NaN while VBV stays NaN.
            this.VBV = double.NaN;
            this.Temperature = double.NaN;
            this.Temperature2 = double.NaN;
            this.Temperature3 = double.NaN;
        }

        /// <summary>
        /// Description: 電量(單位: %)
        /// </summary>
        public double Battery
        {
            get
            {
                // 沒有電壓數值 即回傳 NaN
                if (double.IsNaN(this.VBV)) return double.NaN;

                // Thresholds are checked from highest to lowest, so the first match wins, and
                // reordering them would report high voltages as low levels. For example, 3.50 V
                // fails 3.51 but passes 3.48, so it gives 60. Anything below 3.3 V, even negative,
                // gives 5, never 0.
                if (VBV >= 3.6)
                    return 100.0;
                else if (VBV >= 3.57)
                    return 90.0;
                else if (VBV >= 3.54)
                    return 80.0;
                else if (VBV >= 3.51)
                    return 70.0;
                else if (VBV >= 3.48)
                    return 60.0;
                else if (VBV >= 3.45)
                    return 50.0;
                else if (VBV >= 3.42)
                    return 40.0;
                else if (VBV >= 3.39)
                    return 30.0;
                else if (VBV >= 3.35)
                    return 20.0;
                else if (VBV >= 3.3)
                    return 10.0;
                else
                    return 5.0;
            }
        }
    }
}
