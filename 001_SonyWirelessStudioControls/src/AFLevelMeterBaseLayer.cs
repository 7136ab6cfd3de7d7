/*
 * Draws a vertical eight-segment level meter on a black background, with its layout taken from
 * Scale and its lit count taken from AFLevel. Changing either property invalidates the visual, so
 * OnRender recomputes the margins, gap and segment height on every pass. It then asks
 * AFLevelMeterUtils how many segments to light and which brush each one gets. Segments are stacked
 * from the top, so the lit ones fill the meter from the bottom up.
 */
using System;
using System.Windows;
using System.Windows.Media;
namespace Sony.WirelessStudio.Controls
{
public class AFLevelMeterBaseLayer : FrameworkElement
{
#region Scale
private SimpleStatusViewerScale _scale;
public SimpleStatusViewerScale Scale
{
get
{
return _scale;
}
set
{
if (_scale != value)
{
_scale = value;
InvalidateVisual();
}
}
}
#endregion
#region AFLevel
private int _afLevel = AFLevelConstants.InvalidValue;
public int AFLevel
{
get
{
return _afLevel;
}
set
{
if (_afLevel != value)
{
_afLevel = value;
InvalidateVisual();
}
}
}
#endregion
protected override void OnRender(DrawingContext drawingContext)
{
SimpleStatusViewerScale scale = Scale;
var width = ActualWidth;
var height = ActualHeight;
if (width <= 0 || height <= 0)
{
return;
}
drawingContext.DrawRectangle(Brushes.Black, null, new Rect(0, 0, width, height));
Thickness margin = GetMargin(scale);
double spacing = GetSegmentGap(scale);
double drawWidth = width - margin.Left - margin.Right;
if (drawWidth <= 0)
{
return;
}
// Seven gaps sit between the eight segments; for Large at height 100 this gives (100 - 4 - 4 - 28)
// / 8 = 8 per segment.
double drawHeight = (height - margin.Top - margin.Bottom - (spacing * 7)) / 8;
if (drawHeight <= 0)
{
return;
}
// Turns the lit count into the index of the first lit segment: AFLevel -10 gives 6 lit segments,
// so brightStep is 2 and segments 2 to 7 are lit.
var brightStep = Math.Abs(AFLevelMeterUtils.GetBrightSegmentCountFor8Steps(AFLevel) - 8);
var currentRect = new Rect(margin.Left, margin.Top, drawWidth, drawHeight);
for (var i = 0; i < 8; i++)
{
var brush = AFLevelMeterUtils.GetSegmentBrushAt(i, 8, brightStep <= i);
if (brush != null)
{
drawingContext.DrawRectangle(brush, null, currentRect);
}
currentRect.Y += drawHeight + spacing;
}
}
#region Static helpers
private static Thickness GetMargin(SimpleStatusViewerScale scale)
{
switch (scale)
{
case SimpleStatusViewerScale.Tiny:
return new Thickness(3, 4, 3, 2);
case SimpleStatusViewerScale.Small:
return new Thickness(6, 4, 6, 3);
case SimpleStatusViewerScale.Medium:
return new Thickness(5, 3, 5, 3);
case SimpleStatusViewerScale.Large:
return new Thickness(4, 4, 4, 4);
default:
return new Thickness(0);
}
}
private static double GetSegmentGap(SimpleStatusViewerScale scale)
{
switch (scale)
{
case SimpleStatusViewerScale.Tiny:
case SimpleStatusViewerScale.Small:
return 2;
case SimpleStatusViewerScale.Medium:
return 3;
case SimpleStatusViewerScale.Large:
return 4;
default:
return 0;
}
}
#endregion
}
}
