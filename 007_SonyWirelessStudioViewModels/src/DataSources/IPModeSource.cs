/*
 * Shows one IP mode property of a receiver as its display name, or the no-function marker when the
 * property reports no function.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class IPModeSource : DevicePropertySourceBase<IDeviceProperty<IPMode>>
    {
        /// <summary>
        /// The property is looked up by ID and cast with as, so a property of another value type
        /// reaches the base as null.
        /// </summary>
        public IPModeSource(IReceiver receiver, string devicePropertyID)
            : base(receiver.GetProperty(devicePropertyID) as IDeviceProperty<IPMode>)
        {
        }

        public string StringValue
        {
            get
            {
                if (DeviceProperty.IsNoFunction)
                {
                    return Constants.CommonConstants.NoFunction;
                }
                return DeviceProperty.Value.ToDisplayName();
            }
        }

        /// <summary>
        /// StringValue is derived from the property value, so its change notification is raised here.
        /// </summary>
        protected override void OnDevicePropertyValueChanged()
        {
            RaisePropertyChanged("StringValue");
        }
    }
}
