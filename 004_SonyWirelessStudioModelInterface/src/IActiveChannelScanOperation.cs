namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// アクティブチャンネルスキャンの機能を表します。
    /// </summary>
    public interface IActiveChannelScanOperation : IDeviceOperation, IDeviceFeature
    {
        /// <summary>
        /// アクティブチャンネルスキャンを実行します。
        /// </summary>
        /// <returns>実行するタスク</returns>
        IAbortableTask<ITaskResult> Execute();
    }
}
