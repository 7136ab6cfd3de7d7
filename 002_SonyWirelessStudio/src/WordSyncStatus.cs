/*
 * Word sync state Unlock 0 or Lock 1, with Unknown 255 declared first.
 */
namespace Sony.WirelessStudio;

public enum WordSyncStatus : byte
{
    Unknown = 255,
    Unlock = 0,
    Lock = 1,
}
