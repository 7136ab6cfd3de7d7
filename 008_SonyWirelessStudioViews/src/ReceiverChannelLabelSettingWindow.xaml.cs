namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Edits the RX channel labels and the local labels (ReceiverChannelLabelSettingViewModel; each
    /// edit is sent when it is made, and MessageRecipient cleans the view-model up after the window).
    /// </summary>
    public partial class ReceiverChannelLabelSettingWindow : WindowBase
    {
        public ReceiverChannelLabelSettingWindow()
        {
            this.InitializeComponent();
        }
    }
}
