using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Copies fields common to all device kinds from the engine device.
    /// </summary>
    static class IDeviceStatusExtension
    {
        internal static void Update(this IDeviceStatus @this, WseDevice coreDevice)
        {
            @this.DeviceModel = TypeConverter.FromEngine(coreDevice.Model);
            // Alive follows the engine only when this device or the configuration runs in Online
            // mode; otherwise it is always false.
            @this.Alive = (@this.RunningMode == RunningMode.Online ||
                ServiceLocator.GetInstance<IConfiguration>().InternalRunningMode == RunningMode.Online) ?
                coreDevice.Alive :
                false;
            @this.SystemVersion = coreDevice.SystemVersion;
        }
    }
}
