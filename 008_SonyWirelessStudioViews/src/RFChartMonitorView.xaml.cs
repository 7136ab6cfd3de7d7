using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels;
using Sony.WirelessStudio.Views.Utilities;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// One chart of the RF chart grapher or analyzer (RFChartMonitorViewModel).
    /// </summary>
    public partial class RFChartMonitorView : UserControl
    {
        public RFChartMonitorView()
        {
            this.InitializeComponent();
            areaLayoutTarget = new AreaLayoutTarget
            {
                LeftSideColumn = leftSideColumn,
                RightSideColumn = rightSideColumn,
                RightSideSplitter = rightSideSplitter,
            };
        }

        private readonly AreaLayoutTarget areaLayoutTarget;

        /// <summary>The controller of the grapher or analyzer view this chart is in, while loaded.</summary>
        private RFChartAreaLayoutController areaLayoutController;

        private RFChartMonitorViewModel monitor;

        private RFChartViewerViewModel Viewer => monitor?.GraphViewModel;

        private void ThisView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (monitor != null)
            {
                PropertyChangedEventHelper.Unobserve(monitor, Monitor_PropertyChanged);
                PropertyChangedEventHelper.Unobserve(monitor.GraphViewModel, Viewer_PropertyChanged);
            }
            monitor = DataContext as RFChartMonitorViewModel;
            if (monitor != null)
            {
                PropertyChangedEventHelper.Observe(monitor, Monitor_PropertyChanged);
                PropertyChangedEventHelper.Observe(monitor.GraphViewModel, Viewer_PropertyChanged);
                if (plotArea.ActualWidth > 0)
                {
                    SetViewerSize(plotArea.ActualWidth, plotArea.ActualHeight);
                }
                UpdateRightAreaVisible();
            }
        }

        private void ThisView_Loaded(object sender, RoutedEventArgs e)
        {
            // One controller per grapher and analyzer view keeps the columns of all its charts in step.
            areaLayoutController = VisualTreeUtility.FindVisualAncestor<RFChartGrapherView>(this)?.AreaLayoutController
                ?? VisualTreeUtility.FindVisualAncestor<RFChartAnalyzerView>(this)?.AreaLayoutController;
            areaLayoutController?.AddTarget(areaLayoutTarget);
            UpdateRightAreaVisible();
        }

        private void ThisView_Unloaded(object sender, RoutedEventArgs e)
        {
            areaLayoutController?.RemoveTarget(areaLayoutTarget);
            areaLayoutController = null;
        }

        private void Monitor_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(RFChartMonitorViewModel.IsAlertOrMarkShow))
            {
                UpdateRightAreaVisible();
            }
        }

        /// <summary>
        /// The right side (alert and mark lists) is shown while either list is on.
        /// </summary>
        private void UpdateRightAreaVisible()
        {
            if (areaLayoutController != null && monitor != null)
            {
                areaLayoutController.RightAreaVisible = monitor.IsAlertOrMarkShow;
                ChangeLayout();
            }
        }

        /// <summary>
        /// Whether this chart is in a grapher or analyzer view and wider than its splitters: the controller's
        /// widths would go negative in a narrower one.
        /// </summary>
        private bool CanLayout => areaLayoutController != null && chartGrid.ActualWidth > areaLayoutController.SplitterWidth * 2;

        /// <summary>
        /// Resizes every chart's columns to this chart's width.
        /// </summary>
        private void ChangeLayout()
        {
            if (CanLayout)
            {
                areaLayoutController.ChangeLayout(leftSideColumn.ActualWidth, rightSideColumn.ActualWidth, chartGrid.ActualWidth);
            }
        }

        private void ChartGrid_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (e.WidthChanged)
            {
                ChangeLayout();
            }
        }

        private void RightSideSplitter_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            if (CanLayout)
            {
                areaLayoutController.ChangeAreaLength(AreaType.Right, rightSideColumn.ActualWidth, chartGrid.ActualWidth);
            }
        }

        private void PlotArea_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            SetViewerSize(e.NewSize.Width, e.NewSize.Height);
        }

        private void SetViewerSize(double width, double height)
        {
            var viewer = Viewer;
            if (viewer == null)
            {
                return;
            }
            // The height first: the width setter lays the plots out with it.
            viewer.GraphCanvasHeight = height;
            viewer.GraphViewPortWidth = width;
            viewer.GraphScrollViewerWidth = width;
        }

        private void PlotArea_Loaded(object sender, RoutedEventArgs e)
        {
            Viewer?.OnGraphCanvasLoaded();
        }

        private void Viewer_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(RFChartViewerViewModel.GraphScrollableWidth):
                case nameof(RFChartViewerViewModel.AutoScrollEnabled):
                    // Deferred: the monitor sets InitialRightScrollFlg (InitializeGraph) just after the content that widens the graph.
                    Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(ScrollToRightEndIfFollowing));
                    break;
            }
        }

        /// <summary>
        /// Follows the newest samples while auto-scroll is on in a chart that shows it (the analyzer's sync data has it on, hidden),
        /// and scrolls once to the right end when the view-model asks for it at start.
        /// </summary>
        private void ScrollToRightEndIfFollowing()
        {
            var viewer = Viewer;
            if (viewer == null || !((viewer.AutoScrollEnabled && monitor.IsAutoScrollShow) || viewer.InitialRightScrollFlg))
            {
                return;
            }
            viewer.GraphHorizontalOffset = viewer.GraphScrollableWidth;
            if (viewer.GraphScrollableWidth > 0)
            {
                viewer.InitialRightScrollFlg = false;
            }
        }
    }
}
