namespace Sony.WirelessStudio;

/// <summary>
/// Offline is 0; the two loading modes follow as 1 and 2, and Unknown is 255.
/// </summary>
public enum StartupModeFromDWL : byte
{
    /// <summary>
    /// オフライン
    /// </summary>
    Offline = 0,
    /// <summary>
    /// 機器の設定を取り込みオンライン
    /// </summary>
    LoadSettingsAndOnline,
    /// <summary>
    /// 機器の設定を取り込みオンライン接続（送信周波数パラメータ更新）
    /// </summary>
    LoadSettingsWithTXAndOnline,

    Unknown = 255
}
