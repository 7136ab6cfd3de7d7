using System;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.Views.Utilities;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Adds a device, or shows and edits the information of one (DeviceInformationViewModel).
    /// </summary>
    public partial class DeviceInformationWindow : WindowBase
    {
        public DeviceInformationWindow()
        {
            this.InitializeComponent();

            // The view-model sends its title while it is built, after this window, and asks to be
            // closed once the device is registered or updated.
            Messenger.Default.Register<SetDeviceInformationWindowTitleMessage>(this, SetDeviceInformationWindowTitleMessage.Token, message => this.SetWindowTitle(message.TitleString));
            Messenger.Default.Register<CloseDeviceInformationWindowMessage>(this, CloseDeviceInformationWindowMessage.Token, message => this.Close());
        }

        protected override void OnClosed(EventArgs e)
        {
            Messenger.Default.Unregister(this);
            CleanupUtility.Cleanup(this.DataContext);
            base.OnClosed(e);
        }
    }
}
