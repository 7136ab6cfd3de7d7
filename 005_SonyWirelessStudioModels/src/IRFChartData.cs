/*
 * Exposes committed chart data as a time plus indexed sequences of samples, alerts, marks and
 * mark-alls, each read through a count and an At(index) accessor.
 */
namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;

    /// <summary>
    /// RFChart用のデータです。コミットされた時点での内容です。
    /// </summary>
    internal interface IRFChartData
    {
        RFChartTime Time { get; }

        int NumberOfSamples { get; }
        RFChartSample SampleAt(int index);

        int NumberOfAlerts { get; }
        IRFChartAlert AlertAt(int index);

        int NumberOfMarks { get; }
        Internal.IRFChartMark MarkAt(int index);

        int NumberOfMarkAlls { get; }
        Internal.IRFChartMark MarkAllAt(int index);
    }
}
