using System;
using System.Globalization;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// 周波数の変換と比較。周波数は MHz (double) または kHz (int) で扱い、比較は kHz 単位で行う。
    /// </summary>
    public static class FrequencyUtility
    {
        /// <summary>
        /// MHz の周波数を表示用の文字列 (kHz 桁までの小数 3 桁、例 "470.025") にする。
        /// </summary>
        public static string ToDisplayString(this double frequencyMHz)
        {
            return frequencyMHz.ToString("F3", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// kHz を MHz にする。
        /// </summary>
        public static double ConvertToMHz(this int frequencyKHz)
        {
            return frequencyKHz / 1000.0;
        }

        /// <summary>
        /// MHz を、最も近い kHz の整数にする。
        /// </summary>
        public static int ConvertToKHz(this double frequencyMHz)
        {
            return (int)Math.Round(frequencyMHz * 1000.0, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// kHz 単位で等しいか。
        /// </summary>
        public static bool IsEqual(double lhsMHz, double rhsMHz)
        {
            return ConvertToKHz(lhsMHz) == ConvertToKHz(rhsMHz);
        }

        /// <summary>
        /// lhs が rhs より kHz 単位で高いか。
        /// </summary>
        public static bool IsHigherThan(double lhsMHz, double rhsMHz)
        {
            return ConvertToKHz(lhsMHz) > ConvertToKHz(rhsMHz);
        }

        /// <summary>
        /// lhs が rhs より kHz 単位で低いか。
        /// </summary>
        public static bool IsLowerThan(double lhsMHz, double rhsMHz)
        {
            return ConvertToKHz(lhsMHz) < ConvertToKHz(rhsMHz);
        }

        /// <summary>
        /// value が lower 以上 upper 未満か (upper は含まない)。
        /// </summary>
        public static bool IsInRange(double valueMHz, double lowerMHz, double upperMHz)
        {
            return !IsLowerThan(valueMHz, lowerMHz) && IsLowerThan(valueMHz, upperMHz);
        }
    }
}
