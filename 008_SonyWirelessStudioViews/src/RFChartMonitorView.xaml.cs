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
                CollectionChangedEventHelper.Unobserve(monitor.GraphViewModel.Zones, Zones_CollectionChanged);
            }
            monitor = DataContext as RFChartMonitorViewModel;
            ResetZones();
            UpdateZoneLayerOffset();
            if (monitor != null)
            {
                PropertyChangedEventHelper.Observe(monitor, Monitor_PropertyChanged);
                PropertyChangedEventHelper.Observe(monitor.GraphViewModel, Viewer_PropertyChanged);
                CollectionChangedEventHelper.Observe(monitor.GraphViewModel.Zones, Zones_CollectionChanged);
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

        /// <summary>The zone layer's shapes, one per entry of the viewer's Zones.</summary>
        private readonly System.Collections.Generic.List<RFChartZone> zones = new System.Collections.Generic.List<RFChartZone>();

        /// <summary>The mark zone pressed on, and where, until the button is released.</summary>
        private RFChartZone draggedZone;

        private double dragStartX;

        private void Zones_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            // The viewer adds and removes its zones one by one and clears them with a Reset.
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    foreach (var zoneDataContext in e.NewItems)
                    {
                        AddZone(zoneDataContext);
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    foreach (var zoneDataContext in e.OldItems)
                    {
                        var zone = zones.Find(x => x.DataContext == zoneDataContext);
                        if (zone != null)
                        {
                            RemoveZone(zone);
                        }
                    }
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    ResetZones();
                    break;
            }
        }

        private void AddZone(object zoneDataContext)
        {
            zones.Add(new RFChartZone(zoneDataContext, zoneLayer) { IsVisible = true });
        }

        /// <summary>
        /// The zone's rectangle goes back to the zones' shared pool (IsVisible) before the zone lets its data context go.
        /// </summary>
        private void RemoveZone(RFChartZone zone)
        {
            zone.IsVisible = false;
            zone.Cleanup();
            zones.Remove(zone);
        }

        private void ResetZones()
        {
            while (zones.Count > 0)
            {
                RemoveZone(zones[0]);
            }
            if (Viewer != null)
            {
                foreach (var zoneDataContext in Viewer.Zones)
                {
                    AddZone(zoneDataContext);
                }
            }
        }

        private void ZoneLayer_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // A zone reads its panel's height only when it is made.
            foreach (var zone in zones)
            {
                zone.Height = e.NewSize.Height;
            }
        }

        /// <summary>
        /// The plot scrolls by GraphHorizontalOffset while the canvas is wider than the viewer, and otherwise stands
        /// (the view-model's UpdatePlotSourcesSampleRange): the zones follow it.
        /// </summary>
        private void UpdateZoneLayerOffset()
        {
            Canvas.SetLeft(zoneLayer, (Viewer != null && Viewer.GraphScrollableWidth > 0) ? -Viewer.GraphHorizontalOffset : 0);
        }

        /// <summary>
        /// A press on a mark zone selects that mark alone, so the mark list and Edit mark / Delete mark follow it, and
        /// starts its drag.
        /// </summary>
        private void ZoneLayer_MouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var point = e.GetPosition(zoneLayer);
            var zone = zones.Find(x => x.Type != ViewCommon.RFChartZoneType.Alert && x.Contains(point));
            if (zone == null)
            {
                return;
            }
            foreach (var otherZone in zones)
            {
                if (otherZone != zone && otherZone.IsSelected)
                {
                    otherZone.IsSelected = false;
                }
            }
            // The selection keeps duplicates: a selected mark is not added again.
            if (!zone.IsSelected)
            {
                zone.IsSelected = true;
            }
            draggedZone = zone;
            dragStartX = point.X;
            zoneLayer.CaptureMouse();
        }

        /// <summary>
        /// A mark zone released elsewhere moves its mark there: MoveZone takes the canvas position of the new time, the
        /// zone's centre.
        /// </summary>
        private void ZoneLayer_MouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var zone = draggedZone;
            draggedZone = null;
            if (!zoneLayer.IsMouseCaptured)
            {
                return;
            }
            // Released first: MoveZone may ask the user.
            zoneLayer.ReleaseMouseCapture();
            var moveX = e.GetPosition(zoneLayer).X - dragStartX;
            if (zone != null && Math.Abs(moveX) >= SystemParameters.MinimumHorizontalDragDistance)
            {
                Viewer?.MoveZone(zone.DataContext, zone.Offset + (zone.Width / 2) + moveX);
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
            var name = e.PropertyName;
            if (name == nameof(RFChartViewerViewModel.GraphHorizontalOffset) || name == nameof(RFChartViewerViewModel.GraphScrollableWidth))
            {
                UpdateZoneLayerOffset();
            }
            if (name == nameof(RFChartViewerViewModel.GraphScrollableWidth) || name == nameof(RFChartViewerViewModel.AutoScrollEnabled))
            {
                // Deferred: the monitor sets InitialRightScrollFlg (InitializeGraph) just after the content that widens the graph.
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(ScrollToRightEndIfFollowing));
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
