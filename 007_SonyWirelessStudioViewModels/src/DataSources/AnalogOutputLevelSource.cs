/*
 * Supplies the selectable list of analog output levels for a receiver channel or a portable base
 * unit, wrapping each AnalogOutputLevel in an item that shows its display name. The source
 * overrides its generic base's hooks for creating items, creating the no-function item, matching
 * items to values and reading values back. AnalogOutputLevel.NoFunction serves as the no-function
 * value and is shown with the shared no-function text.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class AnalogOutputLevelSourceItem : ItemsSourceItemBase<AnalogOutputLevel>
    {
        #region Constructors

        public AnalogOutputLevelSourceItem(AnalogOutputLevel value)
            : base(value)
        {
        }

        #endregion

        #region Overrides of ItemsSourceItemBase<AnalogOutputLevel,AnalogOutputLevelSourceItem>

        public override string StringValue
        {
            get
            {
                // NoFunction has its own text, so the item built by CreateItemForNoFunction reads
                // as the shared no-function label.
                if (Value == AnalogOutputLevel.NoFunction) return CommonConstants.NoFunction;
                
                return Value.ToDisplayName();
            }
        }

        #endregion
    }

    public class AnalogOutputLevelSource : DevicePropertyItemsSourceBase<AnalogOutputLevel, AnalogOutputLevelSourceItem>
    {
        #region Constructors

        /// <summary>
        /// Both device constructors fetch the property with an as-cast, so a missing or differently
        /// typed property is passed on as null.
        /// </summary>
        public AnalogOutputLevelSource(IReceiverChannel receiverChannel)
            : this(receiverChannel.GetProperty(RXPropertyIDs.AnalogOutputLevel) as ISelectableDeviceProperty<AnalogOutputLevel>)
        {
        }

        public AnalogOutputLevelSource(IPortableBaseUnit pbUnit)
            : this(pbUnit.GetProperty(PBPropertyIDs.AnalogOutputLevel) as ISelectableDeviceProperty<AnalogOutputLevel>)
        {
        }

        public AnalogOutputLevelSource(ISelectableDeviceProperty<AnalogOutputLevel> deviceProperty)
            : base(deviceProperty, true)
        {
        }

        /// <summary>
        /// Passes no device property to the base.
        /// </summary>
        public AnalogOutputLevelSource()
        {
        }

        #endregion

        #region Overrides of DevicePropertyItemsSourceBase<AnalogOutputLevel,AnalogOutputLevelSourceItem>

        protected override AnalogOutputLevelSourceItem CreateItemFor(AnalogOutputLevel value)
        {
            return new AnalogOutputLevelSourceItem(value);
        }

        protected override AnalogOutputLevelSourceItem CreateItemForNoFunction()
        {
            return new AnalogOutputLevelSourceItem(AnalogOutputLevel.NoFunction);
        }

        protected override bool ItemIsForValue(AnalogOutputLevelSourceItem item, AnalogOutputLevel value)
        {
            // Matching compares values only, so the no-function item also matches
            // AnalogOutputLevel.NoFunction.
            return item.Value == value;
        }

        protected override AnalogOutputLevel ValueFor(AnalogOutputLevelSourceItem item)
        {
            return item.Value;
        }

        #endregion
    }
}
