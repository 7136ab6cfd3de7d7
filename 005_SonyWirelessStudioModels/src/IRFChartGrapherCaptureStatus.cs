/*
 * Reports whether capture is active, its start, base and end times, and counts of current and gone
 * samples.
 */
namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;

    /// <summary>
    /// AnalyzerのTRANSMITTER SEARCH用のデータです。
    /// </summary>
    internal interface IRFChartGrapherCaptureStatus
    {
        bool Active { get; }

        RFChartTime StartTime { get; }

        int NumberOfSamples { get; }
        int NumberOfGoneSamples { get; }
        RFChartTime BaseTime { get; }
        RFChartTime EndTime { get; }
    }
}
