/*
 * Callback signature that receives one SRDMark object per invocation.
 */
namespace Sony.WirelessStudio.Models.SRD
{
    internal delegate void SRDReaderReadMarkHandler(SRDMark mark);
}
