namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// RF Chartにおける統計値の組を表す。
    /// </summary>
    public struct RFChartRFStatistics
    {
        /// <summary>
        /// 無効な値。
        /// </summary>
        public static readonly byte InvalidRF = 255;

        /// <summary>
        /// <see cref="RFChartRFStatistics"/>を初期化する。
        /// </summary>
        /// <param name="average"><see cref="Average"/>の初期値。</param>
        /// <param name="max"><see cref="Max"/>の初期値。</param>
        /// <param name="min"><see cref="Min"/>の初期値。</param>
        public RFChartRFStatistics(byte average, byte max, byte min)
        {
            // Fields are stored unchecked, so nothing enforces Min <= Average <= Max; 255 in any
            // field means an invalid value.
            Average = average;
            Max = max;
            Min = min;
        }

        /// <summary>
        /// 平均値を取得する。
        /// </summary>
        public byte Average { get; }

        /// <summary>
        /// 最大値を取得する。
        /// </summary>
        public byte Max { get; }

        /// <summary>
        /// 最小値を取得する。
        /// </summary>
        public byte Min { get; }

        /// <summary>
        /// 値が空の<see cref="RFChartRFStatistics"/>。
        /// 具体的には<see cref="InvalidRF"/>がそれぞれの値に代入された
        /// <see cref="RFChartRFStatistics"/>。
        /// </summary>
        public static readonly RFChartRFStatistics Blank = new RFChartRFStatistics(InvalidRF, InvalidRF, InvalidRF);
    }
}
