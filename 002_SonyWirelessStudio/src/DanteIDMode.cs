namespace Sony.WirelessStudio;

/// <summary>
/// How the Dante device ID is given, with the values of the engine's TypeOfDanteIdMode: YamahaID 0
/// (assigned), FreeID 1 (entered by the user); Unknown is 255, the engine's NO_FUNCTION.
/// </summary>
public enum DanteIDMode : byte
{
    YamahaID = 0,
    FreeID = 1,
    Unknown = 255,
}
