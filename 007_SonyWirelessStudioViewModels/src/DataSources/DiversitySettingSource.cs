using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// DiversitySetting source ItemsSourceItem
    /// </summary>
    public class DiversitySettingSourceItem : ItemsSourceItemBase<DiversitySetting>
    {
        public DiversitySettingSourceItem( DiversitySetting value )
            : base( value )
        {
        }

        /// <summary>
        /// Gets value as a string.
        /// </summary>
        /// <seealso cref="Value" />
        public override string StringValue
        {
            get
            {
                return Value.ToDisplayName();
            }
        }
    }

    /// <summary>
    /// DiversitySetting "N/F"  ItemsSourceItem
    /// </summary>
    /// <seealso cref="Sony.WirelessStudio.ViewModels.DataSources.DiversitySettingSourceItem" />
    public class DiversitySettingSourceNoFunctionItem : DiversitySettingSourceItem
    {
        /// <summary>
        /// Uses DiversitySetting.NoFunction itself, not the shared cast byte.
        /// </summary>
        public DiversitySettingSourceNoFunctionItem()
            : base( DiversitySetting.NoFunction )
        {
        }

        public override string StringValue
        {
            get
            {
                // Shows the shared no-function text in place of the enum's own display name.
                return ViewModels.Constants.CommonConstants.NoFunction;
            }
        }
    }

    /// <summary>
    /// DiversitySetting source.
    /// </summary>
    /// <seealso cref="Sony.WirelessStudio.ViewModels.DataSources.DevicePropertyItemsSourceBase<DiversitySetting, DiversitySettingSourceItem>" />
    public class DiversitySettingSource : DevicePropertyItemsSourceBase<DiversitySetting, DiversitySettingSourceItem>
    {
        /// <summary>
        /// Constructs a new instance of <see cref="DiversitySettingSource"/> for the device property specified by <paramref name="receiver" />.
        /// </summary>
        /// <param name="receiver">The receiver.</param>
        public DiversitySettingSource( IReceiver receiver )
            : this( receiver.GetProperty( RXPropertyIDs.DiversitySetting ) as ISelectableDeviceProperty<DiversitySetting> )
        {
        }

        /// <summary>
        /// Constructs a new instance of <see cref="DiversitySettingSource"/> for the specified <paramref name="deviceProperty" />.
        /// </summary>
        /// <param name="deviceProperty">The device property.</param>
        public DiversitySettingSource( ISelectableDeviceProperty<DiversitySetting> deviceProperty )
            : base( deviceProperty, true )
        {
        }

        /// <summary>
        /// Creates the item for the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected override DiversitySettingSourceItem CreateItemFor( DiversitySetting value )
        {
            return new DiversitySettingSourceItem( value );
        }

        /// <summary>
        /// Gets the value for the item.
        /// </summary>
        /// <param name="item">The item.</param>
        /// <returns></returns>
        protected override DiversitySetting ValueFor( DiversitySettingSourceItem item )
        {
            return item.Value;
        }

        protected override DiversitySettingSourceItem CreateItemForNoFunction()
        {
            // The no-function case gets the subclass, so its text differs from a normal item.
            return new DiversitySettingSourceNoFunctionItem();
        }

        protected override bool ItemIsForValue( DiversitySettingSourceItem item, DiversitySetting value )
        {
            return item.Value == value;
        }
    }
}
