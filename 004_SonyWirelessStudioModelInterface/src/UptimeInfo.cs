/*
 * Hour and minute of uptime stored as two bytes, with Zero and Void presets and a two-digit
 * "HH:MM" text form.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public struct UptimeInfo
    {
        public static readonly UptimeInfo Zero = new UptimeInfo((byte)0, (byte)0);
        /// <summary>
        /// Both fields are 0xFF, which ToString shows as "255:255".
        /// </summary>
        public static readonly UptimeInfo Void = new UptimeInfo((byte)0xFF, (byte)0xFF);

        public UptimeInfo(byte hour, byte minute)
        {
            Hour = hour;
            Minute = minute;
        }

        public byte Hour { get; }

        public byte Minute { get; }

        public static bool operator ==(UptimeInfo lhs, UptimeInfo rhs) => lhs.Equals(rhs);

        public static bool operator !=(UptimeInfo lhs, UptimeInfo rhs) => !(lhs.Equals(rhs));

        public override bool Equals(object obj) => obj is UptimeInfo uptimeInfo ? Equals(uptimeInfo) : false;

        public bool Equals(UptimeInfo other) => Hour == other.Hour && Minute == other.Minute;

        public override int GetHashCode() => Tuple.Create(Hour, Minute).GetHashCode();

        /// <summary>
        /// Each part is padded to at least two digits, so hour 5 and minute 7 give "05:07", while
        /// values above 99 print in full.
        /// </summary>
        public override string ToString() => string.Format("{0:00}:{1:00}", Hour, Minute);
    }
}
