/*
 * Names only the bounds 12 and 58, so levels between them are unnamed byte values, and 255 is no
 * function.
 */
namespace Sony.WirelessStudio;

public enum Output1Level : byte
{
    ValueMin = 12,
    ValueMax = 58,
    NoFunction = 255,
}
