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
            return (transmitterType == TransmitterType.DWM30);
        }

        /// <summary>
        /// The same type, taking a regional (E) variant for its base type.
        /// </summary>
        public static bool NearlyEquals(this TransmitterType transmitterType, TransmitterType other)
        {
            return ToBaseType(transmitterType) == ToBaseType(other);
        }

        private static TransmitterType ToBaseType(TransmitterType transmitterType)
        {
            switch (transmitterType)
            {
                case TransmitterType.Dwtb01e: return TransmitterType.Dwtb01;
                case TransmitterType.Dwtp01e: return TransmitterType.Dwtp01;
                default: return transmitterType;
            }
        }
    }
}
