using System;

using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// Dante ID モードプロパティの値ソースクラス。
    /// </summary>
    internal partial class DanteIDModePropertyValueSource : IDevicePropertyValueSource<DanteIDMode>
    {
        // ----------------------------------------------------------------

        internal DanteIDModePropertyValueSource(IReceiverStatus receiverStatus)
        {
            if (receiverStatus == null)
            {
                throw new ArgumentNullException(nameof(receiverStatus));
            }

            ReceiverStatus = receiverStatus;
        }

        // ----------------------------------------------------------------

        private IReceiverStatus ReceiverStatus { get; }

        // ----------------------------------------------------------------

        /// <inheritdoc/>
        public DanteIDMode GetValue()
        {
            return ReceiverStatus.CommonStatus.DanteIDMode;
        }

        /// <inheritdoc/>
        public DanteIDMode GetInvalidValue()
        {
            // Unknown is the marker for an invalid or missing value.
            return DanteIDMode.Unknown;
        }

        /// <inheritdoc/>
        public CommonResult SetValue(DanteIDMode value)
        {
            // No device command is issued. Setting only writes the local status and always reports
            // success.
            return SetLocalValue(value);
        }

        /// <inheritdoc/>
        public CommonResult SetLocalValue(DanteIDMode value)
        {
            ReceiverStatus.CommonStatus.DanteIDMode = value;

            return CommonResult.Succeeded;
        }

        /// <inheritdoc/>
        public CommonResult SendValueToRemove(DanteIDMode value)
        {
            // The engine has no command for this setting, so the value is kept locally, as SetValue does.
            return SetLocalValue(value);
        }
    }
}
