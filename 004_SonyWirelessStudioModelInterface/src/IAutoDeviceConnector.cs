namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// 自動デバイス接続 API を提供します。
    /// </summary>
    public interface IAutoDeviceConnector
    {

        /// <summary>
        /// 自動接続が有効であるかどうかを示す値を取得します。
        /// </summary>
        bool AutoConnectEnabled
        {
            // Separate from IsExecutingConnectTask. Auto connect can be enabled while no task
            // runs, which Brief reports as Idle.
            get;
        }

        /// <summary>
        /// 自動接続タスク実行中かどうかを示す値を取得します。
        /// </summary>
        bool IsExecutingConnectTask
        {
            // ConnectTaskBegin and ConnectTaskEnd mark the start and end of such a task.
            get;
        }

        /// <summary>
        /// 自動接続処理中のデバイスを取得します。
        /// </summary>
        IDevice ConnectingDevice
        {
            // Read this together with IsExecutingConnectTask. The interface does not fix what it
            // returns while no task is running.
            get;
        }

        /// <summary>
        /// 自動接続のステータスを取得します。
        /// </summary>
        IAutoConnectStatus Status
        {
            // Gives the brief code, detail text and a Changed event for the same auto-connect
            // state.
            get;
        }

        /// <summary>
        /// 自動接続の中断を要求します。
        /// すでに実行中の接続タスクが存在する場合は処理完了まで待機されます。
        /// </summary>
        void RequestSuspend();

        /// <summary>
        /// 自動接続の中断要求を解除します。
        /// </summary>
        void RequestResume();

        /// <summary>
        /// 自動接続が待機中となるまで待機します。
        /// </summary>
        void WaitForIdle();

        /// <summary>
        /// 自動接続タスクの処理終了を要求します。
        /// </summary>
        void AbortAllTasks();

        /// <summary>
        /// 指定したデバイスの自動接続タスク処理終了を要求します。
        /// </summary>
        /// <param name="device">自動接続タスクを中止するデバイスを指定します。</param>
        void AbortTaskFor(IDevice device);

        /// <summary>
        /// 指定したデバイスの自動接続を中止し、自動接続を中止したデバイスの無視リストに登録します。
        /// </summary>
        /// <param name="device">自動接続タスクを中止するデバイスを指定します。</param>
        void Ignore(IDevice device);

        /// <summary>
        /// 指定したデバイスを自動接続を中止したデバイスの無視リストから除外します。指定したデバイスが無視リストに存在しない場合は、何もしません。
        /// </summary>
        /// <param name="device">無視リストから除外するデバイスを指定します。</param>
        void Unignore(IDevice device);

        /// <summary>
        /// 自動接続が開始された際に発生するイベントです。
        /// </summary>
        event System.EventHandler ConnectTaskBegin;

        /// <summary>
        /// 自動接続が終了した際に発生するイベントです。
        /// </summary>
        event System.EventHandler ConnectTaskEnd;
    }
}
