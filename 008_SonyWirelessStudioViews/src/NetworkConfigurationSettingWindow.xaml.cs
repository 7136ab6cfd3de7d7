/*
 * Hosts a dialog whose view model, if it implements IDialogInteractionGuest, is invited whenever
 * it becomes the DataContext and told to exit when replaced. On close, DataContext is cleared
 * before the handler is removed, so that exit is still sent.
 */
using Sony.WirelessStudio.ViewCommon;
using System;
using System.Windows;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// NetworkConfigurationSettingWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class NetworkConfigurationSettingWindow : IDialogInteractionHost
    {
        #region Constructor 
        public NetworkConfigurationSettingWindow()
        {
            // Subscribed before InitializeComponent so that any DataContext assigned while the
            // XAML loads also reaches the handler and gets its Invite.
            this.DataContextChanged += this._DataContextChanged;

            InitializeComponent();
        }
        #endregion //Constructor

        #region Event Handler
        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);

            this.DataContext = null;
            this.DataContextChanged -= this._DataContextChanged;
        }

        private void _DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            (e.OldValue as IDialogInteractionGuest)?.Exit(this);
            (e.NewValue as IDialogInteractionGuest)?.Invite(this);
        }

        #endregion //Event Handler


        /// <summary>
        /// MetroWindow#GetWindow()と同じ挙動を期待したもの
        /// IDialogInteractionHostのインターフェースを実装するため
        /// </summary>
        /// <returns></returns>
        public Window GetWindow()
        {
            return this;
        }

        /// <summary>
        /// ダイアログ結果をセットし、ダイアログを閉じる
        /// </summary>
        /// <param name="dialogResult"></param>
        public void CloseDialog(bool dialogResult)
        {
            // In WPF, setting DialogResult on a window shown with ShowDialog closes it, so no
            // explicit Close call is needed.
            DialogResult = dialogResult;
        }
    }
}
