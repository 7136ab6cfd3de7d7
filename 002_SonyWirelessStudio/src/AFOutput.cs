/*
 * Byte-backed muting state for AF output: Muting is 0, Unmuting 255, Unknown 15.
 */
namespace Sony.WirelessStudio;

public enum AFOutput : byte
{
    Muting = 0,
    Unmuting = 255,
    Unknown = 15,
}
