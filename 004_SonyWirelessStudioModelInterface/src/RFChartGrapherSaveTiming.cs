namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Chooses whether the RF chart is saved every interval or at a set time.
    /// </summary>
    public enum RFChartGrapherSaveTiming
    {
        /// <summary>
        /// Save after each interval.
        /// </summary>
        Interval,

        /// <summary>
        /// Save the file at the absolute time.
        /// </summary>
        AbsoluteTime,
    }
}
