/*
 * Code-behind for a window whose OK, Continue and Cancel buttons each simply close it. The base
 * constructor receives two true flags, and SetUnClosable runs before InitializeComponent builds
 * the XAML content.
 */
using System.Windows;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Controls;
using Sony.WirelessStudio.ViewModels;

namespace Sony.WirelessStudio.Views
{
    public partial class ActiveChannelScanResultWindow : WindowBase
    {
        public ActiveChannelScanResultWindow()
            : base(true, true)
        {
            this.SetUnClosable();
            this.InitializeComponent();
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void ContinueButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
