/*
 * Immutable record of one active channel scan result. The constructor fixes the result code, band,
 * group and channel, and they are exposed as read-only properties.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    public class ActiveChannelScanResult : IActiveChannelScanResult
    {
        public ActiveChannelScanResult(ChannelScanResultCode code, BandCode band, byte group, IChannelPlanChannel channel)
        {
            Code = code;
            Band = band;
            Group = group;
            Channel = channel;
        }

        public ChannelScanResultCode Code { get; }
        public BandCode Band { get; }
        public Byte Group { get; }
        public IChannelPlanChannel Channel { get; }
    }
}
