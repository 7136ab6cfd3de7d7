/*
 * Turns a null string into an empty one and returns any other value unchanged.
 */
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal static class StringUtility
    {
        public static string ValueOrEmpty(string value)
        {
            return value ?? string.Empty;
        }
    }
}
