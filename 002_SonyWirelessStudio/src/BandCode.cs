namespace Sony.WirelessStudio;

/// <summary>
/// Frequency band of a receiver channel or of the channel plan, as the byte the device and the
/// channel plan database carry. Undefined (0) is no band; Unknown (255, the engine's
/// TypeOfBandCode.Unknown) is what a device without the function reports.
/// </summary>
public enum BandCode : byte
{
    Undefined = 0,
    A = 1,
    L = 2,
    S1 = 3,
    S2 = 4,
    G1 = 5,
    G2 = 6,
    F1G5 = 7,
    Unknown = 255,
    NoFunction = Unknown,
}
