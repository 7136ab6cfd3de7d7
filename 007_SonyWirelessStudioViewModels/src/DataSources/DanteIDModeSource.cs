/*
 * Builds the selectable list for a receiver's DanteIDMode property, with one DanteIDModeItem per
 * value and items matched to values by equality.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class DanteIDModeSource : DevicePropertyItemsSourceBase<DanteIDMode, DanteIDModeItem>
    {
        internal DanteIDModeSource( IReceiver receiver )
            : base( receiver.GetProperty( RXPropertyIDs.DanteIDMode ) as ISelectableDeviceProperty<DanteIDMode>, true )
        {
        }

        protected override DanteIDModeItem CreateItemFor( DanteIDMode value )
        {
            return new DanteIDModeItem( value );
        }

        protected override bool ItemIsForValue( DanteIDModeItem item, DanteIDMode value )
        {
            return item.Value == value;
        }

        protected override DanteIDMode ValueFor( DanteIDModeItem item )
        {
            return item.Value;
        }

        protected override DanteIDModeItem CreateItemForNoFunction()
        {
            // The no-function item holds CommonConstants.NoFunctionCastByte cast to DanteIDMode,
            // so it compares equal to a property value with that number.
            return new DanteIDModeItem( (DanteIDMode)CommonConstants.NoFunctionCastByte );
        }
    }
}
