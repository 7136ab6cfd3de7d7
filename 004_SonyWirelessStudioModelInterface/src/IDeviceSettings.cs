/*
 * Read-only device model and IP address for a settings object.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDeviceSettings
    {
        DeviceModel DeviceModel { get; }
        System.Net.IPAddress IPAddress { get; }
    }
}
