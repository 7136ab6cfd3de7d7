/*
 * Draws a small line chart of up to ten ushort readings over a dark background with an L-shaped
 * frame, sized by a SimpleStatusViewerScale. A new QLs or Scale value, or a CollectionChanged
 * event from an observable QLs collection, calls InvalidateVisual; WPF then calls OnRender, which
 * draws the background and frame first and the graph on top. Margin, stroke thickness and the
 * reading-to-height mapping all come from per-scale lookups, so frame and graph line up only while
 * those three stay in step. The static brushes are built lazily on first render, frozen and shared
 * by every meter.
 */
using System.Windows;
using System.Windows.Media;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;
using System;

namespace Sony.WirelessStudio.Controls
{

    /// <summary>
    /// AFCOperationMonitor のために作られた QL メーター。
    /// </summary>
    public class QLMeterForSimple : FrameworkElement
    {
        /// <summary>
        /// QLs 依存関係プロパティ。
        /// </summary>
        public static readonly DependencyProperty QLsProperty = DependencyProperty.Register("QLs", typeof(object),
            typeof(QLMeterForSimple), new FrameworkPropertyMetadata(
                new List<ushort>(), OnQLsChanged));

        /// <summary>
        /// Scale 依存関係プロパティ。
        /// </summary>
        public static readonly DependencyProperty ScaleProperty = DependencyProperty.Register("Scale", typeof(SimpleStatusViewerScale),
            typeof(QLMeterForSimple), new FrameworkPropertyMetadata(
                SimpleStatusViewerScale.Small, OnScaleChanged));

        /// <summary>
        /// Created once in RenderBackground and frozen, so all instances reuse the same brush.
        /// </summary>
        private static SolidColorBrush? BackgroundBrush;

        private static SolidColorBrush? BackgroundLBrush;

        private static SolidColorBrush? LineBrush;

        /// <summary>
        /// QL メーターを初期化する。
        /// </summary>
        public QLMeterForSimple()
        {
        }

        /// <summary>
        /// 表示する QL のリストを取得する。
        /// </summary>
        public IEnumerable<ushort> QLs
        {
            // The property is registered as object, so the stored value must be an
            // IEnumerable<ushort> or this cast fails; when unset, the metadata's single default
            // list is returned for every meter.
            get { return (IEnumerable<ushort>)GetValue(QLsProperty); }
            set { SetValue(QLsProperty, value); }
        }

        /// <summary>
        /// 表示するスケールを取得する。
        /// </summary>
        public SimpleStatusViewerScale Scale
        {
            get { return (SimpleStatusViewerScale)GetValue(ScaleProperty); }
            set { SetValue(ScaleProperty, value); }
        }

        private static void OnQLsChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as QLMeterForSimple)?.OnQLsChanged(e);
        }

        private void OnQLsChanged(DependencyPropertyChangedEventArgs e)
        {
            // Detaching from the old collection first means a replaced collection no longer
            // triggers redraws of this meter.
            if (e.OldValue is INotifyCollectionChanged)
            {
                // ReSharper disable once SuspiciousTypeConversion.Global
                WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.RemoveHandler((INotifyCollectionChanged)e.OldValue, "CollectionChanged", QLs_CollectionChanged);
            }
            if (e.NewValue is INotifyCollectionChanged)
            {
                // The weak subscription keeps the collection from holding the meter alive; a
                // collection without CollectionChanged is only redrawn when the property itself is
                // replaced.
                WeakEventManager<INotifyCollectionChanged, NotifyCollectionChangedEventArgs>.AddHandler((INotifyCollectionChanged)e.NewValue, "CollectionChanged", QLs_CollectionChanged);
            }

            InvalidateVisual();
        }

        private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as QLMeterForSimple)?.OnScaleChanged(e);
        }

        private void OnScaleChanged(DependencyPropertyChangedEventArgs e)
        {
            InvalidateVisual();
        }

        private void QLs_CollectionChanged(object? sender, NotifyCollectionChangedEventArgs e)
        {
            if (sender is not IEnumerable<ushort> collection)
            {
                return;
            }

            // おそらく通らない
            if (collection != this.QLs)
            {
                // Reference comparison: an event from a collection that is no longer the current
                // QLs value causes no redraw.
                return;
            }

            InvalidateVisual();
        }

        /// <summary>
        /// メーターを描画する。
        /// </summary>
        /// <param name="drawingContext">描画コンテキスト。</param>
        protected override void OnRender(DrawingContext drawingContext)
        {
            this.Render(drawingContext);
        }

        /// <summary>
        /// メーターを描画する。
        /// </summary>
        /// <param name="drawingContext">描画コンテキスト。</param>
        private void Render(DrawingContext drawingContext)
        {
            // With no positive size there is nothing to draw, so both passes are skipped.
            if (this.ActualWidth <= 0 || this.ActualHeight <= 0)
            {
                return;
            }

            // The background fills the whole rectangle, so it must come before the graph or it
            // would cover it.
            this.RenderBackground(drawingContext);
            this.RenderGraph(drawingContext);
        }

        /// <summary>
        /// 背景を描画する。
        /// </summary>
        /// <param name="drawingContext">描画コンテキスト。</param>
        private void RenderBackground(DrawingContext drawingContext)
        {
            if (BackgroundBrush == null)
            {
                BackgroundBrush = new SolidColorBrush(Color.FromRgb(0x06, 0x06, 0x06));
                BackgroundBrush.Freeze();
            }

            drawingContext.DrawRectangle(BackgroundBrush, null, new Rect(0, 0, this.ActualWidth, this.ActualHeight));

            if (BackgroundLBrush == null)
            {
                BackgroundLBrush = new SolidColorBrush(Color.FromRgb(0x30, 0x30, 0x30));
                BackgroundLBrush.Freeze();
            }

            var thickness = GetLineThickness(this.Scale);
            var margin = GetMargin(this.Scale);
            // h is half the stroke; since a stroke is centred on its line, offsetting by h keeps
            // it inside the margin. Example: Small has thickness 2 and margin 3, so on a 50-high
            // meter the horizontal line runs at y = 50 - 3 - 1 = 46.
            var h = thickness / 2;

            Pen pen1 = new(BackgroundLBrush, thickness);
            pen1.Freeze();

            // 横線
            Point lineP1 = new(margin, this.ActualHeight - margin - h);
            Point lineP2 = new(this.ActualWidth - margin, lineP1.Y);
            drawingContext.DrawLine(pen1, lineP1, lineP2);

            // 縦線
            Point lineP3 = new(this.ActualWidth - margin - h, this.ActualHeight - margin);
            // The vertical line at the right edge runs from the bottom margin to the top margin,
            // forming an L with the horizontal line.
            Point lineP4 = new(lineP3.X, margin);
            drawingContext.DrawLine(pen1, lineP3, lineP4);
        }

        /// <summary>
        /// グラフを描画する。
        /// </summary>
        /// <param name="drawingContext">描画コンテキスト。</param>
        private void RenderGraph(DrawingContext drawingContext)
        {
            var margin = GetMargin(this.Scale);
            var thickness = GetLineThickness(this.Scale);

            // Distance between the first and last point slots. Example: Small on a 100-wide meter
            // gives 100 - 6 - 2 = 92.
            var graphWidth = this.ActualWidth - margin * 2 - thickness;

            if (graphWidth <= 0)
            {
                return;
            }

            if (LineBrush == null)
            {
                LineBrush = new SolidColorBrush(Color.FromRgb(0xb4, 0xb4, 0xb4));
                LineBrush.Freeze();
            }

            Pen pen = new(LineBrush, thickness)
            {
                StartLineCap = PenLineCap.Round,
                EndLineCap = PenLineCap.Round,
            };
            pen.Freeze();

            // Points are right-aligned in ten slots and pos is the first slot filled: with 3
            // readings pos starts at 7, giving slots 7, 8 and 9; with ten or more it is clamped to
            // 0.
            var pos = 10 - this.QLs.Count();
            if (pos < 0)
            {
                pos = 0;
            }

            // Slot 9 lands at xTop + graphWidth. Example: Small, width 100 gives 4 + 92 = 96, the
            // same x as the vertical frame line (100 - 3 - 1).
            var xTop = margin + thickness / 2;

            // グラフが四角い枠の内側を占めるように位置を調整
            var xBottom = margin - thickness / 2;

            Point? previousP = null;

            // QLs is enumerated again here after Count, so it must yield the same items each time
            // for the slot arithmetic to hold.
            foreach (var ql in this.QLs.Skip(Math.Max(0, this.QLs.Count() - 10)))
            {
                // Ten slots have nine gaps, hence graphWidth / 9; pos++ advances to the next slot
                // after this point.
                var x = xTop + graphWidth / 9 * pos++;
                // xBottom is added to y: margin minus half the stroke. Example: Small with a
                // reading below 3540 maps to 44, so y = 2 + 44 = 46, matching the horizontal frame
                // line on a 50-high meter.
                var y = xBottom + ConvertQLToVerticalPosition(ql, this.Scale);
                Point p = new(x, y);

                // The first point only sets previousP; each later point draws a segment from the
                // previous one, so a single reading draws nothing.
                if (previousP != null)
                {
                    drawingContext.DrawLine(pen, (Point)previousP, p);
                }

                previousP = p;

                // At most ten points are drawn. When there are more than ten readings, only the
                // last ten in enumeration order appear.
                if (pos >= 10)
                {
                    return;
                }

            }
        }

        /// <summary>
        /// Any scale not listed gives thickness 0.
        /// </summary>
        private static double GetLineThickness(SimpleStatusViewerScale scale)
        {
            switch (scale)
            {
                case SimpleStatusViewerScale.Tiny:
                    return 2;

                case SimpleStatusViewerScale.Small:
                    return 2;

                case SimpleStatusViewerScale.Medium:
                    return 2;

                case SimpleStatusViewerScale.Large:
                    return 4;

                default:
                    break;
            }

            return 0;
        }

        private static double GetMargin(SimpleStatusViewerScale scale)
        {
            switch (scale)
            {
                case SimpleStatusViewerScale.Tiny:
                    return 3;

                case SimpleStatusViewerScale.Small:
                    return 3;

                case SimpleStatusViewerScale.Medium:
                    return 3;

                case SimpleStatusViewerScale.Large:
                    return 6;

                default:
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Maps a reading to a y offset below the graph top, so higher readings plot higher. Each
        /// scale is piecewise: 5040 and above gives 0, 5039 a fixed value, three sloped bands cover
        /// 4940-5038, 4540-4939 and 3540-4539, and below 3540 gives the scale's full height. Any
        /// other scale returns -1.
        /// </summary>
        private static int ConvertQLToVerticalPosition(ushort ql, SimpleStatusViewerScale scale)
        {
            switch (scale)
            {
                case SimpleStatusViewerScale.Tiny:
                    if (ql >= 5040)
                    {
                        return 0;
                    }

                    if (ql == 5039)
                    {
                        return 4;
                    }

                    if (ql >= 4940)
                    {
                        // Example: 4940 gives 26 - (0 + 11) = 15; the int cast truncates.
                        return (int)(26 - ((0.07142857142857142 * (ql - 4940)) + 11));
                    }

                    if (ql >= 4540)
                    {
                        // 4540 gives 26 - 5 = 21, and 4539 in the band below also gives 21, so the
                        // bands meet.
                        return (int)(26 - ((0.015037593984962405 * (ql - 4540)) + 5));
                    }

                    if (ql >= 3540)
                    {
                        return (int)(26 - (0.005005005005005005 * (ql - 3540)));
                    }

                    return 26;

                case SimpleStatusViewerScale.Small:
                    if (ql >= 5040)
                    {
                        return 0;
                    }

                    if (ql == 5039)
                    {
                        return 6;
                    }

                    if (ql >= 4940)
                    {
                        return (int)(44 - ((0.12244897959183673 * (ql - 4940)) + 19));
                    }

                    if (ql >= 4540)
                    {
                        return (int)(44 - ((0.02506265664160401 * (ql - 4540)) + 9));
                    }

                    if (ql >= 3540)
                    {
                        return (int)(44 - (0.009009009009009009 * (ql - 3540)));
                    }

                    return 44;

                case SimpleStatusViewerScale.Medium:
                    if (ql >= 5040)
                    {
                        return 0;
                    }

                    if (ql == 5039)
                    {
                        return 12;
                    }

                    if (ql >= 4940)
                    {
                        return (int)(82 - ((0.24489795918367346 * (ql - 4940)) + 35));
                    }

                    if (ql >= 4540)
                    {
                        return (int)(82 - ((0.042606516290726815 * (ql - 4540)) + 18));
                    }

                    if (ql >= 3540)
                    {
                        return (int)(82 - (0.018018018018018018 * (ql - 3540)));
                    }

                    return 82;

                case SimpleStatusViewerScale.Large:
                    if (ql >= 5040)
                    {
                        return 0;
                    }

                    if (ql == 5039)
                    {
                        return 13;
                    }

                    if (ql >= 4940)
                    {
                        return (int)(88 - ((0.25510204081632654 * (ql - 4940)) + 38));
                    }

                    if (ql >= 4540)
                    {
                        // Example: 4540 gives 88 - 19 = 69.
                        return (int)(88 - ((0.047619047619047616 * (ql - 4540)) + 19));
                    }

                    if (ql >= 3540)
                    {
                        return (int)(88 - (0.01901901901901902 * (ql - 3540)));
                    }

                    return 88;

                default:
                    break;
            }

            return -1;
        }
    }
}
