using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Network section of Config.dwl; every value is read-only.
    /// </summary>
    public interface IDwlNcNetwork
    {
        /// <summary>
        /// Timeout.
        /// </summary>
        Int32 Timeout { get; }

        /// <summary>
        /// StatusInterval.
        /// </summary>
        Int32 StatusInterval { get; }

        /// <summary>
        /// StatusInterval for PB.
        /// </summary>
        Int32 StatusIntervalforPB { get; }

        /// <summary>
        /// Retry.
        /// </summary>
        Int32 Retry { get; }

        /// <summary>
        /// DetectDeviceCount.
        /// </summary>
        Int32 DetectDeviceCount { get; }

        /// <summary>
        /// DetectDeviceInterval.
        /// </summary>
        Int32 DetectDeviceInterval { get; }

        /// <summary>
        /// Available networks.
        /// </summary>
        String AvailableNetworks { get; }
    }
}
