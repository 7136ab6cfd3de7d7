/*
 * Byte-sized SRD data flag: disable, enable, or enable with summertime start or end.
 */
namespace Sony.WirelessStudio.Models.SRD
{
    internal enum SRDDataFlag : byte
    {
        Disable = 0x00,
        Enable = 0x01,
        EnableSummertimeStart = 0x02,
        EnableSummertimeEnd = 0x03,
    }
}
