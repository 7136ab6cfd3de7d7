using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// RF Chart のサンプル位置を経過時間で表す。
    /// 経過秒の小数点以下は切り捨てられる。
    /// </summary>
    public struct RFChartTimeSpan
    {
        /// <summary>
        /// <see cref="RFChartTimeSpan"/> を初期化する。
        /// </summary>
        /// <param name="ts"><paramref name="ts"/>プロパティの初期値。</param>
        public RFChartTimeSpan(TimeSpan ts)
        {
            // Rebuilding from whole days, hours, minutes and seconds drops milliseconds and ticks;
            // for example 1.9 s becomes 1 s, and -1.5 s becomes -1 s.
            TimeSpan = new TimeSpan(ts.Days, ts.Hours, ts.Minutes, ts.Seconds);
        }

        /// <summary>
        /// <see cref="RFChartTimeSpan"/> を初期化する。
        /// </summary>
        /// <param name="duration">サンプル間隔。</param>
        public RFChartTimeSpan(int duration) : this(TimeSpan.FromSeconds(duration))
        {
        }

        /// <summary>
        /// <see cref="System.TimeSpan"/> を取得する。
        /// </summary>
        public TimeSpan TimeSpan { get; }

        /// <summary>
        /// サンプル間隔を取得する。
        /// </summary>
        /// <returns>サンプル間隔。</returns>
        public int Duration()
        {
            // The cast is safe because the stored span already has whole seconds; int overflow
            // needs about 68 years.
            return (int)TimeSpan.TotalSeconds;
        }

        /// <summary>
        /// <see cref="RFChartTimeSpan"/>を取得する。
        /// </summary>
        /// <param name="duration">サンプル間隔。</param>
        /// <returns><see cref="RFChartTimeSpan"/>。</returns>
        public static RFChartTimeSpan FromSampleDuration(int duration)
        {
            // Produces the same result as the int constructor.
            return new RFChartTimeSpan(TimeSpan.FromSeconds(duration));
        }
    }
}
