namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Chooses which groups and channels are offered (GpChDisplaySettingViewModel).
    /// </summary>
    public partial class GpChDisplaySettingWindow : WindowBase
    {
        public GpChDisplaySettingWindow()
        {
            this.InitializeComponent();
        }
    }
}
