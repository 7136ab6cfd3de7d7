/*
 * A resource dictionary's code-behind in which a close button inside a window template closes the
 * window it is applied to, reached through the button's TemplatedParent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// WindowBaseResourceClass.xaml の相互作用ロジック
    /// </summary>
    public partial class WindowBaseResourceClass : ResourceDictionary
    {
        private void btnClose_Click(object sender, RoutedEventArgs e)
        {
            var window = (Window)(((FrameworkElement)sender).TemplatedParent);
            if (window != null) window.Close();
        }
    }
}
