/*
 * Opens the network configuration window by sending a messaging request, and is enabled only while
 * the configuration's RunningMode is Offline. The configuration is fetched once from the model
 * locator in the constructor. It is observed so that a RunningMode change re-triggers CanExecute
 * on the UI thread, and Cleanup removes that observation.
 */
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.ViewModels.Commands
{
    /// <summary>
    /// ネットワーク設定ウインドウを開くコマンドです。
    /// </summary>
    public class NetworkConfigurationSettingCommand : CommandBase
    {
        #region フィールド

        /// <summary>
        /// Resolved once; the command follows this same configuration instance for its whole
        /// lifetime.
        /// </summary>
        private IConfiguration _configuration;

        #endregion
        #region コンストラクタ

        /// <summary>
        /// コンストラクター
        /// </summary>
        public NetworkConfigurationSettingCommand()
        {
            // Resolved through the shared context's model locator, so the locator must be ready
            // before this command is constructed.
            _configuration = Context.Instance.ModelLocator.GetInstance<IConfiguration>();

            PropertyChangedEventHelper.ObserveWeakly(_configuration, Configuration_PropertyChanged);
        }

        /// <summary>
        /// 利用しているリソースの（ガベージコレクションの対象にならない）参照などを破棄します。
        /// </summary>
        public override void Cleanup()
        {
            PropertyChangedEventHelper.UnobserveWeakly(_configuration, Configuration_PropertyChanged);
            base.Cleanup();
        }
        #endregion

        #region オーバーライド

        /// <summary>
        /// コマンドの実行可否を返します。
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns>コマンドが実行可能なら true、実行不可なら false。</returns>
        public override bool CanExecute(object parameter)
        {
            // The settings window may open only while the application is offline.
            return _configuration.RunningMode == RunningMode.Offline;
        }

        /// <summary>
        /// コマンドを実行します。
        /// </summary>
        /// <param name="parameter"></param>
        public override void Execute(object parameter)
        {
            // The command opens nothing itself; whoever receives
            // OpenNetworkConfigurationSettingWindowMessage does.
            MessageExtension.Send(new OpenNetworkConfigurationSettingWindowMessage());
        }

        #endregion

        #region プロパティ変更通知
        private void Configuration_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IConfiguration.RunningMode))
            {
                // The raise is marshalled to the UI thread, so a RunningMode change made on
                // another thread still re-queries CanExecute on the dispatcher.
                DispatcherHelper.CheckBeginInvokeOnUI(() => { RaiseCanExecuteChanged(); });
            }
        }
        #endregion
    }
}
