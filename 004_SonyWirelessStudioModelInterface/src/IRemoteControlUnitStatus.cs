/*
 * Device status for a remote control unit, adding read/write version strings and a unit name.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IRemoteControlUnitStatus : IDeviceStatus
    {
        string PackageVersion { get; set; }
        string MainCPUVersion { get; set; }
        string RmCPUVersion { get; set; }
        string RMUName { get; set; }
    }
}
