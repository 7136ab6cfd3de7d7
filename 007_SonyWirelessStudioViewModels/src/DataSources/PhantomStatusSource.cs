/*
 * Presents a transmitter phantom-power setting as selectable items, each labelled with the enum's
 * display name. Items are built in the base constructor, since building them needs no field of
 * this class. In the no-function and no-data states, a single placeholder shows the matching
 * common text.
 */
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Source for Binding value to the PHANTOM POWER control
    /// </summary>
    public class PhantomStatusSource : DevicePropertyItemsSourceBase<PhantomStatus, ItemsSourceItem<PhantomStatus>>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PhantomStatusSource"/> class.
        /// </summary>
        /// <param name="deviceProperty">valid IDeviceProperty interface</param>
        public PhantomStatusSource(ISelectableDeviceProperty<PhantomStatus> deviceProperty)
            : base(deviceProperty, true)
        {
        }

        /// <summary>
        /// Looks up the phantom-power property on the channel and builds the items immediately.
        /// </summary>
        public PhantomStatusSource(IReceiverChannel receiverChannel)
            : base(receiverChannel.GetProperty(TXPropertyIDs.PhantomStatus) as ISelectableDeviceProperty<PhantomStatus>, true)
        {
        }

        protected override ItemsSourceItem<PhantomStatus> CreateItemFor(PhantomStatus value)
        {
            // The label comes from the enum's ToDisplayName extension.
            return new ItemsSourceItem<PhantomStatus>(value, value.ToDisplayName());
        }

        protected override ItemsSourceItem<PhantomStatus> CreateItemForNoFunction()
        {
            // Both placeholders carry 0xFF cast to the enum and differ only in their text.
            return new ItemsSourceItem<PhantomStatus>((PhantomStatus)0xFF, CommonConstants.NoFunction);
        }

        protected override ItemsSourceItem<PhantomStatus> CreateItemForNoData()
        {
            return new ItemsSourceItem<PhantomStatus>((PhantomStatus)0xFF, CommonConstants.NoData);
        }

        protected override PhantomStatus ValueFor(ItemsSourceItem<PhantomStatus> item)
        {
            return item.Value;
        }

        protected override bool ItemIsForValue(ItemsSourceItem<PhantomStatus> item, PhantomStatus value)
        {
            return item.Value == value;
        }
    }
}
