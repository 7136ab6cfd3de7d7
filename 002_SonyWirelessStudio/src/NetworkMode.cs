/*
 * Network mode SwitchedNormal 0, Redundant 1 or SplitSeparate 2, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum NetworkMode : byte
{
    SwitchedNormal = 0,
    Redundant = 1,
    SplitSeparate = 2,
    NoFunction = 255,
}
