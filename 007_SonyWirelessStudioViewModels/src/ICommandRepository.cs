namespace Sony.WirelessStudio.ViewModels
{
    using System.Windows.Input;

    /// <summary>
    /// Defines the commands used across the application.
    /// </summary>
    public interface ICommandRepository
    {
        #region Properties

        /// <summary>
        /// Gets the command to search devices.
        /// </summary>
        ICommand SearchDevicesCommand { get; }

        /// <summary>
        /// Gets the command to add a new device.
        /// </summary>
        ICommand AddNewDeviceCommand { get; }

        /// <summary>
        /// Gets the command to open the omitted IP address list.
        /// </summary>
        ICommand OmitIPAddressListCommand { get; }

        /// <summary>
        /// Gets the setting lock command.
        /// </summary>
        ICommand SettingLockCommand { get; }

        /// <summary>
        /// Gets the display settings command.
        /// </summary>
        ICommand DisplaySettingsCommand { get; }

        /// <summary>
        /// Gets the region setting command.
        /// </summary>
        ICommand RegionSettingCommand { get; }

        /// <summary>
        /// Gets the command to link to the message log.
        /// </summary>
        /// <since>5.10</since>
        ICommand LinkToMessageLogCommand { get; }
        #endregion
    }
}
