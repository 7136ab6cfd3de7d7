/*
 * Selected diversity branch A to D as 1 to 4; no member is 0, and 255 is no function.
 */
namespace Sony.WirelessStudio;

public enum DiversitySel : byte
{
    ABranch = 1,
    BBranch = 2,
    CBranch = 3,
    DBranch = 4,
    NoFunction = 255,
}
