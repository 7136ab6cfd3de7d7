/*
 * Shows one IP address device property as display text, or the no-function marker when the
 * property reports no function. A change to the underlying value is passed on as a StringValue
 * notification, because that text is derived from it.
 */
using System.Net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class IPAddressSource : DevicePropertySourceBase<IDeviceProperty<IPAddress>>
    {
        public IPAddressSource(IDevice device, string devicePropertyID) : base(device.GetProperty(devicePropertyID) as IDeviceProperty<IPAddress>)
        {
        }

        /// <summary>
        /// Builds a source with no device behind it, backed by the shared read-only placeholder
        /// below.
        /// </summary>
        public IPAddressSource() :
            base(NoFunctionProperty)
        {
        }

        public string StringValue
        {
            get
            {
                if (DeviceProperty.IsNoFunction)
                {
                    return CommonConstants.NoFunction;
                }
                else
                {
                    return DeviceProperty.Value.ToString();
                }
            }
        }

        protected override void OnDevicePropertyValueChanged()
        {
            RaisePropertyChanged("StringValue");
        }

        private static readonly IDeviceProperty<IPAddress> NoFunctionProperty =
            new ReadOnlyDeviceProperty<IPAddress>(false, true, false, IPAddress.None);
    }
}
