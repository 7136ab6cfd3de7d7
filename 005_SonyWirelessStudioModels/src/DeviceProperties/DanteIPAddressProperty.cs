/*
 * Supplies the Dante IP address from the receiver's common status as an advanced network property
 * value. Only DanteIPAddress changes in the common status mark the value dirty, so it is read
 * again through GetValue.
 */
namespace Sony.WirelessStudio.Models.DeviceProperties
{
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Models.DeviceProperties.Utilities;
    using System.Net;

    internal class DanteIPAddressProperty : AdvancedNetworkPropertyBase<IPAddress>
    {
        public DanteIPAddressProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus)
            : base(configuration, receiverCommand, receiverStatus)
        {
        }

        protected override IPAddress GetValue()
        {
            return this.DeviceStatus.CommonStatus.DanteIPAddress;
        }

        protected override bool ValuesEqual(IPAddress value1, IPAddress value2)
        {
            // IPAddress does not overload ==, so this compares references. A new IPAddress object
            // with the same address counts as a change.
            return value1 == value2;
        }

        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "DanteIPAddress")
            {
                return true;
            }

            return false;
        }

        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "DanteIPAddress")
            {
                this.MakeValueDirty();
            }
        }
    }
}
