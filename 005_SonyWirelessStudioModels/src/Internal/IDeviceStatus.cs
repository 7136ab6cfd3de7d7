namespace Sony.WirelessStudio.Models.Internal
{
    using Sony.WirelessStudio.ModelInterfaces;

    /// <summary>
    /// Internal, writable status flags that the public status interface only exposes for reading.
    /// </summary>
    internal interface IDeviceStatus : ModelInterfaces.IDeviceStatus
    {
        /// <summary>
        /// 接続処理中であるか
        /// </summary>
        bool IsRunningConnectTask { get; set; }

        /// <summary>
        /// 動作モード状態
        /// </summary>
        RunningModeState RunningModeState { get; set; }

        /// <summary>
        /// オートコネクト対象か
        /// </summary>
        bool IsAutoConnectTarget { get; set; }

        /// <summary>
        /// IPアドレス競合を検出しているか
        /// </summary>
        bool IPAddressConflictDetected { get; set; }

        /// <summary>
        /// オートコネクト対象外か
        /// </summary>
        bool AutoConnectIgnored { get; set; }

    }
}
