/*
 * Runs a clear-channel scan on the receiver channel: it sends a clear scan with a repeat count of
 * 1 for the current band and group. When the scan ends while still Scanning, it fetches the raw
 * result and converts it against the channel data context. A cancellation object created for each
 * conversion lets OnAborted, called from Abort, flag a conversion that is in progress.
 * AbortedReceived covers an abort that arrives before the conversion begins. Both are guarded by
 * SyncConvertCancelling rather than the base class's instance lock.
 */
namespace Sony.WirelessStudio.Models.Tasks
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using ModelInterfaces;
    using Models.Utilities;
    using Utilities;

    /// <summary>
    /// クリアチャンネルスキャンを行うタスク.
    /// </summary>
    internal class ClearChannelScanTask : ChannelScanTaskBase
    {
        /// <summary>
        /// <see cref="ClearChannelScanTask"/>クラスの新しいインスタンスを初期化する.
        /// </summary>
        /// <param name="receiverStatus">レシーバのステータス</param>
        /// <param name="receiverChannelStatus">レシーバのチャンネルのステータス</param>
        /// <param name="receiverCommand">レシーバのコマンド送信メソッド</param>
        /// <param name="bandProperty">バンドの情報</param>
        /// <param name="gpchProperty">グループ及びチャンネルの情報</param>
        /// <exception cref="ArgumentNullException">引数のどれかが<see langword="null"/>の時</exception>
        public ClearChannelScanTask(
            IReceiverStatus receiverStatus,
            IReceiverChannelStatus receiverChannelStatus,
            IReceiverCommand receiverCommand,
			IDeviceProperty<BandInfo> bandProperty,
			IGroupAndChannelProperty gpchProperty)
            : base(receiverStatus, receiverChannelStatus, receiverCommand, bandProperty, gpchProperty)
        {
            // OnAborted cannot use the instance lock, because EndScan holds it for the whole
            // conversion. A separate lock lets OnAborted reach ConvertCanceling while a conversion
            // is running.
            this.SyncConvertCancelling = new object();
            this.ConvertCanceling = null;
        }

        /// <summary>
        /// スキャンを繰り返す回数を取得する。
        /// </summary>
        private static byte RepeatCount
        {
            get
            {
                // The value 1 is passed as the repeat argument of the start command.
                return 1;
            }
        }

        /// <summary>
        /// <see cref="ConvertCanceling"/>にアクセス排他するために使用するオブジェクトを取得する。
        /// </summary>
        private object SyncConvertCancelling { get; set; }

        /// <summary>
        /// レシーバチャンネルからチャンネルスキャン結果を取得処理を中止するための情報を取得する。
        /// </summary>
        private ChannelScanResultConvertCanceling ConvertCanceling { get; set; }

        /// <summary>
        /// すでに <see cref="OnAborted"/> が呼び出されていることを示す値。
        /// </summary>
        private bool AbortedReceived { get; set; }

        /// <inheritdoc>
        protected override bool SendStartCommand()
        {
            return this.ReceiverCommand.CHANNEL_SCAN_CLEAR_SCAN(
                this.ReceiverChannelStatus.ChannelIndex,
                RepeatCount,
				this.CurrentBand,
				this.CurrentGroup
                );
        }
        
        /// <inheritdoc>
        [SuppressMessage("Microsoft.Threading", "CA2002:DoNotLockOnObjectsWithWeakIdentity", Justification = "Don't Care.")]
        protected override IChannelScanResult GetScanResult()
        {
            #region RefUnity

            object coreResult = null;       // 基底コードの値

			// Raw data is fetched only when the scan ended while Scanning. After an abort or a
			// dead receiver, State is Aborting and coreResult stays null when it reaches the
			// converter.
			if (this.State == ScanState.Scanning)
			{
				coreResult = this.ReceiverCommand.CHANNEL_SCAN_CLEAR_SCAN_GetResult(
					this.ReceiverChannelStatus.ChannelIndex);
			}

            // ステータス結果に変換する
            IChannelScanResult result;
            lock (this.SyncConvertCancelling)
            {
                // A new cancellation object is published under the lock for each call, so an
                // OnAborted running during the conversion finds and flags this object.
                this.ConvertCanceling = new ChannelScanResultConvertCanceling();
                if (this.AbortedReceived)
                {
                    // すでに OnAborted() が呼び出されていたら cancel フラグを設定する。
                    this.ConvertCanceling.Canceling = true;
                }
            }

			// The conversion runs outside SyncConvertCancelling, so OnAborted can take that lock
			// and set Canceling while it runs.
			result = ChannelScanResultConverter.ConvertSpectrumChannelScanResult(coreResult, this.ChannelDataContext, this.ConvertCanceling);

            lock (this.SyncConvertCancelling)
            {
                // Cleared afterwards, so a later OnAborted only records AbortedReceived.
                this.ConvertCanceling = null;
            }

            #endregion

            return result;
        }
        
        /// <inheritdoc>
        [SuppressMessage("Microsoft.Threading", "CA2002:DoNotLockOnObjectsWithWeakIdentity", Justification = "Don't Care.")]
        protected override void OnAborted()
        {
            lock (this.SyncConvertCancelling)
            {
                #region BaseLine

                // Flags a conversion that is in progress. AbortedReceived is never reset, so any
                // later GetScanResult on this instance also starts with Canceling set.
                if (this.ConvertCanceling != null)
                {
                    this.ConvertCanceling.Canceling = true;
                }

                this.AbortedReceived = true;

                #endregion
            }
        }
    }
}
