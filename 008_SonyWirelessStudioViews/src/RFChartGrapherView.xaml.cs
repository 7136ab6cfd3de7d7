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

        /// <summary>
        /// Keeps the left and right columns of all the charts (RFChartMonitorView) in step; its splitter width is theirs.
        /// </summary>
        internal RFChartAreaLayoutController AreaLayoutController { get; } = new RFChartAreaLayoutController { SplitterWidth = 5 };
    }
}
