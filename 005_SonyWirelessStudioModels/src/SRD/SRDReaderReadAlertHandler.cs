/*
 * Callback signature that receives one SRDAlert object per invocation.
 */
namespace Sony.WirelessStudio.Models.SRD
{
    internal delegate void SRDReaderReadAlertHandler(SRDAlert alert);
}
