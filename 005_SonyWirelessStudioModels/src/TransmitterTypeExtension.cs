using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Defines extension methods for <see cref="TransmitterType"/>.
    /// </summary>
    internal static class TransmitterTypeExtension
    {
        /// <summary>
        /// Gets a value indicating whether the <see cref="TransmitterType"/> supports battery display.
        /// </summary>
        public static bool SupportsBatteryDisplay(this TransmitterType transmitterType)
        {
            // Only the HH transmitter type reports support; every other type returns false.
            return (transmitterType == ModelInterfaces.TransmitterType.HHTransmitterType);
        }
    }
}
