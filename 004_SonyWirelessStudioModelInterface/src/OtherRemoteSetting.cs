namespace Sony.WirelessStudio
{
    /// <summary>
    /// The "other remote settings" byte of a receiver channel's metadata, split into its parts:
    /// bits 0-1 the flag version, bit 2 the internal signal generator (1 kHz), bit 3 the power switch
    /// lock, bit 4 the power switch state. default(OtherRemoteSetting) has an Invalid version, i.e.
    /// no metadata yet.
    /// </summary>
    public struct OtherRemoteSetting
    {
        /// <summary>
        /// Version of the flags the transmitter reports; later versions support more of them.
        /// </summary>
        public enum FlgVersionType : byte
        {
            Invalid = 0,
            NonSupport = 1,
            Old1 = 2,
            Support2 = 3,
        }

        public OtherRemoteSetting(byte value)
        {
            FlgVersion = (FlgVersionType)(value & 0x03);
            InternalSG = (value & 0x04) != 0 ? InternalSG._1kHz : InternalSG.Off;
            PowerSWLock = (value & 0x08) != 0;
            PowerSWState = (value & 0x10) != 0;
        }

        public FlgVersionType FlgVersion { get; set; }

        public InternalSG InternalSG { get; set; }

        public bool PowerSWLock { get; set; }

        public bool PowerSWState { get; set; }

        public static bool operator ==(OtherRemoteSetting lhs, OtherRemoteSetting rhs) => lhs.Equals(rhs);

        public static bool operator !=(OtherRemoteSetting lhs, OtherRemoteSetting rhs) => !lhs.Equals(rhs);

        public override bool Equals(object obj) =>
            obj is OtherRemoteSetting other && FlgVersion == other.FlgVersion && InternalSG == other.InternalSG &&
            PowerSWLock == other.PowerSWLock && PowerSWState == other.PowerSWState;

        public override int GetHashCode() => ((int)FlgVersion << 8) | ((int)InternalSG << 2) | (PowerSWLock ? 2 : 0) | (PowerSWState ? 1 : 0);
    }
}
