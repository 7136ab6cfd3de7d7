/*
 * Represents a network adapter as an INetworkInterface that holds only an Id and a Description.
 * The two strings come either from a System.Net NetworkInterface or from the caller, and both
 * constructors reject null, so equality and hashing can read the strings without null checks.
 * Equality needs both strings to match, and the hash is built from the XOR of their hashes.
 */
using System;
using System.Net.NetworkInformation;

using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal class DanteNetworkInterface : INetworkInterface
    {
        public DanteNetworkInterface(NetworkInterface systemNetif)
        {
            if (systemNetif == null)
            {
                throw new ArgumentNullException("systemNetif");
            }

            Id = systemNetif.Id;
            Description = systemNetif.Description;
        }

        public DanteNetworkInterface(string id, string description)
        {
            if (id == null)
            {
                throw new ArgumentNullException("id");
            }
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }

            Id = id;
            Description = description;
        }

        public string Id { get; }

        public string Description { get; }

        public static DanteNetworkInterface None
        {
            get
            {
                // None has an empty Id and the description "None". Each read returns a new
                // instance, so compare it with Equals and not by reference.
                return new DanteNetworkInterface(string.Empty, "None");
            }
        }

        public override bool Equals(object obj)
        {
            return obj is DanteNetworkInterface && Equals((DanteNetworkInterface)obj);
        }

        public bool Equals(DanteNetworkInterface rhs)
        {
            return Id == rhs.Id && Description == rhs.Description;
        }

        public override int GetHashCode()
        {
            return Id.GetHashCode() ^ Description.GetHashCode();
        }
    }
}
