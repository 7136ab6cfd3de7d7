using Sony.WirelessStudio.ViewModels;
using System.ComponentModel;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Automation.Provider;
using System.Windows.Controls;
using System.Windows.Media;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Interaction logic for MessageLogView.xaml
    /// </summary>
    public partial class MessageLogView : System.Windows.Controls.UserControl
    {
        public MessageLogView()
        {
            InitializeComponent();

            // The XAML must set DataContext to a MessageLogViewModel during InitializeComponent,
            // because the event subscription on the next line depends on it.
            MyViewModel = this.DataContext as MessageLogViewModel;
            MyViewModel.AutoScrollPositionChanged += MyViewModel_AutoScrollPositionChanged;
        }

        private void View_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can be raised more than once, so the flag makes sure the first column's
            // initial ascending arrow is set only once.
            if (!IsSortDirInitialized)
            {
                this.dataGrid.Columns[0].SortDirection = System.ComponentModel.ListSortDirection.Ascending;
                IsSortDirInitialized = true;
            }
        }

        private bool IsSortDirInitialized { get; set; }

        private void DataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            // Only DateTimeString, DeviceString and EventString produce columns, and DisplayIndex
            // places them in that order; any other property is cancelled so it never appears.
            e.Column.IsReadOnly = true;
            switch (e.PropertyName)
            {
                case "DateTimeString":
                    e.Column.Header = "Date time";
                    e.Column.Width = 160;
                    e.Column.MaxWidth = 500;
                    e.Column.DisplayIndex = 0;
                    break;
                case "DeviceString":
                    e.Column.Header = "Device";
                    e.Column.Width = 220;
                    e.Column.MaxWidth = 500;
                    e.Column.DisplayIndex = 1;
                    break;
                case "EventString":
                    e.Column.Header = "Event";
                    e.Column.Width = DataGridLength.Auto;
                    e.Column.MaxWidth = 2000;
                    e.Column.DisplayIndex = 2;
                    break;
                default:
                    e.Cancel = true;
                    break;
            }
        }

        private MessageLogViewModel MyViewModel { get; }

        private void DataGrid_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // The new direction toggles from the column's current arrow: Ascending becomes
            // Descending, while Descending or no arrow (null) becomes Ascending, so a first click
            // on an unsorted column sorts ascending.
            ListSortDirection sortDir = e.Column.SortDirection == System.ComponentModel.ListSortDirection.Ascending ? ListSortDirection.Descending : ListSortDirection.Ascending;
            MyViewModel.OnSorting(e.Column.DisplayIndex, sortDir);

            //Update SortDirection prop. (SortDirection prop isn't be able to be bound to ViewModel value because Columns is readonly.)
            foreach(var column in dataGrid.Columns)
            {
                if(column.SortMemberPath == e.Column.SortMemberPath)
                {
                    column.SortDirection = sortDir;
                }
            }

            // Marking the event handled keeps the DataGrid's own sort from running, so ordering is
            // left to the view model.
            e.Handled = true;
        }

        private void ComboBox_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // MyViewModel is assigned only after InitializeComponent returns, so a selection
            // change raised before that is ignored.
            if (MyViewModel is null)
            {
                return;
            }

            //Clear all SortDirections
            foreach (var column in dataGrid.Columns)
            {
                column.SortDirection = null;
            }

            // Index 0 picks the event-log rule and any other index picks the unsolved-problem
            // rule; ColumnType is then used as a position in the Columns collection.
            var rule = this.comboBox.SelectedIndex == 0 ? MyViewModel.EventLogSortRule : MyViewModel.UnsolevedProblemSortRule;
            dataGrid.Columns[(int)rule.ColumnType].SortDirection = rule.SortDirection;
        }

        private void MyViewModel_AutoScrollPositionChanged(object sender, AutoScrollPositionChangedEventArgs e)
        {
            var peer = UIElementAutomationPeer.CreatePeerForElement(this.dataGrid);
            var provider = peer?.GetPattern(PatternInterface.Scroll) as IScrollProvider;
            if (provider is null)
            {
                return;
            }

            //vertical scrool only
            if (provider.VerticallyScrollable)
            {
                //reached last line, it use scrollToEnd() method .
                if (e.PercentToScroll == 100)
                {
                    // At 100 the ScrollViewer inside the template's first visual child, a
                    // Decorator, is scrolled to its end, and nothing happens if the template lacks
                    // that shape. Any other value, such as 50, sets the vertical percent to 50 and
                    // keeps the current horizontal percent.
                    if (VisualTreeHelper.GetChild(dataGrid, 0) is Decorator decorator)
                    {
                        if (decorator.Child is ScrollViewer scroll)
                        {
                            scroll.ScrollToEnd();
                        }
                    }
                }
                else
                {
                    //if user scroll to middle point, it use SetScrollPercent() method
                    provider.SetScrollPercent(provider.HorizontalScrollPercent, e.PercentToScroll);
                }
            }
        }
    }
}
