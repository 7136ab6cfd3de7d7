/*
 * Presents a transmitter power-save setting as selectable items labelled "ACTIVE" or "SLEEP". Only
 * a no-data placeholder is defined. In the no-function state, the base default leaves the list
 * empty with index -1. Items are built in the base constructor.
 */
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Source for Binding value of Power Save setting
    /// </summary>
    public class PowerSaveSource : DevicePropertyItemsSourceBase<PowerSave, ItemsSourceItem<PowerSave>>
    {
        /// <summary>
        /// Looks up the power-save property on the channel and chains to the property constructor.
        /// </summary>
        public PowerSaveSource(IReceiverChannel receiverChannel)
            : this(receiverChannel.GetProperty(TXPropertyIDs.PowerSave) as ISelectableDeviceProperty<PowerSave>)
        {
        }

        public PowerSaveSource(ISelectableDeviceProperty<PowerSave> deviceProperty)
            : base(deviceProperty, true)
        {
        }

        protected override ItemsSourceItem<PowerSave> CreateItemFor(PowerSave value)
        {
            return new ItemsSourceItem<PowerSave>(value, PowerSaveToString(value));
        }

        protected override ItemsSourceItem<PowerSave> CreateItemForNoData()
        {
            // The placeholder carries 0xFF cast to the enum, with the common no-data text.
            return new ItemsSourceItem<PowerSave>((PowerSave)0xFF, CommonConstants.NoData);
        }

        protected override bool ItemIsForValue(ItemsSourceItem<PowerSave> item, PowerSave value)
        {
            return item.Value == value;
        }

        protected override PowerSave ValueFor(ItemsSourceItem<PowerSave> item)
        {
            return item.Value;
        }

        private static string PowerSaveToString(PowerSave value)
        {
            // A PowerSave.NoData value among the available values gets the same no-data text as
            // the placeholder. Unlisted members get an empty label.
            switch (value)
            {
                case PowerSave.Active:
                    return "ACTIVE";
                case PowerSave.Sleep:
                    return "SLEEP";
                case PowerSave.NoData:
                    return CommonConstants.NoData;
                default:
                    return string.Empty;
            }
        }
    }
}
