/*
 * Binds a receiver channel's channel label property through the shared string property source
 * base.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class RXChannelLabelSource : StandardStringDevicePropertySourceBase<IDeviceProperty<string>>
    {
        public RXChannelLabelSource(IReceiverChannel rxch)
                : base(rxch.ChannelLabelProperty)
        {
        }
    }
}
