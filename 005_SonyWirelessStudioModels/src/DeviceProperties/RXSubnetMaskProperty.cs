/*
 * Exposes the receiver's RX subnet mask, read from the common status, through the shared
 * advanced-network property base. Only a RXSubnetMask notification from the common status is
 * handled, and it marks the value dirty so the base can re-read it through GetValue.
 */
using System.Net;

using Sony.WirelessStudio.Models.DeviceProperties.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class RXSubnetMaskProperty : AdvancedNetworkPropertyBase<IPAddress>
    {
        public RXSubnetMaskProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus)
            : base(configuration, receiverCommand, receiverStatus)
        {
        }

        protected override IPAddress GetValue()
        {
            return DeviceStatus.CommonStatus.RXSubnetMask;
        }

        /// <summary>
        /// IPAddress does not overload ==, so this compares references. Two separate instances
        /// holding the same mask count as different.
        /// </summary>
        protected override bool ValuesEqual(IPAddress value1, IPAddress value2)
        {
            return value1 == value2;
        }

        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "RXSubnetMask")
                return true;

            return false;
        }

        /// <summary>
        /// Marking the value dirty defers the re-read to the base class instead of fetching the
        /// value here.
        /// </summary>
        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "RXSubnetMask")
                MakeValueDirty();
        }
    }
}
