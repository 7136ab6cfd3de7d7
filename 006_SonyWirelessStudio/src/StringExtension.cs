/*
 * Parses floating-point text with the invariant culture, so '.' is the decimal separator whatever
 * the system locale. Also turns text into an IPAddress or null, and formats a bool as "ON"/"OFF".
 * The Try variants return false on bad input, while the Parse variants throw.
 */
using System.Globalization;
using System.Net;

namespace Sony.WirelessStudio
{
    /// <summary>
    /// 文字列の解析。数値はカルチャに依らず '.' を小数点とする。
    /// </summary>
    public static class StringExtension
    {
        public static bool TryParseDouble(this string value, out double result)
        {
            // NumberStyles.Float allows surrounding whitespace, a leading sign, a decimal point
            // and an exponent, but not thousands separators. So "1,000" fails, while "-1.5e3"
            // gives -1500.
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        public static bool TryParseFloat(this string value, out float result)
        {
            return float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        /// <summary>
        /// 数値でなければ FormatException。
        /// </summary>
        public static double ParseDouble(this string value)
        {
            // A null value throws ArgumentNullException rather than FormatException.
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 数値でなければ FormatException。
        /// </summary>
        public static float ParseFloat(this string value)
        {
            return float.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// IP アドレスとして解析する。解析できなければ null。
        /// </summary>
        public static IPAddress GetIPAddressOrNull(this string value)
        {
            // Null is replaced by an empty string, so TryParse fails and the method returns null
            // instead of throwing.
            return IPAddress.TryParse(value ?? string.Empty, out var address) ? address : null;
        }

        /// <summary>
        /// true は "ON"、false は "OFF"。
        /// </summary>
        public static string OnOffString(this bool value)
        {
            return value ? "ON" : "OFF";
        }
    }
}
