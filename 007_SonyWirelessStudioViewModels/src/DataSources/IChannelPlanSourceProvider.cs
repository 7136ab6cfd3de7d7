namespace Sony.WirelessStudio.ViewModels.DataSources
{
    using Sony.WirelessStudio.ModelInterfaces;

    /// <summary>
    /// Provides the source for channel plan.
    /// </summary>
    public interface IChannelPlanSourceProvider
    {
        /// <summary>
        /// Requests the channel plan source of the specified receiver channel.
        /// </summary>
        /// <param name="receiverChannel">The target <see cref="IReceiverChannel" />.</param>
        /// <returns>The channel plan source.</returns>
        ChannelPlanSource Request(IReceiverChannel receiverChannel);
    }
}
