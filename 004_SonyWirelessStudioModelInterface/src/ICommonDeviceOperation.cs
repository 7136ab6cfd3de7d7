namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// デバイスを操作する API を定義します。
    /// </summary>
    public interface ICommonDeviceOperation : IDeviceOperation, IDeviceFeature
    {
        /// <summary>
        /// 現在実行中のタスクを取得します。
        /// </summary>
        ITask<ITaskResult> RunningTask
        {
            // The task currently running, which may be one started by Execute.
            get;
        }

        /// <summary>
        /// 現在のプロパティの値を機器に送信するタスクを開始します。
        /// </summary>
        /// <returns>開始したタスク</returns>
        ITask<ITaskResult> Execute();
    }
}
