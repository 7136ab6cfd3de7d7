/*
 * Setting lock LockOff 0 or LockOn 1, with 255 as None.
 */
namespace Sony.WirelessStudio;

public enum SettingLock : byte
{
    LockOff,
    LockOn,
    None = 255,
}
