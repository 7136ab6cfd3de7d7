/*
 * Presents a transmitter lock setting as selectable items, each labelled with the enum's display
 * name. Only a no-data placeholder is defined. In the no-function state, the base default leaves
 * the list empty with index -1. Items are built in the base constructor.
 */
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Pairs a lock value with display text fixed when the item is built.
    /// </summary>
    public class TXLockSourceItem : ItemsSourceItemBase<TXLock>
    {
        private string stringValue;

        public TXLockSourceItem(TXLock value, string stringValue)
            : base(value)
        {
            this.stringValue = stringValue;
        }

        public override string StringValue
        {
            get { return this.stringValue; }
        }
    }

    /// <summary>
    /// Source for Binding value to the Lock control
    /// </summary>
    public class TXLockSource : DevicePropertyItemsSourceBase<TXLock, TXLockSourceItem>
    {
        /// <summary>
        /// Looks up the lock property on the channel and chains to the property constructor.
        /// </summary>
        public TXLockSource(IReceiverChannel receiverChannel)
            : this(receiverChannel.GetProperty(TXPropertyIDs.Lock) as ISelectableDeviceProperty<TXLock>)
        {
        }
        public TXLockSource(ISelectableDeviceProperty<TXLock> deviceProperty)
            : base(deviceProperty, true)
        {
        }

        protected override TXLockSourceItem CreateItemFor(TXLock value)
        {
            return new TXLockSourceItem(value, value.ToDisplayName());
        }

        protected override bool ItemIsForValue(TXLockSourceItem item, TXLock value)
        {
            return item.Value == value;
        }

        protected override TXLock ValueFor(TXLockSourceItem item)
        {
            return item.Value;
        }

        protected override TXLockSourceItem CreateItemForNoData()
        {
            // The placeholder carries 0xFF cast to the enum, with the common no-data text.
            return new TXLockSourceItem((TXLock)0xFF, CommonConstants.NoData);
        }
    }
}
