/*
 * Top of the channel-plan tree for one receiver type; unlike the named nodes it holds only the
 * type and an initially empty ChannelPlanSimukeInfo list.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models
{
    internal class ChannelPlanReceiverTypeInfo
    {
        public ChannelPlanReceiverTypeInfo(ChannelPlanReceiverType type)
        {
            Type = type;
            SimukeInfos = new List<ChannelPlanSimukeInfo>();
        }

        public ChannelPlanReceiverType Type { get; }
        public List<ChannelPlanSimukeInfo> SimukeInfos { get; }
    }
}
