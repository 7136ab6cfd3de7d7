using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The view-models' copy of the models' receiver helpers (the models keep theirs internal).
    /// </summary>
    internal static class ReceiverExtension
    {
        /// <summary>
        /// The receiver's destination, or DestinationInfo.Empty when it has none.
        /// </summary>
        public static DestinationInfo Destination(this IReceiver @this)
        {
            var property = @this.GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>;
            return property == null ? DestinationInfo.Empty : property.Value;
        }

        /// <summary>
        /// The receiver's band block.
        /// </summary>
        public static BandBlockInfo BandBlock(this IReceiver @this)
        {
            return (@this.GetProperty(RXPropertyIDs.BandBlock) as IDeviceProperty<BandBlockInfo>).Value;
        }
    }

    internal static class ReceiverChannelExtension
    {
        /// <summary>
        /// The channel's own band, or the receiver's utility band when the channel has none.
        /// </summary>
        public static IDeviceProperty<BandInfo> GetProperBand(this IReceiverChannel receiverChannel)
        {
            var p = receiverChannel.GetProperty(RXPropertyIDs.ReceiverBand) as IDeviceProperty<BandInfo>;
            if (!p.IsNoFunction)
            {
                return p;
            }

            var recv = receiverChannel.Receiver as IDevicePropertyBag;
            if (recv == null)
            {
                throw new System.ArgumentException("Failed to get a receiver from a receiver channel.");
            }

            var u = recv.GetProperty(RXPropertyIDs.UtilityBand) as IDeviceProperty<BandInfo>;
            if (!u.IsNoFunction)
            {
                return u;
            }

            throw new System.Exception("Both utility band and receiver band are disabled.");
        }
    }
}
