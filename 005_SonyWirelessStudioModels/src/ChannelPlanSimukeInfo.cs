/*
 * Second level of the channel-plan tree: a destination code, byte index and name, plus an
 * initially empty list of band blocks, each holding bands, then groups, then channels.
 */
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class ChannelPlanSimukeInfo : ChannelPlanData, IChannelPlanSimuke
    {
        public ChannelPlanSimukeInfo(DestinationCode code, string name, byte index)
            : base(name)
        {
            Code = code;
            Index = index;
            BandBlockInfos = new List<ChannelPlanBandBlockInfo>();
        }

        public DestinationCode Code { get; }
        public byte Index { get; }
        public List<ChannelPlanBandBlockInfo> BandBlockInfos { get; }

        /// <summary>
        /// Writes the code as its numeric byte value, e.g. Code=3 Name=X Index=0.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Code={0} Name={1} Index={2}",
                (byte)Code,
                Name,
                Index);
        }
    }
}
