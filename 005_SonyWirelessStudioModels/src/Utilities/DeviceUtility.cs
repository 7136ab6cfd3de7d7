using System;
using System.Linq;
using System.Net;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// Names and identity of devices.
    /// </summary>
    internal static class DeviceUtility
    {
        /// <summary>
        /// The device's name, or its IP address while it has no name.
        /// </summary>
        public static string GetDisplayName(string name, string ipAddress)
        {
            return string.IsNullOrWhiteSpace(name) ? (ipAddress ?? string.Empty) : name;
        }

        public static string GetDisplayName(string name, IPAddress ipAddress)
        {
            return GetDisplayName(name, ipAddress?.ToString());
        }

        /// <summary>
        /// Two device objects stand for the same device when they are one object, or of the same
        /// type at the same address.
        /// </summary>
        public static bool Equals(IDevice device1, IDevice device2)
        {
            if (ReferenceEquals(device1, device2))
            {
                return true;
            }

            if (device1 == null || device2 == null)
            {
                return false;
            }

            return device1.Type == device2.Type && Equals(device1.IPAddress, device2.IPAddress);
        }
    }

    internal static class ReceiverChannelUtility
    {
        /// <summary>
        /// The same channel index of the same receiver.
        /// </summary>
        public static bool Equals(IReceiverChannel channel1, IReceiverChannel channel2)
        {
            if (ReferenceEquals(channel1, channel2))
            {
                return true;
            }

            if (channel1 == null || channel2 == null)
            {
                return false;
            }

            return channel1.ChannelIndex == channel2.ChannelIndex && DeviceUtility.Equals(channel1.Receiver, channel2.Receiver);
        }
    }

    internal static class PortableBaseunitUtility
    {
        /// <summary>
        /// The channels that hold a receiver.
        /// </summary>
        public static int NumberOfActiveChannels(IPortableBaseUnit portableBaseUnit)
        {
            if (portableBaseUnit == null)
            {
                throw new ArgumentNullException(nameof(portableBaseUnit));
            }

            return Enumerable.Range(0, portableBaseUnit.NumberOfChannels).Count(i => portableBaseUnit.ReceiverAt(i) != null);
        }

        /// <summary>
        /// The enabled receivers of a portable base unit blueprint.
        /// </summary>
        public static int NumberOfEnabledChildren(IDeviceBlueprint blueprint)
        {
            if (blueprint == null)
            {
                throw new ArgumentNullException(nameof(blueprint));
            }

            return blueprint.Children.Count(child => child != null && child.IsEnabled);
        }
    }
}
