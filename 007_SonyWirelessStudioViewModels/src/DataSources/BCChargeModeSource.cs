/*
 * Turns a battery charger's charge-mode device property into a list of selectable items.
 * BCChargeModeSource reads the ChargeMode property from the charger and builds one
 * BCChargeModeSourceItem per value. It maps items back to values by equality. Each item's text
 * comes from the mode's ToDisplayName extension.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Extensions;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class BCChargeModeSourceItem : ItemsSourceItemBase<BCChargeMode>
    {
        public BCChargeModeSourceItem(BCChargeMode value)
            : base(value)
        {
        }

        public override string StringValue { get { return this.Value.ToDisplayName(); } }
    }

    public class BCChargeModeSource : DevicePropertyItemsSourceBase<BCChargeMode, BCChargeModeSourceItem>
    {
        public BCChargeModeSource(
            IBatteryCharger batteryCharger) : this(batteryCharger.GetProperty(BCPropertyIDs.ChargeMode) as ISelectableDeviceProperty<BCChargeMode>)
        {
        }

        public BCChargeModeSource(ISelectableDeviceProperty<BCChargeMode> deviceProperty)
            : base(deviceProperty, shouldUpdateItems: true)
        {
        }

        protected override BCChargeModeSourceItem CreateItemFor(BCChargeMode value)
        {
            return new BCChargeModeSourceItem(value);
        }

        protected override BCChargeMode ValueFor(BCChargeModeSourceItem item)
        {
            return item.Value;
        }

        protected override bool ItemIsForValue(BCChargeModeSourceItem item, BCChargeMode value)
        {
            return item.Value == value;
        }
    }
}
