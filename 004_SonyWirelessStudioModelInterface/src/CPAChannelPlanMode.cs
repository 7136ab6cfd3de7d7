namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// CPA チャンネルプランのモードを表します。
    /// </summary>
    public enum CPAChannelPlanMode
    {
        /// <summary>
        /// The only mode and zero, so a default value selects it.
        /// </summary>
        SonyPresetAny = 0,
    }
}
