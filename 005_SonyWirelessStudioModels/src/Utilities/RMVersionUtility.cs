/*
 * Compares a byte version against fixed minimums: any value above 0, at least 2, or at least 3
 * each enables one support flag.
 */
namespace Sony.WirelessStudio.Models.Utilities {
    internal static class RMVersionUtility {
        public static bool SupportsWSVer3(this byte rmVersion) {
            return 0 < rmVersion;
        }
        public static bool SupportsWSVer3_04(byte rmVersion) {
            return 2 <= rmVersion;
        }
        public static bool SupportsWSVer5(this byte rmVersion) {
            return 3 <= rmVersion;
        }
    }
}
