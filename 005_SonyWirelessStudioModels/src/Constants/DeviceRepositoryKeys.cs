/*
 * Two string keys, Normal and Invisible, for device repository lookups.
 */
namespace Sony.WirelessStudio.Models.Constants
{
    internal static class DeviceRepositoryKeys
    {
        public static readonly string Normal = "Normal";
        public static readonly string Invisible = "Invisible";
    }
}
