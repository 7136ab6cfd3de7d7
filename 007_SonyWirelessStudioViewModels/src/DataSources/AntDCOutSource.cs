/*
 * Supplies the selectable list of antenna DC output settings for a receiver or portable base unit.
 * Each item shows its value's display name. The no-function entry is a subclass item holding
 * AntDCOut.Unknown, and it shows the shared no-function label instead of a display name.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class AntDCOutSourceItem : ItemsSourceItemBase<AntDCOut>
    {
        #region Constructors

        public AntDCOutSourceItem(AntDCOut value) : base (value)
        {
        }

        #endregion

        #region Overrides of ItemsSourceItemBase<AntDCOut,AntDCOutSourceItem>

        public override string StringValue
        {
            get
            {
                return Value.ToDisplayName();
            }
        }

        #endregion
    }

    /// <summary>
    /// Only this subclass shows the no-function text; a plain item built for Unknown still shows
    /// Unknown's display name.
    /// </summary>
    public class AntDCOutSourceNoFunctionItem : AntDCOutSourceItem
    {
        public AntDCOutSourceNoFunctionItem()
            : base(AntDCOut.Unknown)
        {
        }

        public override string StringValue
        {
            get { return CommonConstants.NoFunction; }
        }
    }

    public class AntDCOutSource : DevicePropertyItemsSourceBase<AntDCOut, AntDCOutSourceItem>
    {
        #region Constructors

        /// <summary>
        /// Both device constructors fetch the property with an as-cast, so a missing or differently
        /// typed property is passed on as null.
        /// </summary>
        public AntDCOutSource(IReceiver receiver)
            : this(receiver.GetProperty(RXPropertyIDs.AntDCOut) as ISelectableDeviceProperty<AntDCOut>)
        {
        }

        public AntDCOutSource(IPortableBaseUnit pbUnit)
            : this(pbUnit.GetProperty(PBPropertyIDs.AntDCOut) as ISelectableDeviceProperty<AntDCOut>)
        {
        }

        public AntDCOutSource(ISelectableDeviceProperty<AntDCOut> deviceProperty)
            : base(deviceProperty, true)
        {
        }

        public AntDCOutSource()
        {
        }

        #endregion

        #region Overrides of DevicePropertyItemsSourceBase<AntDCOut,AntDCOutSourceItem>

        protected override AntDCOutSourceItem CreateItemFor(AntDCOut value)
        {
            return new AntDCOutSourceItem(value);
        }

        protected override AntDCOutSourceItem CreateItemForNoFunction()
        {
            return new AntDCOutSourceNoFunctionItem();
        }

        /// <summary>
        /// Matching compares values only, so the no-function item also matches AntDCOut.Unknown.
        /// </summary>
        protected override bool ItemIsForValue(AntDCOutSourceItem item, AntDCOut value)
        {
            return item.Value == value;
        }

        /// <summary>
        /// Reading the no-function item back yields AntDCOut.Unknown.
        /// </summary>
        protected override AntDCOut ValueFor(AntDCOutSourceItem item)
        {
            return item.Value;
        }

        #endregion
    }
}
