/*
 * Offers the receiver's OutputSwap setting as a list of items for selection. Ordinary items
 * display the enum's display name, while the no-function subclass shows the no-function string.
 * The overrides let the base class build an item from a value, read the value back, create the
 * no-function item and test an item against a value by enum equality.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class OutputSwapSourceItem : ItemsSourceItemBase<OutputSwap>
    {
        public OutputSwapSourceItem( OutputSwap value ) : base( value ) { }

        public override string StringValue { get { return Value.ToDisplayName(); } }
    }

    public class OutputSwapSourceNoFunctionItem : OutputSwapSourceItem
    {
        /// <summary>
        /// The value 0xff cast to OutputSwap only satisfies the base constructor; what is shown
        /// comes from the override below.
        /// </summary>
        public OutputSwapSourceNoFunctionItem() : base((OutputSwap)0xff) { }

        public override string  StringValue { get { return CommonConstants.NoFunction; } }
    }

    public class OutputSwapSource : DevicePropertyItemsSourceBase<OutputSwap, OutputSwapSourceItem>
    {
        /// <summary>
        /// Yields null through the as cast when the fetched property is not a selectable OutputSwap
        /// property.
        /// </summary>
        public OutputSwapSource( IReceiver receiver ) :
            this( receiver.GetProperty(RXPropertyIDs.OutputSwap) as ISelectableDeviceProperty<OutputSwap> )
        {}

        public OutputSwapSource( ISelectableDeviceProperty<OutputSwap> deviceProperty ) : base( deviceProperty, true ) { }

        protected override OutputSwapSourceItem CreateItemFor( OutputSwap value )
        { 
            return new OutputSwapSourceItem( value );
        }

        protected override OutputSwap ValueFor( OutputSwapSourceItem item )
        { 
            return item.Value; 
        }

        protected override OutputSwapSourceItem CreateItemForNoFunction()
        {
            return new OutputSwapSourceNoFunctionItem();
        }
  
        /// <summary>
        /// An item matches only the exact OutputSwap value it wraps.
        /// </summary>
        protected override bool ItemIsForValue( OutputSwapSourceItem item, OutputSwap value )
        { 
            return ( item.Value == value );
        }
    }
}
