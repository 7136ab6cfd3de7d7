/*
 * Outcome of a wait: completed, aborted, or timed out.
 */
namespace Sony.WirelessStudio.Models.Utilities
{
    internal enum WaitResult
    {
        Done, Aborted, Timeout,
    }
}
