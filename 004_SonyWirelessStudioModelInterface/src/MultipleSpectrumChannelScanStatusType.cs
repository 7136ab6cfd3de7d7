namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Steps of a scan over several receivers; after scanning, GP/CH and transmitter power save are
    /// restored.
    /// </summary>
    public enum MultipleSpectrumChannelScanStatusType
    {
        /// <summary>
        /// No status.
        /// </summary>
        None,

        /// <summary>
        /// Setting TX to sleep.
        /// </summary>
        SettingTXSleep,

        /// <summary>
        /// Running spectrum channel scanning.
        /// </summary>
        RunningSpectrumScan,

        /// <summary>
        /// Restoring receiver's GP/CH.
        /// </summary>
        RestoringGpCh,

        /// <summary>
        /// Restoring receiver's TX power save on and off.
        /// </summary>
        RestoringTXPowerSave,

        /// <summary>
        /// Aborting scanning.
        /// </summary>
        AbortingSpectrumScan,
    }
}
