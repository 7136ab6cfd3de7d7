/*
 * Builds the polylines for one RF chart plot from content samples, in view coordinates and only
 * when asked. Any change that affects the drawing marks the strokes dirty, which clears them at
 * once; such changes include view size, width per sample, sample range, visibility and point
 * reduction. The next read of Strokes rebuilds them. UpdateViewInfo and UpdateSampleRange report
 * whether anything changed. When samples are denser than three per unit of width, each unit-wide
 * column is reduced to a vertical min-to-max segment joined to the previous column.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewCommon;

namespace Sony.WirelessStudio.ViewModels.DataSources
{
    public class RFChartPlotSource : IRFChartPlotDataContext, ICleanup
    {
        #region Construction/destruction

        internal RFChartPlotSource(IRFChartContent content, RFChartPlotType plotType, double strokeThickness, RFChartPlotYCoordinateConverter yCoordinateConverter)
        {
            if (content == null)
            {
                throw new ArgumentNullException(nameof(content));
            }

            if (yCoordinateConverter == null)
            {
                throw new ArgumentNullException(nameof(yCoordinateConverter));
            }

            this.Content = content;
            this.PlotType = plotType;
            this.StrokeThickness = strokeThickness;
            this.YCoordinateConverter = yCoordinateConverter;
            this.InternalStrokes = new ObservableCollection<RFChartStrokeSource>();
            // The strokes start clean and IsVisible starts false, so nothing is built until a
            // property change marks them dirty and the plot is visible.
            this.reducingPointsEnabled = true;
        }

        #endregion

        #region ICleanup implementation

        public void Cleanup()
        {
        }

        #endregion

        #region Internal implementation

        private IRFChartContent Content { get; }

        private RFChartPlotYCoordinateConverter YCoordinateConverter { get; }

        private ObservableCollection<RFChartStrokeSource> InternalStrokes { get; }

        private double ViewWidth { get; set; }

        private double ViewHeight { get; set; }

        private double WidthPerSample { get; set; }

        /// <summary>
        /// Each argument is compared with the stored value, so any single change marks the strokes
        /// dirty. Repeated calls with the same values return false and keep the built strokes.
        /// </summary>
        internal bool UpdateViewInfo(double width, double height, double widthPerSample)
        {
            var isDirty = false;

            if (this.ViewWidth != width)
            {
                this.ViewWidth = width;
                isDirty = true;
            }

            if (this.ViewHeight != height)
            {
                this.ViewHeight = height;
                isDirty = true;
            }

            if (this.WidthPerSample != widthPerSample)
            {
                this.WidthPerSample = widthPerSample;
                isDirty = true;
            }

            if (isDirty)
            {
                this.StrokesDirty = true;
            }

            return isDirty;
        }

        internal RFChartSampleRange SampleRange
        {
            get { return this.sampleRange; }
            set
            {
                if (this.sampleRange != value)
                {
                    this.sampleRange = value;
                    this.OnSampleRangeChanged();
                }
            }
        }

        /// <summary>
        /// Compares before the setter runs, so the result reports whether the range actually
        /// changed.
        /// </summary>
        internal bool UpdateSampleRange(RFChartSampleRange sampleRange)
        {
            var isDirty = this.SampleRange != sampleRange;
            this.SampleRange = sampleRange;
            return isDirty;
        }

        private void OnSampleRangeChanged()
        {
            this.StrokesDirty = true;
        }

        public bool IsVisible
        {
            get { return this.isVisible; }
            set
            {
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                    this.OnIsVisibleChanged();
                }
            }
        }

        private void OnIsVisibleChanged()
        {
            this.StrokesDirty = true;
        }

        public bool ReducingPointsEnabled
        {
            get { return this.reducingPointsEnabled; }
            set
            {
                if (this.reducingPointsEnabled != value)
                {
                    this.reducingPointsEnabled = value;
                    this.OnReducingPointsEnabledChanged();
                }
            }
        }

        private void OnReducingPointsEnabledChanged()
        {
            this.StrokesDirty = true;
        }

        #endregion

        #region IRFChartPlotDataContext members

        public RFChartPlotType PlotType { get; }

        /// <summary>
        /// Reading this property can rebuild InternalStrokes.
        /// </summary>
        public IEnumerable<IRFChartStrokeDataContext> Strokes
        {
            get
            {
                this.UpdateStrokesIfNecessary();
                return this.InternalStrokes;
            }
        }

        public double StrokeThickness { get; }

        private bool StrokesDirty
        {
            get { return this.strokesDirty; }
            set
            {
                if (this.strokesDirty != value)
                {
                    this.strokesDirty = value;
                    this.OnStrokesDirtyChanged();
                }
            }
        }

        /// <summary>
        /// Only the change to dirty clears the strokes. Clearing the flag does nothing here,
        /// because UpdateStrokesIfNecessary rebuilds straight after.
        /// </summary>
        private void OnStrokesDirtyChanged()
        {
            if (this.StrokesDirty)
            {
                this.InternalStrokes.Clear();
            }
        }

        private void UpdateStrokes()
        {
            this.InternalStrokes.Clear();
            // A hidden plot, or a non-positive view size or sample width, leaves no strokes.
            if (!this.IsVisible || (this.ViewWidth <= 0) || (this.ViewHeight <= 0) || (this.WidthPerSample <= 0d))
            {
                return;
            }

            var numberOfSamples = this.Content.NumberOfSamples;
            if (numberOfSamples == 0)
            {
                return;
            }

            // Rounding to 5 decimals keeps a start such as 9.999999 from truncating to 9. Example:
            // start 10.3 with duration 5 gives indices 10 to (int)16.3 = 16, and with 14 samples
            // the end is clamped to 13.
            var startSampleValue = Math.Round(this.SampleRange.Start, 5);
            var startSampleIndex = (int)startSampleValue;
            var endSampleIndex = (int)(startSampleValue + this.SampleRange.Duration + 1d);
            if (startSampleIndex < 0)
            {
                startSampleIndex = 0;
            }

            if (endSampleIndex < 0)
            {
                endSampleIndex = 0;
            }

            // A start beyond the last sample is not clamped; the loop below then runs zero times.
            if (numberOfSamples <= endSampleIndex)
            {
                endSampleIndex = numberOfSamples - 1;
            }

            // The reciprocal is samples per unit of width. Reduction applies above 3, so a width
            // per sample of 0.25 (4 per unit) is reduced and 0.5 is not.
            var minimumWidthPerSample = 1d / this.WidthPerSample;
            var isReducingPoints = this.ReducingPointsEnabled && (minimumWidthPerSample > 3d);

            var points = new List<Point>();
            var prevSampleIndex = -1;
            var isFirstPoint = false;
            double? prevSampleMax = null;
            double? prevSampleMin = null;
            var strokeIndex = 0;

            for (var i = startSampleIndex; i <= endSampleIndex; i++)
            {
                var sampleValue = this.Content.TryToGetSampleAt(i);
                if (!sampleValue.HasValue)
                {
                    // A missing sample is skipped without breaking the stroke.
                    continue;
                }

                var y = this.YCoordinateConverter(sampleValue.Value, this.ViewHeight);
                // A disabled sample or a negative y breaks the line, and the next point starts a
                // new stroke. The index advances only once the current stroke exists, so a run of
                // gaps creates no empty strokes.
                if (!sampleValue.Value.IsEnabled || (y < 0d))
                {
                    if (strokeIndex < this.InternalStrokes.Count)
                    {
                        ++strokeIndex;
                    }

                    isFirstPoint = false;
                    continue;
                }

                // x is measured from the fractional start, so the first sample can sit left of
                // zero: with start 10.3 and width per sample 2, sample 10 lands at x = -0.6.
                var x = (i - startSampleValue) * this.WidthPerSample;
                var point = new Point(x, y);

                if (isReducingPoints)
                {
                    if (!isFirstPoint)
                    {
                        isFirstPoint = true;
                        // Floors x by hand because the int cast truncates toward zero: -0.6 gives
                        // column -1 and 2.4 gives column 2.
                        prevSampleIndex = (point.X >= 0d) ? (int)point.X : (int)point.X - 1;
                    }

                    // Points inside the current one-unit column are only collected; a point beyond
                    // it closes the column.
                    if ((prevSampleIndex <= x) && (x < (prevSampleIndex + 1)))
                    {
                        points.Add(point);
                    }
                    else
                    {
                        var max = double.MinValue;
                        var min = double.MaxValue;
                        foreach (var p in points)
                        {
                            if (p.Y > max)
                            {
                                max = p.Y;
                            }

                            if (p.Y < min)
                            {
                                min = p.Y;
                            }
                        }

                        if (this.InternalStrokes.Count <= strokeIndex)
                        {
                            this.InternalStrokes.Add(new RFChartStrokeSource());
                        }

                        var stroke = this.InternalStrokes[strokeIndex];

                        // The first column of a run emits only its vertical min-to-max segment.
                        if (!prevSampleMin.HasValue && !prevSampleMax.HasValue)
                        {
                            stroke.Points.Add(new Point(prevSampleIndex, min));
                            stroke.Points.Add(new Point(prevSampleIndex, max));
                        }
                        else if (prevSampleMin.HasValue && prevSampleMax.HasValue)
                        {
                            // The stored min and max are kept swapped and passed swapped, so GetYs
                            // receives the previous column's min as lastMin and its max as
                            // lastMax. The two joining points lead from that column into this
                            // column's vertical.
                            var ys = GetYs(prevSampleMax.Value, prevSampleMin.Value, min, max);

                            stroke.Points.Add(new Point(prevSampleIndex - 1, ys.Item1));
                            stroke.Points.Add(new Point(prevSampleIndex, ys.Item2));

                            stroke.Points.Add(new Point(prevSampleIndex, min));
                            stroke.Points.Add(new Point(prevSampleIndex, max));
                        }

                        ++prevSampleIndex;
                        prevSampleMin = max;
                        prevSampleMax = min;
                        points.Clear();
                    }
                }
                else
                {
                    // Without reduction, each sample is appended as it is to the current stroke,
                    // which is created when first needed.
                    if (this.InternalStrokes.Count <= strokeIndex)
                    {
                        this.InternalStrokes.Add(new RFChartStrokeSource());
                    }

                    this.InternalStrokes[strokeIndex].Points.Add(point);
                }
            }
        }

        /// <summary>
        /// Rebuilds at most once per dirty marking; later reads return the same collection.
        /// </summary>
        private void UpdateStrokesIfNecessary()
        {
            if (this.StrokesDirty)
            {
                this.StrokesDirty = false;
                this.UpdateStrokes();
            }
        }

        /// <summary>
        /// Marks the strokes dirty without rebuilding them; the rebuild waits for the next read of
        /// Strokes.
        /// </summary>
        internal void ForceUpdateStrokes()
        {
            this.StrokesDirty = true;
        }

        /// <summary>
        /// Picks the y values that join the previous column to the current one. Disjoint ranges
        /// join at their nearest ends: previous 1..3 and current 5..8 give (3, 5). Overlapping
        /// ranges join at the middle of the overlap: previous 2..6 and current 4..9 overlap at 4..6
        /// and give (5, 5).
        /// </summary>
        private static Tuple<double, double> GetYs(double lastMin, double lastMax, double min, double max)
        {
            if (lastMax < min)
            {
                return new Tuple<double, double>(lastMax, min);
            }

            if (lastMin > max)
            {
                return new Tuple<double, double>(lastMin, max);
            }

            var end = Math.Max(lastMin, min);
            var start = Math.Min(lastMax, max);
            var mid = end + ((start - end) / 2d);

            return new Tuple<double, double>(mid, mid);
        }

        #endregion

        private RFChartSampleRange sampleRange;
        private bool isVisible;
        private bool reducingPointsEnabled;
        private bool strokesDirty;
    }
}
