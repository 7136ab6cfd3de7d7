/*
 * Code-behind for the active TV channels step. The constructor loads the XAML layout, and two
 * SizeChanged handlers on grid column headers put a ceiling on column widths: 50 for the button
 * column and 450 for the broadcaster/frequency switching column. Dragging either header wider
 * snaps it back to its cap.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sony.WirelessStudio.Views.ChannelPlanAdviser
{
    /// <summary>
    /// ActiveTVChannelsStepView.xaml の相互作用ロジック
    /// </summary>
    public partial class ActiveTVChannelsStepView : UserControl
    {
        /// <summary>初期化する</summary>
        public ActiveTVChannelsStepView()
        {
            InitializeComponent();
        }
        /// <summary>
        /// ボタン列 でのサイズ変更
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">サイズ変更(e)</param>
        private void GridViewColumnHeaderSizeChangedBotton(object sender, SizeChangedEventArgs e)
        {
            //幅50以上で強制的に50に
            if (e.NewSize.Width >= 50)
            {
                // The event is marked handled and the cap is written to the column itself, not to
                // the header. A width of exactly 50 also enters this branch, which only sets the
                // same value again.
                e.Handled = true;
                ((GridViewColumnHeader) sender).Column.Width = 50;
            }
        }

        /// <summary>
        /// 放送局／周波数切り替え設定 でのサイズ変更
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">サイズ変更(e)</param>
        private void GridViewColumnHeaderSizeChangedTVBand(object sender, SizeChangedEventArgs e)
        {
            //幅450以上で強制的に450に
            if (e.NewSize.Width >= 450)
            {
                e.Handled = true;
                ((GridViewColumnHeader) sender).Column.Width = 450;
            }
        }
    }
}
