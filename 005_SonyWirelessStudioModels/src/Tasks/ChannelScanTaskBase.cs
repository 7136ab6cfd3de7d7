/*
 * Runs a receiver channel scan as an abortable task. Execute sends the start command and moves
 * State from Stopped to Scanning. The scan ends through EndScan in three ways: when the receiver's
 * RxStatus reports ScanMode.Stop, when the receiver's Alive turns false, or from Abort when the
 * status never showed the scan running. Under the instance lock, EndScan builds the result with
 * the subclass's GetScanResult, sets State back to Stopped, and then raises Finished outside the
 * lock. Subclasses supply the start command and the result fetch, and can override the stop
 * command and the OnExecuted and OnAborted hooks. The constructor subscribes to both status
 * objects, so Cleanup must be called to detach them.
 */
namespace Sony.WirelessStudio.Models.Tasks
{
    using System;
    using ModelInterfaces;
    using Models.Utilities;
    using Toolkit;
    using Utilities;
    using LogUtil = Models.Utilities.LogUtility;

    /// <summary>
    /// チャンネルスキャンを行うタスクのベース.
    /// </summary>
    internal abstract class ChannelScanTaskBase
        : IAbortableTask<ITaskResult>, ITask<ITaskResult>, Toolkit.ITask, Toolkit.IAbortableTask, Toolkit.IAbortable, GalaSoft.MvvmLight.ICleanup
    {
        /// <summary>
        /// Logger shared by every instance and named after this type.
        /// </summary>
        private static readonly log4net.ILog Log = LogUtil.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// スキャンの状態.
        /// </summary>
        protected enum ScanState
        {
            #region BaseLine

            /// <summary>停止中.</summary>
            Stopped = 0,
            
            /// <summary>スキャン.</summary>
            Scanning,
            
            /// <summary>中断中.</summary>
            Aborting              // 中断中
            
            #endregion
        }

        /// <summary>
        /// チャンネルスキャンを行うタスクのベースを初期化する.
        /// </summary>
        /// <param name="receiverStatus">レシーバのステータス</param>
        /// <param name="receiverChannelStatus">レシーバのチャンネルのステータス</param>
        /// <param name="receiverCommand">レシーバのコマンド送信メソッド</param>
        /// <param name="bandProperty">現在のバンドの情報</param>
        /// <param name="gpchProperty">現在のグループ及びチャンネルの情報</param>
        /// <exception cref="ArgumentNullException">引数のどれかが<see langword="null"/>の時</exception>
        public ChannelScanTaskBase(
            IReceiverStatus receiverStatus,
            IReceiverChannelStatus receiverChannelStatus,
            IReceiverCommand receiverCommand,
			IDeviceProperty<BandInfo> bandProperty,
			IGroupAndChannelProperty gpchProperty)
        {
            // All five arguments and the group's data context are checked before any property is
            // set or any handler attached, so a throw leaves nothing subscribed.
            if (receiverStatus == null)
            {
                #region BaseLine

                throw new ArgumentNullException("receiverStatus");

                #endregion
            }

            if (receiverChannelStatus == null)
            {
                #region BaseLine

                throw new ArgumentNullException("receiverChannelStatus");

                #endregion
            }

            if (receiverCommand == null)
            {
                #region BaseLine

                throw new ArgumentNullException("receiverCommand");

                #endregion
            }

			if (bandProperty == null)
				throw new ArgumentNullException("bandProperty");

			if (gpchProperty == null)
				throw new ArgumentNullException("gpchProperty");

			// The group property must also provide a channel-plan data context. It is requested
			// once here and kept for the task's life, while CurrentBand and CurrentGroup read
			// their properties live on each access.
			var groupDataContextProvider = gpchProperty.Group as IChannelPlanDataContextProvider<IChannelPlanChannelDataContext>;
			if (groupDataContextProvider == null)
				throw new Exception("GroupProperty is not IChannelPlanDataContextProvider");

			var channelDataContext = groupDataContextProvider.RequestDataContext();
			if (channelDataContext == null)
				throw new Exception("ChannelDataContext is null");

			this.ReceiverStatus = receiverStatus;
            this.ReceiverChannelStatus = receiverChannelStatus;
            this.ReceiverCommand = receiverCommand;
			this.BandProperty = bandProperty;
			this.GroupAndChannelProperty = gpchProperty;
			this.ChannelDataContext = channelDataContext;
			// InternalTaskResult is left null here, so Result reads null until a start failure or
			// EndScan sets it.
			this.InternalTaskStatus = new TaskStatus();
            this.State = ScanState.Stopped;

            // Handlers are attached only after every property is assigned, so a notification
            // arriving now finds them set. They stay attached until Cleanup.
            PropertyChangedEventHelper.Observe(this.ReceiverStatus, this.ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Observe(this.ReceiverChannelStatus.RxStatus, this.RxStatus_PropertyChanged);
        }

        /// <summary>
        /// レシーバのステータスを取得する.
        /// </summary>
        protected IReceiverStatus ReceiverStatus { get; private set; }

        /// <summary>
        /// レシーバのチャンネルのステータスを取得する.
        /// </summary>
        protected IReceiverChannelStatus ReceiverChannelStatus { get; private set; }

        /// <summary>
        /// レシーバのコマンド送信メソッドを取得する.
        /// </summary>
        protected IReceiverCommand ReceiverCommand { get; private set; }

		/// <summary>
		/// 現在のバンドの情報を取得する.
		/// </summary>
		private IDeviceProperty<BandInfo> BandProperty { get; set; }

		/// <summary>
		/// 現在のグループ及びチャンネルの情報を取得する.
		/// </summary>
		private IGroupAndChannelProperty GroupAndChannelProperty { get; set; }

		/// <summary>
		/// 現在選択しているGroup/Channelに対応した各種情報.
		/// </summary>
		protected IChannelPlanChannelDataContext ChannelDataContext { get; private set; }

        /// <summary>
        /// バックグラウンドタスク内で扱うタスクのステータスを取得する.
        /// </summary>
        protected TaskStatus InternalTaskStatus { get; private set; }

        /// <summary>
        /// バックグラウンドタスク内で扱うタスクの結果を取得または設定する.
        /// </summary>
        protected TaskResult InternalTaskResult { get; set; }

        /// <summary>
        /// スキャンの状態を取得または設定する.
        /// </summary>
        protected ScanState State { get; set; }

        /// <summary>
        /// 実行中かどうかを取得する.
        /// </summary>
        private bool IsRunning
        {
            get
            {
                // True for both Scanning and Aborting, so Execute refuses to start again while an
                // abort is still waiting for its Stop notification.
                return this.State != ScanState.Stopped;
            }
        }

		/// <summary>
		/// 現在の選択Bandを取得する。
		/// </summary>
		protected BandCode CurrentBand
		{
			get
			{
				// Read from the band property on every access, so a band change shows up in the
				// next command that uses it.
				return this.BandProperty.Value.Code;
			}
		}

		/// <summary>
		/// 現在の選択Group IDを取得する。
		/// </summary>
		protected byte CurrentGroup
		{
			get
			{
				return this.GroupAndChannelProperty.Group.Value.Index;
			}
		}

        /// <inheritdoc>
        public void Cleanup()
        {
            // Detaches the two handlers attached in the constructor. Until then a Stop or Alive
            // change can still end a running scan; Cleanup itself neither stops a scan nor changes
            // State.
            PropertyChangedEventHelper.Unobserve(this.ReceiverStatus, this.ReceiverStatus_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(this.ReceiverChannelStatus.RxStatus, this.RxStatus_PropertyChanged);
        }

        /// <inheritdoc>
        bool Toolkit.ITask.IsRunning
        {
            get
            {
                // Takes the instance lock, the same lock that Execute, Abort and EndScan hold, so
                // the value is never read in the middle of a state change.
                lock (this)
                {
                    #region BaseLine

                    return this.IsRunning;

                    #endregion
                }
            }
        }

        /// <inheritdoc>
        public ITaskStatus Status
        {
            get
            {
                lock (this)
                {
                    #region BaseLine

                    return this.InternalTaskStatus;

                    #endregion
                }
            }
        }

        /// <inheritdoc>
        public ITaskResult Result
        {
            get
            {
                lock (this)
                {
                    #region BaseLine

                    // Null from a successful Execute until EndScan stores the final result,
                    // because OnExecuted clears it.
                    return this.InternalTaskResult;

                    #endregion
                }
            }
        }

        /// <inheritdoc>
        public event EventHandler Finished;

        /// <inheritdoc>
        public void Abort()
        {
            // Carries the decision out of the lock, so that EndScan and the Finished handlers run
            // without the instance lock held here.
            bool noStopWillFollow = false;

            lock (this)
            {
                #region BaseLine

                // Only a Scanning task is aborted. A Stopped task, or one already Aborting,
                // returns without sending a second stop command.
                if (this.State != ScanState.Scanning)
                {
                    return;
                }

                // If the stop command fails, State stays Scanning and the scan ends only through a
                // later Stop notification or Alive going false.
                if (this.SendStopCommand())
                {
                    this.State = ScanState.Aborting;

                    // A status that has not shown the scan running yet goes from Stop to Stop, so no
                    // ScanMode.Stop notification will end this scan.
                    noStopWillFollow = this.ReceiverChannelStatus.RxStatus.ScanMode == ScanMode.Stop;
                }

                #endregion
            }

            // Runs outside the instance lock after the stop command was tried, whether or not it
            // succeeded.
            this.OnAborted();

            // Such a scan ends here, outside the lock, as on a dead receiver; EndScan's Stopped check
            // keeps a ScanMode.Stop handled meanwhile from ending it twice.
            if (noStopWillFollow)
            {
                this.EndScan(false);
            }
        }

        /// <inheritdoc>
        public void Execute()
        {
            lock (this)
            {
                #region BaseLine

                // A call while Scanning or Aborting is ignored and leaves the current result
                // untouched.
                if (this.IsRunning)
                {
                    return;
                }

                // The start command is sent while holding the lock, so an Abort or EndScan
                // arriving meanwhile waits until State is already Scanning.
                if (this.SendStartCommand())
                {
                    this.State = ScanState.Scanning;
                    this.OnExecuted();
                }
                else
                {
                    // On start failure State stays Stopped and no Finished event is raised, so a
                    // caller waiting only for Finished is not notified; Result holds
                    // UndefinedError instead.
                    this.InternalTaskResult = TaskResultUtility.Create(CommonError.Code.UndefinedError);
                }

                #endregion
            }
        }

        /// <summary>
        /// エンジンにスキャン開始コマンドを送信する.
        /// </summary>
        /// <returns>開始コマンドの送信に成功した場合<see langword="true"/>.</returns>
        protected abstract bool SendStartCommand();

        /// <summary>
        /// レシーバからスキャンで得た情報を取得する.
        /// </summary>
        /// <returns>スキャン結果.</returns>
        protected abstract IChannelScanResult GetScanResult();

        /// <summary>
        /// レシーバがスキャンを停止した状態になったときに行う処理をする.
        /// </summary>
        private void OnReceiverScanStopped()
        {
            // Logs an empty info line, then ends the scan as a receiver-reported stop: with true,
            // EndScan leaves a Scanning state as it is rather than marking it Aborting.
            Log.Info(string.Empty);

            // 状態を停止にする.
            this.EndScan(true);
        }

        /// <summary>
        /// タスクの結果を作成する.
        /// </summary>
        private void MakeTaskResult()
        {
            // Starts from an empty TaskResult; every branch below either replaces it or fills it,
            // and it is stored only at the end.
            var resultTemp = new TaskResult();

            try
            {
                // Called while EndScan holds the instance lock and before State is reset, so State
                // is still Scanning or Aborting here and the subclass can use it to decide whether
                // to fetch data.
                var scanResult = this.GetScanResult();

                // A Canceled scan from a receiver that is no longer alive is reported as an
                // undefined error, not as an abort.
                if (scanResult.Code == ChannelScanResultCode.Canceled && !this.ReceiverStatus.Alive)
                {
                    resultTemp = TaskResultUtility.Create(CommonError.Code.UndefinedError);
                }
                else
                {
                    // Canceled means the scan did not run to completion, so it maps to Aborted; any
                    // other scan code maps to Complete.
                    resultTemp.ResultCode = scanResult.Code == ChannelScanResultCode.Canceled
                        ? TaskResultCode.Aborted
                        : TaskResultCode.Complete;
                    // The scan result is kept as Detail whether the code is Complete or Aborted,
                    // so an aborted scan still carries whatever was converted.
                    resultTemp.Detail = scanResult;
                }
            }
            catch (ArgumentException)
            {
                // An ArgumentException from fetching or converting the result is handled like
                // Canceled: UndefinedError when the receiver is gone, otherwise Aborted with no
                // Detail.
                if (!this.ReceiverStatus.Alive)
                {
                    resultTemp = TaskResultUtility.Create(CommonError.Code.UndefinedError);
                }
                else
                {
                    resultTemp.ResultCode = TaskResultCode.Aborted;
                    resultTemp.Detail = null;
                }
            }

            this.InternalTaskResult = resultTemp;
        }

        /// <summary>
        /// スキャンを終了する.
        /// </summary>
        /// <param name="isScanModeStop">レシーバのスキャンを行っているかどうか.</param>
        protected void EndScan(bool isScanModeStop)
        {
            Log.InfoFormat(
                "End As [{0}] CurrentState[{1}]",
                    isScanModeStop ? "Detected ScanMode.Stop" : "Aborted",
                    this.State
                );

            // Finished is raised only after the lock is released, so its handlers run without the
            // instance lock held.
            bool raiseFinished = false;

            lock (this)
            {
                #region BaseLine

                // EndScan can be reached from the ScanMode handler, the Alive handler and Abort; the
                // Stopped check makes the second call return without a second Finished event.
                if (this.State == ScanState.Stopped)
                {
                    return;      // すでに完了している
                }

                // Example: when Alive turns false during Scanning, the handler calls
                // EndScan(false), so State becomes Aborting before MakeTaskResult runs. A Stop
                // notification during Scanning passes true, so State stays Scanning, which lets
                // the subclass still fetch its data.
                if (!isScanModeStop && this.State == ScanState.Scanning)
                {
                    //　Aborting状態は、スキャンが意図的に止められた時に使う
                    this.State = ScanState.Aborting;
                }

                this.MakeTaskResult();

                // State returns to Stopped only after the result is stored, so IsRunning reads
                // true until Result is final.
                this.State = ScanState.Stopped;
                Log.InfoFormat("Complete={0}", this.InternalTaskResult.ResultCode == TaskResultCode.Complete);

                raiseFinished = true;

                #endregion
            }

            if (raiseFinished)
            {
                this.Finished?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// エンジンにスキャン停止コマンドを送信する.
        /// </summary>
        /// <returns>停止コマンドの送信に成功した場合<see langword="true"/>.</returns>
        protected virtual bool SendStopCommand()
        {
			// Stops the scan on the channel, band and group read at this moment. Both are read
			// live, so if the band or group changed since the start, these values differ from
			// those the start command used.
			return this.ReceiverCommand.CHANNEL_SCAN_SCAN_STOP(
				this.ReceiverChannelStatus.ChannelIndex,
				this.CurrentBand,
				this.CurrentGroup);
        }

        /// <summary>
        /// 開始処理が成功した時の後始末.
        /// </summary>
        protected virtual void OnExecuted()
        {
            #region BaseLine

            // Clears the result of an earlier run, so Result reads null while this scan runs. An
            // override that skips the base call leaves the previous result visible.
            this.InternalTaskResult = null;

            #endregion
        }

        /// <summary>
        /// 中断処理が成功した時の後始末.
        /// </summary>
        protected virtual void OnAborted()
        {
        }

        /// <summary>
        /// レシーバの状態変更時のイベントハンドラ.
        /// </summary>
        /// <param name="sender">イベントの発生源.</param>
        /// <param name="e">データを持つイベントパラメータ.</param>
        private void ReceiverStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            #region BaseLine

            // Only a change of Alive to false ends the scan. EndScan(false) then marks a Scanning
            // task Aborting, and because Alive is false, MakeTaskResult reports UndefinedError for
            // a Canceled result or an ArgumentException.
            if (e.PropertyName == nameof(ModelInterfaces.IDeviceStatus.Alive)
                && !this.ReceiverStatus.Alive)
            {
                Log.WarnFormat("Receiver[{0}] is dead.", this.ReceiverStatus.IPAddress);
                this.EndScan(false);
            }

            #endregion
        }
        
        /// <summary>
        /// レシーバ受信状態変更時のイベントハンドラ.
        /// </summary>
        /// <param name="sender">イベントの発生源.</param>
        /// <param name="e">データを持つイベントパラメータ.</param>
        private void RxStatus_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Notifications whose sender is not a receiver channel RxStatus are ignored.
            var rxStatus = sender as IReceiverChannelRxStatus;
            if (rxStatus == null)
            {
                #region BaseLine

                return;

                #endregion
            }

            if (e.PropertyName == nameof(ModelInterfaces.IReceiverChannelRxStatus.ScanMode))
            {
                #region BaseLine

                // Any ScanMode.Stop ends the scan, including the one that follows Abort's stop
                // command. EndScan returns early when the task is already Stopped, for example for
                // a Stop seen when no scan was started.
                if (rxStatus.ScanMode == ScanMode.Stop)
                {
                    Log.Info("ScanMode.Stop");
                    this.OnReceiverScanStopped();
                }

                #endregion
            }
        }
    }
}
