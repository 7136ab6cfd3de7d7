namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Lists the versions of the devices and transmitters (SystemVersionInfoViewModel).
    /// </summary>
    public partial class SystemVersionInfoWindow : WindowBase
    {
        public SystemVersionInfoWindow()
        {
            this.InitializeComponent();
        }
    }
}
