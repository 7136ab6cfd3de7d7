namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// How the program starts when it opens a settings file (StartupSettingFromDwlViewModel); Cancel
    /// ends the program.
    /// </summary>
    public partial class StartupSettingFromDwlWindow : WindowBase
    {
        public StartupSettingFromDwlWindow()
        {
            this.InitializeComponent();
        }
    }
}
