namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// The monitor of the RF chart grapher: the main one shows the displayable materials of the
    /// receiver channels, a sub monitor one channel's material.
    /// </summary>
    internal class RFChartGrapherMonitor : RFChartMonitor
    {
        internal RFChartGrapherMonitor(bool isMainMonitor, IRFChartMaterialsSource materialsSource)
            : base(isMainMonitor, materialsSource)
        {
        }
    }
}
