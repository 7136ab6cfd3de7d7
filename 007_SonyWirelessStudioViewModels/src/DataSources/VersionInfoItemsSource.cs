using System;
using System.Net;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Represents version info data and provides strings able to be displayed on UI.
    /// </summary>
    public class VersionInfoItemsSource : ViewModelBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="VersionInfoItemsSource"/> class of device data.
        /// </summary>
        /// <param name="deviceType">The type of device.</param>
        /// <param name="deviceModel">The model of the device.</param>
        /// <param name="iPAddress">The IP address of the device.</param>
        /// <param name="deviceName">The device name.</param>
        /// <param name="version">The version information.</param>
        public VersionInfoItemsSource(DeviceType deviceType, DeviceModel deviceModel, IPAddress iPAddress, string deviceName, string version) // new instance by device
        {
            // Device constructor. Channel-only fields are set to placeholders, and
            // PowerSave.Active keeps the "NO DATA" guards in NameString and VersionString
            // from firing.
            DeviceType = deviceType;
            DeviceModel = deviceModel;
            IPAddress = iPAddress;
            NameString = deviceName;
            VersionString = version;
            ChannelInfo = ChannelInfo.Unknown; // by device; considered unknown for temporary
            TransmitterTypeInfo = null; // by device data
            PowerSave = PowerSave.Active; // by device data
            MetaSync = false; // by device data
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VersionInfoItemsSource"/> class of receiver channel data.
        /// </summary>
        /// <param name="transmitterName">The transmitter name.</param>
        /// <param name="version">The version information.</param>
        /// <param name="channelInfo">The channel information.</param>
        /// <param name="transmitterTypeInfo">The transmitter type information.</param>
        /// <param name="powerSave">The power save status.</param>
        /// <param name="metaSync">if set to <c>true</c>, the meta sync status is on; otherwise, off.</param>
        public VersionInfoItemsSource(string transmitterName, string version, ChannelInfo channelInfo, TransmitterTypeInfo transmitterTypeInfo, PowerSave powerSave, bool metaSync) // new instance by receiver channel
        {
            // Receiver-channel constructor. DeviceType.Unknown is what makes VersionString check
            // MetaSync, and it makes IPAdressString return empty.
            NameString = transmitterName;
            VersionString = version;
            ChannelInfo = channelInfo;
            TransmitterTypeInfo = transmitterTypeInfo;
            PowerSave = powerSave;
            MetaSync = metaSync;
            DeviceType = DeviceType.Unknown; // not used
            DeviceModel = DeviceModel.Unknown; // not used
            // IPAddress.None rather than null, so the value is never null when it is read.
            IPAddress = System.Net.IPAddress.None; // not used
        }

        /// <summary>
        /// Gets or sets the type of device.
        /// </summary>
        /// <value>
        /// The type of device.
        /// </value>
        public DeviceType DeviceType { private get; set; }

        /// <summary>
        /// Gets or sets the model of device.
        /// </summary>
        /// <value>
        /// The model of device.
        /// </value>
        /// <remarks>
        /// Note: SetterOnly and not Nullable since the name must be always available when invoking the setter.
        /// </remarks>
        public DeviceModel DeviceModel { private get; set; }

        /// <summary>
        /// Gets a string able to be displayed on UI as device type.
        /// </summary>
        /// <value>
        /// The string represents the type of device.
        /// </value>
        public string TypeString
        {
            get
            {
                return DeviceModel.ToDisplayName();
            }
        }

        /// <summary>
        /// Gets or sets the IP address.
        /// </summary>
        /// <value>
        /// The IP address of <see cref="IPAddress"/>.
        /// </value>
        /// <remarks>
        /// If set a non-IP device type, this returns empty string on <see cref="IPAdressString"/>.
        /// </remarks>
        public IPAddress IPAddress { private get; set; }

        /// <summary>
        /// Gets the string of IP address if able to be indicated on UI.
        /// </summary>
        /// <value>
        /// The string able to be displayed on UI as IP address.
        /// </value>
        public string IPAdressString
        {
            get
            {
                // Only these four device types expose an address. Every other type, including
                // Unknown from the channel constructor, yields an empty string.
                if ((DeviceType == DeviceType.RMU)
                    || (DeviceType == DeviceType.PB)
                    || (DeviceType == DeviceType.BC)
                    || (DeviceType == DeviceType.DWR))
                    return IPAddress.ToString();
                return string.Empty;
            }
        }

        /// <summary>
        /// Gets or sets the channel information.
        /// </summary>
        /// <value>
        /// The channel information.
        /// </value>
        public ChannelInfo ChannelInfo { get; set; }

        /// <summary>
        /// Gets the string of the channel information.
        /// </summary>
        /// <value>
        /// The channel information converted to string.
        /// </value>
        public string ChannelInfoString
        {
            get
            {
                return ChannelInfo.ToDisplayName();
            }
        }

        /// <summary>
        /// Gets or sets the transmitter type information.
        /// </summary>
        /// <value>
        /// The transmitter type information.
        /// </value>
        /// <remarks>
        /// SetterOnly private access modifier since this is not used directly on UI.
        /// </remarks>
        public TransmitterTypeInfo? TransmitterTypeInfo { private get; set; }

        /// <summary>
        /// Gets or sets the <see cref="PowerSave"/> setting.
        /// </summary>
        /// <value>
        /// The <see cref="PowerSave"/> setting.
        /// </value>
        public PowerSave PowerSave { private get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether <see cref="MetaSync"/> is on.
        /// </summary>
        /// <value>
        /// <c>true</c> if <see cref="MetaSync"/> is on; otherwise, <c>false</c>.
        /// </value>
        public bool MetaSync { private get; set; }

        /// <summary>
        /// Gets the string of the transmitter type information.
        /// </summary>
        /// <value>
        /// The transmitter type information converted to string.
        /// </value>
        public string TransmitterTypeString
        {
            get
            {
                // Checks run in order, and the first match wins. RMU and PB devices
                // always show nothing. After that, an Unknown or NoData power save, or meta sync
                // off, shows "NO DATA". Otherwise the type name is shown, or empty when there is
                // no type info.
                if (DeviceType == DeviceType.RMU || DeviceType == DeviceType.PB)
                    return string.Empty;
                if (PowerSave == PowerSave.Unknown || PowerSave == PowerSave.NoData)
                    return "NO DATA";
                if (MetaSync == false)
                    return "NO DATA";
                return TransmitterTypeInfo?.Name ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets the name string.
        /// </summary>
        /// <value>
        /// The name string.
        /// </value>
        public string NameString
        {
            get
            {
                // Workaround for a bug
                if (PowerSave == PowerSave.Unknown)
                    return "NO DATA";
                return nameString;
            }
            set
            {
                nameString = value;
            }
        }

        /// <summary>
        /// Gets the version string.
        /// </summary>
        /// <value>
        /// The version string.
        /// </value>
        public string VersionString
        {
            get
            {
                // Workaround for a bug for META_SYNC OFF
                // Workaround for a bug for POWER_SAVE/META_SYNC changed after TW mode connection
                if (PowerSave == PowerSave.Unknown || PowerSave == PowerSave.NoData)
                    return "NO DATA";
                // On transmitter, refer META_SYNC
                if (DeviceType == DeviceType.Unknown && MetaSync == false)
                    return "NO DATA";
                return versionString;
            }
            set
            {
                versionString = value;
            }
        }

        string nameString;
        string versionString;
    }
}
