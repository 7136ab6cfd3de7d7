/*
 * Formats a delay in milliseconds with one decimal place, for example 0 gives "0.0ms". Any
 * negative delay gives "-.-ms".
 */
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal class SystemDelayUtility
    {
        public static string ToDisplayString(float delay)
        {
            var displayString = delay >= 0 ? $"{delay:F1}ms" : "-.-ms";
            return displayString;
        }
    }
}
