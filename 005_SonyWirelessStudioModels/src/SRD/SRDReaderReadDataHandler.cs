/*
 * Callback signature that receives one SRDData object per invocation.
 */
namespace Sony.WirelessStudio.Models.SRD
{
    internal delegate void SRDReaderReadDataHandler(SRDData data);
}
