/*
 * Exposes the receiver's redundant subnet mask from the common status through the advanced-network
 * property base. Only a RedundantSubnetMask change in the common status is accepted, and it marks
 * the value dirty so that the base fetches it again through GetValue.
 */
using System.Net;

using Sony.WirelessStudio.Models.DeviceProperties.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class RedundantSubnetMaskProperty : AdvancedNetworkPropertyBase<IPAddress>
    {
        public RedundantSubnetMaskProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus)
            : base(configuration, receiverCommand, receiverStatus)
        {
        }

        protected override IPAddress GetValue()
        {
            return DeviceStatus.CommonStatus.RedundantSubnetMask;
        }

        protected override bool ValuesEqual(IPAddress value1, IPAddress value2)
        {
            // IPAddress has no == overload, so this is reference equality, and two objects
            // carrying the same mask are considered different.
            return value1 == value2;
        }

        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "RedundantSubnetMask")
                return true;

            return false;
        }

        /// <summary>
        /// The name is checked again here, so any other property name leaves the value untouched.
        /// </summary>
        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "RedundantSubnetMask")
                MakeValueDirty();
        }
    }
}
