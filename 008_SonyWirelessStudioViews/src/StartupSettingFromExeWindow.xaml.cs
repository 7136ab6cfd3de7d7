/*
 * Runs a modal dialog that closes with a true result when the close message arrives on the default
 * MvvmLight messenger, or false on cancel; OnClosed removes the subscription.
 */
using Sony.WirelessStudio.ViewModels.Messaging;
using System;
using System.Windows;
namespace Sony.WirelessStudio.Views
{
	/// <summary>
	/// StartupSettingFromExeWindow.xaml の相互作用ロジック
	/// </summary>
	public partial class StartupSettingFromExeWindow : WindowBase
	{
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public StartupSettingFromExeWindow()
		{
			this.InitializeComponent();
			// Only messages sent with this token reach the handler, and WPF accepts DialogResult
			// only on a window opened with ShowDialog.
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Register<CloseStartupSettingFromExeWindowMessage>(this, CloseStartupSettingFromExeWindowMessage.Token, message =>
			{
				DialogResult = true;
				Close();
			});
		}

		/// <summary>
		/// キャンセルボタンが押されたときの呼び出し
		/// </summary>
		private void buttonCancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();

		}

		/// <summary>
		/// 画面が閉じられたときの後処理
		/// </summary>
		protected override void OnClosed(EventArgs e)
		{
			// Removes the registration so later close messages cannot reach the closed window.
			GalaSoft.MvvmLight.Messaging.Messenger.Default.Unregister<CloseStartupSettingFromExeWindowMessage>(this);
			base.OnClosed(e);
		}
	}
}
