/*
 * Code-behind for the completion step; it only loads the XAML layout and has no logic of its own.
 */
using System.Windows.Controls;

namespace Sony.WirelessStudio.Views.ChannelPlanAdviser
{
    /// <summary>
    /// CompleteStepView.xaml の相互作用ロジック
    /// </summary>
    public partial class CompleteStepView : UserControl
    {
        /// <summary>初期化する</summary>
        public CompleteStepView()
        {
            InitializeComponent();
        }
    }
}
