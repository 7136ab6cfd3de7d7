/*
 * Code-behind for the target-band step view; the constructor only loads the XAML-defined content.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sony.WirelessStudio.Views.ChannelPlanAdviser
{
    /// <summary>
    /// Interaction logic for SelectTargetBandsStepView.xaml
    /// </summary>
    public partial class SelectTargetBandsStepView : UserControl
    {
        public SelectTargetBandsStepView()
        {
            InitializeComponent();
        }
    }
}
