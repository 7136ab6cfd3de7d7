/*
 * Word sync Auto 0, Internal 1 or External 2; Unknown 255 is declared first.
 */
namespace Sony.WirelessStudio;

public enum WordSync : byte
{
    Unknown = 255,
    Auto = 0,
    Internal = 1,
    External = 2,
}
