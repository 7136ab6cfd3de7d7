/*
 * Dante service kinds and their status; NotInstalled is 0, so it is the default status.
 */
namespace Sony.WirelessStudio.Models
{
    internal enum DanteFacilityKind
    {
        ControlAndMonitoring,
        Discovery,
        VirtualSoundcard,
    }

    internal enum DanteFacilityStatus
    {
        NotInstalled = 0,
        Installed,
        Running,
    }
}
