/*
 * Code-behind for a settings window that keeps one list column at no more than 250 units wide by
 * resetting it whenever its header grows to that size or beyond.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// PBAlertFunctionSettingWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class PBAlertFunctionSettingWindow : WindowBase
    {
        public PBAlertFunctionSettingWindow() : base()
        {
            this.InitializeComponent();
        }

        private void GridViewColumnHeaderSizeChangedPBName(object sender, SizeChangedEventArgs e) 
        {
            // Example: dragging the header to 300 sets the column back to 250, while 249 is left
            // as it is; marking the event handled stops it routing further.
            if (e.NewSize.Width >= 250)
            {
                e.Handled = true;
                ((GridViewColumnHeader)sender).Column.Width = 250;
            }
        }
    }
}
