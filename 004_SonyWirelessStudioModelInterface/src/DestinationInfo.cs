/*
 * Immutable value pairing a DestinationCode with a display name, equal only when both code and
 * name match.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public struct DestinationInfo
    {
        /// <summary>
        /// The literal 0 converts implicitly to the DestinationCode enum, so Empty holds the enum's
        /// zero value and an empty name.
        /// </summary>
        public static readonly DestinationInfo Empty = new DestinationInfo(0 , string.Empty);

        public DestinationInfo(DestinationCode code, string name)
        {
            Code = code;
            Name = name;
        }

        public DestinationCode Code { get; }

        public string Name { get; }

        public static bool operator ==(DestinationInfo lhs, DestinationInfo rhs) => lhs.Equals(rhs);

        public static bool operator !=(DestinationInfo lhs, DestinationInfo rhs) => !(lhs.Equals(rhs));

        public override bool Equals(object obj) => obj is DestinationInfo destinationInfo ? Equals(destinationInfo) : false;

        public bool Equals(DestinationInfo other) => Code == other.Code && string.Equals(Name, other.Name);

        public override int GetHashCode() => Tuple.Create(Code, Name).GetHashCode();
    }
}
