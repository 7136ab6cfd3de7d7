/*
 * TX lock scope: Unlock 0, Power 1, Setting 2, All 3, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum TXLock : byte
{
    Unlock = 0,
    Power = 1,
    Setting = 2,
    All = 3,
    NoFunction = 255,
}
