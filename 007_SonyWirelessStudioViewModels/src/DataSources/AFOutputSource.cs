/*
 * Supplies the selectable list of AF output choices for one receiver channel, wrapping each
 * AFOutput value in an item that shows the value's display name. The source overrides four hooks
 * of its generic base: building an item for a value, building the no-function item, reading a
 * value back from an item, and matching an item to a value. AFOutput.Unknown serves as the
 * no-function value.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class AFOutputSource : DevicePropertyItemsSourceBase<AFOutput, AFOutputSourceItem>
    {
        #region Constructors

        /// <summary>
        /// Looks up the channel's AF output property with an as-cast, so a missing or differently
        /// typed property is passed on as null.
        /// </summary>
        public AFOutputSource(IReceiverChannel receiverChannel)
            : this(receiverChannel.GetProperty(RXPropertyIDs.AFOutput) as ISelectableDeviceProperty<AFOutput>)
        {
        }

        public AFOutputSource(ISelectableDeviceProperty<AFOutput> deviceProperty)
            : base(deviceProperty, true)
        {
        }

        #endregion

        #region Overrides of DevicePropertyItemsSourceBase<AFOutput,AFOutputSourceItem>

        protected override AFOutputSourceItem CreateItemFor(AFOutput value)
        {
            return new AFOutputSourceItem(value);
        }

        protected override AFOutputSourceItem CreateItemForNoFunction()
        {
            return new AFOutputSourceItem(AFOutput.Unknown);
        }

        protected override AFOutput ValueFor(AFOutputSourceItem item)
        {
            return item.Value;
        }

        /// <summary>
        /// Matching compares values only, so the no-function item also matches AFOutput.Unknown.
        /// </summary>
        protected override bool ItemIsForValue(AFOutputSourceItem item, AFOutput value)
        {
            return item.Value == value;
        }

        #endregion
    }

    public class AFOutputSourceItem : ItemsSourceItemBase<AFOutput>
    {
        #region Constructors

        public AFOutputSourceItem(AFOutput value)
            : base(value)
        {
        }

        #endregion

        #region Overrides of ItemsSourceItemBase<AFOutput,AFOutputSourceItem>

        public override string StringValue
        {
            get
            {
                // Unknown gets the shared no-function text rather than its display name, so the
                // item from CreateItemForNoFunction reads as no-function.
                if (Value == AFOutput.Unknown) return CommonConstants.NoFunction;

                return Value.ToDisplayName();
            }
        }

        #endregion
    }
}
