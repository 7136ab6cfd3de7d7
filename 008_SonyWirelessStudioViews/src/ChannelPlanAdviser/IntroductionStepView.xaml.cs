/*
 * Code-behind for the introduction step; the constructor only loads the XAML layout and adds no
 * behavior.
 */
using System.Windows.Controls;

namespace Sony.WirelessStudio.Views.ChannelPlanAdviser
{
    /// <summary>
    /// IntroductionStepView.xaml の相互作用ロジック
    /// </summary>
    public partial class IntroductionStepView : UserControl
    {
        /// <summary>初期化する</summary>
        public IntroductionStepView()
        {
            InitializeComponent();
        }
    }
}
