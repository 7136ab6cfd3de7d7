/*
 * Records a network interface's Id and Description in a struct, built either from two strings or
 * copied from a System.Net.NetworkInformation.NetworkInterface. Equality and hashing use both
 * strings, compared ordinally.
 */
using System;
using System.Net.NetworkInformation;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public struct NetworkInterfaceInfo
    {
        /// <summary>
        /// Both fields are empty strings, which pass the null checks of the string constructor.
        /// </summary>
        public static readonly NetworkInterfaceInfo Empty = new NetworkInterfaceInfo(string.Empty, string.Empty);

        public NetworkInterfaceInfo(string id, string description)
        {
            if(id == null)
            {
                throw new ArgumentNullException("id");
            }

            if(description == null)
            {
                throw new ArgumentNullException("description");
            }

            Id = id;
            Description = description;
        }

        /// <summary>
        /// Copies the values straight from the interface object, without the null checks of the
        /// other constructor.
        /// </summary>
        public NetworkInterfaceInfo(NetworkInterface netif)
        {
            Id = netif.Id;
            Description = netif.Description;
        }

        /// <summary>
        /// Unlike the other info structs, these properties have setters; because a struct is copied
        /// on assignment, setting one changes only that copy, and its Equals and GetHashCode then
        /// follow the new values.
        /// </summary>
        public string Id
        {
            get;
            set;
        }

        public string Description
        {
            get;
            set;
        }

        /// <summary>
        /// 同等演算子
        /// </summary>
        public static bool operator ==(NetworkInterfaceInfo value1, NetworkInterfaceInfo value2) => value1.Equals(value2);

        /// <summary>
        /// 不等演算子
        /// </summary>
        public static bool operator !=(NetworkInterfaceInfo value1, NetworkInterfaceInfo value2) => !(value1.Equals(value2));

        /// <summary>
        /// 等値演算
        /// </summary>
        public override bool Equals(object obj) => obj is NetworkInterfaceInfo netifInfo ? Equals(netifInfo) : false;

        public bool Equals(NetworkInterfaceInfo other) => Id == other.Id && Description == other.Description;

        public override int GetHashCode() => Tuple.Create(Id, Description).GetHashCode();
    }
}
