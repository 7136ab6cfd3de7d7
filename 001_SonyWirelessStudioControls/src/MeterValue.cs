namespace Sony.WirelessStudio.Controls
{
    /// <summary>
    /// With 10 steps in total, the strongest signal takes 9 steps and the empty meter takes the
    /// remaining one.
    /// </summary>
    static class QLMeterConstants
    {
        /// <summary>
        /// 段数の合計 = 信号受信強度の最大値の段数 + 空の場合の段数
        /// </summary>
        internal const int SampleCount = 10;
    }

    /// <summary>
    /// スケール種別
    /// </summary>
    public enum SimpleStatusViewerScale
    {
        /// <summary>
        /// Tiny
        /// </summary>
        Tiny,

        /// <summary>
        /// Small
        /// </summary>
        Small,

        /// <summary>
        /// Medium
        /// </summary>
        Medium,

        /// <summary>
        /// Large
        /// </summary>
        Large
        
    }
}
