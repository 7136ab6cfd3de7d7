/*
 * Holds one device-typed IP address range and accepts a new range from text only when it passes
 * each check in order: parse, octet bounds on both ends, same /24 network, and not inverted.
 * TryUpdateRageWithString is the one method here that sets Range from text, and a rejected string
 * leaves the previous Range in place. Clone builds a new item with the same device type and Range.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;
using System.Net;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Represents a range of IP addresses managed by a model.
    /// </summary>
    internal class IPAddressRangeItem : IIPAddressRangeItem, ICloneable
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IPAddressRangeItem"/> class.
        /// </summary>
        public IPAddressRangeItem(DeviceType deviceType = DeviceType.DWR)
        {
            DeviceType = deviceType;
            // A new item starts with the empty range until a string is accepted.
            Range = IPAddressRange.Empty;
        }

        /// <summary>
        /// Gets or sets <see cref="IPAddressRange"/> instance.
        /// </summary>
        public IPAddressRange Range { get; set; }

        /// <summary>
        /// Gets the device type.
        /// </summary>
        public DeviceType DeviceType { get; set; }

        public bool TryUpdateRageWithString(string str)
        {
            IPAddressRange range;

            if (IPAddressRange.TryParse(str, out range) &&
                IPAddressRangeFieldsAreValid(range) &&
                NetworkSegmentsEqual(range.MinimumIPAddress, range.MaximumIPAddress) &&
                !IPAddressesInverted(range))
            {
                
                Range = range;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns a clone of the current instance.
        /// </summary>
        public object Clone()
        {
            return new IPAddressRangeItem(DeviceType)
            {
                Range = Range,
            };
        }

        /// <summary>
        /// Determines whether the specified IP address is valid for use with this class.
        /// </summary>
        private static bool IPAddressFieldsAreValid(IPAddress addr)
        {
            var bytes = addr.GetAddressBytes();
            return
                (bytes[0] >= 1 && bytes[0] <= 223) &&
                (bytes[3] >= 1 && bytes[3] <= 254);
        }

        private static bool IPAddressRangeFieldsAreValid(IPAddressRange range)
        {
            return
                IPAddressFieldsAreValid(range.MinimumIPAddress) &&
                IPAddressFieldsAreValid(range.MaximumIPAddress);
        }

        private static bool NetworkSegmentsEqual(IPAddress addr1, IPAddress addr2)
        {
            var classCSubnetMask = new IPAddress(new byte[] { 255, 255, 255, 0 });
            var networkSegment1 = IPAddressUtility.GetNetworkAddress(addr1, classCSubnetMask);
            var networkSegment2 = IPAddressUtility.GetNetworkAddress(addr2, classCSubnetMask);

            return networkSegment1.Equals(networkSegment2);
        }

        private static bool IPAddressesInverted(IPAddress minAddr, IPAddress maxAddr)
        {
            var minAddrBytes = minAddr.GetAddressBytes();
            var maxAddrBytes = maxAddr.GetAddressBytes();

            if (minAddrBytes.Length != maxAddrBytes.Length)
            {
                throw new ArgumentException("IP address bytes lengths are not equal.");
            }

            // Any byte of the maximum below the same byte of the minimum counts as inverted; equal
            // ends are not inverted.
            for (int i = 0, l = minAddrBytes.Length; i < l; ++i)
            {
                if (maxAddrBytes[i] < minAddrBytes[i])
                {
                    return true;
                }
            }

            return false;
        }

        private static bool IPAddressesInverted(IPAddressRange range)
        {
            return IPAddressesInverted(range.MinimumIPAddress, range.MaximumIPAddress);
        }
    }
}
