/*
 * Hands out the IDeviceRegistrar to use for a given DeviceType.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IDeviceRegistrarProvider
    {
        IDeviceRegistrar Request(DeviceType deviceType);
    }
}
