/*
 * Identifies a device by its IP address, with reads and writes of the address done under a lock on
 * the instance. The parameterless constructor and the shared Empty instance leave the address
 * null.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System.Net;

namespace Sony.WirelessStudio.Models
{
    class DeviceIdentifier : IDeviceIdentifier
    {
        public static readonly DeviceIdentifier Empty = new DeviceIdentifier();

        public DeviceIdentifier()
        {
        }

        public DeviceIdentifier(IPAddress ipAddress)
        {
            IPAddress = ipAddress;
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
                    if (!object.Equals(ipAddress, value))
                        ipAddress = value;
                }
            }
        }

        public override string ToString()
        {
            // A null address formats as an empty string.
            return string.Format("{0}", IPAddress);
        }

        IPAddress ipAddress;
    }
}
