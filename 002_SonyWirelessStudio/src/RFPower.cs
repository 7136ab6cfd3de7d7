/*
 * RF power levels are coded as distinct bits 1, 2, 4 and 8, so MidPlus is 8, with 255 as Unknown.
 */
namespace Sony.WirelessStudio;

public enum RFPower : byte
{
    Low = 1,
    Mid = 2,
    High = 4,
    MidPlus = 8,
    Unknown = 255,
}
