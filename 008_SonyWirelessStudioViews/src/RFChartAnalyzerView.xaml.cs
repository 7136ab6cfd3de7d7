using System.Windows;
using System.Windows.Input;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Views
{
  public partial class RFChartAnalyzerView
  {
    /// <summary>
    /// Builds its own view model, so the view can be created with no arguments.
    /// </summary>
    public RFChartAnalyzerView()
      : this(new ViewModels.RFChartAnalyzerViewModel())
    {
    }

    public RFChartAnalyzerView(object dataContext)
    {
      DataContext = dataContext;

      InitializeComponent();
    }

    /// <summary>
    /// Keeps the left and right columns of all the charts (RFChartMonitorView) in step; its splitter width is theirs.
    /// </summary>
    internal RFChartAreaLayoutController AreaLayoutController { get; } = new RFChartAreaLayoutController { SplitterWidth = 5 };

    /// <summary>
    /// Marking arrow keys handled in the preview phase keeps them from moving focus between the
    /// toolbar controls.
    /// </summary>
    private void Control_PreviewKeyDown(object sender, KeyEventArgs e)
    {
      switch (e.Key)
      {
        case Key.Up:
        case Key.Down:
        case Key.Left:
        case Key.Right:
          e.Handled = true;
          break;
      }
    }
  }
}
