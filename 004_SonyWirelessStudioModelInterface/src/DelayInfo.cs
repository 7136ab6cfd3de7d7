/*
 * Holds digital and analog delays for two channels as immutable structs, with value equality at
 * both levels: DelayInfo compares its two ChannelDelayInfo members with their == operator, which
 * compares the floats exactly.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public struct DelayInfo
    {
        public DelayInfo(ChannelDelayInfo channel1, ChannelDelayInfo channel2)
            => (Channel1, Channel2) = (channel1, channel2);

        public ChannelDelayInfo Channel1 { get; }

        public ChannelDelayInfo Channel2 { get; }

        /// <summary>
        /// Both channels carry ChannelDelayInfo.Invalid, so a value equals this one only when all
        /// four delays are -1.
        /// </summary>
        public static readonly DelayInfo Invalid = new DelayInfo(ChannelDelayInfo.Invalid, ChannelDelayInfo.Invalid);

        public static bool operator ==(DelayInfo lhs, DelayInfo rhs) => lhs.Equals(rhs);

        public static bool operator !=(DelayInfo lhs, DelayInfo rhs) => !(lhs.Equals(rhs));

        public override bool Equals(object obj) => obj is DelayInfo delayInfo ? Equals(delayInfo) : false;

        public bool Equals(DelayInfo other) => Channel1 == other.Channel1 && Channel2 == other.Channel2;

        /// <summary>
        /// Combines the two channel hashes, which themselves come from a tuple of the two floats.
        /// </summary>
        public override int GetHashCode() => Tuple.Create(Channel1.GetHashCode(), Channel2.GetHashCode()).GetHashCode();
    }

    public struct ChannelDelayInfo
    {
        /// <summary>
        /// InvalidDelay must stay above Invalid: static initialisers run in textual order, so
        /// swapping them would build Invalid from 0 instead of -1.
        /// </summary>
        public static readonly float InvalidDelay = -1.0F;
        public static readonly ChannelDelayInfo Invalid = new ChannelDelayInfo(InvalidDelay, InvalidDelay);

        public ChannelDelayInfo(float digitalDelay, float analogDelay)
            => (DigitalDelay, AnalogDelay) = (digitalDelay, analogDelay);

        public float DigitalDelay { get; }

        public float AnalogDelay { get; }

        public static bool operator ==(ChannelDelayInfo lhs, ChannelDelayInfo rhs) => lhs.Equals(rhs);

        public static bool operator !=(ChannelDelayInfo lhs, ChannelDelayInfo rhs) => !(lhs.Equals(rhs));

        public override bool Equals(object obj) => obj is ChannelDelayInfo channelDelayInfo ? Equals(channelDelayInfo) : false;

        /// <summary>
        /// Floats are compared exactly with no tolerance, and a NaN delay never equals itself.
        /// </summary>
        public bool Equals(ChannelDelayInfo other) => DigitalDelay == other.DigitalDelay && AnalogDelay == other.AnalogDelay;

        public override int GetHashCode() => Tuple.Create(DigitalDelay, AnalogDelay).GetHashCode();
    }
}
