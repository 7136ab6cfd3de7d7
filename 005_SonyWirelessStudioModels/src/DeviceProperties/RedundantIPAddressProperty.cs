/*
 * Exposes the receiver's redundant IP address from the common status through the advanced-network
 * property base. The base is told to handle only the RedundantIPAddress notification, which marks
 * the value dirty so that GetValue is read again.
 */
using System.Net;

using Sony.WirelessStudio.Models.DeviceProperties.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class RedundantIPAddressProperty : AdvancedNetworkPropertyBase<IPAddress>
    {
        public RedundantIPAddressProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus)
            : base(configuration, receiverCommand, receiverStatus)
        {
        }

        protected override IPAddress GetValue()
        {
            return DeviceStatus.CommonStatus.RedundantIPAddress;
        }

        protected override bool ValuesEqual(IPAddress value1, IPAddress value2)
        {
            // Because == on IPAddress is reference equality, equal addresses held in distinct
            // IPAddress objects are treated as unequal.
            return value1 == value2;
        }

        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "RedundantIPAddress")
                return true;

            return false;
        }

        /// <summary>
        /// Only RedundantIPAddress marks the value dirty; other names reaching this method are
        /// ignored.
        /// </summary>
        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "RedundantIPAddress")
                MakeValueDirty();
        }
    }
}
