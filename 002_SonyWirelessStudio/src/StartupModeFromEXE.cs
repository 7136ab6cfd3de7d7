namespace Sony.WirelessStudio;

/// <summary>
/// Offline is 0 and Online 1 by implicit numbering; Unknown is 255.
/// </summary>
public enum StartupModeFromEXE : byte
{
    /// <summary>
    /// オフライン
    /// </summary>
    Offline,
    /// <summary>
    /// オンライン
    /// </summary>
    Online,

    Unknown = 255
}
