namespace Sony.WirelessStudio;

/// <summary>
/// Output swap setting, with the values of the engine's TypeOfOutputSwap: Normal 0, Swap 1;
/// Unknown is 255, the engine's NO_FUNCTION.
/// </summary>
public enum OutputSwap : byte
{
    Normal = 0,
    Swap = 1,
    Unknown = 255,
}
