/*
 * Lists MonitoringMode values as selectable items. Each item shows the enum's display name, and a
 * separate no-function item shows the no-function text instead. The source plugs these item types
 * into the item-list base class: it wraps a value in an item, unwraps it again, and matches an
 * item to a value with plain enum equality.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class MonitoringModeSourceItem : ItemsSourceItemBase<MonitoringMode>
    {
        public MonitoringModeSourceItem( MonitoringMode value ) : base( value ) { }

        public override string StringValue { get { return Value.ToDisplayName(); } }
    }

    public class MonitoringModeSourceNoFunctionItem : MonitoringModeSourceItem
    {
        /// <summary>
        /// The value 0xff cast to the enum only fills the base constructor; the text shown comes
        /// from the override below.
        /// </summary>
        public MonitoringModeSourceNoFunctionItem() : base((MonitoringMode)0xff) { }

        public override string  StringValue { get { return CommonConstants.NoFunction; } }
    }

    public class MonitoringModeSource : DevicePropertyItemsSourceBase<MonitoringMode, MonitoringModeSourceItem>
    {
        /// <summary>
        /// The as cast yields null when the receiver returns a property that is not a selectable
        /// MonitoringMode property.
        /// </summary>
        public MonitoringModeSource( IReceiver receiver ) :
            this( receiver.GetProperty(RXPropertyIDs.MonitoringMode) as ISelectableDeviceProperty<MonitoringMode> )
        {}

        public MonitoringModeSource( ISelectableDeviceProperty<MonitoringMode> deviceProperty ) : base( deviceProperty, true ) { }

        protected override MonitoringModeSourceItem CreateItemFor( MonitoringMode value )
        { 
            return new MonitoringModeSourceItem( value );
        }

        protected override MonitoringMode ValueFor( MonitoringModeSourceItem item )
        { 
            return item.Value; 
        }

        protected override MonitoringModeSourceItem CreateItemForNoFunction()
        {
            return new MonitoringModeSourceNoFunctionItem();
        }
  
        /// <summary>
        /// Enum equality, so an item matches only the exact mode it wraps.
        /// </summary>
        protected override bool ItemIsForValue( MonitoringModeSourceItem item, MonitoringMode value )
        { 
            return ( item.Value == value );
        }
    }
}
