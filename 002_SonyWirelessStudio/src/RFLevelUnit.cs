/*
 * RF level unit dBuVemf 0 or dBm 1, with 255 as Unknown.
 */
namespace Sony.WirelessStudio;

public enum RFLevelUnit : byte
{
    dBuVemf = 0,
    dBm = 1,
    Unknown = 255,
}
