using System.Windows.Controls;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// One chart of the RF chart grapher or analyzer (RFChartMonitorViewModel).
    /// </summary>
    public partial class RFChartMonitorView : UserControl
    {
        public RFChartMonitorView()
        {
            this.InitializeComponent();
        }
    }
}
