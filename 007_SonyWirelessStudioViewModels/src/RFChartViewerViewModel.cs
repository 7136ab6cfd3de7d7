/*
 * Drives one scrolling RF chart pane. It turns a chart content's samples, alerts and marks into
 * plot sources, alert zones and mark zones placed in pixels, plus three time labels. Every
 * position comes from one scale: the viewer width divided by samples per division times six
 * divisions, with one sample counted as one second. Zoom, auto-scroll and horizontal offset live
 * in _viewerMiscData and are exchanged with sibling viewers through the sync-controls manager, the
 * offset as a ratio so panes of different widths stay aligned. Content and setting events are
 * marshalled to the UI thread before any geometry is recomputed.
 */
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewCommon;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The public width and height setters are the inputs from which the layout is recomputed.
    /// Canvas width, scrollable width, plot start offset, plot ranges, zone offsets and time labels
    /// are all derived from them and from the content.
    /// </summary>
    public class RFChartViewerViewModel : ViewModelBase, IRFChartPlotCanvasDataContext
    {
        #region Constructor, Destructor

        /// <summary>
        /// manager and displaySetting are checked for null. syncControlsDataManager is dereferenced
        /// a few lines below, so it must not be null either. Zoom and auto-scroll are first taken
        /// from the shared sync data through the public setters, which can already write the same
        /// values back and lay out the empty graph.
        /// </summary>
        internal RFChartViewerViewModel(IRFChartManager manager, IRFChartDisplaySetting displaySetting, DataSources.IRFChartSyncControlsDataManager syncControlsDataManager, RFChartMonitorViewModel parentMonitorViewModel, bool isForGrapherGraph)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            if (displaySetting == null)
            {
                throw new ArgumentNullException("displaySetting");
            }
            Manager = manager;
            DisplaySetting = displaySetting;
            SyncControlsDataManager = syncControlsDataManager;
            ParentMonitorViewModel = parentMonitorViewModel;
            ForGrapher = isForGrapherGraph;
            Plots = new ObservableCollection<RFChartPlotSource>();
            Zones = new ObservableCollection<IRFChartZoneDataContext>();
            AlertZones = new System.Collections.Generic.List<RFChartAlertZoneSource>();
            MarkZones = new System.Collections.Generic.List<RFChartZoneSource>();
            // Matches the _1Min scale until ZoomScale is applied.
            NumberOfSamplesPerDivision = 60;
            AutoScrollEnabled = SyncControlsDataManager.AutoScrollEnabled;
            ZoomScale = SyncControlsDataManager.ZoomScaleValue;
            DebugSetting = RFChartDebugSetting.Instance;

            // Observers are attached only after the initial assignments, so those assignments call
            // none of this class's handlers. Each Observe here is paired with an Unobserve in
            // Cleanup.
            PropertyChangedEventHelper.Observe(DisplaySetting, DisplaySetting_PropertyChanged);
            PropertyChangedEventHelper.Observe(SyncControlsDataManager, SyncControlsDataManager_PropertyChanged);
            PropertyChangedEventHelper.Observe(DebugSetting, DebugSetting_PropertyChanged);
            ShouldMakeAlertZoneEvenIfHidden = true;
            ShouldMakeMarkZoneEvenIfHidden = true;
        }

        #endregion Constructor, Destructor
        #region View Setting and Data Manager

        // Model
        private IRFChartManager Manager { get; }

        // ViewModel
        private IRFChartDisplaySetting DisplaySetting { get; }

        private DataSources.IRFChartSyncControlsDataManager SyncControlsDataManager { get; }

        #endregion View Setting and Data Manager
        #region Clean up

        /// <summary>
        /// Detaches from the three observed sources first. Setting Content to null then runs
        /// OnContentChanging, which unhooks the content's events and clears plots and zones. The
        /// ClearPlots and ClearAllZones calls that follow run again on collections that are already
        /// empty.
        /// </summary>
        public override void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(DisplaySetting, DisplaySetting_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(SyncControlsDataManager, SyncControlsDataManager_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(DebugSetting, DebugSetting_PropertyChanged);
            Content = null;
            ClearPlots();
            ClearAllZones();
            base.Cleanup();
        }

        #endregion Clean up

        #region Common System Information

        public RFChartMonitorViewModel ParentMonitorViewModel { get; }

        internal bool IsMainViewer { get; set; }

        private IRFChartDebugSetting DebugSetting { get; }
        internal string ActivityTitle { get; set; }

        #endregion Common System Information

        #region Initialization
        private bool ForGrapher { get; }
        public bool InitialRightScrollFlg { get; set; }
        /// <summary>
        /// Sets InitialRightScrollFlg only for monitor viewers (not grapher graphs) that are either
        /// the main viewer or not synchronised. A synchronised secondary viewer instead takes its
        /// position from the shared ratio in OnGraphCanvasLoaded.
        /// </summary>
        public void InitializeGraph()
        {
            InitialRightScrollFlg = false;

            if (!ForGrapher)
            {
                if (IsMainViewer || !SyncControlsDataManager.IsSynchronizable)
                {
                    InitialRightScrollFlg = true;
                }
            }
        }
        #endregion
        #region Content


        // The live data aggregation occurs, so the samples in the content may increase.

        // The content may be:
        //  IRFChartContent      - for Monitor AND Grapher
        //  IRFChartGraphContent - for Grapher
        internal IRFChartContent Content
        {
            get
            {
                return content;
            }
            set
            {
                // This is a reference comparison, so assigning the same content again does
                // nothing. OnContentChanging runs while the field still holds the old content, so
                // that content can be unhooked.
                if (content != value)
                {
                    OnContentChanging();
                    content = value;
                    OnContentChanged();
                }
            }
        }

        /// <summary>
        /// Unhooks every handler that OnContentChanged hooked and drops the plots and zones built
        /// from the old content. It must run before the field is replaced, or the old content would
        /// keep calling into this viewer.
        /// </summary>
        private void OnContentChanging()
        {
            if (content != null)
            {
                PropertyChangedEventHelper.Unobserve(content, Content_PropertyChanged);
                content.SampleAdded -= Content_SampleAdded;
                content.SamplesCleared -= Content_SamplesCleared;
                content.FrontSamplesRemoved -= Content_FrontSamplesRemoved;
                content.MarksChanged -= Content_MarksChanged;
                content.AlertsChanged -= Content_AlertsChanged;
            }

            ClearPlots();
            ClearAllZones();
        }

        /// <summary>
        /// Plots and zones are built before subscribing, so events from the new content only ever
        /// update collections that already exist. The layout calls after the if also run for a null
        /// content: they reset the canvas width to the viewer width and clear the time labels.
        /// </summary>
        private void OnContentChanged()
        {
            if (content != null)
            {
                MakePlots();
                MakeAlertZones();
                MakeMarkZones();
                PropertyChangedEventHelper.Observe(content, Content_PropertyChanged);
                content.SampleAdded += Content_SampleAdded;
                content.SamplesCleared += Content_SamplesCleared;
                content.FrontSamplesRemoved += Content_FrontSamplesRemoved;
                content.MarksChanged += Content_MarksChanged;
                content.AlertsChanged += Content_AlertsChanged;
            }
            // The canvas width is updated first because the sample range computed next compares
            // the viewer width with it.
            UpdateGraphCanvasWidth();
            UpdatePlotSourcesInfo();
            UpdatePlotStartOffset();
            UpdateTimeIndicators();
        }

        public IRFChartOccurrenceSelection OccurrenceSelection
        {
            get
            {
                return occurrenceSelection;
            }
            set
            {
                if (occurrenceSelection != value)
                {
                    occurrenceSelection = value;
                    MyOccurrenceSelectionChanged();
                }
            }
        }

        /// <summary>
        /// Pushes the new selection into every existing alert and mark zone. Zones created later
        /// copy the current selection when they are created in CreateAlertZone and CreateMarkZone.
        /// </summary>
        private void MyOccurrenceSelectionChanged()
        {
            foreach (var alertZone in AlertZones)
            {
                alertZone.OccurrenceSelection = OccurrenceSelection;
            }
            foreach (var zone in MarkZones)
            {
                zone.OccurrenceSelection = OccurrenceSelection;
            }
        }

        #endregion Content

        #region GraphCanvas

        /// <summary>
        /// A synchronised secondary viewer adopts the shared offset ratio once its canvas exists.
        /// The ratio is scaled by this viewer's own scrollable width and applied through the
        /// internal path, so nothing is published back.
        /// </summary>
        public void OnGraphCanvasLoaded()
        {
            if (!IsMainViewer && SyncControlsDataManager.IsSynchronizable)
            {
                UpdateGraphHorizontalOffset(GetHorizontalOffsetValueFromRatio(SyncControlsDataManager.HorizontalOffsetRatio));
            }
        }

        #endregion GraphCanvas
        #region Horizontal Offset

        /// <summary>
        /// Samples per grid division for the current zoom. Six divisions fill one viewer width, so
        /// this value sets the horizontal scale. A value of 0 from an unknown zoom makes
        /// GetWidthPerSample return 0.
        /// </summary>
        private int NumberOfSamplesPerDivision { get; set; }

        /// <summary>
        /// This is the UI entry point. A real change lays the graph out again and, with fromUI
        /// true, may publish the new ratio to the sync manager. UpdateGraphHorizontalOffset does
        /// the same layout without publishing, which keeps synchronised viewers from echoing
        /// changes back to one another.
        /// </summary>
        public double GraphHorizontalOffset
        {
            get
            {
                return _viewerMiscData.HorizontalOffset;
            }
            set
            {
                if (SetGraphHorizontalOffset(value))
                {
                    OnGraphHorizontalOffsetChanged(true);
                }
            }
        }

        private void UpdateGraphHorizontalOffset(double value)
        {
            if (SetGraphHorizontalOffset(value))
            {
                OnGraphHorizontalOffsetChanged(false);
            }
        }

        /// <summary>
        /// Returns whether the value changed, so both callers skip the layout on an equal value and
        /// GraphHorizontalOffset is raised only once.
        /// </summary>
        private bool SetGraphHorizontalOffset(double value)
        {
            if (_viewerMiscData.HorizontalOffset != value)
            {
                _viewerMiscData.HorizontalOffset = value;
                RaisePropertyChanged("GraphHorizontalOffset");
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// UpdatePlotStartOffset must come before UpdateTimeIndicators, which reads PlotStartOffset
        /// to turn label positions into plot-area offsets. Publishing happens only for UI changes,
        /// and only when syncing is on or this is the main viewer.
        /// </summary>
        private void OnGraphHorizontalOffsetChanged(bool fromUI)
        {
            #region Main Control
            UpdatePlotStartOffset();
            UpdatePlotSourcesInfo();

            UpdateTimeIndicators();
            #endregion
            if (fromUI)
            {
                if (SyncControlsDataManager.IsSynchronizable || IsMainViewer)
                {
                    SyncControlsDataManager.HorizontalOffsetRatio = GetHorizontalOffsetRatioFromValue(GraphHorizontalOffset);
                }
            }
        }

        /// <summary>
        /// Expresses the offset as a fraction of the scrollable width so that viewers of different
        /// widths can share it: 300 px of a 600 px scrollable width gives 0.5. The negated test
        /// returns 0 for a zero or NaN width instead of dividing.
        /// </summary>
        private double GetHorizontalOffsetRatioFromValue(double value)
        {
            if (!(GraphScrollableWidth > 0.0))
            {
                return 0.0;
            }
            return value / GraphScrollableWidth;
        }

        /// <summary>
        /// Converts a ratio back to pixels: 0.5 against a scrollable width of 900 gives 450 px. The
        /// result is only as current as GraphScrollableWidth, which follows the canvas width.
        /// </summary>
        private double GetHorizontalOffsetValueFromRatio(double ratio)
        {
            return GraphScrollableWidth * ratio;
        }

        /// <summary>
        /// Stored without change notification or layout. Only UpdateGraphWithKeepPosition reads it,
        /// as the visible width used to keep the view centred across a zoom change.
        /// </summary>
        public double GraphViewPortWidth
        {
            get
            {
                return graphViewPortWidth;
            }
            set
            {
                graphViewPortWidth = value;
            }
        }

        public double GraphScrollViewerWidth
        {
            get
            {
                return graphScrollViewerWidth;
            }
            set
            {
                // On a resize the view keeps the same relative centre. Worked through: a 600 px
                // viewer on a 1200 px canvas at offset 300 gives a centre ratio of 0.25 + 0.25 =
                // 0.5. Growing to 800 px at the 1 minute zoom with 721 samples makes the canvas
                // 1600 px, so the new offset is 1600 × (0.5 − 0.25) = 400.
                if (graphScrollViewerWidth != value)
                {
                    // Save Current Status
                    double saveOfCenterPositionRatio = 0;
                    if (GraphCanvasWidth > 0)
                    {
                        // Uses the old viewer width, because the field is assigned only after this
                        // ratio is saved.
                        var viewportWidthRatio = graphScrollViewerWidth / GraphCanvasWidth;
                        saveOfCenterPositionRatio = (GraphHorizontalOffset / GraphCanvasWidth) + (viewportWidthRatio / 2.0);
                    }

                    // Set New
                    graphScrollViewerWidth = value;
                    // The canvas width scales with the viewer width. Setting the canvas width also
                    // refreshes GraphScrollableWidth, which the ratio conversions depend on.
                    UpdateGraphCanvasWidth();

                    // Move the View-Port if necessary
                    bool restorePosition = !AutoScrollEnabled && saveOfCenterPositionRatio > 0.0;

                    // Restore
                    if (GraphCanvasWidth > 0)
                    {
                        // The position is restored only when auto-scroll is off and the saved
                        // centre ratio is above 0. A ratio of 0 means the canvas had no width
                        // before the resize.
                        double newViewportWidthRatio = 0;
                        double newGraphHorizontalOffset = 0;
                        if (restorePosition)
                        {
                            newViewportWidthRatio = graphScrollViewerWidth / GraphCanvasWidth;
                            newGraphHorizontalOffset = GraphCanvasWidth * (saveOfCenterPositionRatio - (newViewportWidthRatio / 2.0));
                        }

                        UpdatePlotStartOffset();
                        UpdatePlotSourcesInfo();
                        // Alert zones are rebuilt rather than moved, because their
                        // division-aligned starts and widths are derived from the viewer width.
                        // Mark zones only need their fixed width and their offset applied again.
                        RemakeAlertZones();
                        UpdateAllMarkZonesOffsetAndWidth();

                        if (restorePosition)
                        {
                            // Goes through the public setter, so the restored offset counts as a
                            // UI change and may be published to synchronised viewers.
                            GraphHorizontalOffset = newGraphHorizontalOffset;
                        }
                        UpdateTimeIndicators();
                        // The small scroll step is one sample's width, which changes with the
                        // viewer width.
                        UpdateScrollSmallChange();
                    }
                }
            }
        }

        public double GraphCanvasWidth
        {
            get
            {
                return graphCanvasWidth;
            }
            set
            {
                // Raising GraphCanvasWidth and then updating the scrollable width keeps the two in
                // step before any ratio is taken from them.
                if (graphCanvasWidth != value)
                {
                    graphCanvasWidth = value;
                    RaisePropertyChanged("GraphCanvasWidth");
                    OnGraphCanvasWidthChanged();
                }
            }
        }

        private void OnGraphCanvasWidthChanged()
        {
            UpdateGraphScrollableWidth();
        }

        /// <summary>
        /// Raises no property change. A new height only feeds the plot sources' view info, which
        /// maps sample values to Y pixels.
        /// </summary>
        public double GraphCanvasHeight
        {
            get
            {
                return graphCanvasHeight;
            }
            set
            {
                if (graphCanvasHeight != value)
                {
                    graphCanvasHeight = value;
                    OnGraphCanvasHeightChanged();
                }
            }
        }

        private void OnGraphCanvasHeightChanged()
        {
            #region Main Control
            UpdatePlotSourcesInfo();
            #endregion
        }

        public double GraphScrollableWidth
        {
            get
            {
                return graphScrollableWidth;
            }
            set
            {
                if (graphScrollableWidth != value)
                {
                    graphScrollableWidth = value;
                    RaisePropertyChanged("GraphScrollableWidth");
                }
            }
        }

        private void UpdateGraphScrollableWidth()
        {
            // The distance the canvas can scroll: the canvas width minus the viewer width, or 0
            // when the canvas fits. A 1200 px canvas in a 600 px viewer gives 600.
            GraphScrollableWidth = GraphScrollViewerWidth < GraphCanvasWidth ? GraphCanvasWidth - GraphScrollViewerWidth : 0;
        }

        /// <summary>
        /// Lays the graph out again after a zoom change. The centre ratio is saved against the old
        /// canvas width before UpdateGraphCanvasWidth rescales the canvas for the new
        /// samples-per-division value. The offset is then adjusted only when the canvas is wider
        /// than the viewport.
        /// </summary>
        private void UpdateGraphWithKeepPosition()
        {
            // Save Current Status
            double saveOfCenterPositionRatio = 0;
            if (GraphCanvasWidth > 0)
            {
                var viewportWidthRatio = GraphViewPortWidth / GraphCanvasWidth;
                saveOfCenterPositionRatio = (GraphHorizontalOffset / GraphCanvasWidth) + (viewportWidthRatio / 2.0);
            }

            UpdateGraphCanvasWidth();

            if ((GraphCanvasWidth > 0) && (GraphViewPortWidth < GraphCanvasWidth))
            {
                bool isCapturing = false;
                if (ForGrapher)
                {
                    // Grapher viewers cast Manager to the grapher interface to read IsCapturing.
                    // The cast result is used directly, so a grapher viewer needs a manager that
                    // implements that interface.
                    var grapherManager = Manager as IRFChartGrapherManager;
                    isCapturing = grapherManager.IsCapturing;
                }

                // Outside capture with auto-scroll on, the offset is set to the whole canvas
                // width, the largest value it can request. Otherwise the saved centre ratio is
                // applied to the new canvas: a centre ratio of 0.5, a 600 px viewport and a 2400
                // px canvas give 2400 × (0.5 − 0.125) = 900.
                if (!isCapturing && AutoScrollEnabled)
                {
                    UpdateGraphHorizontalOffset(GraphCanvasWidth);
                }
                else
                {
                    var newViewportWidthRatio = GraphViewPortWidth / GraphCanvasWidth;
                    var newGraphHorizontalOffset = GraphCanvasWidth * (saveOfCenterPositionRatio - (newViewportWidthRatio / 2.0));
                    // Uses the internal path, so this offset change is not published.
                    // OnZoomScaleChanged publishes only the zoom itself.
                    UpdateGraphHorizontalOffset(newGraphHorizontalOffset);
                }
            }

            // The same refresh sequence as a resize: the start offset, plot ranges, rebuilt alert
            // zones, mark zone positions, labels and scroll step all follow the new scale.
            UpdatePlotStartOffset();
            UpdatePlotSourcesInfo();
            RemakeAlertZones();
            UpdateAllMarkZonesOffsetAndWidth();
            UpdateTimeIndicators();
            UpdateScrollSmallChange();
        }

        #endregion Horizontal Offset
        #region Scroll and Zoom

        /// <summary>
        /// Uses the same split between UI and internal paths as GraphHorizontalOffset: the setter
        /// can publish to the sync manager, and UpdateAutoScrollEnabled cannot. Changing the flag
        /// moves nothing by itself; it is read when the viewer is resized or the zoom changes.
        /// </summary>
        public bool AutoScrollEnabled
        {
            get
            {
                return _viewerMiscData.AutoScrollEnabled;
            }
            set
            {
                if (SetAutoScrollEnabled(value))
                {
                    OnAutoScrollEnabledChanged(true);
                }
            }
        }

        private void UpdateAutoScrollEnabled(bool value)
        {
            if (SetAutoScrollEnabled(value))
            {
                OnAutoScrollEnabledChanged(false);
            }
        }

        private bool SetAutoScrollEnabled(bool value)
        {
            if (_viewerMiscData.AutoScrollEnabled != value)
            {
                _viewerMiscData.AutoScrollEnabled = value;
                RaisePropertyChanged("AutoScrollEnabled");
                return true;
            }
            else
            {
                return false;
            }
        }

        private void OnAutoScrollEnabledChanged(bool fromUI)
        {
            if (fromUI)
            {
                if (SyncControlsDataManager.IsSynchronizable || IsMainViewer)
                {
                    SyncControlsDataManager.AutoScrollEnabled = AutoScrollEnabled;
                }
            }
        }

        /// <summary>
        /// The X position of the first sample relative to the viewport. It is positive when the
        /// plot is narrower than the viewer and sits against its right edge, and otherwise the
        /// negated scrolled-away amount.
        /// </summary>
        public double PlotStartOffset
        {
            get
            {
                return plotStartOffset;
            }
            set
            {
                if (plotStartOffset != value)
                {
                    plotStartOffset = value;
                    RaisePropertyChanged("PlotStartOffset");
                }
            }
        }

        /// <summary>
        /// Holds an RFChartZoomUnitTime value as an int, which OnZoomScaleChanged casts back to
        /// find the samples per division.
        /// </summary>
        public int ZoomScale
        {
            get
            {
                return _viewerMiscData.ZoomScale;
            }
            set
            {
                if (SetZoomScale(value))
                {
                    OnZoomScaleChanged(true);
                }
            }
        }

        private void UpdateZoomScale(int value)
        {
            if (SetZoomScale(value))
            {
                OnZoomScaleChanged(false);
            }
        }

        private bool SetZoomScale(int value)
        {
            if (_viewerMiscData.ZoomScale != value)
            {
                _viewerMiscData.ZoomScale = value;
                RaisePropertyChanged("ZoomScale");
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// The samples per division must be set before UpdateGraphWithKeepPosition, because the
        /// canvas width and every offset are derived from it. For example, _10Min gives 600 samples
        /// per division and 3600 per viewer width.
        /// </summary>
        private void OnZoomScaleChanged(bool fromUI)
        {
            NumberOfSamplesPerDivision = GetNumberOfSamplesPerDivision((RFChartZoomUnitTime)ZoomScale);
            UpdateGraphWithKeepPosition();
            if (fromUI)
            {
                if (SyncControlsDataManager.IsSynchronizable || IsMainViewer)
                {
                    SyncControlsDataManager.ZoomScaleValue = ZoomScale;
                }
            }
        }

        /// <summary>
        /// Maps a zoom unit to samples per division, each unit being the time of one division at
        /// one sample per second: _5Min gives 300. Any value not listed gives 0, which
        /// GetWidthPerSample turns into a width of 0.
        /// </summary>
        private static int GetNumberOfSamplesPerDivision(RFChartZoomUnitTime unitTime)
        {
            switch (unitTime)
            {
                case RFChartZoomUnitTime._1Hour:
                    return 3600;
                case RFChartZoomUnitTime._20Min:
                    return 1200;
                case RFChartZoomUnitTime._10Min:
                    return 600;
                case RFChartZoomUnitTime._5Min:
                    return 300;
                case RFChartZoomUnitTime._1Min:
                    return 60;
                case RFChartZoomUnitTime._20Sec:
                    return 20;
                case RFChartZoomUnitTime._10Sec:
                    return 10;
                case RFChartZoomUnitTime._5Sec:
                    return 5;
                case RFChartZoomUnitTime._2Sec:
                    return 2;
                case RFChartZoomUnitTime._1Sec:
                    return 1;
                default:
                    return 0;
            }
        }

        public double ScrollSmallChange
        {
            get
            {
                return scrollSmallChange;
            }
            set
            {
                if (scrollSmallChange != value)
                {
                    scrollSmallChange = value;
                    RaisePropertyChanged("ScrollSmallChange");
                }
            }
        }

        #endregion Scroll and Zoom
        #region Viewer Misc Data

        /// <summary>
        /// Swaps in a whole saved set of zoom, auto-scroll and offset. Only a viewer that is not
        /// synchronised replays the differences here; a synchronised viewer just stores the data.
        /// </summary>
        internal RFChartViewerMiscData ViewerMiscData
        {
            get
            {
                return _viewerMiscData;
            }
            set
            {
                if (_viewerMiscData != value)
                {
                    var oldViewerMiscData = _viewerMiscData;
                    _viewerMiscData = value;
                    if (!SyncControlsDataManager.IsSynchronizable)
                    {
                        // The incoming offset is saved before the zoom change is replayed, because
                        // OnZoomScaleChanged lays the graph out through
                        // UpdateGraphWithKeepPosition and can overwrite
                        // _viewerMiscData.HorizontalOffset.
                        double oldHorizontalOffset = _viewerMiscData.HorizontalOffset;
                        if (_viewerMiscData.ZoomScale != oldViewerMiscData.ZoomScale)
                        {
                            RaisePropertyChanged("ZoomScale");
                            OnZoomScaleChanged(false);
                        }
                        if (_viewerMiscData.AutoScrollEnabled != oldViewerMiscData.AutoScrollEnabled)
                        {
                            RaisePropertyChanged("AutoScrollEnabled");
                        }
                        // If the saved offset differs from the previous data's offset, or was
                        // overwritten by the zoom replay, it is written back. The layout is then
                        // refreshed without publishing.
                        if ((oldHorizontalOffset != oldViewerMiscData.HorizontalOffset) || (oldHorizontalOffset != _viewerMiscData.HorizontalOffset))
                        {
                            _viewerMiscData.HorizontalOffset = oldHorizontalOffset;
                            // Refresh
                            RaisePropertyChanged("GraphHorizontalOffset");
                            OnGraphHorizontalOffsetChanged(false);
                        }
                    }
                }
            }
        }

        #endregion Viewer Misc Data

        private void UpdateScrollSmallChange()
        {
            ScrollSmallChange = GetWidthPerSample();
        }

        /// <summary>
        /// With fewer than 2 samples the canvas is exactly the viewer width. Otherwise the canvas
        /// is sized so that one viewer width holds one window of samples, and it is never narrower
        /// than the viewer. At 600 px and the 1 minute zoom (360 samples per window), 721 samples
        /// give 600 / 360 × 720 = 1200 px.
        /// </summary>
        private void UpdateGraphCanvasWidth()
        {
            double result = GraphScrollViewerWidth;
            var numberOfSamples = Content?.NumberOfSamples ?? 0;
            if (numberOfSamples >= 2)
            {
                var value = GraphScrollViewerWidth / (NumberOfSamplesPerDivision * MaximumNumberOfDivisions) * (numberOfSamples - 1);
                if (value < GraphScrollViewerWidth)
                {
                    value = GraphScrollViewerWidth;
                }

                result = value;
            }

            GraphCanvasWidth = result;
        }

        #region PlotStartOffset

        /// <summary>
        /// Example: a 600 px viewer with 1.667 px per sample and 181 samples gives a 300 px plot,
        /// so PlotStartOffset is 300 and the plot is right-aligned. Once the plot is wider than the
        /// viewer, the offset is the negated scroll position.
        /// </summary>
        private void UpdatePlotStartOffset()
        {
            var plotDuration = GetWholeSampleDuration() * GetWidthPerSample();
            if (plotDuration < GraphScrollViewerWidth)
            {
                PlotStartOffset = GraphScrollViewerWidth - plotDuration;
            }
            else if (GraphHorizontalOffset > 0)
            {
                PlotStartOffset = GraphHorizontalOffset * -1;
            }
            else
            {
                PlotStartOffset = 0;
            }
        }

        #endregion PlotStartOffset

        #region PlotSources

        /// <summary>
        /// Returns true when any plot reports a change. The loop never stops early, so every plot
        /// receives the new viewer width, canvas height and width per sample.
        /// </summary>
        private bool UpdatePlotSourcesViewInfo()
        {
            if (Plots.Count == 0)
            {
                return false;
            }

            int numberOfSamplesOnOneWindow = NumberOfSamplesPerDivision * MaximumNumberOfDivisions;
            var widthPerSample = GraphScrollViewerWidth / numberOfSamplesOnOneWindow;
            bool result = false;
            foreach (var plot in Plots)
            {
                if (plot.UpdateViewInfo(GraphScrollViewerWidth, GraphCanvasHeight, widthPerSample))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Computes the visible window in sample units and hands the same range to every plot.
        /// </summary>
        private bool UpdatePlotSourcesSampleRange()
        {
            if (Plots.Count == 0)
            {
                return false;
            }

            var newSampleRange = RFChartSampleRange.Empty;
            {
                int numberOfSamplesOnOneWindow = NumberOfSamplesPerDivision * MaximumNumberOfDivisions;
                var widthPerSample = GraphScrollViewerWidth / numberOfSamplesOnOneWindow;
                var xLeft = 0.0;
                // A scrollable canvas starts its window at the scroll position divided by the
                // width per sample: 300 px at 1.667 px per sample is sample 180.
                if (GraphScrollViewerWidth < GraphCanvasWidth)
                {
                    xLeft = GraphHorizontalOffset / widthPerSample;
                }
                else
                {
                    // Plots are filled only while Content is set, so Content is non-null here.
                    // Example: 181 samples in a 600 px viewer at 1.667 px per sample leave (600 −
                    // 300) / 1.667 = 180 samples of blank space, so the range runs from −180 to
                    // 180.
                    int numberOfSamples = Content.NumberOfSamples;
                    xLeft = ((GraphScrollViewerWidth - (widthPerSample * (numberOfSamples - 1))) / widthPerSample) * -1; // same value as 'GetBlankAreaWidth() / widthPerSample * -1'
                }

                var numberOfSamplesOnViewer = GraphScrollViewerWidth / widthPerSample;
                var xRight = xLeft + numberOfSamplesOnViewer;
                newSampleRange = new RFChartSampleRange(xLeft, xRight);
            }

            bool result = false;
            foreach (var plot in Plots)
            {
                if (plot.UpdateSampleRange(newSampleRange))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Both updates are called unconditionally rather than joined with ||, so the sample range
        /// still updates when the view info has already changed. PlotsUpdated fires once if either
        /// update reports a change.
        /// </summary>
        private void UpdatePlotSourcesInfo()
        {
            bool result = false;
            if (UpdatePlotSourcesViewInfo())
            {
                result = true;
            }
            if (UpdatePlotSourcesSampleRange())
            {
                result = true;
            }

            if (result)
            {
                PlotsUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion PlotSources

        /// <summary>
        /// Publishes the current offset ratio whenever syncing is on, whether or not this is the
        /// main viewer.
        /// </summary>
        public void UpdateHorizontalOffsetRatioInSyncControlData()
        {
            if (SyncControlsDataManager.IsSynchronizable)
            {
                SyncControlsDataManager.HorizontalOffsetRatio = GetHorizontalOffsetRatioFromValue(GraphHorizontalOffset);
            }
        }

        #region TimeIndicators

        public string TimeIndicatorLeft
        {
            get
            {
                return timeIndicatorLeft;
            }
            set
            {
                if (timeIndicatorLeft != value)
                {
                    timeIndicatorLeft = value;
                    RaisePropertyChanged("TimeIndicatorLeft");
                }
            }
        }

        public string TimeIndicatorMiddle
        {
            get
            {
                return timeIndicatorMiddle;
            }
            set
            {
                if (timeIndicatorMiddle != value)
                {
                    timeIndicatorMiddle = value;
                    RaisePropertyChanged("TimeIndicatorMiddle");
                }
            }
        }

        public string TimeIndicatorRight
        {
            get
            {
                return timeIndicatorRight;
            }
            set
            {
                if (timeIndicatorRight != value)
                {
                    timeIndicatorRight = value;
                    RaisePropertyChanged("TimeIndicatorRight");
                }
            }
        }

        /// <summary>
        /// The labels sit at the ends of the first, third and fifth of the six divisions; in a 600
        /// px viewer that is 100, 300 and 500 px.
        /// </summary>
        private void UpdateTimeIndicators()
        {
            double widthPerDivision = GraphScrollViewerWidth / MaximumNumberOfDivisions;

            TimeIndicatorLeft = GetDateTimeStringFromViewportOffset(widthPerDivision * 1);
            TimeIndicatorMiddle = GetDateTimeStringFromViewportOffset(widthPerDivision * 3);
            TimeIndicatorRight = GetDateTimeStringFromViewportOffset(widthPerDivision * 5);
        }

        /// <summary>
        /// Returns an empty string when there is no first sample time, or when the position lies in
        /// the blank area left of the plot (a negative plot-area offset). Relative mode builds the
        /// text from the TimeSpan's Hours, Minutes and Seconds, so whole days are not shown.
        /// Otherwise the label is the first sample's clock time plus the elapsed span.
        /// </summary>
        private string GetDateTimeStringFromViewportOffset(double viewportOffset)
        {
            var firstSampleTime = Content?.FirstSampleTime;
            if (!firstSampleTime.HasValue)
            {
                return string.Empty;
            }
            var firstSampleDateTime = firstSampleTime.Value.DateTime;
            var plotAreaOffset = ConvertViewportOffsetToPlotAreaOffset(viewportOffset);
            if (plotAreaOffset < 0)
            {
                return string.Empty;
            }
            var elapsedTimeSinceFirstSample = GetTimeSpanInPlotArea(plotAreaOffset);
            if (DisplaySetting.TimeMode == RFChartTimeMode.Relative)
            {
                return string.Format("{0:00}:{1:00}:{2:00}", elapsedTimeSinceFirstSample.Hours, elapsedTimeSinceFirstSample.Minutes, elapsedTimeSinceFirstSample.Seconds);
            }
            var dateTime = firstSampleDateTime + elapsedTimeSinceFirstSample;
            return dateTime.ToString("HH:mm:ss");
        }

        #endregion TimeIndicators
        #region Plots

        public ObservableCollection<RFChartPlotSource> Plots { get; }

        /// <summary>
        /// Adds one source for each of the 17 plot types, whether or not it is shown. Visibility is
        /// applied afterwards, so toggling a curve later only flips IsVisible instead of rebuilding
        /// the plots.
        /// </summary>
        private void MakePlots()
        {
            if (Content != null)
            {
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.QL));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.RFDiversityAve));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.RFDiversityMax));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.RFDiversityMin));

                Plots.Add(CreatePlotSource(Content, RFChartPlotType.RFBranchAMax));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.RFBranchBMax));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.RFBranchCMax));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.RFBranchDMax));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.RFDiversityIndividualMax));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.RFBranchAMin));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.RFBranchBMin));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.RFBranchCMin));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.RFBranchDMin));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.RFDiversityIndividualMin));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.AF));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.Battery));
                Plots.Add(CreatePlotSource(Content, RFChartPlotType.RFRemote));

                UpdatePlotsVisibility();
            }
        }

        /// <summary>
        /// Each source is cleaned up before the collection is emptied.
        /// </summary>
        private void ClearPlots()
        {
            CleanupUtility.Cleanup(Plots);
            Plots.Clear();
        }

        /// <summary>
        /// Pairs a plot type with a converter from a sample and a view height to a Y pixel. QL is
        /// drawn at stroke 2.0 and the rest at 1.0. The thirteen RF level types share one converter
        /// and differ only in the value selector from CreateRFLevelSource, which is resolved once
        /// here rather than for each sample.
        /// </summary>
        private static RFChartPlotSource CreatePlotSource(IRFChartContent content, RFChartPlotType plotType)
        {
            double strokeThickness = 1.0;
            RFChartPlotYCoordinateConverter getPointY = null;

            switch (plotType)
            {
                case RFChartPlotType.QL:
                    strokeThickness = 2.0;
                    getPointY = (sample, viewHeight) => ConvertQLToPointY(sample.QL, viewHeight);
                    break;
                case RFChartPlotType.RFDiversityAve:
                case RFChartPlotType.RFDiversityMax:
                case RFChartPlotType.RFDiversityMin:
                case RFChartPlotType.RFBranchAMax:
                case RFChartPlotType.RFBranchBMax:
                case RFChartPlotType.RFBranchCMax:
                case RFChartPlotType.RFBranchDMax:
                case RFChartPlotType.RFDiversityIndividualMax:
                case RFChartPlotType.RFBranchAMin:
                case RFChartPlotType.RFBranchBMin:
                case RFChartPlotType.RFBranchCMin:
                case RFChartPlotType.RFBranchDMin:
                case RFChartPlotType.RFDiversityIndividualMin:
                    var rfLevelSource = CreateRFLevelSource(plotType);
                    getPointY = (sample, viewHeight) => ConvertRFLevelToYCoordinate(rfLevelSource(sample), viewHeight);
                    break;
                case RFChartPlotType.AF:
                    getPointY = (sample, viewHeight) => AFLevelUtility.ConvertAFLevelToPointY(sample.AFLevel, viewHeight);
                    break;
                case RFChartPlotType.Battery:
                    getPointY = (sample, viewHeight) => ConvertBatteryStatusToPointY(sample.BatteryStatus, viewHeight);
                    break;
                case RFChartPlotType.RFRemote:
                    getPointY = (sample, viewHeight) => ConvertRFRemoteToPointY(sample.RFRemote, viewHeight);
                    break;
            }

            return new RFChartPlotSource(content, plotType, strokeThickness, getPointY);
        }

        /// <summary>
        /// RFDiversityIndividualMax and RFDiversityIndividualMin read the same diversity max and
        /// min as RFDiversityMax and RFDiversityMin. They differ only in the view mode that shows
        /// them in GetPlotVisibility. Any type that is not an RF level type throws.
        /// </summary>
        private static RFChartPlotRFLevelSource CreateRFLevelSource(RFChartPlotType plotType)
        {
            switch (plotType)
            {
                case RFChartPlotType.RFDiversityAve:
                    return (RFChartSample sample) => sample.RFDiversity.Average;
                case RFChartPlotType.RFDiversityMax:
                    return (RFChartSample sample) => sample.RFDiversity.Max;
                case RFChartPlotType.RFDiversityMin:
                    return (RFChartSample sample) => sample.RFDiversity.Min;
                case RFChartPlotType.RFBranchAMax:
                    return (RFChartSample sample) => sample.RFBranchA.Max;
                case RFChartPlotType.RFBranchBMax:
                    return (RFChartSample sample) => sample.RFBranchB.Max;
                case RFChartPlotType.RFBranchCMax:
                    return (RFChartSample sample) => sample.RFBranchC.Max;
                case RFChartPlotType.RFBranchDMax:
                    return (RFChartSample sample) => sample.RFBranchD.Max;
                case RFChartPlotType.RFDiversityIndividualMax:
                    return (RFChartSample sample) => sample.RFDiversity.Max;
                case RFChartPlotType.RFBranchAMin:
                    return (RFChartSample sample) => sample.RFBranchA.Min;
                case RFChartPlotType.RFBranchBMin:
                    return (RFChartSample sample) => sample.RFBranchB.Min;
                case RFChartPlotType.RFBranchCMin:
                    return (RFChartSample sample) => sample.RFBranchC.Min;
                case RFChartPlotType.RFBranchDMin:
                    return (RFChartSample sample) => sample.RFBranchD.Min;
                case RFChartPlotType.RFDiversityIndividualMin:
                    return (RFChartSample sample) => sample.RFDiversity.Min;
                default:
                    throw new ArgumentException("Invalid RFChartPlotType");
            }
        }

        /// <summary>
        /// Splits the height into fifths (viewHeight / 5) and maps QL piecewise. Below 3540 the
        /// point is at the bottom; 3540 to 4539 fills the lowest fifth, 4540 to 4939 the next, and
        /// 4940 to 5038 the third. 5039 sits one fifth below the top, and 5040 is the top. With a
        /// height of 500, QL 4740 gives 500 − (100 / 399 × 200 + 100) ≈ 349.9.
        /// </summary>
        private static double ConvertQLToPointY(ushort ql, double viewHeight)
        {
            var thirdHeight = viewHeight / 5;
            if (ql == 5040)
            {
                return 0; // Top
            }
            else if (ql == 5039)
            {
                return thirdHeight; // One of the Top
            }
            else if (ql >= 4940)
            {
                return viewHeight - (((thirdHeight / 98) * (ql - 4940)) + (2 * thirdHeight)); // The Top
            }
            else if (ql >= 4540)
            {
                return viewHeight - (((thirdHeight / 399) * (ql - 4540)) + thirdHeight); // The Middle
            }
            else if (ql >= 3540)
            {
                return viewHeight - ((thirdHeight / 999) * (ql - 3540)); // The Bottom
            }
            else
            {
                return viewHeight; // Bottom
            }
        }

        /// <summary>
        /// Linear from level 0 at the bottom to 100 at the top: level 40 at height 200 gives 120.
        /// Values that RFLevel.IsValid rejects return −1.0, the same value the battery and remote
        /// converters return for input they reject.
        /// </summary>
        private static double ConvertRFLevelToYCoordinate(byte rfLevel, double viewHeight)
        {
            if (!RFLevel.IsValid(rfLevel))
            {
                return -1.0;
            }
            if (rfLevel == 0)
            {
                return viewHeight;
            }
            if (rfLevel == 100)
            {
                return 0.0;
            }
            return viewHeight - (viewHeight / 100) * rfLevel;
        }

        /// <summary>
        /// Byte values 0 to 20 step down 5 percent each from 100, so 4 means 80 percent and height
        /// 500 gives y 100. Anything above 20 returns −1.
        /// </summary>
        private static double ConvertBatteryStatusToPointY(byte batteryStatusByte, double viewHeight)
        {
            int batteryStatus = -1;
            if (batteryStatusByte <= 20)
            {
                int percentagePerStep = 5;
                batteryStatus = 100 - batteryStatusByte * percentagePerStep;
            }
            else
            {
                return -1; // It should be same as InvalidValue
            }

            if (batteryStatus < 0 || 100 < batteryStatus)
            {
                return -1.0;
            }
            if (batteryStatus == 0)
            {
                return viewHeight;
            }
            if (batteryStatus == 100)
            {
                return 0;
            }

            return viewHeight - (viewHeight / 100) * batteryStatus;
        }

        /// <summary>
        /// Maps 1 to 254 piecewise: 1 to 24 fill the lowest fifth, 25 to 50 the next, 51 to 89 the
        /// third, and 90 upward the top two fifths. 255 returns −1.0 and 0 returns the bottom. With
        /// height 500: 25 gives 400, 90 gives 200, and 254 gives 200 − 200 / 165 × 164 ≈ 1.2.
        /// </summary>
        private static double ConvertRFRemoteToPointY(byte rfRemote, double viewHeight)
        {
            if (rfRemote == 255)
            {
                return -1.0;
            }
            else if (rfRemote == 0)
            {
                return viewHeight;
            }

            var fifthHeight = viewHeight / 5;
            if (rfRemote < 25)
            {
                return -((fifthHeight / 24.0) * (rfRemote - 1)) + (5 * fifthHeight);
            }
            else if (rfRemote < 51)
            {
                return -((fifthHeight / 26.0) * (rfRemote - 25)) + (4 * fifthHeight);
            }
            else if (rfRemote < 90)
            {
                return -((fifthHeight / 39.0) * (rfRemote - 51)) + (3 * fifthHeight);
            }
            else
            {
                return -((fifthHeight * 2) / 165.0 * (rfRemote - 90)) + (2 * fifthHeight);
            }
        }

        /// <summary>
        /// Raises PlotsUpdated every time, even when no flag changed.
        /// </summary>
        private void UpdatePlotsVisibility()
        {
            foreach (var plot in Plots)
            {
                plot.IsVisible = GetPlotVisibility(plot.PlotType, DisplaySetting);
            }
            PlotsUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The Max branch curves show only in the DetailIndividualMax view, the Min curves only in
        /// DetailIndividualMin, and the Diversity Ave/Max/Min curves only in Overview; each also
        /// needs its own switch.
        /// </summary>
        private static bool GetPlotVisibility(RFChartPlotType plotType, IRFChartDisplaySetting displaySetting)
        {
            switch (plotType)
            {
                case RFChartPlotType.QL:
                    return displaySetting.QLIsOn;
                case RFChartPlotType.RFDiversityAve:
                    return displaySetting.RFLevelViewMode == RFChartRFLevelViewMode.Overview && displaySetting.RFLevelOverviewDiversityAveLevel;
                case RFChartPlotType.RFDiversityMax:
                    return displaySetting.RFLevelViewMode == RFChartRFLevelViewMode.Overview && displaySetting.RFLevelOverviewDiversityMaxLevel;
                case RFChartPlotType.RFDiversityMin:
                    return displaySetting.RFLevelViewMode == RFChartRFLevelViewMode.Overview && displaySetting.RFLevelOverviewDiversityMinLevel;
                case RFChartPlotType.RFBranchAMax:
                    return displaySetting.RFLevelViewMode == RFChartRFLevelViewMode.DetailIndividualMax && displaySetting.RFLevelDetailIndividualMaxABranch;
                case RFChartPlotType.RFBranchBMax:
                    return displaySetting.RFLevelViewMode == RFChartRFLevelViewMode.DetailIndividualMax && displaySetting.RFLevelDetailIndividualMaxBBranch;
                case RFChartPlotType.RFBranchCMax:
                    return displaySetting.RFLevelViewMode == RFChartRFLevelViewMode.DetailIndividualMax && displaySetting.RFLevelDetailIndividualMaxCBranch;
                case RFChartPlotType.RFBranchDMax:
                    return displaySetting.RFLevelViewMode == RFChartRFLevelViewMode.DetailIndividualMax && displaySetting.RFLevelDetailIndividualMaxDBranch;
                case RFChartPlotType.RFDiversityIndividualMax:
                    return displaySetting.RFLevelViewMode == RFChartRFLevelViewMode.DetailIndividualMax && displaySetting.RFLevelDetailIndividualMaxDiversity;
                case RFChartPlotType.RFBranchAMin:
                    return displaySetting.RFLevelViewMode == RFChartRFLevelViewMode.DetailIndividualMin && displaySetting.RFLevelDetailIndividualMinABranch;
                case RFChartPlotType.RFBranchBMin:
                    return displaySetting.RFLevelViewMode == RFChartRFLevelViewMode.DetailIndividualMin && displaySetting.RFLevelDetailIndividualMinBBranch;
                case RFChartPlotType.RFBranchCMin:
                    return displaySetting.RFLevelViewMode == RFChartRFLevelViewMode.DetailIndividualMin && displaySetting.RFLevelDetailIndividualMinCBranch;
                case RFChartPlotType.RFBranchDMin:
                    return displaySetting.RFLevelViewMode == RFChartRFLevelViewMode.DetailIndividualMin && displaySetting.RFLevelDetailIndividualMinDBranch;
                case RFChartPlotType.RFDiversityIndividualMin:
                    return displaySetting.RFLevelViewMode == RFChartRFLevelViewMode.DetailIndividualMin && displaySetting.RFLevelDetailIndividualMinDiversity;
                case RFChartPlotType.AF:
                    return displaySetting.AFIsOn;
                case RFChartPlotType.Battery:
                    return displaySetting.BatteryIsOn;
                case RFChartPlotType.RFRemote:
                    return displaySetting.RFRemoteIsOn;
                default:
                    throw new ArgumentException("Invalid RFChartPlotType");
            }
        }

        /// <summary>
        /// Used when FirstSampleTime moves. Every plot redraws its strokes even if its range and
        /// view info are unchanged.
        /// </summary>
        private void ForceUpdatePlots()
        {
            foreach (var plot in Plots)
            {
                plot.ForceUpdateStrokes();
            }
            PlotsUpdated?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Alert zones are placed from their StartTime and mark zones from their mark time, both
        /// against the new first sample time.
        /// </summary>
        private void ForceUpdateZonesOffset()
        {
            foreach (var zone in AlertZones)
            {
                zone.Offset = GetCanvasOffsetOf(zone.StartTime);
            }
            foreach (var zone in MarkZones)
            {
                UpdateMarkZoneOffset(zone);
            }
        }

        /// <summary>
        /// Only copies the debug flag into each plot; PlotsUpdated is not raised here.
        /// </summary>
        private void UpdatePlotsReducingPointsEnabled()
        {
            foreach (var plot in Plots)
            {
                plot.ReducingPointsEnabled = DebugSetting.GraphReduceModeEnabled;
            }
        }

        #endregion Plots
        #region Zones

        /// <summary>
        /// The combined list of alert and mark zones. AlertZones and MarkZones hold the same
        /// objects by kind, and every add or remove in this class touches both the kind list and
        /// this one.
        /// </summary>
        public ObservableCollection<IRFChartZoneDataContext> Zones { get; }

        private void UpdateAllMarkZonesOffsetAndWidth()
        {
            foreach (var zone in MarkZones)
            {
                UpdateMarkZoneOffsetAndWidth(zone);
            }
        }

        /// <summary>
        /// The width must be set first, because the offset centres the zone using it.
        /// </summary>
        private void UpdateMarkZoneOffsetAndWidth(RFChartZoneSource zone)
        {
            zone.Width = GetZoneWidth(zone.ZoneType);
            UpdateMarkZoneOffset(zone);
        }

        private void UpdateMarkZoneOffset(RFChartZoneSource zone)
        {
            zone.Offset = GetMarkZoneOffset(zone.Occurrence.DateTime, zone.Width);
        }

        /// <summary>
        /// Alert zones span one division, which is 100 px in a 600 px viewer. Mark zones are a
        /// fixed 14 px at any zoom. Any other zone type throws.
        /// </summary>
        private double GetZoneWidth(RFChartZoneType zoneType)
        {
            switch (zoneType)
            {
                case RFChartZoneType.Alert:
                    return GraphScrollViewerWidth / MaximumNumberOfDivisions;
                case RFChartZoneType.Mark:
                case RFChartZoneType.MarkAll:
                    return 14;
                default:
                    throw new ArgumentException("Invalid RFChartZoneType");
            }
        }

        /// <summary>
        /// Clears both kind lists, which remove their own entries from Zones, then clears Zones for
        /// anything left.
        /// </summary>
        private void ClearAllZones()
        {
            ClearAlertZones();
            ClearMarkZones();
            Zones.Clear();
        }

        #endregion Zones
        #region AlertZones

        private System.Collections.Generic.List<RFChartAlertZoneSource> AlertZones { get; }

        /// <summary>
        /// Each guard stops the build: no content; hidden and not forced; alerts switched off; or a
        /// viewer width of 0 or less, from which zone widths and offsets cannot be computed.
        /// Otherwise each alert joins the zone that covers its time or starts a new one.
        /// </summary>
        private void MakeAlertZones()
        {
            if (Content == null)
            {
                return;
            }
            if (!RenderingEnabled && !ShouldMakeAlertZoneEvenIfHidden)
            {
                return;
            }
            if (!DisplaySetting.AlertAndAlertListIsOn)
            {
                return;
            }
            if (GraphScrollViewerWidth <= 0) // Cannot make them correctly
            {
                return;
            }

            foreach (var alert in Content.Alerts)
            {
                AddAlertToZone(alert);
            }
        }

        /// <summary>
        /// Alerts in the same division share one zone, so a zone can hold several alerts. Adding a
        /// zone can return nothing when the time cannot be mapped.
        /// </summary>
        private void AddAlertToZone(IRFChartAlert alert)
        {
            var zone = FindAlertZoneFor(alert);
            if (zone != null)
            {
                // Add an alert to an existing zone
                zone.AddAlert(alert);
            }
            else
            {
                // Create a zone for a new alert
                var newZone = CreateAlertZone(alert);
                if (newZone != null)
                {
                    AddAlertZone(newZone);
                }
            }
        }

        /// <summary>
        /// Matches on the half-open span from OffsetInPlotArea up to OffsetInPlotArea + Width. An
        /// alert exactly on a zone's right edge therefore belongs to the next division's zone.
        /// Without a first sample time nothing is found.
        /// </summary>
        private RFChartAlertZoneSource FindAlertZoneFor(IRFChartAlert alert)
        {
            var alertPlotAreaOffset = GetPlotAreaOffset(alert.DateTime);
            if (!alertPlotAreaOffset.HasValue)
            {
                return null;
            }
            foreach (var zone in AlertZones)
            {
                if ((zone.OffsetInPlotArea <= alertPlotAreaOffset)
                    && (alertPlotAreaOffset < (zone.OffsetInPlotArea + zone.Width)))
                {
                    return zone;
                }
            }
            return null;
        }

        /// <summary>
        /// StartTime is the time at the zone's left edge and TypicalTime the time at its middle.
        /// UpdateAlertZoneOffsetInPlotArea later uses TypicalTime to find the zone's division
        /// again. The canvas offset is set before the first alert is added.
        /// </summary>
        private RFChartAlertZoneSource CreateAlertZone(IRFChartAlert alert)
        {
            System.Tuple<double, double> alertZoneStartInPlotAreaAndWidth = GetAlertZoneStartInPlotAreaAndWidthFor(alert);
            if (alertZoneStartInPlotAreaAndWidth == null)
            {
                return null;
            }

            double alertZoneStartInPlotArea = alertZoneStartInPlotAreaAndWidth.Item1;
            var startTime = GetDateTimeFromOffsetInPlotArea(alertZoneStartInPlotArea);
            if (!startTime.HasValue)
            {
                return null;
            }

            double startPointInPlottableArea = alertZoneStartInPlotArea + (alertZoneStartInPlotAreaAndWidth.Item2 / 2);
            var typicalTime = GetDateTimeFromOffsetInPlotArea(startPointInPlottableArea);
            if (!typicalTime.HasValue)
            {
                return null;
            }

            var alertZone = new RFChartAlertZoneSource(RFChartZoneType.Alert);
            alertZone.OccurrenceSelection = OccurrenceSelection;
            alertZone.OffsetInPlotArea = alertZoneStartInPlotArea;
            alertZone.Width = alertZoneStartInPlotAreaAndWidth.Item2;
            alertZone.StartTime = startTime.Value;
            alertZone.TypicalTime = typicalTime.Value;
            UpdateAlertZoneOffset(alertZone);
            alertZone.AddAlert(alert);
            return alertZone;
        }

        private System.Tuple<double, double> GetAlertZoneStartInPlotAreaAndWidthFor(IRFChartAlert alert)
        {
            return GetAlertZoneStartInPlotAreaAndWidthFor(alert.DateTime);
        }

        private System.Tuple<double, double> GetAlertZoneStartInPlotAreaAndWidthFor(DateTime alertTime)
        {
            var firstSampleTime = Content?.FirstSampleTime;
            if (!firstSampleTime.HasValue)
            {
                return null;
            }

            var gone = Content.NumberOfGoneSamples;
            var width = GraphScrollViewerWidth / MaximumNumberOfDivisions;
            var viewerDeltaTimeFromBegin = GetSampleDuration(firstSampleTime.Value.DateTime, alertTime);
            // viewerDeltaTimeFromBegin ... Delta time from first (include gone) sample to target alert event
            // gone ... To resolve the issue when the size of the list created by this difference is reduced
            // NumberOfSamplesPerDivision ... In order to carry the alerts dates to each division in the list
            // widthPerDivision ... Corresponding to the RFChartConstants.NumberOfDivisionsOnDisplay
            var offset = (((int)viewerDeltaTimeFromBegin + gone) / NumberOfSamplesPerDivision * NumberOfSamplesPerDivision - gone) * GetWidthPerSample();
            // Worked through with 60 samples per division, 30 gone samples and an alert 100 s
            // after the first sample: (100 + 30) / 60 = 2 in integer division, × 60 = 120, − 30 =
            // 90 samples, then × the width per sample. Adding gone before the division and
            // subtracting it afterwards keeps the division grid where it would be if the gone
            // samples were still present.
            return new System.Tuple<double, double>(offset, width);
        }

        private void AddAlertZone(RFChartAlertZoneSource alertZone)
        {
            AlertZones.Add(alertZone);
            Zones.Add(alertZone);
        }

        /// <summary>
        /// Plot-area offsets are recomputed only once the content is full (NumberOfSamples at least
        /// MaxNumberOfSamples), when front samples start dropping. Canvas offsets are recomputed
        /// only while the canvas fits the viewer, because the blank area before the plot shrinks as
        /// samples arrive.
        /// </summary>
        private void UpdateAllAlertZonesOffsetAndWidth()
        {
            if ((Content != null) && (Content.MaxNumberOfSamples <= Content.NumberOfSamples))
            {
                UpdateAllAlertZonesOffsetInPlotArea();
            }
            if (GraphCanvasWidth <= GraphScrollViewerWidth)
            {
                UpdateAllAlertZonesOffset();
            }
        }

        private void UpdateAllAlertZonesOffset()
        {
            foreach (var zone in AlertZones)
            {
                UpdateAlertZoneOffset(zone);
            }
        }

        /// <summary>
        /// Uses the canvas offset, which includes any blank area left of the plot.
        /// </summary>
        private void UpdateAlertZoneOffset(RFChartAlertZoneSource alertZone)
        {
            alertZone.Offset = GetCanvasOffsetOf(alertZone.StartTime);
        }

        private void UpdateAllAlertZonesWidth()
        {
            double maxWidth = GraphScrollViewerWidth / MaximumNumberOfDivisions;
            double plottableAreaWidth = GetPlottableAreaWidth();
            double newWidth = Math.Min(maxWidth, plottableAreaWidth);
            foreach (var zone in AlertZones)
            {
                if (newWidth > zone.Width)
                {
                    zone.Width = newWidth;
                }
            }
        }

        private void UpdateAllAlertZonesOffsetInPlotArea()
        {
            foreach (var zone in AlertZones)
            {
                UpdateAlertZoneOffsetInPlotArea(zone);
            }
        }

        /// <summary>
        /// Keeps the zone's earlier offset when the content has no first sample time.
        /// </summary>
        private void UpdateAlertZoneOffsetInPlotArea(RFChartAlertZoneSource alertZone)
        {
            System.Tuple<double, double> alertZoneStartInPlotAreaAndWidth = GetAlertZoneStartInPlotAreaAndWidthFor(alertZone.TypicalTime);
            if (alertZoneStartInPlotAreaAndWidth == null)
            {
                return;
            }
            alertZone.OffsetInPlotArea = alertZoneStartInPlotAreaAndWidth.Item1;
        }

        /// <summary>
        /// Marshalled to the UI thread, so the guards are checked when the code runs there rather
        /// than when the event was raised. Only Add, Remove and Reset are handled; other actions
        /// leave the zones as they are.
        /// </summary>
        private void Content_AlertsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (!RenderingEnabled && !ShouldMakeAlertZoneEvenIfHidden)
                {
                    return;
                }
                if (!DisplaySetting.AlertAndAlertListIsOn)
                {
                    return;
                }

                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        OnContentAlertsAdded(e.NewItems);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        OnContentAlertsRemoved(e.OldItems);
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        OnContentAlertsReset();
                        break;
                }
            });
        }

        private void OnContentAlertsAdded(System.Collections.IList newItems)
        {
            foreach (var item in newItems)
            {
                AddAlertToZone(item as IRFChartAlert);
            }
        }

        private void OnContentAlertsRemoved(System.Collections.IList removedItems)
        {
            foreach (var item in removedItems)
            {
                RemoveAlertFromZone(item as IRFChartAlert);
            }
        }

        private void OnContentAlertsReset()
        {
            ClearAlertZones();
        }

        /// <summary>
        /// The zone is found by the alerts it holds rather than by time, and it is removed once it
        /// holds no alerts.
        /// </summary>
        private void RemoveAlertFromZone(IRFChartAlert alert)
        {
            var zone = AlertZones.Find((z) => z.ContainsAlert(alert));
            if (zone != null)
            {
                zone.RemoveAlert(alert);
                RemoveAlertZoneIfNecessary(zone);
            }
        }

        private void RemoveAlertZoneIfNecessary(RFChartAlertZoneSource alertZone)
        {
            if (alertZone.NumberOfAlerts == 0)
            {
                RemoveAlertZone(alertZone);
            }
        }

        /// <summary>
        /// Cleans the zone up before removing it from both lists.
        /// </summary>
        private void RemoveAlertZone(RFChartAlertZoneSource alertZone)
        {
            CleanupUtility.Cleanup(alertZone);
            AlertZones.Remove(alertZone);
            var index = Zones.IndexOf(alertZone);
            if (index != -1)
            {
                Zones.RemoveAt(index);
            }
        }

        /// <summary>
        /// Each zone is removed from Zones while AlertZones still lists it, then all of them are
        /// cleaned up and the list is emptied.
        /// </summary>
        private void ClearAlertZones()
        {
            foreach (var alertZone in AlertZones)
            {
                Zones.Remove(alertZone);
            }
            CleanupUtility.Cleanup(AlertZones);
            AlertZones.Clear();
        }

        /// <summary>
        /// Rebuilding from Content.Alerts picks up new division widths, a changed on/off setting or
        /// a changed rendering state.
        /// </summary>
        private void RemakeAlertZones()
        {
            ClearAlertZones();
            MakeAlertZones();
        }

        #endregion AlertZones
        #region MarkZones

        /// <summary>
        /// Both mark and sport impression mark
        /// </summary>
        private System.Collections.Generic.List<RFChartZoneSource> MarkZones { get; }

        /// <summary>
        /// Every mark gets its own zone, unlike alerts. There is no viewer-width guard here, so
        /// offsets made while the width is 0 are based on a width per sample of 0.
        /// </summary>
        private void MakeMarkZones()
        {
            if (Content == null)
            {
                return;
            }
            if (!RenderingEnabled && !ShouldMakeMarkZoneEvenIfHidden)
            {
                return;
            }
            if (Content != null)
            {
                foreach (var mark in Content.Marks)
                {
                    AddMarkZone(CreateMarkZone(mark));
                }
            }
        }

        /// <summary>
        /// MarkAll marks get their own zone type and every other mark type becomes a plain Mark
        /// zone. Offset and width are set before the zone is returned.
        /// </summary>
        private RFChartZoneSource CreateMarkZone(IRFChartMark mark)
        {
            var zoneType = RFChartZoneType.Mark;
            if (mark.Type == RFChartMarkType.MarkAll)
            {
                zoneType = RFChartZoneType.MarkAll;
            }
            var markZone = new RFChartZoneSource(zoneType, mark) { OccurrenceSelection = OccurrenceSelection };
            UpdateMarkZoneOffsetAndWidth(markZone);
            return markZone;
        }

        /// <summary>
        /// The zone is observed so that ZoneSource_PropertyChanged can reposition it when it
        /// reports a DateTime change.
        /// </summary>
        private void AddMarkZone(RFChartZoneSource markZone)
        {
            MarkZones.Add(markZone);
            Zones.Add(markZone);
            PropertyChangedEventHelper.Observe(markZone, ZoneSource_PropertyChanged);
        }

        /// <summary>
        /// Marshalled to the UI thread; the rendering guard is checked there.
        /// </summary>
        private void Content_MarksChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (!RenderingEnabled && !ShouldMakeMarkZoneEvenIfHidden)
                {
                    return;
                }
                switch (e.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        OnContentMarksAdded(e.NewItems, e.NewStartingIndex);
                        break;
                    case NotifyCollectionChangedAction.Remove:
                        // Only the first removed item is handled.
                        if (e.OldItems != null)
                        {
                            var mark = e.OldItems[0] as IRFChartMark;
                            if (mark != null)
                            {
                                OnContentMarksRemoved(mark);
                            }
                        }
                        break;
                    case NotifyCollectionChangedAction.Reset:
                        OnContentMarksReset();
                        break;
                }
            });
        }

        /// <summary>
        /// Inserts at the event's starting index plus i, so MarkZones keeps the order of the
        /// content's mark list while Zones just appends. This relies on MarkZones mirroring that
        /// list, because List.Insert throws when the index exceeds its count.
        /// </summary>
        private void OnContentMarksAdded(System.Collections.IList newItems, int startingIndex)
        {
            for (int count = newItems.Count, i = 0; i < count; i++)
            {
                var mark = newItems[i] as IRFChartMark;
                var zone = CreateMarkZone(mark);
                MarkZones.Insert((startingIndex + i), zone);
                PropertyChangedEventHelper.Observe(zone, ZoneSource_PropertyChanged);
                Zones.Add(zone);
            }
        }

        /// <summary>
        /// Matches the zone by reference to its occurrence and removes the first match only.
        /// </summary>
        private void OnContentMarksRemoved(IRFChartMark mark)
        {
            foreach (var zone in MarkZones)
            {
                if (zone.Occurrence == mark)
                {
                    RemoveMarkZone(zone);
                    break;
                }
            }
        }

        private void OnContentMarksReset()
        {
            ClearMarkZones();
        }

        /// <summary>
        /// The zone is unobserved before cleanup, so a change raised during cleanup does not reach
        /// ZoneSource_PropertyChanged.
        /// </summary>
        private void RemoveMarkZone(RFChartZoneSource markZone)
        {
            PropertyChangedEventHelper.Unobserve(markZone, ZoneSource_PropertyChanged);
            CleanupUtility.Cleanup(markZone);
            MarkZones.Remove(markZone);
            var index = Zones.IndexOf(markZone);
            if (index != -1)
            {
                Zones.RemoveAt(index);
            }
        }

        /// <summary>
        /// Each zone is removed from Zones and unobserved while MarkZones still lists it, then all
        /// of them are cleaned up together.
        /// </summary>
        private void ClearMarkZones()
        {
            foreach (var markZone in MarkZones)
            {
                Zones.Remove(markZone);
                PropertyChangedEventHelper.Unobserve(markZone, ZoneSource_PropertyChanged);
            }
            CleanupUtility.Cleanup(MarkZones);
            MarkZones.Clear();
        }

        private void RemakeMarkZones()
        {
            ClearMarkZones();
            MakeMarkZones();
        }

        #endregion MarkZones

        #region Edit and Delete Mark

        /// <summary>
        /// A new RelayCommand is created on each get; the third argument is MVVM Light's
        /// keepTargetAlive, left false. The selected mark is read when the command runs. The edit
        /// window is opened through a message, a null Text leaves the mark unchanged, and the edit
        /// goes through the marker that Manager finds for the mark.
        /// </summary>
        public ICommand EditMarkCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION RFChartViewer/EditMark");
                        var mark = SelectedMark;
                        if (mark == null)
                        {
                            return;
                        }
                        var marker = Manager.FindMarkerFor(mark);
                        if (marker != null)
                        {
                            string newDescription = new OpenRFChartEditMarkWindowMessage()
                                .Do(x => x.Text = mark.Description)
                                .Do(x => x.Title = RFChartMarkUtility.GetEditMarkWindowTitle(mark.Type))
                                .Send()
                                .Text;
                            if (newDescription != null)
                            {
                                marker.EditDescription(mark, newDescription);
                            }
                        }
                    },
                    () =>
                    {
                        return SelectedMark != null;
                    },
                    false);
            }
        }

        /// <summary>
        /// Deletion also goes through the marker found for the mark. Zone removal follows from the
        /// content's MarksChanged event.
        /// </summary>
        public ICommand DeleteMarkCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION RFChartViewer/DeleteMark");
                        var mark = SelectedMark;
                        if (mark == null)
                        {
                            return;
                        }
                        var marker = Manager.FindMarkerFor(mark);
                        if (marker != null)
                        {
                            marker.RemoveMark(mark);
                        }
                    },
                    () =>
                    {
                        return SelectedMark != null;
                    },
                    false);
            }
        }

        /// <summary>
        /// The first mark zone with IsSelected set, or null when none is selected.
        /// </summary>
        private IRFChartMark SelectedMark
        {
            get
            {
                return MarkZones.Find(z => z.IsSelected)?.Occurrence as IRFChartMark;
            }
        }

        #endregion Edit and Delete Mark

        #region Move (User Editable) Zone

        /// <summary>
        /// Calculates the offset to the left edge when setting the center of zone
        /// </summary>
        private double GetMarkZoneOffset(DateTime time, double markZoneWidth)
        {
            // Example: a mark whose canvas offset is 250 gets its 14 px zone's left edge at 243.
            return GetCanvasOffsetOf(time) - (markZoneWidth / 2);
        }

        /// <summary>
        /// The viewport centre is converted to a plot-area offset. When the centre falls in the
        /// blank area the offset is clamped to 0, giving the first sample time.
        /// </summary>
        internal DateTime? GetGraphCenterTimeOrPlotStartTime()
        {
            var firstSampleTime = Content?.FirstSampleTime;
            if (!firstSampleTime.HasValue)
            {
                return null;
            }

            var plotAreaOffset = ConvertViewportOffsetToPlotAreaOffset(GraphScrollViewerWidth / 2);
            var offset = plotAreaOffset >= 0 ? plotAreaOffset : 0;
            var timeSpanInPlotArea = GetTimeSpanInPlotArea(offset);
            return firstSampleTime.Value.DateTime + timeSpanInPlotArea;
        }

        internal DateTime? GetLastSampleDateTime()
        {
            var firstSampleTime = Content?.FirstSampleTime;
            if (!firstSampleTime.HasValue)
            {
                return null;
            }
            var rfChartTimeSpan = RFChartTimeSpan.FromSampleDuration(Content.NumberOfSamples);
            // Adds the span for NumberOfSamples to the first sample time and takes one second off.
            return firstSampleTime.Value.DateTime + rfChartTimeSpan.TimeSpan - TimeSpan.FromSeconds(1);
        }

        /// <summary>
        /// Moves the mark of the zone to the time at the given position in the canvas.
        /// Asks the user first if the mark cannot be moved in all contents.
        /// </summary>
        public void MoveZone(object zoneDataContext, double xPosition)
        {
            var zone = zoneDataContext as RFChartZoneSource;
            // True when zone is null or its occurrence is not a mark, so only mark zones can be
            // moved.
            if (zone?.Occurrence is IRFChartMark == false)
            {
                return;
            }

            // xPosition is a canvas position, so the blank area left of the plot is subtracted
            // before converting to seconds. A position inside the blank area gives a time before
            // the first sample.
            var dateTime = GetDateTimeFromOffsetInCanvas(xPosition);
            if (!dateTime.HasValue)
            {
                return;
            }

            var mark = zone.Occurrence as IRFChartMark;
            Log.DebugFormat("Mark[{0}, {1}], X[{2}]", mark.DateTime, mark.Description, xPosition);
            var marker = Manager.FindMarkerFor(mark);
            if (marker == null)
            {
                return;
            }

            // For mark-all markers that cannot move the mark in every content, a Yes/No box is
            // shown with No as the default. Only Yes continues.
            var markAllManager = marker as IRFChartMarkAllManager;
            if (markAllManager != null && !markAllManager.CanEditDateTimeOfAllContents(mark, dateTime.Value))
            {
                var result = new OpenMessageBoxMessage()
                    .Do(x => x.MessageText = "Marks might not be moved to some graphs.\nUnmovable marks will be deleted. Do you want to move marks?")
                    .Do(x => x.Caption = ActivityTitle)
                    .Do(x => x.Image = MessageBoxImage.Question)
                    .Do(x => x.Button = MessageBoxButton.YesNo)
                    .Do(x => x.DefaultResult = MessageBoxResult.No)
                    .Send()
                    .Result;
                if (result != MessageBoxResult.Yes)
                {
                    return;
                }
            }

            Log.DebugFormat("NewDateTime[{0}]", dateTime);
            // This does not move the zone directly. ZoneSource_PropertyChanged repositions a zone
            // when it reports a DateTime change.
            marker.EditDateTime(mark, dateTime.Value);
        }

        private void ZoneSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "DateTime")
            {
                ZoneSource_DateTimeChanged(sender as RFChartZoneSource);
            }
        }

        private void ZoneSource_DateTimeChanged(RFChartZoneSource zone)
        {
            UpdateMarkZoneOffset(zone);
        }

        #endregion Move (User Editable) Zone

        #region Common

        /// <summary>
        /// One window of samples fills the viewer: 600 px at 360 samples per window is 1.667 px per
        /// sample. A window of 0 or fewer samples returns 0 instead of dividing.
        /// </summary>
        private double GetWidthPerSample()
        {
            int numberOfSamplesOnOneWindow = NumberOfSamplesPerDivision * MaximumNumberOfDivisions;
            if (numberOfSamplesOnOneWindow <= 0)
            {
                return 0;
            }
            return GraphScrollViewerWidth / numberOfSamplesOnOneWindow;
        }

        private double? GetPlotAreaOffset(DateTime dateTime)
        {
            if (Content?.FirstSampleTime == null)
            {
                return null;
            }
            // The seconds since the first sample times the width per sample; 90 s at 1.667 px is
            // 150 px.
            var sampleDuration = GetSampleDuration(Content.FirstSampleTime.Value.DateTime, dateTime);
            return sampleDuration * GetWidthPerSample();
        }

        /// <summary>
        /// Returns NaN without a first sample time. When the plot is narrower than the viewer, the
        /// blank width is added: a 300 px plot in a 600 px viewer puts the first sample at 300 px.
        /// </summary>
        private double GetCanvasOffsetOf(DateTime dateTime)
        {
            if (Content?.FirstSampleTime == null)
            {
                return double.NaN;
            }

            var widthPerSample = GetWidthPerSample();
            var offsetInPlottableArea = GetSampleDuration(Content.FirstSampleTime.Value.DateTime, dateTime) * widthPerSample;
            var plottableAreaWidth = GetPlottableAreaWidth();

            if (plottableAreaWidth < GraphScrollViewerWidth)
            {
                // the blank has the same width
                return GraphScrollViewerWidth - (plottableAreaWidth) + offsetInPlottableArea;
            }
            else
            {
                return offsetInPlottableArea;
            }
        }

        private DateTime? GetDateTimeFromOffsetInCanvas(double offsetInCanvas)
        {
            var firstSampleTime = Content?.FirstSampleTime;
            if (!firstSampleTime.HasValue)
            {
                return null;
            }

            var timeSpan = GetTimeSpanFromOffsetInCanvas(offsetInCanvas);
            return firstSampleTime.Value.DateTime + timeSpan;
        }

        private DateTime? GetDateTimeFromOffsetInPlotArea(double offsetInPlotArea)
        {
            var firstSampleTime = Content?.FirstSampleTime;
            if (!firstSampleTime.HasValue)
            {
                return null;
            }

            var timeSpan = GetTimeSpanFromOffsetInPlottableArea(offsetInPlotArea);
            return firstSampleTime.Value.DateTime + timeSpan;
        }

        private TimeSpan GetTimeSpanFromOffsetInCanvas(double offsetInCanvas)
        {
            return GetTimeSpanFromOffsetInPlottableArea(offsetInCanvas - GetBlankAreaWidth());
        }

        /// <summary>
        /// Returns zero time when the width per sample is 0 or less. Otherwise each sample's width
        /// is one second.
        /// </summary>
        private TimeSpan GetTimeSpanFromOffsetInPlottableArea(double offsetInPlottableArea)
        {
            double widthPerSample = GetWidthPerSample();
            if (widthPerSample <= 0)
            {
                return TimeSpan.Zero;
            }
            return TimeSpan.FromSeconds(offsetInPlottableArea / widthPerSample);
        }

        // Utility Functions

        private double GetWholeSampleDuration()
        {
            // The span from the first to the last sample in samples, N − 1. It is 0 for zero or
            // one sample, so a single sample has no plotted width.
            if ((Content?.NumberOfSamples ?? 0) <= 1)
            {
                return 0;
            }
            return (Content.NumberOfSamples - 1);
        }

        /// <summary>
        /// Each second between the two times counts as one sample.
        /// </summary>
        private static double GetSampleDuration(DateTime priorTime, DateTime posteriorTime)
        {
            return GetSampleDuration(posteriorTime - priorTime);
        }

        private static double GetSampleDuration(System.TimeSpan ts)
        {
            return ts.TotalSeconds;
        }

        /// <summary>
        /// The pixel width from the first to the last sample: 181 samples at 1.667 px give 300 px.
        /// </summary>
        private double GetPlottableAreaWidth()
        {
            if (Content == null || Content.NumberOfSamples <= 0)
            {
                return 0;
            }
            return (Content.NumberOfSamples - 1) * GetWidthPerSample();
        }

        /// <summary>
        /// The empty space left of a plot narrower than the viewer: 600 − 300 = 300 px. It is 0
        /// once the plot fills the viewer.
        /// </summary>
        public double GetBlankAreaWidth()
        {
            double plottableAreaWidth = GetPlottableAreaWidth();
            if (plottableAreaWidth < GraphScrollViewerWidth)
            {
                return GraphScrollViewerWidth - plottableAreaWidth;
            }
            return 0;
        }

        private double ConvertViewportOffsetToPlotAreaOffset(double viewportOffset)
        {
            // With PlotStartOffset 300, a label at 100 px maps to −200, which
            // GetDateTimeStringFromViewportOffset shows as an empty label.
            return viewportOffset - PlotStartOffset;
        }

        private TimeSpan GetTimeSpanInPlotArea(double offsetInPlotArea)
        {
            var widthPerSample = GetWidthPerSample();
            if (widthPerSample <= 0)
            {
                return TimeSpan.Zero;
            }
            return TimeSpan.FromSeconds(offsetInPlotArea / widthPerSample);
        }

        #endregion Common
        #region Observations

        /// <summary>
        /// Shared values are applied only while syncing is on, through the internal Update paths,
        /// so nothing is published back. When syncing turns on, the main viewer pushes all three of
        /// its values at once for the others to follow.
        /// </summary>
        private void SyncControlsDataManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsSynchronizable":
                    if (SyncControlsDataManager.IsSynchronizable)
                    {
                        if (IsMainViewer)
                        {
                            SyncControlsDataManager.UpdateAndRaiseAll(AutoScrollEnabled, ZoomScale, GetHorizontalOffsetRatioFromValue(GraphHorizontalOffset));
                        }
                    }
                    break;
                case "AutoScrollEnabled":
                    if (SyncControlsDataManager.IsSynchronizable)
                    {
                        UpdateAutoScrollEnabled(SyncControlsDataManager.AutoScrollEnabled);
                    }
                    break;
                case "HorizontalOffsetRatio":
                    if (SyncControlsDataManager.IsSynchronizable)
                    {
                        UpdateGraphHorizontalOffset(GetHorizontalOffsetValueFromRatio(SyncControlsDataManager.HorizontalOffsetRatio));
                    }
                    break;
                case "ZoomScaleValue":
                    if (SyncControlsDataManager.IsSynchronizable)
                    {
                        UpdateZoomScale(SyncControlsDataManager.ZoomScaleValue);
                    }
                    break;
                default:
                    break;
            }
        }

        #endregion Observations

        #region - RFChartColumnView -

        /// <summary>
        /// Raised after plot changes so a listener can redraw.
        /// </summary>
        public event EventHandler PlotsUpdated;

        public bool RenderingEnabled
        {
            get
            {
                return renderingEnabled;
            }
            set
            {
                if (renderingEnabled != value)
                {
                    renderingEnabled = value;
                    OnRenderingEnabledChanged();
                }
            }
        }

        /// <summary>
        /// With the "even if hidden" flags left true, as the constructor sets them, a rendering
        /// change rebuilds nothing.
        /// </summary>
        private void OnRenderingEnabledChanged()
        {
            if (!ShouldMakeAlertZoneEvenIfHidden)
            {
                RemakeAlertZones();
            }
            if (!ShouldMakeMarkZoneEvenIfHidden)
            {
                RemakeMarkZones();
            }
        }

        #endregion - RFChartColumnView -
        #region Event Handlers

        private void Content_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // A new first sample time moves every time-based position, so plots, zone offsets
                // and labels are all refreshed.
                if (e.PropertyName == "FirstSampleTime")
                {
                    ForceUpdatePlots();
                    ForceUpdateZonesOffset();
                    UpdateTimeIndicators();
                }
            });
        }

        private void Content_SampleAdded(object sender, RFChartSampleAddedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // The canvas width is updated first because the start offset, plot ranges and zone
                // offsets all read the sizes derived from it.
                UpdateGraphCanvasWidth();
                UpdatePlotStartOffset();
                UpdatePlotSourcesInfo();
                UpdateAllAlertZonesOffsetAndWidth();
                UpdateAllMarkZonesOffsetAndWidth();
                UpdateTimeIndicators();
            });
        }

        private void Content_SamplesCleared(object sender, EventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Only the canvas width is recomputed here; everything else waits for the next
                // sample or content change.
                UpdateGraphCanvasWidth();
            });
        }

        private void Content_FrontSamplesRemoved(object sender, EventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // The same sequence as for an added sample, because dropping front samples shifts
                // the first sample time and the plot width.
                UpdateGraphCanvasWidth();
                UpdatePlotStartOffset();
                UpdatePlotSourcesInfo();
                UpdateAllAlertZonesOffsetAndWidth();
                UpdateAllMarkZonesOffsetAndWidth();
                UpdateTimeIndicators();
            });
        }

        private void DisplaySetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Any property not listed falls through to a plot visibility refresh.
                switch (e.PropertyName)
                {
                    case "TimeMode":
                        UpdateTimeIndicators();
                        break;
                    case "AlertAndAlertListIsOn":
                        RemakeAlertZones();
                        break;
                    case "MarkListIsOn":
                        RemakeMarkZones();
                        break;
                    default:
                        UpdatePlotsVisibility();
                        break;
                }
            });
        }

        private void DebugSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (e.PropertyName == "GraphReduceModeEnabled")
                {
                    UpdatePlotsReducingPointsEnabled();
                }
            });
        }

        #endregion Event Handlers

        #region Fields

        private IRFChartContent content;
        private IRFChartOccurrenceSelection occurrenceSelection;

        /// <summary>
        /// The number of grid divisions across one viewer width; zone widths, time-label positions
        /// and samples per window all use it.
        /// </summary>
        private static int MaximumNumberOfDivisions = 6;
        #region For IRFChartPlotCanvasDataContext
        private double graphViewPortWidth;
        private double graphScrollViewerWidth;
        private double graphCanvasWidth;
        private double graphCanvasHeight;
        private double graphScrollableWidth;
        private double plotStartOffset;
        private double scrollSmallChange;
        #endregion
        /// <summary>
        /// Holds zoom, auto-scroll and offset together, so a whole set can be swapped through
        /// ViewerMiscData.
        /// </summary>
        private RFChartViewerMiscData _viewerMiscData;
        private bool renderingEnabled;
        /// <summary>
        /// Both flags start true and are set true again in the constructor, so zones are built even
        /// while rendering is off.
        /// </summary>
        private bool ShouldMakeAlertZoneEvenIfHidden { get; set; } = true;
        private bool ShouldMakeMarkZoneEvenIfHidden { get; set; } = true;

        #region TimeIndicators

        private string timeIndicatorLeft = String.Empty;
        private string timeIndicatorMiddle = String.Empty;
        private string timeIndicatorRight = String.Empty;

        #endregion TimeIndicators

        #endregion Fields

        #region Log

        /// <summary>
        /// Log is used for debug traces and LogOP for the user operation entries written by the
        /// mark commands.
        /// </summary>
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly log4net.ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #endregion Log
    }
}
