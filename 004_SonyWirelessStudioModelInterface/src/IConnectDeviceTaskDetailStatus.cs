namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// 接続処理詳細のステータス情報を提供する API を提供します。
    /// </summary>
    public interface IConnectDeviceTaskDetailStatus
    {
        /// <summary>
        /// 現在、処理中の対象デバイスのデバイス名を取得します。
        /// </summary>
        string TargetName
        {
            // Names only the current target, not every device the task covers.
            get;
        }
    }
}
