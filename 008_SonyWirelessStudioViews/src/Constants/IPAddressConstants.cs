/*
 * Re-exposes the view-model layer's IP address constants to the views namespace: each property
 * reads the matching value from the ViewModels class on every access, so both layers see identical
 * defaults and byte bounds.
 */
using IPAddress = System.Net.IPAddress;

namespace Sony.WirelessStudio.Views.Constants
{
    using ViewModels.Constants;

    internal class IPAddressConstants
    {
        public static IPAddress IPAddressDefault => Sony.WirelessStudio.ViewModels.Constants.IPAddressConstants.IPAddressDefault;

        public static byte MSByteMin => Sony.WirelessStudio.ViewModels.Constants.IPAddressConstants.MSByteMin;

        public static byte MSByteMax => Sony.WirelessStudio.ViewModels.Constants.IPAddressConstants.MSByteMax;

        public static byte LSByteMin => Sony.WirelessStudio.ViewModels.Constants.IPAddressConstants.LSByteMin;

        public static byte LSByteMax => Sony.WirelessStudio.ViewModels.Constants.IPAddressConstants.LSByteMax;
    }
}
