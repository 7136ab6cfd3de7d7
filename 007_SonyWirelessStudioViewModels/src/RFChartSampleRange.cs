/*
 * Represents a closed interval of doubles for the RF chart, with an inclusive membership test and
 * value equality based on start and duration.
 */
using System;

namespace Sony.WirelessStudio.ViewModels
{
    internal struct RFChartSampleRange
    {
        /// <summary>
        /// Default value, so Start and End are both 0.
        /// </summary>
        public static readonly RFChartSampleRange Empty;

        internal RFChartSampleRange(double start, double end) : this()
        {
            Start = start;
            End = end;

        }

        public double Start { get; }

        public double End { get; }

        public double Duration => this.End - this.Start;

        /// <summary>
        /// Inclusive at both ends: for a range from 2 to 5, both 2 and 5 return true.
        /// </summary>
        public bool Contants(double value) => this.Start <= value && value <= this.End;

        public static bool operator ==(RFChartSampleRange value1, RFChartSampleRange value2) => value1.Equals(value2);

        public static bool operator !=(RFChartSampleRange value1, RFChartSampleRange value2) => !value1.Equals(value2);

        public override bool Equals(object obj) => obj is RFChartSampleRange && this.Equals((RFChartSampleRange)obj);

        /// <summary>
        /// Compares Start and the computed Duration rather than End directly; GetHashCode hashes
        /// the same pair, so equal ranges hash alike.
        /// </summary>
        public bool Equals(RFChartSampleRange other) => this.Start == other.Start && this.Duration == other.Duration;

        public override int GetHashCode() => Tuple.Create(this.Start, this.Duration).GetHashCode();
    }
}
