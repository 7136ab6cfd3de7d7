using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// This interface indicates spectrum channel scanning results.
    /// </summary>
    public interface ISpectrumChannelScanResult : IChannelScanResult
    {
        /// <summary>
        /// Detected items.
        /// </summary>
        IEnumerable<ChannelScanDetectedItem> DetectedItems { get; }
    }
}
