using System.Windows;
using System.Windows.Controls;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// PropertyWindowResource.xaml の相互作用ロジック
    /// </summary>
    public partial class PropertyWindowResource : ResourceDictionary
    {
        /// <summary>
        /// Close the window.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            // Close controls live in the window template, so TemplatedParent is the window. Any
            // sender that is not a FrameworkElement throws here.
            var window = (Window)((FrameworkElement)sender).TemplatedParent;
            if (window != null) window.Close();
        }
    }
}
