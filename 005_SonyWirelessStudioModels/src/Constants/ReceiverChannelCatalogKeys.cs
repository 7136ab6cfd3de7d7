/*
 * String keys Normal and DisplayableOnly for receiver channel catalogs.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Constants
{
    internal static class ReceiverChannelCatalogKeys
    {
        public static readonly string Normal = "Normal";
        public static readonly string DisplayableOnly = "DisplayableOnly";
    }
}
