/*
 * Turns the receiver's RXSettingLock property into a list of items for selection. Regular items
 * show the enum's display name; the no-function subclass replaces that text with the no-function
 * string. The overrides let the base class build an item from a value, read the value back, make
 * the no-function item and test an item against a value.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class RXSettingLockSourceItem : ItemsSourceItemBase<RXSettingLock>
    {
        public RXSettingLockSourceItem( RXSettingLock value ) : base( value ) { }

        public override string StringValue { get { return Value.ToDisplayName(); } }
    }

    public class RXSettingLockSourceNoFunctionItem : RXSettingLockSourceItem
    {
        /// <summary>
        /// The value 0xff cast to RXSettingLock is passed only to fill the base constructor; the
        /// text shown comes from the override.
        /// </summary>
        public RXSettingLockSourceNoFunctionItem() : base((RXSettingLock)0xff) { }

        public override string  StringValue { get { return CommonConstants.NoFunction; } }
    }

    public class RXSettingLockSource : DevicePropertyItemsSourceBase<RXSettingLock, RXSettingLockSourceItem>
    {
        /// <summary>
        /// The as cast gives null when the receiver's property is not a selectable RXSettingLock
        /// property.
        /// </summary>
        public RXSettingLockSource( IReceiver receiver ) :
            this( receiver.GetProperty(RXPropertyIDs.RXSettingLock) as ISelectableDeviceProperty<RXSettingLock> )
        {}

        public RXSettingLockSource( ISelectableDeviceProperty<RXSettingLock> deviceProperty ) : base( deviceProperty, true ) { }

        protected override RXSettingLockSourceItem CreateItemFor( RXSettingLock value )
        { 
            return new RXSettingLockSourceItem( value );
        }

        protected override RXSettingLock ValueFor( RXSettingLockSourceItem item )
        { 
            return item.Value; 
        }

        protected override RXSettingLockSourceItem CreateItemForNoFunction()
        {
            return new RXSettingLockSourceNoFunctionItem();
        }
  
        /// <summary>
        /// Enum equality, so an item matches only its own value.
        /// </summary>
        protected override bool ItemIsForValue( RXSettingLockSourceItem item, RXSettingLock value )
        { 
            return ( item.Value == value );
        }
    }
}
