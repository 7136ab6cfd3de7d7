namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// RF レベル (機器の生の値)。
    /// </summary>
    public static class RFLevel
    {
        /// <summary>
        /// 有効な RF レベルか (<see cref="RFChartRFStatistics.InvalidRF"/> でない)。
        /// </summary>
        public static bool IsValid(byte level)
        {
            return level != RFChartRFStatistics.InvalidRF;
        }
    }
}
