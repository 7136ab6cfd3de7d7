/*
 * Connects one device, identified by a handle, through the engine and waits for its status to come
 * alive. Process first checks that the configuration is Online. It then marks the status Online
 * and as running a connect task, applies the optional timeout and retry settings, and runs
 * InternalProcess. InternalProcess starts monitoring and reconnects, polls Alive, waits for the
 * first polling, then pushes a fresh engine snapshot into the status. The finally block clears the
 * connection settings and the running flag. A failure while the configuration is not Online sets
 * the device back to Offline. In OnFinished, an aborted task whose device is alive is
 * disconnected. IsAborted is checked between steps, so an abort returns Aborted at the next check.
 */
namespace Sony.WirelessStudio.Models.Tasks
{
    using System;
    using System.Threading;
    using ModelInterfaces;
    using Models.Utilities;
    using Utilities;
    using Internal = Models.Internal;

    /// <summary>
    /// 接続試行タスク.
    /// </summary>
    internal class ConnectDeviceTask : AbortableTaskBase<ITaskResult>, IAsyncExecutableTask<ITaskResult>
    {
        /// <summary>
        /// ロガー.
        /// </summary>
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        
        #region Constructors

        /// <summary>
        /// <see cref="ConnectDeviceTask"/>クラスの新しいインスタンスを初期化する.
        /// </summary>
        /// <param name="coreDeviceHandle">ハンドル.</param>
        /// <param name="deviceStatus">ステータス.</param>
        /// <param name="option">オプション.</param>
        /// <exception cref="ArgumentNullException"/>
        public ConnectDeviceTask(
            uint coreDeviceHandle, 
            IDeviceStatus deviceStatus, 
            ConnectDeviceOption? option)
            : this(coreDeviceHandle, deviceStatus, ServiceLocator.GetInstance<IEngine>(), ServiceLocator.GetInstance<IConfiguration>(), option)
        {
        }

        /// <summary>
        /// <see cref="ConnectDeviceTask"/>クラスの新しいインスタンスを初期化する.
        /// </summary>
        /// <param name="coreDeviceHandle">ハンドル.</param>
        /// <param name="deviceStatus">ステータス.</param>
        /// <param name="engine">エンジンへのインターフェイス.</param>
        /// <param name="configuration">接続CH情報.</param>
        /// <param name="option">オプション.</param>
        /// <exception cref="ArgumentNullException"/>
        public ConnectDeviceTask(
            uint coreDeviceHandle, 
            IDeviceStatus deviceStatus, 
            IEngine engine, 
            IConfiguration configuration, 
            ConnectDeviceOption? option)
        {
            // The status must also implement the internal device status interface, because it is
            // stored as that type and written to through RunningMode, IsRunningConnectTask and
            // Update.
            if (deviceStatus == null)
            {
                throw new ArgumentNullException("deviceStatus");
            }

            if (!(deviceStatus is Models.Internal.IDeviceStatus))
            {
                throw new ArgumentException("Invalid type", "deviceStatus");
            }

            if (engine == null)
            {
                throw new ArgumentNullException("engine");
            }

            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            this.CoreDeviceHandle = coreDeviceHandle;
            this.DeviceStatus = deviceStatus as Models.Internal.IDeviceStatus;
            this.Engine = engine;
            this.Configuration = configuration;
            // A null option means the engine's connection settings are neither changed nor cleared
            // during Process.
            this._option = option;

            (this.DeviceStatus as INotifyDeviceStatusChanged).DeviceStatusAlmostAllChanged += this.DeviceStatus_AlmostAllChanged;
        }
        #endregion

        #region Protected Overrides Method
        /// <inheritdoc/>
        protected override void OnDead()
        {
            (this.DeviceStatus as INotifyDeviceStatusChanged).DeviceStatusAlmostAllChanged -= this.DeviceStatus_AlmostAllChanged;

            // The handler attached in the constructor is detached before the base handling runs.
            base.OnDead();
        }

        #endregion

        /// <summary>
        /// ハンドルを取得する.
        /// </summary>
        protected uint CoreDeviceHandle { get; private set; }

        /// <summary>
        /// ステータスを取得する.
        /// </summary>
        protected Internal.IDeviceStatus DeviceStatus { get; private set; }

        /// <summary>
        /// エンジンへのインターフェイスを取得する.
        /// </summary>
        protected IEngine Engine { get; private set; }

        /// <summary>
        /// 接続CH情報.
        /// </summary>
        protected IConfiguration Configuration { get; private set; }

        /// <summary>
        /// オプションフィールド.
        /// </summary>
        protected ConnectDeviceOption? _option;

        /// <summary>
        /// DeviceStatus全項目状態変化フラグ.
        /// </summary>
        private bool deviceStatusAlmostAllChanged = false;

        /// <summary>
        /// DeviceStatusが全項目の状態が変化したかどうかを取得する.
        /// </summary>
        private bool DeviceStatusAlmostAllChanged
        {
            get
            {
                lock (this)
                {
                    return this.deviceStatusAlmostAllChanged;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.deviceStatusAlmostAllChanged != value)
                    {
                        this.deviceStatusAlmostAllChanged = value;
                    }
                }
            }
        }

        #region Protected Override Methods
        /// <inheritdoc/>
        protected override ITaskResult Process(bool async)
        {
            // Returns UndefinedError before changing any state, so the running-connect flag and
            // the engine settings are not touched.
            if (this.Configuration.InternalRunningMode != RunningMode.Online)
            {
                Log.ErrorFormat("Internal running mode is not Online : {0}", this.DeviceStatus.IPAddress);
                return Constants.TaskResultConstants.UndefinedError;
            }

            // Set before the try, so the finally block clears it on every exit, including
            // exceptions.
            if (this.ShouldSetRunningConnectTaskFlag)
            {
                this.DeviceStatus.IsRunningConnectTask = true;
            }

            try
            {
                // Set to Online before connecting. It is reverted below only on failure, and only
                // when the configured mode is not Online.
                this.DeviceStatus.RunningMode = RunningMode.Online;
                if (this._option.HasValue)
                {
                    var option = this._option.Value;
                    // The timeout and retry count apply only to this attempt; the finally block
                    // clears them on every path.
                    this.Engine.device_SetConnectionConfig(this.CoreDeviceHandle, option.ConnectionRequestTimeout, option.ConnectionRequestRetryCount);
                }

                var result = this.InternalProcess();

                // Example: a ConnectionError result with configured mode Offline sets the device
                // back to Offline. With configured mode Online, the device stays Online even
                // though the connection failed.
                if (!result.IsSuccess() && this.Configuration.RunningMode != RunningMode.Online)
                {
                    // 失敗なのに接続できなかったら実行モードを戻す
                    this.DeviceStatus.RunningMode = RunningMode.Offline;
                }

                // An abort overrides any result, Complete included, so a task aborted after
                // InternalProcess finished still reports Aborted.
                if (this.IsAborted)
                {
                    result = Constants.TaskResultConstants.Aborted;
                }

                return result;
            }
            finally
            {
                if (this._option.HasValue)
                {
                    this.Engine.device_ClearConnectionConfig(this.CoreDeviceHandle);
                }

                if (this.ShouldSetRunningConnectTaskFlag)
                {
                    this.DeviceStatus.IsRunningConnectTask = false;
                }
            }
        }

        /// <summary>
        /// 内部処理を行います。
        /// </summary>
        /// <returns>タスクの結果.</returns>
        protected virtual ITaskResult InternalProcess()
        {
            // Monitoring and reconnection come first. On failure the result is ConnectionError, or
            // Aborted when an abort caused it.
            if (this.MakeDeviceMonitored() == false)
            {
                return this.CreateResultForConnectionErrorOrAborted();
            }

            if (this.IsAborted)
            {
                return Constants.TaskResultConstants.Aborted;
            }

            // Aliveがtrueになるのを待つ.
            this.WaitUntilDeviceComesAlive(this.DeviceStatus);

            if (this.IsAborted)
            {
                return Constants.TaskResultConstants.Aborted;
            }

            // Alive still false after the wait (up to 60 polls 50 ms apart, about 3 seconds) gives
            // ConnectionError.
            if (this.DeviceStatus.Alive == false)
            {
                if (!this.IsAborted)
                {
                    Log.ErrorFormat("Alive is false After WaitUntilDeviceComesAlive : {0}", this.DeviceStatus.IPAddress);
                }

                return this.CreateResultForConnectionErrorOrAborted();
            }

            // 初回ポーリング実行完了まで待つ.
            this.WaitUntilFirstPollingExecuted();
            // A timeout of the first-polling wait, about one second, does not end the sequence;
            // only an abort does, and otherwise the status update runs.
            if (this.IsAborted)
            {
                return Constants.TaskResultConstants.Aborted;
            }

            // DeviceStatusを強制的に更新する.
            this.UpdateDeviceStatus();

            if (this.IsAborted)
            {
                return Constants.TaskResultConstants.Aborted;
            }

            // Alive is read again after the update, so a device that is no longer alive at this
            // point gives ConnectionError.
            if (this.DeviceStatus.Alive == false)
            {
                if (!this.IsAborted)
                {
                    Log.ErrorFormat("Dead : {0}", this.DeviceStatus.IPAddress);
                }

                return this.CreateResultForConnectionErrorOrAborted();
            }

            if (this.IsAborted)
            {
                return Constants.TaskResultConstants.Aborted;
            }

            return Constants.TaskResultConstants.Complete;
        }

        /// <inheritdoc />
        protected override void OnStarting()
        {
            base.OnStarting();
            // Resets the flag that DeviceStatus_AlmostAllChanged sets, so a notice from an earlier
            // run does not count for this one.
            this.DeviceStatusAlmostAllChanged = false;

            // A new detail object for each run carries the device model's display name into the
            // task status.
            var detailFat = new ConnectDeviceTaskDetailStatus();
            detailFat.TargetName = this.DeviceStatus.DeviceModel.ToDisplayName();
            this.InternalStatus.Detail = detailFat;
        }

        /// <inheritdoc />
        protected override void OnFinished(bool async)
        {
            // Only an aborted task whose device is alive is disconnected, so an abort does not
            // leave the connection open. A completed or failed task leaves the connection as it
            // is.
            if (this.IsAborted && this.DeviceStatus.Alive)
            {
                this.Engine.Disconnect(this.CoreDeviceHandle);
            }

            base.OnFinished(async);
        }
        #endregion

        #region Protected Action Methods
        /// <summary>
        /// 機器の状態を更新する.
        /// </summary>
        protected void UpdateDeviceStatus()
        {
            // Nothing is updated when the engine has no device for the handle or returns a
            // different type.
            var coreDeivce = this.Engine.GetDevice(this.CoreDeviceHandle) as GalsaVo.WseDevice;
            if (coreDeivce != null)
            {
                this.UpdateDeviceStatus(coreDeivce);
            }
        }

        /// <summary>
        /// Engineに機器登録する.
        /// </summary>
        /// <returns>成功時<see langword="true"/>.</returns>
        protected virtual bool MakeDeviceMonitored()
        {
            // StartMonitor must succeed before TryToReconnect is tried. An abort between the two
            // returns false, which CreateResultForConnectionErrorOrAborted turns into Aborted.
            if (!this.Engine.StartMonitor(this.CoreDeviceHandle))
            {
                Log.WarnFormat("StartMonitor failed : {0}", this.DeviceStatus.IPAddress);
                return false;
            }

            if (this.IsAborted)
            {
                return false;
            }

            if (!this.Engine.TryToReconnect(this.CoreDeviceHandle))
            {
                Log.WarnFormat("TryToReconnect failed : {0}", this.DeviceStatus.IPAddress);
                return false;
            }

            return true;
        }

        /// <summary>
        /// 機器の状態を更新する
        /// </summary>
        /// <param name="coreDevice">機器情報</param>
        protected virtual void UpdateDeviceStatus(GalsaVo.WseDevice coreDevice)
        {
            this.DeviceStatus.Update(coreDevice);
        }
        #endregion

        #region Protected Internal Action Methods
        /// <summary>
        /// 初回ポーリングの実行が完了するまで待つ.
        /// </summary>
        /// <returns><see langword="true"/>:初回ポーリング実行完了、<see langword="false"/>：初回ポーリングが実行されなかった</returns>
        #pragma warning disable 1591
        protected bool WaitUntilFirstPollingExecuted()
        {
            // 20 polls 50 ms apart, so it gives up after about one second. Each read of
            // FirstPollingExecuted takes the instance lock.
            for (int index = 0; index < 20; index++)
            {
                if (this.IsAborted)
                {
                    return false;
                }

                lock (this)
                {
                    if (this.DeviceStatus.FirstPollingExecuted)
                    {
                        return true;
                    }
                }

                Thread.Sleep(50);
            }

            Log.WarnFormat("Timeout Handle={0} IPAddress={1}", this.CoreDeviceHandle, this.DeviceStatus.IPAddress);
            return false;
        }

        /// <summary>
        /// 機器のステータスのAliveをtrueにするためのポーリング更新の実行を待つ.
        /// </summary>
        /// <param name="deviceStatus">機器のステータス.</param>
        /// <returns><see langword="true"/>:機器応答あり、<see langword="false"/>：機器応答なし</returns>
        protected virtual bool WaitUntilDeviceComesAlive(IDeviceStatus deviceStatus)
        {
            // Reads deviceStatus.Alive as it stands, without copying the engine's value into it
            // first.
            return this.WaitUntilDeviceComesAlive(deviceStatus, false);
        }

        /// <summary>
        /// 機器のステータスのAliveをtrueにするためのポーリング更新の実行を待つ.
        /// </summary>
        /// <param name="deviceStatus">機器のステータス.</param>
        /// <param name="isSynchronizedEngineState">Aliveの状態をEngineの機器ステータスに同期する場合はtrue.</param>
        /// <returns><see langword="true"/>:機器応答あり、<see langword="false"/>：機器応答なし</returns>
        protected bool WaitUntilDeviceComesAlive(IDeviceStatus deviceStatus, bool isSynchronizedEngineState)
        {
            // Up to 60 polls 50 ms apart, about 3 seconds. An abort returns false at the next
            // poll.
            for (int index = 0; index < 60; index++)
            {
                if (this.IsAborted)
                {
                    return false;
                }

                if (isSynchronizedEngineState)
                {
                    // With synchronisation on, the engine's Alive is copied into the status before
                    // each check. A missing device leaves the status value unchanged for that
                    // poll.
                    var coreDevice = this.Engine.GetDevice(this.CoreDeviceHandle) as GalsaVo.WseDevice;
                    if (coreDevice != null)
                    {
                        deviceStatus.Alive = coreDevice.Alive;
                    }
                }

                if (deviceStatus.Alive)
                {
                    return true;
                }

                Thread.Sleep(50);
            }

            return false;
        }

        /// <summary>
        /// Aliveプロパティ変更通知以外のプロパティ変更通知を受け取るまで待つ.
        /// </summary>
        /// <returns>true：受け取った false：受け取ってない</returns>
        private bool WaitUntilDeviceStatusAlmostAllChanged()
        {
            var result = TaskUtility.WaitUntilDone(() => this.DeviceStatusAlmostAllChanged, null, /* threedSeconds: */ 3000, /* fiftyMilliseconds: */ 50);

            if (result == WaitResult.Done)
            {
                return true;
            }

            return false;
        }
        #pragma warning restore 1591

        /// <summary>
        /// RunningConnectTaskを設定すべきかどうか.
        /// </summary>
        protected virtual bool ShouldSetRunningConnectTaskFlag
        {
            get
            {
                // True by default. A subclass returning false leaves IsRunningConnectTask
                // untouched in Process.
                return true;
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// DeviceStatus全項目の状態変化時のイベントハンドラ.
        /// </summary>
        /// <param name="sender">イベントの発生源.</param>
        /// <param name="e">空のイベントデータ.</param>
        private void DeviceStatus_AlmostAllChanged(object sender, EventArgs e)
        {
            this.DeviceStatusAlmostAllChanged = true;
        }
        #endregion

        /// <summary>
        /// タスク失敗結果を作成します。
        /// </summary>
        /// <returns>作成した結果</returns>
        protected ITaskResult CreateResultForConnectionErrorOrAborted()
        {
            // The abort flag decides between ConnectionError and Aborted, so a step that failed
            // because of an abort reports Aborted.
            if (!this.IsAborted)
            {
                return TaskResultUtility.Create(CommonError.Code.ConnectionError);
            }
            else
            {
                return Constants.TaskResultConstants.Aborted;
            }
        }
    }
}
