/*
 * Copies a remote control unit's state from the engine's WseDeviceRMU into the model. It copies
 * the fields shared by all devices, then the unit's three versions and its name. A null engine
 * object changes nothing.
 */
using Sony.WirelessStudio.ModelInterfaces;
using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    static class IRemoteControlUnitStatusExtension
    {
        internal static void Update(this IRemoteControlUnitStatus @this, WseDeviceRMU coreRMU)
        {
            if (coreRMU == null)
                return;

            IDeviceStatusExtension.Update(@this, coreRMU);

            @this.PackageVersion = coreRMU.PackageVersion;
            @this.MainCPUVersion = coreRMU.MainCPUVersion;
            @this.RmCPUVersion = coreRMU.RmCPUVersion;
            @this.RMUName = coreRMU.CommonStatus.RMU_NAME;
        }
    }
}
