namespace Sony.WirelessStudio.ViewModels
{
    using Sony.WirelessStudio.Localization;
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.ViewModels.DataSources;

    /// <summary>
    /// Gets the RF level of the target <see cref="IReceiverChannel" />.
    /// </summary>
    /// <param name="sample">The <see cref="RFChartSample" /> include the RF level.</param>
    /// <returns>The RF level of the target <see cref="IReceiverChannel" />.</returns>
    internal delegate byte RFChartPlotRFLevelSource(RFChartSample sample);
}

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    using Sony.WirelessStudio.ModelInterfaces;

    /// <summary>
    /// Gets the Y coordinate of the <see cref="RFChartSample" />.
    /// </summary>
    /// <param name="sample">The sample to get coordinate.</param>
    /// <param name="viewHeight">The height of the view area.</param>
    /// <returns>The Y coordinate of the <see cref="RFChartSample" />.</returns>
    internal delegate double RFChartPlotYCoordinateConverter(RFChartSample sample, double viewHeight);
}
