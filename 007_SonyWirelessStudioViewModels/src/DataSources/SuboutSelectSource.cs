/*
 * Presents the receiver's SuboutSelect property as selectable items. Each ordinary item shows the
 * enum's display name, and a no-function item shows the no-function text. The overrides let the
 * base class wrap a value in an item, unwrap it, create the no-function item and match an item to
 * a value by enum equality.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class SuboutSelectSourceItem : ItemsSourceItemBase<SuboutSelect>
    {
        public SuboutSelectSourceItem( SuboutSelect value ) : base( value ) { }

        public override string StringValue { get { return Value.ToDisplayName(); } }
    }

    public class SuboutSelectSourceNoFunctionItem : SuboutSelectSourceItem
    {
        /// <summary>
        /// The value 0xff cast to SuboutSelect only fills the base constructor; the display text
        /// comes from the override.
        /// </summary>
        public SuboutSelectSourceNoFunctionItem() : base((SuboutSelect)0xff) { }

        public override string  StringValue { get { return CommonConstants.NoFunction; } }
    }

    public class SuboutSelectSource : DevicePropertyItemsSourceBase<SuboutSelect, SuboutSelectSourceItem>
    {
        /// <summary>
        /// The as cast gives null when the fetched property is not a selectable SuboutSelect
        /// property.
        /// </summary>
        public SuboutSelectSource( IReceiver receiver ) :
            this( receiver.GetProperty(RXPropertyIDs.SuboutSelect) as ISelectableDeviceProperty<SuboutSelect> )
        {}

        public SuboutSelectSource( ISelectableDeviceProperty<SuboutSelect> deviceProperty ) : base( deviceProperty, true ) { }

        protected override SuboutSelectSourceItem CreateItemFor( SuboutSelect value )
        { 
            return new SuboutSelectSourceItem( value );
        }

        protected override SuboutSelect ValueFor( SuboutSelectSourceItem item )
        { 
            return item.Value; 
        }

        protected override SuboutSelectSourceItem CreateItemForNoFunction()
        {
            return new SuboutSelectSourceNoFunctionItem();
        }
  
        /// <summary>
        /// An item matches only the SuboutSelect value it was created with.
        /// </summary>
        protected override bool ItemIsForValue( SuboutSelectSourceItem item, SuboutSelect value )
        { 
            return ( item.Value == value );
        }
    }
}
