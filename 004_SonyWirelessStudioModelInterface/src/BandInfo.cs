/*
 * Immutable pairing of a BandCode with a display name, where equality and hashing both use code
 * and name together.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public struct BandInfo
    {
        /// <summary>
        /// Preset holding the Undefined code and an empty name.
        /// </summary>
        public static readonly BandInfo Empty = new BandInfo(BandCode.Undefined, string.Empty);

        public BandInfo(BandCode code, string name)
        {
            Code = code;
            Name = name;
        }

        public BandCode Code { get; }

        public string Name { get; }

        public static bool operator ==(BandInfo lhs, BandInfo rhs) => lhs.Equals(rhs);

        public static bool operator !=(BandInfo lhs, BandInfo rhs) => !(lhs.Equals(rhs));

        public override bool Equals(object obj) => obj is BandInfo bandInfo ? Equals(bandInfo) : false;

        public bool Equals(BandInfo other) => Code == other.Code && string.Equals(Name, other.Name);

        /// <summary>
        /// The hash comes from a Tuple of code and name, so equal instances always produce equal
        /// hashes, as Equals requires.
        /// </summary>
        public override int GetHashCode() => Tuple.Create(Code, Name).GetHashCode();
    }
}
