using System;
using System.Windows;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.Views.Utilities;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Picks the group and channel of a receiver channel and sends them (GroupAndChannelSettingViewModel).
    /// </summary>
    public partial class GroupAndChannelSettingWindow : WindowBase
    {
        public GroupAndChannelSettingWindow()
        {
            this.InitializeComponent();
        }

        protected override void OnClosed(EventArgs e)
        {
            CleanupUtility.Cleanup(this.DataContext);
            base.OnClosed(e);
        }

        /// <summary>
        /// The window stays open when the setting was not sent, so the user can pick again.
        /// </summary>
        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if ((this.DataContext as GroupAndChannelSettingViewModel)?.SendSettingToReceiver(this) == true)
            {
                this.DialogResult = true;
            }
        }
    }
}
