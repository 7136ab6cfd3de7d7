/*
 * Four codec modes as bytes 0 to 3, so Mode1 is 0 and Mode4 is 3, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum CodecMode : byte
{
    Mode1 = 0,
    Mode2 = 1,
    Mode3 = 2,
    Mode4 = 3,
    NoFunction = 255,
}
