/*
 * Keeps a cached string copy of a string device property for binding. The cache is seeded at
 * construction and refreshed whenever the device's value or no-function state changes. Setting
 * Value updates the cache first and then requests the device change. After a synchronous change
 * the refresh is queued on the dispatcher, and after an asynchronous one it runs when the change
 * task finishes, so the cache ends up showing what the device holds.
 */
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class StandardStringDevicePropertySourceBase<TDeviceProperty> : StandardDevicePropertySourceBase<TDeviceProperty>
        where TDeviceProperty : IDeviceProperty<string>
    {
        private string _value = string.Empty;

        public StandardStringDevicePropertySourceBase( TDeviceProperty prop )
            : base(prop)
        {
            // Reads the property directly, so Value is set before any change event arrives.
            _value = MakeValue( prop );
        }

        public string Value
        {
            get { return _value; }
            set {
                if( SetValue( value ) ) {
                    // The device change is requested only when the new text differs from the
                    // cache.
                    ChangeValue( value );
                }
            }
        }

        private bool SetValue( string value )
        {
            if( _value != value ) {
                _value = value;
                RaisePropertyChanged( () => Value );
                return true;
            }

            return false;
        }

        private void UpdateValue()
        {
            SetValue( MakeValue( DeviceProperty ) );
        }

        private static string MakeValue( TDeviceProperty prop )
        {
            // In the no-function state the device value is not read, and the no-function text is
            // shown instead.
            if( !prop.IsNoFunction ) {
                return prop.Value;
            }
            else {
                return CommonConstants.NoFunction;
            }
        }

        protected override void OnDevicePropertyIsNoFunctionChanged()
        {
            base.OnDevicePropertyIsNoFunctionChanged();
            UpdateValue();
        }

        protected override void OnDevicePropertyValueChanged()
        {
            base.OnDevicePropertyValueChanged();
            UpdateValue();
        }

        protected override void OnChangeValueSync()
        {
            DispatcherHelper.RunAsync( () => {
                UpdateValue();
            } );
        }

        protected override void ValueChangerTask_Finished( ITask<ITaskResult> task )
        {
            UpdateValue();
        }
    }
}
