/*
 * Code-behind for a settings window that rolls back the view model's changes unless the window is
 * closed through the OK path. The OK path arrives as a CloseDisplaySettingsWindowMessage on the
 * default MVVM Light messenger, and its handler sets IsCloseWithOK before closing. Cancel and any
 * other close leave the flag false, so Window_Closing calls CancelSetting on the
 * DisplaySettingsViewModel.
 */
using System.Windows;

using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// DisplaySettingsWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class DisplaySettingsWindow : WindowBase
    {
        public DisplaySettingsWindow()
        {
            InitializeComponent();

            // Starting false means any close not triggered by the message is treated as a cancel.
            IsCloseWithOK = false;

            GalaSoft.MvvmLight.Messaging.Messenger
                .Default
                .Register<CloseDisplaySettingsWindowMessage>(this, CloseDisplaySettingsWindowMessage.Token, (message) =>
                {
                    // OKボタンによるウィンドウ閉鎖
                    IsCloseWithOK = true;
                    this.Close();
                });
        }

        // OKボタンによってウィンドウが閉鎖される時、trueに設定する
        private bool IsCloseWithOK { get; set; }

        // ウィンドウクローズ時
        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (!this.IsCloseWithOK)
                // OKボタンでなければ、設定は反映しない
                if (this.DataContext is ViewModels.DisplaySettingsViewModel vm)
                    vm.CancelSetting();
        }

        // キャンセルボタン押し
        private void buttonCancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
