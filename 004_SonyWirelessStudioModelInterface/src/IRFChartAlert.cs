namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// An alert recorded on the RF chart.
    /// </summary>
    public interface IRFChartAlert : IRFChartOccurrence
    {
    }
}
