using System.Windows.Controls;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// The meters and indicators of one receiver channel (ReceiverChannelStatusSource), shared by the
    /// property windows and the detail status viewer.
    /// </summary>
    public partial class StatusMetersView : UserControl
    {
        public StatusMetersView()
        {
            this.InitializeComponent();
        }
    }
}
