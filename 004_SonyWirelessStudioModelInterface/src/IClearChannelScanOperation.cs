namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// クリアチャンネルスキャンの機能を表します。
    /// </summary>
    public interface IClearChannelScanOperation : IDeviceOperation, IDeviceFeature
    {
        /// <summary>
        /// クリアチャンネルスキャンを実行します。
        /// </summary>
        /// <returns>実行するタスク</returns>
        IAbortableTask<ITaskResult> Execute();
    }
}
