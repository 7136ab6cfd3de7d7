/*
 * Exposes the receiver's Dante subnet mask as a network property whose value is read from the
 * common status. Only changes to the status's DanteSubnetMask property pass the filter. Each such
 * change marks the value dirty, so it is read again through GetValue.
 */
using System.Net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class DanteSubnetMaskProperty : AdvancedNetworkPropertyBase<IPAddress>
    {
        // コンストラクタ
        public DanteSubnetMaskProperty(
            IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus) :
                base(configuration, receiverCommand, receiverStatus)
        {
        }

        // オーバーライド
        protected override IPAddress GetValue()
        {
            return DeviceStatus.CommonStatus.DanteSubnetMask;
        }

        // オーバーライド
        protected override bool ValuesEqual(IPAddress value1, IPAddress value2)
        {
            return value1 == value2;
        }

        // オーバーライド
        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            // Every other common-status property name returns false, so those changes never reach
            // OnReceiverCommonStatusPropertyChanged.
            if (propertyName == "DanteSubnetMask")
            {
                return true;
            }

            return false;
        }

        // オーバーライド
        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "DanteSubnetMask")
            {
                MakeValueDirty();
            }
        }
    }
}
