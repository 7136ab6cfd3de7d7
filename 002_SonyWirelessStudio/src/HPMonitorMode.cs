/*
 * HP monitor MIX 0 or SOLO 1, with 255 as Unknown.
 */
namespace Sony.WirelessStudio;

public enum HPMonitorMode : byte
{
    MIX,
    SOLO,
    Unknown = 255,
}
