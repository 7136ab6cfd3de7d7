/*
 * Scan priority MiniMumReceiver 0 or MultipleReceiver 1, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum ScanPriorityType : byte
{
    MiniMumReceiver = 0,
    MultipleReceiver = 1,
    NoFunction = 255,
}
