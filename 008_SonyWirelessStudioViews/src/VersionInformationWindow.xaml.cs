namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// The program's version and copyright; developers see the detailed version.
    /// </summary>
    public partial class VersionInformationWindow : WindowBase
    {
        public VersionInformationWindow(string version, string detailedVersion, string copyright, bool isDeveloper)
        {
            this.InitializeComponent();
            this.textBlockVersion.Text = "Version " + (isDeveloper ? detailedVersion : version);
            this.textBlockCopyright.Text = copyright;
        }
    }
}
