namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Provides a typed device property of a registered device (IDevice).
    /// </summary>
    public interface IDeviceProperty<T> : IDeviceProperty
    {
        /// <summary>
        /// Gets the current value of the device property.
        /// </summary>
        T Value { get; }
    }
}
