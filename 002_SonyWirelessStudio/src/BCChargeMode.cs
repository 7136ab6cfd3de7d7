/*
 * Normal 0 or Slow 1 charging, stored as a byte, with 255 as Unknown.
 */
namespace Sony.WirelessStudio;

public enum BCChargeMode : byte
{
    Normal,
    Slow,
    Unknown = 255,
}
