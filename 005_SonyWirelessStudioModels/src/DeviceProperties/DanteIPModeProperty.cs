/*
 * Exposes the receiver's Dante IP mode as an advanced network property. GetValue reads it straight
 * from the common status, and two values match only when the enum values are equal. Only
 * DanteIPMode change notifications are accepted, and each one marks the cached value dirty so that
 * it is read again.
 */
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class DanteIPModeProperty : AdvancedNetworkPropertyBase<IPMode>
    {
        #region Constructors

        public DanteIPModeProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus) : base(configuration, receiverCommand, receiverStatus)
        {}

        #endregion

        #region AdvancedNetworkPropertyBase<IPMode> overrides.

        protected override IPMode GetValue()
        {
            return DeviceStatus.CommonStatus.DanteIPMode;
        }

        protected override bool ValuesEqual(IPMode value1, IPMode value2)
        {
            return value1 == value2;
        }

        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            return propertyName == nameof(ModelInterfaces.IReceiverCommonStatus.DanteIPMode);
        }

        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            // This repeats the filter in ShouldHandleReceiverCommonStatusPropertyChanged, so any
            // other name reaching this method is ignored.
            if (propertyName == nameof(ModelInterfaces.IReceiverCommonStatus.DanteIPMode))
            {
                MakeValueDirty();
            }
        }

        #endregion
    }
}
