namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// The interface defines the status information of receiver
    /// </summary>
    public interface IReceiverStatus : IDeviceStatus
    {
        /// <summary>
        /// Settable, unlike CommonStatus, which is exposed read-only.
        /// </summary>
        DestinationCode DestinationCode { get; set; }

        IReceiverCommonStatus CommonStatus { get; }
        int NumberOfChannels { get; }
        /// <summary>
        /// The index is expected to be below NumberOfChannels.
        /// </summary>
        IReceiverChannelStatus ChannelStatusAt(int channelIndex);

        bool IsMounted { get; set; }
    }
}
