using System.Windows.Controls;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// The status of one receiver channel in a property window (PropertyDWRStatusSource).
    /// </summary>
    public partial class PropertyChannelStatusView : UserControl
    {
        public PropertyChannelStatusView()
        {
            this.InitializeComponent();
        }
    }
}
