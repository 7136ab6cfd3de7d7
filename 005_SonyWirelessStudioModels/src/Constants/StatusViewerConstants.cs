/*
 * Default page count of six for the status viewer.
 */
namespace Sony.WirelessStudio.Models.Constants
{
    internal static class StatusViewerConstants
    {
        public static readonly int DefaultPageCount = 6;
    }
}
