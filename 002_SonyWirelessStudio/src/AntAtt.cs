/*
 * Byte codes 0, 1 and 2 name the 0, 5 and 10 dB steps, with 255 as Unknown.
 */
namespace Sony.WirelessStudio;

public enum AntAtt : byte
{
    _0dB = 0,
    _5dB = 1,
    _10dB = 2,
    Unknown = 255,
}
