/*
 * Identifies one channel of a device by pairing a device identifier with a channel index. Reads
 * and writes of the index take a lock on the instance. The index stays -1 until the two-argument
 * constructor or the setter assigns it.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models
{
    class DeviceChannelIdentifier : IDeviceChannelIdentifier
    {
        /// <summary>
        /// Shared instance whose DeviceID is DeviceIdentifier.Empty and whose ChannelIndex starts
        /// at -1.
        /// </summary>
        public static readonly DeviceChannelIdentifier Empty = new DeviceChannelIdentifier();

        public DeviceChannelIdentifier()
        {
            DeviceID = DeviceIdentifier.Empty;
        }

        public DeviceChannelIdentifier(DeviceIdentifier deviceID)
        {
            if (deviceID == null)
            {
                throw new ArgumentNullException("deviceID");
            }

            DeviceID = deviceID;
        }

        public DeviceChannelIdentifier(DeviceIdentifier deviceID, int channelIndex)
        {
            if (deviceID == null)
            {
                throw new ArgumentNullException("deviceID");
            }

            DeviceID = deviceID;
            ChannelIndex = channelIndex;
        }

        public IDeviceIdentifier DeviceID { get; }

        public int ChannelIndex
        {
            get
            {
                lock (this)
                    return channelIndex;
            }

            set
            {
                lock (this)
                {
                    if (channelIndex != value)
                        channelIndex = value;
                }
            }
        }

        public override string ToString()
        {
            // The stored index is zero-based but printed one-based: index 0 prints as CH-1, and an
            // unset -1 prints as CH-0.
            return string.Format("{0}[CH-{1}]", DeviceID, ChannelIndex + 1);
        }

        int channelIndex = -1;
    }
}
