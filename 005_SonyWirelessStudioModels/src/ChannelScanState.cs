/*
 * Two scan states: Stopped, or Scanning while a channel scan runs.
 */
namespace Sony.WirelessStudio.Models
{
    internal enum ChannelScanState
    {
        Stopped,
        Scanning
    }
}
