/*
 * Parses a version string to float and compares it with a target, with DefaultVersion held as a
 * string constant.
 */
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.Utilities
{
    public class SystemVersionUtility
    {
        public static readonly string DefaultVersion = "1.20";
        public static float ToFloat(string systemVersion)
        {
            float result;

            if (systemVersion.TryParseFloat(out result))
            {
                return result;
            }

            // Unparseable text yields NaN, and NaN < target is always false, so LessThan then
            // reports false.
            return float.NaN;
        }

        public static bool LessThan(string systemVersion, float targetVersion)
        {
            return ToFloat(systemVersion) < targetVersion;
        }

        public static bool LessThan1_20(string systemVersion)
        {
            return LessThan(systemVersion, 1.2f);
        }
    }
}
