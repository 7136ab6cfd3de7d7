namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Enumerates the statuses of LoadSettingTask.
    /// </summary>
    public enum LoadSettingTaskStatusType
    {
        /// <summary>
        /// Steps reported while settings are loaded; receiver settings are compared and loaded
        /// before the transmitter steps.
        /// </summary>
        ComparingSettingsWithDevice,
        LoadingSettings,
        PreparingToLoadTXSettings,
        LoadingTXSettings,
        Finalizing,
    }

    /// <summary>
    /// Enumerates the modes of LoadSettingTask.
    /// </summary>
    public enum LoadSettingsMode
    {
        /// <summary>
        /// Load all receiver settings.
        /// </summary>
        AllDevices = 1,

        /// <summary>
        /// Load all receiver settings and transmitter settings.
        /// </summary>
        AllDevicesAndTransmitters = 2,

        /// <summary>
        /// Load receiver settings to selected receiver only , and load transmitter settings to selected transmitter only.
        /// </summary>
        SelectedDevicesAndTransmitters = 3,
    }
}
