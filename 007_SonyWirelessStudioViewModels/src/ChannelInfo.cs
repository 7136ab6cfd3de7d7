namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Defines the channel name for Channel plan adviser function.
    /// </summary>
    public enum ChannelInfo : byte
    {
        /// <summary>
        /// The unknown channel.
        /// </summary>
        Unknown = 0,

        /// <summary>
        /// The CH1.
        /// </summary>
        Ch1,

        /// <summary>
        /// The CH2.
        /// </summary>
        Ch2
    }
}
