/*
 * Battery shown as Icon 0, Percent 1 or RemainTime 2, where 255 means None.
 */
namespace Sony.WirelessStudio;

public enum BatteryDisplayMode : byte
{
    Icon,
    Percent,
    RemainTime,
    None = 255,
}
