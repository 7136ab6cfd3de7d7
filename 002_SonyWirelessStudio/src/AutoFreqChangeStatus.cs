/*
 * Reported automatic frequency change state, with client split into searching 1 and detected 2,
 * Host 3 and NoFunction 255.
 */
namespace Sony.WirelessStudio;

public enum AutoFreqChangeStatus : byte
{
    Off = 0,
    ClientSearching = 1,
    ClientDetected = 2,
    Host = 3,
    NoFunction = 255,
}
