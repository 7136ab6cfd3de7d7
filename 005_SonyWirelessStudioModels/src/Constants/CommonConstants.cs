/*
 * Shared placeholder text, plus uint.MaxValue marking an invalid core device handle.
 */
namespace Sony.WirelessStudio.Models.Constants
{
    internal class CommonConstants
    {
        public static readonly string NoData = "NO DATA";
        public static readonly uint InvalidCoreDeviceHandle = 0xffffffff;
    }
}
