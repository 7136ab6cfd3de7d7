/*
 * Returns chart data for a given time and span, or through a parameterless overload.
 */
namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;

    internal interface IRFChartDataSource
    {
        IRFChartData GetData(RFChartTime time, RFChartTimeSpan timeSpan);

        IRFChartData GetData();
    }
}
