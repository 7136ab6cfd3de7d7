/*
 * Groups one channel's status into Rx, Rm, metadata and alert parts, identified by ChannelIndex,
 * along with a settable delay sample.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IReceiverChannelStatus
    {
        int ChannelIndex { get; }
        DelaySampleInfo DelaySample { get; set; }
        IReceiverChannelRxStatus RxStatus { get; }
        IReceiverChannelRmStatus RmStatus { get; }
        IReceiverChannelMetadata Metadata { get; }
        IDeviceAlertStatus AlertStatus { get; }
    }
}
