namespace Sony.WirelessStudio;

/// <summary>
/// Implicit values give EventLog 0 and UnsolvedProblems 1.
/// </summary>
public enum MessageLogDisplayModeType : byte
{
    /// <summary>
    /// イベントログモード
    /// </summary>
    EventLog,
    /// <summary>
    /// 未解決の問題モード
    /// </summary>
    UnsolvedProblems
}
