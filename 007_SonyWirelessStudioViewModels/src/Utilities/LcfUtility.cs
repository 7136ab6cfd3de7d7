/*
 * Formats a ushort for display in Hz: 0 gives "OFF", and 120 gives "120Hz".
 */
namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal static class LcfUtility
    {
        public static string ToDisplayString(this ushort value)
        {
            if (value == 0)
            {
                return "OFF";
            }

            return string.Format("{0}Hz", value);
        }
    }
}
