/*
 * Steps of 3 dB: code n names 3n dB, so 7 is _21dB, and 255 is no function.
 */
namespace Sony.WirelessStudio;

public enum UnbalOutAtt : byte
{
    _0dB = 0,
    _3dB = 1,
    _6dB = 2,
    _9dB = 3,
    _12dB = 4,
    _15dB = 5,
    _18dB = 6,
    _21dB = 7,
    NoFunction = 255,
}
