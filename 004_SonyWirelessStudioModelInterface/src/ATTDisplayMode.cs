namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// ATT 値の表示方法を表します。
    /// </summary>
    public enum ATTDisplayMode
    {
        /// <summary>
        /// Zero is ATT, so an unset mode reads as ATT rather than Gain.
        /// </summary>
        ATT = 0,
        Gain = 1,
    }
}
