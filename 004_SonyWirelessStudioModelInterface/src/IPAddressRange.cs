/*
 * Holds a minimum and a maximum IPv4 address as an immutable pair and converts to and from text of
 * the form "a.b.c.d-e.f.g.h". TryParse splits the text on the hyphen and hands each half to
 * TryParseIPAddress, which accepts only four dot-separated integers from 0 to 255 and builds the
 * address from those bytes. Equality compares both addresses with IPAddress.Equals.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public struct IPAddressRange
    {
        public static readonly IPAddressRange Empty = new IPAddressRange(new IPAddress(0), new IPAddress(0));

        public IPAddressRange(IPAddress minAddr, IPAddress maxAddr)
        {
            if (minAddr == null)
            {
                throw new ArgumentNullException("minAddr");
            }
            if (maxAddr == null)
            {
                throw new ArgumentNullException("maxAddr");
            }

            MinimumIPAddress = minAddr;
            MaximumIPAddress = maxAddr;
        }

        public IPAddress MinimumIPAddress { get; }

        public IPAddress MaximumIPAddress { get; }

        public override string ToString()
        {
            if(MinimumIPAddress != null && MaximumIPAddress != null)
            {
                return string.Format($"{MinimumIPAddress}-{MaximumIPAddress}");
            }
            return string.Empty;
        }

        public static bool TryParse(string str, out IPAddressRange value)
        {
            var split = str.Split('-');
            if(split.Length != 2)
            {
                value = Empty;
                return false;
            }

            IPAddress addr1 = null;
            if(!TryParseIPAddress(split[0], out addr1))
            {
                value = Empty;
                return false;
            }

            IPAddress addr2 = null;
            if (!TryParseIPAddress(split[1], out addr2))
            {
                value = Empty;
                return false;
            }

            // Addresses are kept in the order written, so the first part becomes MinimumIPAddress.
            value = new IPAddressRange(addr1, addr2);

            return true;
        }

        public static bool operator ==(IPAddressRange value1, IPAddressRange value2) => value1.Equals(value2);

        public static bool operator !=(IPAddressRange value1, IPAddressRange value2) => !value1.Equals(value2);

        public override bool Equals(object obj) => obj is IPAddressRange addr ? Equals(addr) : false;

        public bool Equals(IPAddressRange other) => MinimumIPAddress.Equals(other.MinimumIPAddress) && MaximumIPAddress.Equals(other.MaximumIPAddress);

        public override int GetHashCode() => Tuple.Create(MinimumIPAddress, MaximumIPAddress).GetHashCode();

        private static bool TryParseIPAddress(string str, out IPAddress ip)
        {
            ip = null;

            string[] split = str.Split('.');
            if (split.Length != 4)
            {
                return false;
            }

            byte[] bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                int value = -1;
                // int.TryParse accepts surrounding spaces, a leading sign and leading zeros, so
                // "192.168.001.+1" parses as 192.168.1.1.
                if (!int.TryParse(split[i], out value))
                {
                    return false;
                }

                // Rejects numbers such as "256" or "-1" that int.TryParse accepted but that do not
                // fit in one octet.
                if (value < 0 || 255 < value)
                {
                    return false;
                }
                bytes[i] = (byte)value;
            }

            // A four-byte array yields an IPv4 address, with the octets in string order.
            ip = new IPAddress(bytes);

            return true;
        }
    }
}
