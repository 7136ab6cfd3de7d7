using System;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides data for the ProgressChanged event.
    /// </summary>
    public class EngineProgressEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets progress numerator.
        /// </summary>
        public int ProgressNumerator { get; set; }

        /// <summary>
        /// Gets or sets progress denominator.
        /// </summary>
        public int ProgressDenominator { get; set; }
    }

    /// <summary>
    /// Provides data for basic device events.
    /// </summary>
    public class EngineBasicDeviceEventArgs : EventArgs
    {
        /// <summary>
        /// Gets or sets a handle of the device.
        /// </summary>
        public uint Handle { get; set; }
    }

    /// <summary>
    /// Provides data for the DeviceRegistrationChanged event.
    /// </summary>
    public class EngineDeviceRegistrationEventArgs : EngineBasicDeviceEventArgs
    {
        /// <summary>
        /// Gets or sets device type.
        /// </summary>
        public int DeviceType { get; set; }
    }

    /// <summary>
    /// Provides data for the DeviceUpdatedAlmostAll event.
    /// </summary>
    public class EngineDeviceUpdatedAlmostAllEventArgs : EngineBasicDeviceEventArgs
    {
        /// <summary>
        /// Gets or sets update information mask of the device.
        /// </summary>
        public int UpdateInfoMask { get; set; }
    }

    /// <summary>
    /// Provides data for the DeviceDeadOrAlive event.
    /// </summary>
    public class EngineDeviceDeadOrAliveEventArgs : EngineBasicDeviceEventArgs
    {
        /// <summary>
        /// Gets or sets a value indicating whether the device is alive.
        /// </summary>
        public bool Alive { get; set; }
    }
}
