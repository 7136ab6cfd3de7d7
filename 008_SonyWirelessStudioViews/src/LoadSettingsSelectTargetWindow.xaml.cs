namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Picks the devices whose settings are loaded (LoadSettingsSelectTargetViewModel); OK closes it
    /// with true.
    /// </summary>
    public partial class LoadSettingsSelectTargetWindow : WindowBase
    {
        public LoadSettingsSelectTargetWindow()
        {
            this.InitializeComponent();
        }
    }
}
