using System.Globalization;

namespace Sony.WirelessStudio.Toolkit
{
    /// <summary>
    /// 時刻と 5 桁の文字列 "HH:mm" の変換。
    /// </summary>
    public static class TimeAndStringConvertUtility
    {
        /// <summary>
        /// 時と分から "HH:mm" を作る (例 9 時 5 分は "09:05")。
        /// </summary>
        public static string Get5DigitStringFromHourAndMinute(int hour, int minute)
        {
            // No range check: hour 123 gives "123:05", 6 characters, which the readers below turn
            // into 0.
            return hour.ToString("00", CultureInfo.InvariantCulture) + ":" + minute.ToString("00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// "HH:mm" の時を返す。形式が違う場合は 0。
        /// </summary>
        public static int GetHourValueFrom5DigitString(string value)
        {
            return GetPart(value, 0);
        }

        /// <summary>
        /// "HH:mm" の分を返す。形式が違う場合は 0。
        /// </summary>
        public static int GetMinuteValueFrom5DigitString(string value)
        {
            return GetPart(value, 3);
        }

        private static int GetPart(string value, int startIndex)
        {
            if (value == null || value.Length != 5 || value[2] != ':')
            {
                return 0;
            }
            // NumberStyles.None rejects signs and spaces, so "-1:05" gives 0. Digits out of clock
            // range, as in "99:99", pass through.
            return int.TryParse(value.Substring(startIndex, 2), NumberStyles.None, CultureInfo.InvariantCulture, out var result) ? result : 0;
        }
    }
}
