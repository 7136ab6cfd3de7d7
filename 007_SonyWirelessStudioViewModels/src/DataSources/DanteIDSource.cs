using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Utilities;
using System.Runtime.CompilerServices;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    /// <summary>
    /// Dante ID Source
    /// </summary>
    public class DanteIDSource : StandardDevicePropertySourceBase<IDeviceProperty<string>>, IStringSource
    {
        private string value = string.Empty;

        /// <summary>
        /// Constructs a new instance of <see cref="DanteIDSource"/>.
        /// </summary>
        /// <param name="receiver">The device.</param>
        public DanteIDSource( IReceiver receiver )
            : base( receiver.GetProperty( RXPropertyIDs.DanteID ) as IDeviceProperty<string> )
        {
            // Loads the starting text right away, so the field never stays empty when a property
            // is present.
            UpdateValue();
        }

        /// <summary>
        /// Gets/sets the value.
        /// </summary>
        public string Value
        {
            get
            {
                return value;
            }
            set
            {
                // The change is sent to the device only when the text actually differs; setting
                // the same text sends nothing.
                if (SetValue( value ))
                {
                    (this).ChangeValue<string>( value );
                }
            }
        }

        /// <summary>
        /// Sets the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        private bool SetValue( string value )
        {
            if (this.value != value)
            {
                this.value = value;
                RaisePropertyChanged( "Value" );
                return true;
            }
            return false;
        }

        /// <summary>
        /// Updates the value.
        /// </summary>
        private void UpdateValue()
        {
            SetValue( GetSourceValue() );
        }

        /// <summary>
        /// Gets the source value.
        /// </summary>
        /// <returns></returns>
        private string GetSourceValue()
        {
            // A missing property and a property with no function both show the same no-function
            // text.
            if (IsEmptyDeviceProperty)
            {
                return CommonConstants.NoFunction;
            }

            if (DeviceProperty.IsNoFunction)
            {
                return CommonConstants.NoFunction;
            }

            return DeviceProperty.Value;
        }

        /// <summary>
        /// Raises the <see cref="E:DevicePropertyIsNoFunctionChanged"/> event.
        /// </summary>
        protected override void OnDevicePropertyIsNoFunctionChanged()
        {
            base.OnDevicePropertyIsNoFunctionChanged();
            UpdateValue();
        }

        /// <summary>
        /// Called when DevicePropertyValueChanged event is raised.
        /// </summary>
        protected override void OnDevicePropertyValueChanged()
        {
            base.OnDevicePropertyValueChanged();
            UpdateValue();
        }

        /// <summary>
        /// Called when <see cref="ChangeValue" /> has done synchronously.
        /// </summary>
        protected override void OnChangeValueSync()
        {
            // After a synchronous change the text is read back from the property, which can
            // replace what the user typed.
            UpdateValue();
        }

        /// <summary>
        /// The handler of <see cref="ViewModelBase.DeviceProperty"/>'s ValueChangerTask's Finished event.
        /// </summary>
        /// <param name="task">The task</param>
        protected override void ValueChangerTask_Finished( ModelInterfaces.ITask<ModelInterfaces.ITaskResult> task )
        {
            // When the change task finishes, successful or not, the shown text follows the device
            // value.
            UpdateValue();
        }

        private static readonly ILog Log = LogUtility.GetLogger( typeof( DanteIDSource ) );
    }
}
