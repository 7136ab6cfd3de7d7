/*
 * Callback signature over a byte buffer slice of count bytes starting at index.
 */
namespace Sony.WirelessStudio.Models.SRD
{
    internal delegate void SRDReadWriteHandler(byte[] buffer, int index, int count);
}
