/*
 * Immutable record of a region error that names the device's IP address, its receiver name and its
 * destination code, all fixed by the constructor.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System.Net;

namespace Sony.WirelessStudio.Models
{
    class DeviceRegionErrorInfo : IDeviceRegionErrorInfo
    {
        public DeviceRegionErrorInfo(IPAddress ipAddress, string receiverName, DestinationCode destination)
        {
            IPAddress = ipAddress;
            ReceiverName = receiverName;
            Destination = destination;
        }
        
        public IPAddress IPAddress { get; }

        public string ReceiverName { get; }

        public DestinationCode Destination { get; }
        
        public override string ToString()
        {
            // The destination is printed as its numeric byte value, not as the enum name.
            return string.Format("IPAddress={0} ReceiverName={1} Destination={2}", IPAddress, ReceiverName, (byte)Destination);
        }
    }
}
