using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Provides a untyped device property of a registered device (IDevice).
    /// </summary>
    public interface IDeviceProperty
    {
        /// <summary>
        /// Gets the enabled flag that indicates whether device properties of this property can be updated or not.
        /// </summary>
        Boolean IsEnabled { get; }

        /// <summary>
        /// Gets the isNoFuncton flag that indicates whether this has function or not.
        /// </summary>
        Boolean IsNoFunction { get; }

        /// <summary>
        /// Gets the isNoData flag that indicates whether this has data or not.
        /// </summary>
        Boolean IsNoData { get; }
    }
}
