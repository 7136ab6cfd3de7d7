namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Chooses absolute or relative time on the chart axis.
    /// </summary>
    public enum RFChartTimeMode
    {
        /// <summary>
        /// Absolute Time
        /// </summary>
        Absolute,

        /// <summary>
        /// Relative Time
        /// </summary>
        Relative,
    }
}
