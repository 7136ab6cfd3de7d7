/*
 * Formats an integer followed by a dB suffix, e.g. 6 gives "6dB".
 */
namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal static class AttUtility
    {
        public static string ToDisplayString(int value)
        {
            return string.Format("{0}dB", value);
        }
    }
}
