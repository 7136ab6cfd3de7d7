namespace Sony.WirelessStudio.ViewModels.ChannelPlanAdviser
{
    /// <summary>
    /// Defines how channels are filtered for Channel plan adviser function.
    /// </summary>
    internal enum ChannelFilteringType
    {
        /// <summary>
        /// No filtering.
        /// </summary>
        None = 0,

        /// <summary>
        /// Filtering by the band block of the receivers.
        /// </summary>
        ReceiversBandBlock,

        /// <summary>
        /// Filtering by the band of the receivers.
        /// </summary>
        ReceiversBand
    }
}
