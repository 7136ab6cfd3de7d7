using System;
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Enters an encryption password (EncryptionPasswordViewModel); OK marks it entered.
    /// </summary>
    public partial class EncryptionPasswordWindow : WindowBase
    {
        public EncryptionPasswordWindow()
        {
            this.InitializeComponent();

            // The view-model sends its title while it is built, after this window.
            Messenger.Default.Register<SetEncryptionPasswordWindowTitleMessage>(this, SetEncryptionPasswordWindowTitleMessage.Token, message => this.SetWindowTitle(message.TitleString));
        }

        protected override void OnClosed(EventArgs e)
        {
            Messenger.Default.Unregister(this);
            base.OnClosed(e);
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.DataContext is EncryptionPasswordViewModel viewModel)
            {
                viewModel.IsOK = true;
            }

            this.DialogResult = true;
        }
    }
}
