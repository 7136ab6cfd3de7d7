/*
 * Default address, new IPAddress(0), which is 0.0.0.0.
 */
using System.Net;

namespace Sony.WirelessStudio.Models.Constants
{
    public class IPAddressConstants
    {
        public static readonly IPAddress IPAddressDefault = new IPAddress(0);
    }
}
