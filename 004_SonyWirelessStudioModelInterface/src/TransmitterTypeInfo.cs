/*
 * Immutable pairing of a TransmitterType code with a display name; two values are equal only when
 * both code and name match, and the hash follows the same pair.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public struct TransmitterTypeInfo
    {
        /// <summary>
        /// The literal 0 converts implicitly to the TransmitterType enum, giving its zero value
        /// with an empty name.
        /// </summary>
        public static readonly TransmitterTypeInfo Empty = new TransmitterTypeInfo(0, string.Empty);

        public TransmitterTypeInfo(TransmitterType code, string name)
        {
            Code = code;
            Name = name;
        }

        public TransmitterType Code { get; }

        public string Name { get; }

        public static bool operator ==(TransmitterTypeInfo lhs, TransmitterTypeInfo rhs) => lhs.Equals(rhs);

        public static bool operator !=(TransmitterTypeInfo lhs, TransmitterTypeInfo rhs) => !(lhs.Equals(rhs));

        public override bool Equals(object obj) => obj is TransmitterTypeInfo transmitterTypeInfo ? Equals(transmitterTypeInfo) : false;

        public bool Equals(TransmitterTypeInfo other) => Code == other.Code && string.Equals(Name, other.Name);

        public override int GetHashCode() => Tuple.Create(Code, Name).GetHashCode();
    }
}
