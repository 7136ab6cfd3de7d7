/*
 * Renders a spectrum trace on a black background: OnRender sorts ScanResults by frequency, maps
 * each result to a point and strokes them all as one open lime line clipped to the element. All
 * three dependency properties are registered with AffectsRender, so assigning any of them redraws
 * the trace; nothing is kept between renders.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// Draws scanned RF levels over frequency: one point per scan result, the lowest frequency at
    /// the left edge, shifted left by HorizontalOffset pixels.
    /// </summary>
    public class SpectrumViewer : FrameworkElement
    {
        public static readonly DependencyProperty ScanResultsProperty =
            DependencyProperty.Register("ScanResults", typeof(IEnumerable<ScanResult>), typeof(SpectrumViewer),
                new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.AffectsRender));

        public static readonly DependencyProperty HorizontalOffsetProperty =
            DependencyProperty.Register("HorizontalOffset", typeof(double), typeof(SpectrumViewer),
                new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>
        /// kHz per pixel.
        /// </summary>
        public static readonly DependencyProperty FrequencyScaleProperty =
            DependencyProperty.Register("FrequencyScale", typeof(int), typeof(SpectrumViewer),
                new FrameworkPropertyMetadata(25, FrameworkPropertyMetadataOptions.AffectsRender));

        public IEnumerable<ScanResult> ScanResults
        {
            get { return (IEnumerable<ScanResult>)this.GetValue(ScanResultsProperty); }
            set { this.SetValue(ScanResultsProperty, value); }
        }

        public double HorizontalOffset
        {
            get { return (double)this.GetValue(HorizontalOffsetProperty); }
            set { this.SetValue(HorizontalOffsetProperty, value); }
        }

        public int FrequencyScale
        {
            get { return (int)this.GetValue(FrequencyScaleProperty); }
            set { this.SetValue(FrequencyScaleProperty, value); }
        }

        protected override void OnRender(DrawingContext drawingContext)
        {
            drawingContext.DrawRectangle(Brushes.Black, null, new Rect(this.RenderSize));
            // Sorting puts the lowest frequency first, so the trace starts at x = 0 before the
            // offset. With fewer than two results there is no line to draw, and a scale of zero or
            // below would divide by zero or mirror the trace, so only the black background is
            // drawn.
            List<ScanResult> results = this.ScanResults?.OrderBy(r => r.Frequency).ToList();
            if (results == null || results.Count < 2 || this.FrequencyScale <= 0)
            {
                return;
            }

            int firstFrequency = results[0].Frequency;
            double height = this.RenderSize.Height;
            var geometry = new StreamGeometry();
            using (StreamGeometryContext context = geometry.Open())
            {
                bool first = true;
                foreach (ScanResult result in results)
                {
                    // Worked example: at the default 25 kHz per pixel, a result 500 kHz above the
                    // first lands at x = 500 / 25 = 20, minus HorizontalOffset. An RFLevel of 255
                    // reaches the top (y = 0) and a level of 0 sits on the bottom edge.
                    var point = new Point(
                        ((result.Frequency - firstFrequency) / (double)this.FrequencyScale) - this.HorizontalOffset,
                        height - (result.RFLevel * height / byte.MaxValue));
                    if (first)
                    {
                        // Passing false for isFilled and isClosed keeps the figure an open,
                        // unfilled polyline.
                        context.BeginFigure(point, false, false);
                        first = false;
                    }
                    else
                    {
                        context.LineTo(point, true, false);
                    }
                }
            }

            geometry.Freeze();
            // The clip stops points that the offset pushes outside the element, or levels above
            // 255, from being drawn past its bounds.
            drawingContext.PushClip(new RectangleGeometry(new Rect(this.RenderSize)));
            drawingContext.DrawGeometry(null, new Pen(Brushes.Lime, 1), geometry);
            drawingContext.Pop();
        }
    }
}
