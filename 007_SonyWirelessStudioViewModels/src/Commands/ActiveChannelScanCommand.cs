/*
 * Starts the active channel scan for one receiver channel. The base class decides enablement from
 * the setting lock and the receiver state. This class supplies the channel's active-scan
 * operation, whose IsEnabled feeds that check.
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
    /// チャンネル自動設定（アクティブスキャン）コマンドです。
    /// </summary>
    /// <seealso cref="Sony.WirelessStudio.ViewModels.Commands.ChannelScanCommandBase" />
    public class ActiveChannelScanCommand : ChannelScanCommandBase
    {
        #region ログ

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ。
        /// </summary>
        public ActiveChannelScanCommand(IReceiverChannel receiverChannel, SettingLockSource settingLockSource)
            : base(receiverChannel, settingLockSource)
        {
            // Must be set before subscribing and before CanExecute is queried, because the base
            // CanExecute reads ChannelScanOperation and returns false while it is null.
            ChannelScanOperation = ReceiverChannel.ActiveChannelScanOperation;
            PropertyChangedEventHelper.ObserveWeakly(ChannelScanOperation, ChannelScanOperation_PropertyChanged);
        }

        /// <summary>
        /// 利用しているリソースの（ガベージコレクションの対象にならない）参照などを破棄します。
        /// </summary>
        public override void Cleanup()
        {
            // Removes this class's own operation handler first, then lets the base remove its
            // receiver and setting lock subscriptions.
            PropertyChangedEventHelper.UnobserveWeakly(ChannelScanOperation, ChannelScanOperation_PropertyChanged);
            base.Cleanup();
        }

        #endregion

        #region オーバライド

        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        public override void Execute(object parameter)
        {
            // A parameter that is not a Window, or is null, yields a null owner, which is passed
            // to the activity as it is.
            var owner = parameter as Window;

            LogOP.Info(@"@OPERATION PropertyChannelTab/ActiveChannelScan");
            ActiveChannelScanActivity.CreateInstance(ReceiverChannel, owner).Execute();
        }

        #endregion
    }
}
