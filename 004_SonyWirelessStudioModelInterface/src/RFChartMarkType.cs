namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Chooses how marks are drawn on the RF chart.
    /// </summary>
    public enum RFChartMarkType
    {
        /// <summary>
        /// NormalじゃなくてMark対象のSample群の一番最初のSampleを表すMarkになる。ちょっと分かりにくい。
        /// </summary>
        Normal,

        /// <summary>
        /// Markを表示する以外の意味はない。
        /// </summary>
        MarkAll,
    }
}
