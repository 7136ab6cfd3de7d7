/*
 * Result of sending GpCh to TX: disconnect 0, complete 1, then BandUnmatch, GpUnmatch and
 * ChUnmatch as 2 to 4.
 */
namespace Sony.WirelessStudio;

public enum GpChToTXResult : byte
{
    RMDissconnect = 0,
    Complete = 1,
    BandUnmatch = 2,
    GpUnmatch = 3,
    ChUnmatch = 4,
}
