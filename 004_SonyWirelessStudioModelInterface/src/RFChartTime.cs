/*
 * Wraps a DateTime cut to whole seconds, so every chart time lies on a one-second grid; stepping,
 * adding and subtracting build new values through the constructor, which applies the cut again.
 * Comparison, equality and hashing delegate to the wrapped DateTime.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public readonly struct RFChartTime
    {
        public RFChartTime(DateTime dateTime)
        {
            // Rebuilding from the components drops milliseconds and ticks and leaves the Kind
            // Unspecified, so 12:00:05.730 becomes 12:00:05.
            DateTime = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
        }

        public DateTime DateTime { get; }

        public RFChartTime NextTime() => new RFChartTime(DateTime.AddSeconds(1.0));
        /// <summary>
        /// Subtracting 0.9 s and then truncating steps back exactly one second: 12:00:05 minus 0.9
        /// s is 12:00:04.1, stored as 12:00:04.
        /// </summary>
        public RFChartTime PreviousTime() => new RFChartTime(DateTime.AddSeconds(-0.9));

        public RFChartTime AddDuration(int duration) => new RFChartTime(DateTime.AddSeconds(duration));

        public static RFChartTime Now => new RFChartTime(DateTime.Now);

        /// <summary>
        /// The sum is truncated too, so adding a 1.5 s span to 12:00:05 gives 12:00:06.
        /// </summary>
        public static RFChartTime operator +(RFChartTime t, RFChartTimeSpan ts) => new RFChartTime(t.DateTime + ts.TimeSpan);
        public static RFChartTimeSpan operator -(RFChartTime t1, RFChartTime t2) => new RFChartTimeSpan(t1.DateTime -t2.DateTime);

        public static bool operator ==(RFChartTime t1, RFChartTime t2) => t1.DateTime == t2.DateTime;
        public static bool operator !=(RFChartTime t1, RFChartTime t2) => t1.DateTime != t2.DateTime;

        public static bool operator <(RFChartTime t1, RFChartTime t2) => t1.DateTime < t2.DateTime;
        public static bool operator >(RFChartTime t1, RFChartTime t2) => t1.DateTime > t2.DateTime;

        public static bool operator <=(RFChartTime t1, RFChartTime t2) => t1.DateTime <= t2.DateTime;
        public static bool operator >=(RFChartTime t1, RFChartTime t2) => t1.DateTime >= t2.DateTime;

        public override bool Equals(object obj) => obj is RFChartTime && Equals((RFChartTime)obj);
        public bool Equals(RFChartTime other) => DateTime.Equals(other.DateTime);

        public override int GetHashCode() => DateTime.GetHashCode();

        public override string ToString() => DateTime.ToString();
    }
}
