/*
 * Outcome of sending a codec mode to TX: RMDissconnect 0 or Complete 1.
 */
namespace Sony.WirelessStudio;

public enum CodecModeToTXResult : byte
{
    RMDissconnect = 0,
    Complete = 1,
}
