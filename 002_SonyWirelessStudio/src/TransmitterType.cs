namespace Sony.WirelessStudio;

/// <summary>
/// Transmitter model, with the values of the engine's TypeOfTransmitter; Unknown (0) is no
/// transmitter data.
/// </summary>
public enum TransmitterType : byte
{
    Unknown = 0,
    Dwtb01 = 1,
    Dwtp01 = 2,
    Dwtb01e = 3,
    Dwtp01e = 4,
    Dwm01 = 5,
    Dwm02 = 6,
    Dwtb01N = 7,
    Dwm02N = 8,
    Dwm03N = 9,
    Dwtp01N = 10,
    Dwb03r = 11,
    Dwb30 = 12,
    Dwp30 = 13,
    DWM30 = 14,
}
