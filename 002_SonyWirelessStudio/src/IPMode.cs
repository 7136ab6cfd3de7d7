/*
 * IP configuration Auto 0 or Manual 1, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum IPMode : byte
{
    Auto,
    Manual,
    NoFunction = 255,
}
