namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// AF peak hold, unit of RF level and ATT display (OtherSettingViewModel).
    /// </summary>
    public partial class OtherSettingWindow : WindowBase
    {
        public OtherSettingWindow()
        {
            this.InitializeComponent();
        }
    }
}
