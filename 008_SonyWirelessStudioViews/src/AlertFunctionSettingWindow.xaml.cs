namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Turns the alerts of the selected receivers on and off (AlertFunctionSettingViewModel).
    /// </summary>
    public partial class AlertFunctionSettingWindow : WindowBase
    {
        public AlertFunctionSettingWindow()
        {
            this.InitializeComponent();
        }
    }
}
