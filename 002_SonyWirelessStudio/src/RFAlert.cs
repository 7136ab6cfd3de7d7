/*
 * RF alert None, Low or Over, stored as uint 0 to 2.
 */
namespace Sony.WirelessStudio;

public enum RFAlert : uint
{
    None = 0,
    Low = 1,
    Over = 2,
}
