/*
 * Holds one channel group of a channel plan: a byte index and base-class name, plus a channel list
 * that starts empty and is filled by callers.
 */
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class ChannelPlanGroupInfo : ChannelPlanData, IChannelPlanGroup
    {
        public ChannelPlanGroupInfo(byte index, string name) :
            base(name)
        {
            Index = index;
            ChannelInfos = new List<ChannelPlanChannelInfo>();
        }

        public byte Index { get; }
        public List<ChannelPlanChannelInfo> ChannelInfos { get; }
    }
}
