using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Estimated wireless delay of a receiver channel, analog and digital, in milliseconds.
    /// <para>This class is immutable and compares by value.</para>
    /// </summary>
    public class DelaySampleInfo
    {
        /// <summary>
        /// No estimate (both delays 0).
        /// </summary>
        public static readonly DelaySampleInfo Empty = new DelaySampleInfo(0, 0);

        public DelaySampleInfo(int analogDelayMilliSecond, int digitalDelayMilliSecond)
        {
            AnalogDelayMilliSecond = analogDelayMilliSecond;
            DigitalDelayMilliSecond = digitalDelayMilliSecond;
        }

        public int AnalogDelayMilliSecond { get; }

        public int DigitalDelayMilliSecond { get; }

        public override bool Equals(object obj) =>
            obj is DelaySampleInfo other && AnalogDelayMilliSecond == other.AnalogDelayMilliSecond && DigitalDelayMilliSecond == other.DigitalDelayMilliSecond;

        public override int GetHashCode() => Tuple.Create(AnalogDelayMilliSecond, DigitalDelayMilliSecond).GetHashCode();
    }
}
