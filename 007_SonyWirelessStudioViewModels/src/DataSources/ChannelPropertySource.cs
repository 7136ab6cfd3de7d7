/*
 * Presents a channel device property as a list of ChannelPropertySourceItem entries, created with
 * forceDisplayNoData set. Items are matched to values by channel Index alone, so two ChannelInfo
 * values with the same Index count as one item even if their other fields differ.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class ChannelPropertySource : DevicePropertyItemsSourceBase<ChannelInfo, ChannelPropertySourceItem>
    {
        public ChannelPropertySource(ISelectableDeviceProperty<ChannelInfo> deviceProperty) : base(deviceProperty, forceDisplayNoData: true)
        {
        }

        protected override ChannelPropertySourceItem CreateItemFor(ChannelInfo value)
        {
            return new ChannelPropertySourceItem(value);
        }

        protected override bool ItemIsForValue(ChannelPropertySourceItem item, ChannelInfo value)
        {
            return item.Value.Index == value.Index;
        }

        protected override ChannelInfo ValueFor(ChannelPropertySourceItem item)
        {
            return item.Value;
        }
    }
}
