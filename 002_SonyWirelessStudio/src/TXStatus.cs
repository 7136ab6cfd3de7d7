namespace Sony.WirelessStudio;

/// <summary>
/// Idle is 0 and so the default; Running is 1.
/// </summary>
public enum TXStatus : byte
{
    /// <summary>
    /// 停止中
    /// </summary>
    Idle,
    /// <summary>
    /// 送信中
    /// </summary>
    Running
}
