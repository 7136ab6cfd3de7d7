using Sony.WirelessStudio.Toolkit;
using ModelInterfaces = Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Internal
{
    /// <summary>
    /// Statistics summary.
    /// </summary>
    internal interface IReceiverStatus : ModelInterfaces.IReceiverStatus, ModelInterfaces.IDeviceStatus
    {
        /// <summary>
        /// Gets or sets scanning state of the device.
        /// </summary>
        ChannelScanState ChannelScanState { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the device is a spectrum scan target.
        /// </summary>
        bool IsSpectrumScanTarget { get; set; }

        /// <summary>
        /// Error detected flag.
        /// TRUE of this property means regional error has detected during scanning of this device.
        /// Reset this flag before scanning.
        /// </summary>
        bool RegionErrorDetected { get; set; }

        /// <summary>
        /// UnsupportedVersionDetected flag.
        /// True of UnsupportedVersionDetected indicates that unsupported version of transmitter has detected.
        /// Reset this flag before scanning.
        /// </summary>
        bool UnsupportedVersionDetected { get; set; }
    }
}
