/*
 * Automatic frequency change role: Off, Client or Host as bytes 0 to 2, with 255 as no function.
 */
namespace Sony.WirelessStudio;

public enum AutoFreqChangeSetting : byte
{
    Off,
    Client,
    Host,
    NoFunction = 255,
}
