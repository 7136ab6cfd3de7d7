/*
 * Holds a device's Dante state as an enabled flag plus a monitored channel index, where -1 means
 * no channel is monitored. The static members build the standard combinations, and equality
 * compares both fields, so a state can be matched against Disabled, Unmonitored or Monitored(n).
 */
namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Defines the possible DANTE states for a device.
    /// </summary>
    internal struct DeviceDanteState
    {
        public bool Enabled { get; set; 
        }

        /// <summary>
        /// Disabled and Unmonitored set this to -1; Monitored stores the given index without any
        /// range check.
        /// </summary>
        public int MonitoredChannelIndex { get; set; 
        }

        public static DeviceDanteState Disabled { get { return new DeviceDanteState { Enabled = false, MonitoredChannelIndex = -1 }; } }
        public static DeviceDanteState Unmonitored { get { return new DeviceDanteState { Enabled = true, MonitoredChannelIndex = -1 }; } }
        /// <summary>
        /// Monitored(-1) equals Unmonitored, because == compares only the two fields.
        /// </summary>
        public static DeviceDanteState Monitored(int channelIndex) { return new DeviceDanteState { Enabled = true, MonitoredChannelIndex = channelIndex }; }

        public static bool operator ==(DeviceDanteState lhs, DeviceDanteState rhs)
        {
            return lhs.Enabled == rhs.Enabled && lhs.MonitoredChannelIndex == rhs.MonitoredChannelIndex;
        }
        public static bool operator !=(DeviceDanteState lhs, DeviceDanteState rhs)
        {
            return !(lhs == rhs);
        }
        /// <summary>
        /// Test for equality
        /// </summary>
        public bool Equals(DeviceDanteState obj)
        {
            return this == obj;
        }

        /// <summary>
        /// Test for equality
        /// </summary>
        public override bool Equals(object obj)
        {
            // Null or a boxed value of any other type gives false before the cast is reached.
            return (obj is DeviceDanteState) && Equals((DeviceDanteState)obj);
        }

        /// <summary>
        /// Compute hash code
        /// </summary>
        public override int GetHashCode() { return base.GetHashCode(); }
        /// <summary>
        /// Convert to readable string
        /// </summary>
        public override string ToString()
        {
            return $"Enabled={Enabled}, MonitoredChannelIndex={MonitoredChannelIndex}"; 
        }        
    }
}
