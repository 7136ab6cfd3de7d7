/*
 * Holds a device's model and IP address, each read and written under a lock on the instance.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System.Net;

namespace Sony.WirelessStudio.Models
{
    class DeviceSettings : IDeviceSettings
    {
        public DeviceModel DeviceModel
        {
            get
            {
                lock (this)
                    return deviceModel;
            }

            set
            {
                lock (this)
                {
                    if (deviceModel != value)
                        deviceModel = value;
                }
            }
        }

        public IPAddress IPAddress
        {
            get
            {
                lock (this)
                    return ipAddress;
            }

            set
            {
                lock (this)
                {
                    // Compares references, so assigning an equal but separate IPAddress object
                    // still replaces the stored one; DeviceIdentifier compares by value instead.
                    if (!object.ReferenceEquals(ipAddress, value))
                        ipAddress = value;
                }
            }
        }

        DeviceModel deviceModel;
        IPAddress ipAddress;
    }
}
