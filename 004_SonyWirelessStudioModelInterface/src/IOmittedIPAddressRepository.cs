using System;
using System.Collections.Generic;
using System.Net;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// IP addresses that are left out, with a Changed event raised on edits.
    /// </summary>
    public interface IOmittedIPAddressRepository
    {
        /// <summary>
        /// Returns omitted IP addesses.
        /// </summary>
        IEnumerable<IPAddress> OmittedIPAddresses { get; }

        /// <summary>
        /// Adds omitted IP address
        /// </summary>
        void AddOmittedIPAddress(IPAddress ipAddress);

        /// <summary>
        /// Checks if the IP address conflicts any omitted IP addresses.
        /// </summary>
        Boolean ConflictsIPAddress(IPAddress ipAddress);
        
        /// <summary>
        /// Checks if the omitted address exist in registered device.
        /// </summary>
        Boolean CheckIPAddressExistsInRegisteredDevices(IPAddress ipAddress);

        /// <summary>
        /// Removes omitted IP address.
        /// </summary>
        void RemoveOmittedIPAddress(IPAddress ipAddress);

        /// <summary>
        /// Replaces one omitted address with another.
        /// </summary>
        void EditOmittedIPAddress(IPAddress fromIpAddress, IPAddress toIpAddress);

        /// <summary>
        /// Removes all omitted IP addresses.
        /// </summary>
        void RemoveAllOmittedIPAddresses();

        event EventHandler Changed;
    }
}
