/*
 * Immutable value pairing a BandBlockCode with a display name; equality, the == and != operators
 * and hashing all use both fields.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public struct BandBlockInfo
    {
        /// <summary>
        /// Preset with the Undefined code and an empty, non-null name.
        /// </summary>
        public static readonly BandBlockInfo Empty = new BandBlockInfo(BandBlockCode.Undefined, string.Empty);

        public BandBlockInfo(BandBlockCode code, string name)
        {
            Code = code;
            Name = name;
        }

        public BandBlockCode Code { get; }

        public string Name { get; }

        public static bool operator ==(BandBlockInfo lhs, BandBlockInfo rhs) => lhs.Equals(rhs);

        public static bool operator !=(BandBlockInfo lhs, BandBlockInfo rhs) => !(lhs.Equals(rhs));

        public override bool Equals(object obj) => obj is BandBlockInfo bandBlockInfo ? Equals(bandBlockInfo) : false;

        /// <summary>
        /// string.Equals compares ordinally and case-sensitively, so "Band" and "band" differ,
        /// while two null names count as equal.
        /// </summary>
        public bool Equals(BandBlockInfo other) => Code == other.Code && string.Equals(Name, other.Name);

        public override int GetHashCode() => Tuple.Create(Code, Name).GetHashCode();
    }
}
