namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// 自動接続ステータスの概要を表します。
    /// </summary>
    public enum AutoConnectStatusBrief
    {
        /// <summary>
        /// 自動接続が無効です。
        /// </summary>
        Disabled = 0,

        /// <summary>
        /// 自動接続が待機中です。
        /// </summary>
        Idle,

        /// <summary>
        /// 自動接続のタスクが実行中です。
        /// </summary>
        Connecting,

        /// <summary>
        /// 自動接続が中断要求状態です。
        /// </summary>
        Suspended
    }

    /// <summary>
    /// 自動接続ステータスを取得するための API を提供します。
    /// </summary>
    public interface IAutoConnectStatus
    {
        /// <summary>
        /// 自動接続ステータスの概要を取得します。
        /// </summary>
        AutoConnectStatusBrief Brief
        {
            // Disabled is zero, so a default-initialised brief reads as disabled rather than idle.
            get;
        }

        /// <summary>
        /// 自動接続ステータスの詳細情報を取得します。
        /// </summary>
        string DetailText
        {
            // Free text. When Changed fires, read Brief and DetailText together so they agree.
            get;
        }

        /// <summary>
        /// 自動接続ステータスが変化した際に発生するイベントです。
        /// </summary>
        event System.EventHandler Changed;
    }
}
