using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Provides a feature of a registered device (IDevice).
    /// </summary>
    public interface IDeviceFeature
    {
        /// <summary>
        /// Gets the enabled flag that indicates whether this function can be performed or not.
        /// </summary>
        Boolean IsEnabled { get; }

        /// <summary>
        /// Gets the isNoFuncton flag that indicates whether this has function or not.
        /// </summary>
        Boolean IsNoFunction { get; }
    }
}
