/*
 * Holds one band block of a channel plan: its block code, byte index and name from the shared
 * base, plus a list of bands that starts empty and is filled by callers.
 */
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class ChannelPlanBandBlockInfo : ChannelPlanData, IChannelPlanBandBlock
    {
        public ChannelPlanBandBlockInfo(BandBlockCode code, string name, byte index)
            : base(name)
        {
            Code = code;
            Index = index;
            BandInfos = new List<ChannelPlanBandInfo>();
        }

        public BandBlockCode Code { get; }
        public byte Index { get; }
        public List<ChannelPlanBandInfo> BandInfos { get; }
    }
}
