/*
 * Starts the clear channel scan for one receiver channel. It mirrors the active scan command, but
 * wires the channel's clear-scan operation into the base enablement check and launches the clear
 * scan activity.
 */
using System.Reflection;
using System.Windows;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Activities;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels.Commands
{
    /// <summary>
    /// チャンネル初期化（クリアチャンネルスキャン）コマンドです。
    /// </summary>
    /// <seealso cref="Sony.WirelessStudio.ViewModels.Commands.ChannelScanCommandBase" />
    public class ClearChannelScanCommand : ChannelScanCommandBase
    {
        #region ログ

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ClearChannelScanCommand(IReceiverChannel receiverChannel, SettingLockSource settingLockSource)
            : base(receiverChannel, settingLockSource)
        {
            // Assigned before subscribing; until then the base CanExecute reports false.
            ChannelScanOperation = ReceiverChannel.ClearChannelScanOperation;
            PropertyChangedEventHelper.ObserveWeakly(ChannelScanOperation, ChannelScanOperation_PropertyChanged);
        }

        /// <summary>
        /// 利用しているリソースの（ガベージコレクションの対象にならない）参照などを破棄します。
        /// </summary>
        public override void Cleanup()
        {
            // Each class removes only its own subscriptions: this one drops the operation handler,
            // and the base drops the receiver and setting lock handlers.
            PropertyChangedEventHelper.UnobserveWeakly(ChannelScanOperation, ChannelScanOperation_PropertyChanged);
            base.Cleanup();
        }

        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        public override void Execute(object parameter)
        {
            // Null when the parameter is not a Window; the activity receives whatever owner
            // results.
            var owner = parameter as Window;

            LogOP.Info(@"@OPERATION PropertyChannelTab/ClearChannelScan");
            ClearChannelScanActivity.CreateInstance(ReceiverChannel, owner).Execute();
        }

        #endregion
    }
}
