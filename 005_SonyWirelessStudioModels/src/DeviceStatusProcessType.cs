/*
 * Two device status process kinds: Get and Set.
 */
namespace Sony.WirelessStudio.Models
{
    public enum DeviceStatusProcessType
    {
        Get,
        Set,
    }
}
