/*
 * Adds the internal alert type code to the public chart alert interface.
 */
namespace Sony.WirelessStudio.Models.Internal
{
    using Sony.WirelessStudio.ModelInterfaces;

    /// <summary>
    /// ChartのARertです。
    /// </summary>
    internal interface IRFChartAlert : ModelInterfaces.IRFChartAlert
    {
        RFChartAlertType AlertType { get; }
    }
}
