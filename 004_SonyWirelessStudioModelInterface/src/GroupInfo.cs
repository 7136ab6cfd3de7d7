/*
 * Immutable pairing of a byte index with a name; unlike the similar info structs here, its
 * constructor rejects a null name.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public struct GroupInfo
    {
        /// <summary>
        /// Empty uses index 255, the largest byte value, with an empty name.
        /// </summary>
        public static readonly GroupInfo Empty = new GroupInfo(255, string.Empty);

        public GroupInfo(byte index, string name)
        {
            // A null name throws ArgumentNullException, so Name is non-null for every constructed
            // instance, though default(GroupInfo) still has a null Name.
            if(name == null)
            {
                throw new ArgumentNullException("name");
            }

            Index = index;
            Name = name;
        }

        public byte Index { get; }

        public string Name { get; }

        public static bool operator ==(GroupInfo lhs, GroupInfo rhs) => lhs.Equals(rhs);

        public static bool operator !=(GroupInfo lhs, GroupInfo rhs) => !(lhs.Equals(rhs));

        public override bool Equals(object obj) => obj is GroupInfo groupInfo ? Equals(groupInfo) : false;

        public bool Equals(GroupInfo other) => Index == other.Index && string.Equals(Name, other.Name);

        public override int GetHashCode() => Tuple.Create(Index, Name).GetHashCode();
    }
}
