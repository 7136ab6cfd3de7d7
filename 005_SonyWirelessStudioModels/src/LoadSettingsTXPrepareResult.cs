using Sony.WirelessStudio.ModelInterfaces;
namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides the result of transmitter preparation for load settings.
    /// </summary>
    internal class LoadSettingsTXPrepareResult
    {
        #region TX Preparation Results
        /// <summary>
        /// Indicates whether to load DWT information or not.
        /// </summary>
        internal bool? DwtInformationCheck { get; set; }

        /// <summary>
        /// Indicates whether to load DWT settings or not.
        /// </summary>
        internal bool? DwtCheck { get; set; }

        /// <summary>
        /// Indicates whether to load link settings or not.
        /// </summary>
        internal bool? LinkCheck { get; set; }

        /// <summary>
        /// Indicates whether to load power save settings or not.
        /// </summary>
        internal bool? PowerSaveCheck { get; set; }

        /// <summary>
        /// Indicates the backed-up transmitter settings
        /// </summary>
        internal TransmitterSettings SettingsBackup { get; set; }
        #endregion
    }
}
