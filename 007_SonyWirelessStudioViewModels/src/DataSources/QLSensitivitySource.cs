/*
 * Supplies the selectable items for a device's QL sensitivity property. The property is taken from
 * a receiver or a portable base unit, each by its own property ID. The overrides label each enum
 * value with its display name, match items by value, and build the placeholder item used when
 * there is no function.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class QLSensitivitySource : DevicePropertyItemsSourceBase<QLSensitivity, ItemsSourceItem<QLSensitivity>>
    {
        public QLSensitivitySource(IReceiver receiver)
            : base(receiver.GetProperty(RXPropertyIDs.QLSensitivity) as ISelectableDeviceProperty<QLSensitivity>, true)
        {
        }

        public QLSensitivitySource(IPortableBaseUnit portableBaseUnit)
            : base(portableBaseUnit.GetProperty(PBPropertyIDs.QLSensitivity) as ISelectableDeviceProperty<QLSensitivity>, true)
        {
        }

        /// <summary>
        /// Uses the base's parameterless constructor, so no device property is attached.
        /// </summary>
        public QLSensitivitySource()
        {
        }

        protected override ItemsSourceItem<QLSensitivity> CreateItemFor(QLSensitivity value)
        {
            return new ItemsSourceItem<QLSensitivity>(value, value.ToDisplayName());
        }

        /// <summary>
        /// Items match by their enum value alone, not by display text.
        /// </summary>
        protected override bool ItemIsForValue(ItemsSourceItem<QLSensitivity> item, QLSensitivity value)
        {
            return item.Value == value;
        }

        protected override QLSensitivity ValueFor(ItemsSourceItem<QLSensitivity> item)
        {
            return item.Value;
        }

        protected override ItemsSourceItem<QLSensitivity> CreateItemForNoFunction()
        {
            // NoFunction is only the value attached to the placeholder item; its text is the no-function
            // marker.
            return new ItemsSourceItem<QLSensitivity>(QLSensitivity.NoFunction, CommonConstants.NoFunction);
        }
    }
}
