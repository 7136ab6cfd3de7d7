using System;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// The startup settings (StartupSettingsViewModel, which asks for the window to close once saved).
    /// </summary>
    public partial class StartupSettingsWindow : WindowBase
    {
        public StartupSettingsWindow()
        {
            this.InitializeComponent();
            Messenger.Default.Register<CloseStartupSettingsWindowMessage>(this, CloseStartupSettingsWindowMessage.Token, message => this.DialogResult = true);
        }

        protected override void OnClosed(EventArgs e)
        {
            Messenger.Default.Unregister(this);
            base.OnClosed(e);
        }
    }
}
