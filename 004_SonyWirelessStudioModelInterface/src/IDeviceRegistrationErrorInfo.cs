/*
 * Error details naming a device type, its parent type and a maximum device count.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDeviceRegistrationErrorInfo
    {
        DeviceType DeviceType { get; }
        DeviceType ParentDeviceType { get; }
        int MaximumDeviceCount { get; }
    }
}
