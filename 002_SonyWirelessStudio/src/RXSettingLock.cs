/*
 * RX setting lock Unlock 0 or Lock 1, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum RXSettingLock : byte
{
    Unlock = 0,
    Lock = 1,
    NoFunction = 255,
}
