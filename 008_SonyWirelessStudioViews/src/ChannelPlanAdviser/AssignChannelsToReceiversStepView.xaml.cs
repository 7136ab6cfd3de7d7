/*
 * Code-behind for the receiver assignment step; besides loading the XAML layout, it keeps the
 * grid's selected row on screen.
 */
using System.Windows;
using System.Windows.Controls;

namespace Sony.WirelessStudio.Views.ChannelPlanAdviser
{
    /// <summary>
    /// AssignChannelsToReceiversStepView.xaml の相互作用ロジック
    /// </summary>
    public partial class AssignChannelsToReceiversStepView : UserControl
    {
        /// <summary>初期化する</summary>
        public AssignChannelsToReceiversStepView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 選択時スクロールを自動で動かす
        /// </summary>
        /// <param name="sender">デファルト引数の1つ </param>
        /// <param name="e">デファルト引数の1つ </param>
        private void DataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // On each selection change, the new item is scrolled into view. When the selection is
            // cleared, SelectedItem is null and nothing scrolls.
            DataGrid dataGrid = sender as DataGrid;
            object selectedItem = dataGrid.SelectedItem;
            // Item選択
            if (selectedItem != null)
            {
                dataGrid.ScrollIntoView(selectedItem);
            }
        }
    }
}
