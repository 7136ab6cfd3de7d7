using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// RFチャートグラフャーの保存時間を日時で表す。
    /// </summary>
    public struct RFChartGrapherSaveTimeInfo
    {
        /// <summary>
        /// <see cref="RFChartGrapherSaveTimeInfo"/>を初期化する。
        /// </summary>
        /// <param name="hours"><see cref="Hours"/>の初期値。</param>
        /// <param name="minutes"><see cref="Minutes"/>の初期値。</param>
        public RFChartGrapherSaveTimeInfo(int hours, int minutes)
        {
            // Neither value is range-checked; ToTimeSpan normalizes overflow, for example 1:90
            // becomes 2:30, while ToFormattedString shows "01:90".
            Hours = hours;
            Minutes = minutes;
        }

        /// <summary>
        /// 時を取得する。
        /// </summary>
        public int Hours { get; }

        /// <summary>
        /// 分を取得する。
        /// </summary>
        public int Minutes { get; }

        /// <summary>
        /// <see cref="TimeSpan"/>に変換する。
        /// </summary>
        /// <returns><see cref="TimeSpan"/>の値。</returns>
        public TimeSpan ToTimeSpan()
        {
            return new TimeSpan(Hours, Minutes, 0);
        }

        /// <summary>
        /// 整形された文字列に変換する。
        /// </summary>
        /// <returns>文字列。</returns>
        public string ToFormattedString()
        {
            // The "00" format pads to two digits but does not truncate, so 100 hours prints as
            // "100:05".
            return Hours.ToString("00") + ":" + Minutes.ToString("00");
        }
    }
}
