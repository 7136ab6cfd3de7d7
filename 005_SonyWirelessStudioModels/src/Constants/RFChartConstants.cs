/*
 * Limits and names for RF chart recording: monitors, alerts, marks, samples, file extension and
 * CSV folder.
 */
namespace Sony.WirelessStudio.Models.Constants
{
    internal static class RFChartConstants
    {
        internal static readonly int MaxNumberOfMonitors = 12;
        internal static readonly int MaxNumberOfAlerts = 24000;
        internal static readonly int MaxNumberOfMarks = 240;
        internal static readonly int MilliSecondsPerSample = 1000;
        /// <summary>
        /// Gives 86400 samples: 60*60*24*1000/1000, one day at one sample per 1000 ms.
        /// MilliSecondsPerSample must stay declared above this line, or it reads 0.
        /// </summary>
        internal static readonly int MaxNumberOfSamples = 60 * 60 * 24 * MilliSecondsPerSample / 1000;
        internal static readonly string FileExtension = "srd4";
        internal static readonly string CSVFolderName = "RF_Chart_Grapher_csv_files";
    }
}
