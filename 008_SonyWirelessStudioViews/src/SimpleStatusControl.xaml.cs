/*
 * Code-behind for the simple status tile; it only builds its layout from XAML and has no logic of
 * its own.
 */
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.Controls;
using Sony.WirelessStudio.ViewModels;

namespace Sony.WirelessStudio.Views
{
	/// <summary>
    /// SimpleStatusControl.xaml の相互作用ロジック
    /// </summary>
    public partial class SimpleStatusControl : UserControl
    {
        public SimpleStatusControl()
        {
            InitializeComponent();
        }
    }
}
