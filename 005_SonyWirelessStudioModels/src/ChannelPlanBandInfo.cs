/*
 * Holds one band of a channel plan: its band code, byte index and base-class name, plus a group
 * list that starts empty and is filled by callers.
 */
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class ChannelPlanBandInfo : ChannelPlanData, IChannelPlanBand
    {
        public ChannelPlanBandInfo(BandCode code, string name, byte index)
            : base(name)
        {
            Code = code;
            Index = index;
            GroupInfos = new List<ChannelPlanGroupInfo>();
        }
        public BandCode Code { get; }
        public byte Index { get; }
        public List<ChannelPlanGroupInfo> GroupInfos { get; }
    }
}
