using System;
using System.Net;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Region information when detected Unsupported Region or Unsupported Model.
    /// </summary>
    public interface IDeviceRegionErrorInfo
    {
        /// <summary>
        /// IP address
        /// </summary>
        IPAddress IPAddress { get; }

        /// <summary>
        /// Receiver Name
        /// </summary>
        String ReceiverName { get; }
    }
}
