/*
 * One limit for the RF chart analyzer: MaxNumberOfFiles, set to 82.
 */
namespace Sony.WirelessStudio.Models.Constants
{
    internal static class RFChartAnalyzerConstants
    {
        internal static readonly int MaxNumberOfFiles = 82;
    }
}
