/*
 * Shows the auto frequency change role as a canvas whose size follows Scale and whose background
 * brush follows AutoFreqChangeStatus. Sizes come from a static per-scale dictionary cache that is
 * filled on first use and shared by every instance. A status change only reselects the brush,
 * while a scale change resizes the canvas and then reselects the brush, because the resource key
 * depends on the scale. The constructor sizes the canvas for the default Small scale, since a
 * default value raises no change callback.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Sony.WirelessStudio.Fundamental;

namespace Sony.WirelessStudio.Controls
{
/// <summary>
/// AutoFreqChangeIndicatorForSimple.xaml の相互作用ロジック
/// </summary>
public partial class AutoFreqChangeIndicatorForSimple : UserControl
{
#region Constructors

public AutoFreqChangeIndicatorForSimple()
{
InitializeComponent();
UpdateBodySize();
}
#endregion

#region static fields

private enum MeasureType
{
BodyWidth,
BodyHeight,
}

/// <summary>
/// Lazily built cache keyed by scale; each entry holds the body width and height for that scale.
/// </summary>
private static Dictionary<SimpleStatusViewerScale, Dictionary<MeasureType, double>> _measureDictionaries = null;

/// <summary>
/// A single zero-size dictionary that is reused for every scale without its own case.
/// </summary>
private static Dictionary<MeasureType, double> _emptyMeasureDictionary = null;

#endregion

#region Dependency Properties
/// <summary>
/// Scale 依存関係プロパティ
/// </summary>
public static readonly DependencyProperty ScaleProperty =
DependencyProperty.Register("Scale",
typeof(SimpleStatusViewerScale),
typeof(AutoFreqChangeIndicatorForSimple),
new FrameworkPropertyMetadata(SimpleStatusViewerScale.Small,
OnScaleChanged));
/// <summary>
/// Scale 値
/// </summary>
public SimpleStatusViewerScale Scale
{
get { return (SimpleStatusViewerScale)GetValue(ScaleProperty); }
set { SetValue(ScaleProperty, value); }
}
/// <summary>
/// AutoFreqChangeStatus 依存関係プロパティ
/// </summary>
public static readonly DependencyProperty AutoFreqChangeStatusProperty =
DependencyProperty.Register("AutoFreqChangeStatus",
typeof(AutoFreqChangeStatus),
typeof(AutoFreqChangeIndicatorForSimple),
new FrameworkPropertyMetadata(AutoFreqChangeStatus.Off,
OnAutoFreqChangeStatusChanged));
/// <summary>
/// AutoFreqChangeStatus 値
/// </summary>
public AutoFreqChangeStatus AutoFreqChangeStatus
{
get { return (AutoFreqChangeStatus)GetValue(AutoFreqChangeStatusProperty); }
set { SetValue(AutoFreqChangeStatusProperty, value); }
}
#endregion
#region Model Update / Command Change UI

private static void OnAutoFreqChangeStatusChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
{
var newValue = d as AutoFreqChangeIndicatorForSimple;
if (newValue == null)
{
return;
}
newValue.UpdateUI();
}

private void UpdateUI()
{
string keyName = null;

var afcStatus = this.AutoFreqChangeStatus;
switch (afcStatus)
{
case AutoFreqChangeStatus.ClientSearching:
case AutoFreqChangeStatus.ClientDetected:
keyName = "ClientBrush";
break;

case AutoFreqChangeStatus.Host:
keyName = "HostBrush";
break;

default:
break;
}

if (keyName != null)
{
// Tiny uses separate resources whose key ends in "_t", so Host at Tiny looks up HostBrush_t.
if (this.Scale == SimpleStatusViewerScale.Tiny)
{
keyName = keyName + "_t";
}

// FindResource searches this element, its ancestors and the application resources, and throws when
// no key matches.
afcCanvas.Background = (Brush)this.FindResource(keyName);
}
else
{
// Off, and any other status that has no key, clears the background.
afcCanvas.Background = null;
}
}
#endregion

#region Size Control

private static Dictionary<MeasureType, double> GetMeasureDictionary(SimpleStatusViewerScale scale)
{
if (_measureDictionaries == null)
{
_measureDictionaries = new Dictionary<SimpleStatusViewerScale, Dictionary<MeasureType, double>>();
}

// Each scale is built only once; later calls return the same dictionary object.
if (!_measureDictionaries.ContainsKey(scale))
{
_measureDictionaries[scale] = CreateMeasureDictionary(scale);
}

return _measureDictionaries[scale];
}

private static Dictionary<MeasureType, double> CreateMeasureDictionary(SimpleStatusViewerScale scale)
{
Dictionary<MeasureType, double> measureDictionary = new Dictionary<MeasureType, double>();

switch (scale)
{
case SimpleStatusViewerScale.Tiny:
measureDictionary[MeasureType.BodyWidth] = 52;
measureDictionary[MeasureType.BodyHeight] = 18;
break;

case SimpleStatusViewerScale.Small:
measureDictionary[MeasureType.BodyWidth] = 70;
measureDictionary[MeasureType.BodyHeight] = 24;
break;

case SimpleStatusViewerScale.Medium:
measureDictionary[MeasureType.BodyWidth] = 70;
measureDictionary[MeasureType.BodyHeight] = 24;
break;

case SimpleStatusViewerScale.Large:
measureDictionary[MeasureType.BodyWidth] = 140;
measureDictionary[MeasureType.BodyHeight] = 48;
break;

default:
if (_emptyMeasureDictionary == null)
{
_emptyMeasureDictionary = new Dictionary<MeasureType, double>();
_emptyMeasureDictionary[MeasureType.BodyWidth] = 0;
_emptyMeasureDictionary[MeasureType.BodyHeight] = 0;
}
// Replaces the fresh dictionary, so an unknown scale gives a 0 by 0 canvas.
measureDictionary = _emptyMeasureDictionary;
break;
}

return measureDictionary;
}

private static void OnScaleChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
{
var item = d as AutoFreqChangeIndicatorForSimple;
if (item == null)
{
return;
}
item.OnScaleChanged(e);
}
private void OnScaleChanged(DependencyPropertyChangedEventArgs e)
{
UpdateBodySize();
UpdateUI();
}
private void UpdateBodySize()
{
var d = GetMeasureDictionary(Scale);
// Large gives a 140 by 48 canvas and Tiny gives 52 by 18, while Small and Medium share 70 by 24.
afcCanvas.Width = d[MeasureType.BodyWidth];
afcCanvas.Height = d[MeasureType.BodyHeight];
}
#endregion
}
}
