using System;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels.Messaging;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Chooses the settings that are locked (SettingLockViewModel, which asks for the window to close).
    /// </summary>
    public partial class SettingLockWindow : WindowBase
    {
        public SettingLockWindow()
        {
            this.InitializeComponent();
            Messenger.Default.Register<CloseSettingLockWindowMessage>(this, CloseSettingLockWindowMessage.Token, message => this.Close());
        }

        protected override void OnClosed(EventArgs e)
        {
            Messenger.Default.Unregister(this);
            base.OnClosed(e);
        }
    }
}
