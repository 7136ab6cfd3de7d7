/*
 * Holds one leaf channel of a channel plan: a ushort index, a frequency and the base-class name,
 * with no child list.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class ChannelPlanChannelInfo : ChannelPlanData, IChannelPlanChannel
    {
        public ChannelPlanChannelInfo(ushort index, string name, double frequency)
            : base(name)
        {
            Index = index;
            Frequency = frequency;
        }

        public ushort Index { get; }
        public double Frequency { get; }
    }
}
