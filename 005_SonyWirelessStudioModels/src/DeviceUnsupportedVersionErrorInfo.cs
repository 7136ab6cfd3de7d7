/*
 * Immutable record of an unsupported-version error: the device model and the lowest version
 * supported for it, both set by the constructor.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class DeviceUnsupportedVersionErrorInfo : IDeviceUnsupportedVersionErrorInfo
    {
        public DeviceUnsupportedVersionErrorInfo(DeviceModel deviceModel, float minimunSupportedVersion)
        {
            this.DeviceModel = deviceModel;
            MinimunSupportedVersion = minimunSupportedVersion;
        }

        public DeviceModel DeviceModel { get; }

        public float MinimunSupportedVersion { get; }
    }
}
