using System.Windows.Controls;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// The RF chart grapher pane: capture, marks, saving, and a chart per monitor (RFChartGrapherViewModel).
    /// </summary>
    public partial class RFChartGrapherView : UserControl
    {
        public RFChartGrapherView()
        {
            this.InitializeComponent();
        }
    }
}
