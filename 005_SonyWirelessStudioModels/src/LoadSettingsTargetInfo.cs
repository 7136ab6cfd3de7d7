using System.Net;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provided load settings target information.
    /// </summary>
    internal class LoadSettingsTargetInfo
    {
        /// <summary>
        /// Initializes a new instance of the LoadSettingsTargetInfo class.
        /// </summary>
        /// <param name="targetType">The type of the target.</param>
        /// <param name="deviceIPAddress">The IP address of the device.</param>
        /// <param name="deviceChannelIndex">The index of the device channel.</param>
        public LoadSettingsTargetInfo(LoadSettingsTargetType targetType, IPAddress deviceIPAddress, int deviceChannelIndex)
        {
            // No argument is checked; DeviceIPAddress may be null and DeviceChannelIndex is not
            // range checked here.
            this.TargetType = targetType;
            this.DeviceIPAddress = deviceIPAddress;
            this.DeviceChannelIndex = deviceChannelIndex;
        }

        /// <summary>
        /// Gets the type of the target.
        /// </summary>
        public LoadSettingsTargetType TargetType { get; }

        /// <summary>
        /// Gets the IP address of the device.
        /// </summary>
        public IPAddress DeviceIPAddress { get; }

        /// <summary>
        /// Gets the index of the device channel.
        /// </summary>
        public int DeviceChannelIndex { get; }
    }
}
