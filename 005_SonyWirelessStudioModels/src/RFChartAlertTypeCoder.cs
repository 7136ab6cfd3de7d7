/*
 * Converts alert types to and from integer codes, keeping only the low 8 bits in each direction.
 */
namespace Sony.WirelessStudio.Models
{
    internal static class RFChartAlertTypeCoder
    {
        public static int Encode(RFChartAlertType alertType)
        {
            return (byte)alertType;
        }

        public static RFChartAlertType Decode(int alertCode)
        {
            return (RFChartAlertType)((byte)alertCode);
        }
    }
}
