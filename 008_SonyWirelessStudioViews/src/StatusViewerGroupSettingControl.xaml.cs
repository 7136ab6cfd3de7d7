using System.Windows.Controls;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// The menu of group settings shown above a status viewer (StatusViewerViewModelBase).
    /// </summary>
    public partial class StatusViewerGroupSettingControl : UserControl
    {
        public StatusViewerGroupSettingControl()
        {
            this.InitializeComponent();
        }
    }
}
