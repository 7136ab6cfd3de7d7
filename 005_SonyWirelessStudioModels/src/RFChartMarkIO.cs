/*
 * Supplies the one text encoding, code page 932, used both to encode and to decode mark content.
 */
using System.Text;

namespace Sony.WirelessStudio.Models
{
    internal static class RFChartMarkIO
    {
        public static Encoding GetEncoding()
        {
            return Encoding.GetEncoding(932);
        }
    }
}
