using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Unsupported Version Information
    /// </summary>
    public interface IDeviceUnsupportedVersionErrorInfo
    {
        /// <summary>
        /// Device Model
        /// </summary>
        DeviceModel DeviceModel { get; }

        /// <summary>
        /// Minimum Supported Version
        /// </summary>
        Single MinimunSupportedVersion { get; }
    }
}
