/*
 * Holds the enablement logic shared by channel scan commands. The constructor validates and stores
 * the receiver channel, its receiver and the setting lock, then subscribes to their property
 * changes. CanExecute applies three checks in order: a full setting lock on both scan kinds, a
 * receiver that is already a spectrum scan target, and the IsEnabled state of the operation a
 * subclass assigns to ChannelScanOperation. Each watched property change raises CanExecuteChanged
 * so WPF re-queries the result, and Cleanup must be called to remove the subscriptions.
 */
using System;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Commands
{
    /// <summary>
    /// チャンネル・スキャンコマンドの基本クラスです。
    /// </summary>
    public abstract class ChannelScanCommandBase : CommandBase
    {
        #region ログ

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        /// <param name="receiverChannel">接続中のRXのチャンネル情報オブジェクト。</param>
        /// <param name="settingLock">セッティングロック設定情報管理オブジェクト</param>
        public ChannelScanCommandBase(IReceiverChannel receiverChannel, ISettingLock settingLock)
        {
            if (receiverChannel == null)
            {
                throw new ArgumentNullException(nameof(receiverChannel));
            }

            if (settingLock == null)
            {
                throw new ArgumentNullException(nameof(settingLock));
            }

            // A channel that has no receiver is rejected with ArgumentException rather than
            // ArgumentNullException, because the argument itself is present.
            var receiver = receiverChannel.Receiver;
            if (receiver == null)
            {
                throw new ArgumentException(@"Receiver is null");
            }

            ReceiverChannel = receiverChannel;
            Receiver = receiver;
            SettingLock = settingLock;

            // 受信機の IsSpectrumScanTarget プロパティが変更されたらコマンド状態を再検査する
            PropertyChangedEventHelper.ObserveWeakly(Receiver, Receiver_PropertyChanged);
            // SettingLock_PropertyChanged acts only on Locked, so changes to the two per-scan lock
            // flags alone do not trigger a re-query.
            PropertyChangedEventHelper.ObserveWeakly(SettingLock, SettingLock_PropertyChanged);
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// 接続中のRXのチャンネル情報オブジェクトを取得します。
        /// </summary>
        protected IReceiverChannel ReceiverChannel { get; }

        /// <summary>
        /// 受信機を取得します。
        /// </summary>
        protected IReceiver Receiver { get; }

        /// <summary>
        /// セッティングロック設定情報を取得します。
        /// </summary>
        protected ISettingLock SettingLock { get; }

        #endregion

        #region オーバライド

        /// <summary>
        /// 利用しているリソースの（ガベージコレクションの対象にならない）参照などを破棄します。
        /// </summary>
        public override void Cleanup()
        {
            // Removes the same two handlers the constructor registered, before the base cleanup
            // runs.
            PropertyChangedEventHelper.UnobserveWeakly(Receiver, Receiver_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(SettingLock, SettingLock_PropertyChanged);

            base.Cleanup();
        }

        /// <summary>
        /// コマンドの実行可否を返します。
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>コマンドが実行可能なら true、実行不可なら false。</returns>
        public override bool CanExecute(object parameter)
        {
            // Blocks only when all three flags hold. Example: Locked is true but only the
            // active-scan flag is set; this check passes and the next checks decide.
            if (SettingLock.Locked && SettingLock.CheckedSettingLockActiveChannelScan &&
                SettingLock.CheckedSettingLockClearChannelScan)
            {
                return false;
            }

            // A receiver that is currently the target of a spectrum scan cannot start a channel
            // scan as well.
            if (Receiver.IsSpectrumScanTarget)
            {
                return false;
            }

            // Returns false until a subclass assigns an operation, and the operation's IsEnabled
            // after that.
            return ChannelScanOperation?.IsEnabled ?? false;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// チャンネル操作を取得・設定します。
        /// </summary>
        protected IDeviceOperation ChannelScanOperation { get; set; }

        /// <summary>
        /// チャンネル操作のプロパティ変更イベントの処理メソッドです。
        /// </summary>
        protected void ChannelScanOperation_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // This early return filters out other property changes before anything is posted to
            // the UI dispatcher.
            if (e.PropertyName != nameof(ChannelScanOperation.IsEnabled))
            {
                // IsEnabled プロパティ以外が変更されたときは何もしない
                return;
            }

            // Marshals the raise onto the UI thread, so a notification from another thread still
            // reaches WPF on its dispatcher.
            DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    if (e.PropertyName == nameof(ChannelScanOperation.IsEnabled))
                    {
                        RaiseCanExecuteChanged();
                    }
                });
        }

        #endregion

        #region イベントハンドラ

        private void Receiver_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(Receiver.IsSpectrumScanTarget))
            {
                return;
            }

            // Same pattern as the operation handler: filter first, then post the raise to the UI
            // thread.
            DispatcherHelper.CheckBeginInvokeOnUI(
                () =>
                {
                    if (e.PropertyName == nameof(Receiver.IsSpectrumScanTarget))
                    {
                        RaiseCanExecuteChanged();
                    }
                });

        }

        private void SettingLock_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(SettingLock.Locked))
            {
                return;
            }
            // Raised directly on the calling thread, unlike the other two handlers, which go
            // through the dispatcher.
            RaiseCanExecuteChanged();
        }

        #endregion
    }
}
