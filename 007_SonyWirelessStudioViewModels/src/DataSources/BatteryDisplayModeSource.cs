/*
 * Turns a receiver channel's battery-display device property into selectable items, each holding a
 * mode and its shown text. Unlike items that compute their text from their value, these items
 * store the text given when they are created. That lets the no-data entry hold
 * BatteryDisplayMode.None while showing CommonConstants.NoData. Items map back to values by
 * equality.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Extensions;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class BatteryDisplayModeSourceItem : ItemsSourceItemBase<BatteryDisplayMode>
    {
        private string stringValue;

        public BatteryDisplayModeSourceItem(BatteryDisplayMode value, string stringValue)
            : base(value)
        {
            this.stringValue = stringValue;
        }

        public override string StringValue { get { return this.stringValue; } }
    }

    public class BatteryDisplayModeSource : DevicePropertyItemsSourceBase<BatteryDisplayMode, BatteryDisplayModeSourceItem>
    {
        public BatteryDisplayModeSource(
            IReceiverChannel receiverChannel) : this(receiverChannel.GetProperty(TXPropertyIDs.BatteryDisplay) as ISelectableDeviceProperty<BatteryDisplayMode>)
        {
        }

        public BatteryDisplayModeSource(ISelectableDeviceProperty<BatteryDisplayMode> deviceProperty)
            : base(deviceProperty, shouldUpdateItems: true)
        {
        }

        protected override BatteryDisplayModeSourceItem CreateItemFor(BatteryDisplayMode value)
        {
            // The text is fixed at creation from the mode's display name and does not follow later
            // changes.
            return new BatteryDisplayModeSourceItem(value, BatteryDisplayModeExtension.ToDisplayName(value));
        }

        /// <summary>
        /// The "no data" entry uses BatteryDisplayMode.None, so it never equals a real mode in
        /// ItemIsForValue.
        /// </summary>
        protected override BatteryDisplayModeSourceItem CreateItemForNoData()
        {
            return new BatteryDisplayModeSourceItem(BatteryDisplayMode.None, CommonConstants.NoData);
        }

        protected override bool ItemIsForValue(BatteryDisplayModeSourceItem item, BatteryDisplayMode value)
        {
            return item.Value == value;
        }

        protected override BatteryDisplayMode ValueFor(BatteryDisplayModeSourceItem item)
        {
            return item.Value;
        }
    }
}
