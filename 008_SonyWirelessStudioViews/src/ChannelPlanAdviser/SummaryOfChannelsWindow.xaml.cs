/*
 * Stops three GridView columns in the channel summary window from being widened past fixed limits
 * of 80, 100 and 200 units, each handler running when its column header changes size.
 */
using System.Windows.Controls;
using System.Windows;


namespace Sony.WirelessStudio.Views.ChannelPlanAdviser
{
    /// <summary>
    /// Interaction logic for SummaryOfChannelsWindow.xaml
    /// </summary>
    public partial class SummaryOfChannelsWindow : WindowBase
    {
        #region [Constructor]

        public SummaryOfChannelsWindow()
        {
            InitializeComponent();
        }

        #endregion
        private void GridViewColumnHeaderSizeChangedNo(object sender, SizeChangedEventArgs e)
        {
            // Limit width.
            const double MAX_WIDTH = 80;
            // Once the header reaches the limit, the column width is pinned to it, so dragging
            // this column to 95 snaps it back to 80; Handled stops the event from routing further.
            if (e.NewSize.Width >= MAX_WIDTH)
            {
                e.Handled = true;
                ((GridViewColumnHeader)sender).Column.Width = MAX_WIDTH;
            }
        }

        private void GridViewColumnHeaderSizeChangedBand(object sender, SizeChangedEventArgs e)
        {
            // Limit width.
            const double MAX_WIDTH = 100;
            if (e.NewSize.Width >= MAX_WIDTH)
            {
                e.Handled = true;
                ((GridViewColumnHeader)sender).Column.Width = MAX_WIDTH;
            }
        }

        private void GridViewColumnHeaderSizeChangedFrequency(object sender, SizeChangedEventArgs e)
        {
            // Limit width.
            const double MAX_WIDTH = 200;
            if (e.NewSize.Width >= MAX_WIDTH)
            {
                e.Handled = true;
                ((GridViewColumnHeader)sender).Column.Width = MAX_WIDTH;
            }
        }
    }
}
