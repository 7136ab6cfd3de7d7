namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// The region the program works in (RegionSettingViewModel, which closes the window).
    /// </summary>
    public partial class RegionSettingWindow : WindowBase
    {
        public RegionSettingWindow()
        {
            this.InitializeComponent();
        }
    }
}
