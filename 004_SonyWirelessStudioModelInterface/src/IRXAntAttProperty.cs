using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Receiver antenna attenuation; Value holds the full AntAttSet rather than separate A and B
    /// values.
    /// </summary>
    public interface IRXAntAttProperty : IAntAttProperty, IDeviceProperty
    {
        /// <summary>
        /// Returns the current value of property.
        /// </summary>
        AntAttSet Value { get; }
    }
}
