using System.Windows.Controls;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// The battery-charger viewer pane (BCDwxViewerViewModel).
    /// </summary>
    public partial class BCDwxViewerView : UserControl
    {
        public BCDwxViewerView()
        {
            this.InitializeComponent();
        }
    }
}
