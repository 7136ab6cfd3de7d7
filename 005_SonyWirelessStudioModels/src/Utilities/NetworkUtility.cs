/*
 * Looks up this machine's IPv4 address, either through DNS resolution of its own host name or from
 * the network adapters together with their subnet masks. Both methods return the first match found
 * and null when nothing qualifies. On a machine with several adapters, the result therefore
 * follows the order in which the platform lists them.
 */
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;


namespace Sony.WirelessStudio.Models.Utilities
{
    internal static class NetworkUtility
    {
#region Public Methods

        /// <summary>
        /// Finds own local IP Address
        /// </summary>
        /// <returns>own local IP address (DotQuad, IPv4), null if not exist</returns>
        public static string FindLocalIPAddress()
        {
            // Resolves the machine's own host name and returns the first IPv4 entry. IPv6 entries
            // are passed over, so a host with only IPv6 addresses yields null.
            var hostName = Dns.GetHostName();
            if (hostName == null)
            {
                return null;
            }

            var hostEntry = Dns.GetHostEntry(hostName);
            if (hostEntry == null)
            {
                return null;
            }

            foreach (var address in hostEntry.AddressList)
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    return address.ToString();
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the DNS path, this skips loopback and interfaces that are not up. It returns a
        /// two-element array of address then mask as dotted strings, or null.
        /// </summary>
        public static string[] FindLocalIPAddressAndSubnetMask()
        {
            foreach (NetworkInterface ni in NetworkInterface.GetAllNetworkInterfaces())
            {
                // ignore Loopback, etc ...
                if (ni.NetworkInterfaceType == NetworkInterfaceType.Loopback)
                {
                    continue;
                }
                if (ni.OperationalStatus != OperationalStatus.Up)
                {
                    continue;
                }

                // network info.
                IPInterfaceProperties ipProp = ni.GetIPProperties();
                if (ipProp == null)
                {
                    continue;
                }
                foreach (UnicastIPAddressInformation addr in ipProp.UnicastAddresses)
                {
                    // Only IPv4 entries are considered; the first one with both an address and a
                    // mask ends the search across all interfaces.
                    if (addr.Address.AddressFamily != AddressFamily.InterNetwork)
                    {
                        continue;
                    }

                    var ipaddr = addr.Address;
                    var mask = addr.IPv4Mask;

                    if (ipaddr != null && mask != null)
                    {
                        // OK, you find local network information.
                        return new string[] { ipaddr.ToString(), mask.ToString() };
                    }
                }
            }

            // Failed to find local network information ...
            return null;
        }

        #endregion
    }
}
