namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Shows the clear channels found and lets the user pick one (ClearChannelScanResultViewModel).
    /// </summary>
    public partial class ClearChannelScanResultWindow : WindowBase
    {
        public ClearChannelScanResultWindow()
        {
            this.InitializeComponent();
        }
    }
}
