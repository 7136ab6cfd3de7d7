namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Edits the RX channel labels and the local labels (ReceiverChannelLabelSettingViewModel; an RX
    /// channel label is sent on Return, a local label on leaving its box, and MessageRecipient cleans
    /// the view-model up after the window).
    /// </summary>
    public partial class ReceiverChannelLabelSettingWindow : WindowBase
    {
        public ReceiverChannelLabelSettingWindow()
        {
            this.InitializeComponent();
        }
    }
}
