namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Provides a typed device property of a registered device (IDevice).
    /// </summary>
    public interface IDevicePropertyEditor<T>
    {
        /// <summary>
        /// Sets the specified direct value to the device property.
        /// </summary>
        /// <param name="value">Value to set to the the device property.</param>
        void SetValue(T value);
    }
}
