/*
 * Int-backed device family with no explicit values, so Unknown is 0 and BC is 4.
 */
namespace Sony.WirelessStudio;

public enum DeviceType
{
    Unknown,
    DWR,
    RMU,
    PB,
    BC,
}
