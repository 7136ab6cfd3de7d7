/*
 * Diversity layout _2Ch2Diver 0 or _1Ch4Diver 1, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum DiversitySetting : byte
{
    _2Ch2Diver = 0,
    _1Ch4Diver = 1,
    NoFunction = 255,
}
