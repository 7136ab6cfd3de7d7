/*
 * Wraps a device's selectable model property, taken from either a receiver or a portable base
 * unit, as a list of items for the shared property-items base class. That base class calls back
 * here to build items, match them to values and read values back out. A dedicated item stands for
 * the no-function choice.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Placeholder item built on DeviceModelInfo.Void that shows the no-function text instead of a
    /// model name.
    /// </summary>
    public class PropertyDeviceModelSourceNoFunctionItem : PropertyDeviceModelSourceItem
    {
        public PropertyDeviceModelSourceNoFunctionItem()
            : base(DeviceModelInfo.Void)
        {
        }

        public override string StringValue
        {
            get
            {
                return CommonConstants.NoFunction;
            }
        }
    }

    public class PropertyDeviceModelSource : DevicePropertyItemsSourceBase<IDeviceModelInfo, PropertyDeviceModelSourceItem>
    {
        public PropertyDeviceModelSource(IReceiver receiver)
            : base(receiver.GetProperty(RXPropertyIDs.Model) as ISelectableDeviceProperty<IDeviceModelInfo>, true)
        {
        }

        public PropertyDeviceModelSource(IPortableBaseUnit pbUnit)
            : base(pbUnit.GetProperty(PBPropertyIDs.BaseUnitType) as ISelectableDeviceProperty<IDeviceModelInfo>, true)
        {
        }

        public PropertyDeviceModelSource()
            : base()
        {
        }

        protected override PropertyDeviceModelSourceItem CreateItemFor(IDeviceModelInfo value)
        {
            return new PropertyDeviceModelSourceItem(value);
        }

        protected override bool ItemIsForValue(PropertyDeviceModelSourceItem item, IDeviceModelInfo value)
        {
            // Matches on Type alone, so two model infos with the same Type resolve to the same
            // item.
            return item.Value.Type == value.Type;
        }

        protected override IDeviceModelInfo ValueFor(PropertyDeviceModelSourceItem item)
        {
            return item.Value;
        }

        protected override PropertyDeviceModelSourceItem CreateItemForNoFunction()
        {
            return new PropertyDeviceModelSourceNoFunctionItem();
        }
    }
}
