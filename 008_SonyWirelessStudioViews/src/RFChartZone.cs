/*
 * Shows one zone of a chart as a coloured Rectangle in a parent panel. It takes the zone's offset,
 * width, z-index, tooltip and selection from an IRFChartZoneDataContext and follows that context's
 * property changes. The rectangle exists only while IsVisible is true. Making the zone visible
 * takes a Rectangle from a static pool shared by all zones and adds it to the panel; hiding it
 * removes the rectangle and marks it free for reuse. Height starts at the panel's ActualHeight and
 * is set from outside afterwards.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewCommon;
using Sony.WirelessStudio.Views.Constants;

namespace Sony.WirelessStudio.Views
{
  internal class RFChartZone : ObservableObject, GalaSoft.MvvmLight.ICleanup
  {
    /// <summary>
    /// A data context that does not implement IRFChartZoneDataContext is rejected with
    /// ArgumentException. No rectangle is created yet, because isVisible starts out false.
    /// </summary>
    internal RFChartZone(object dataContext, Panel parentPanel)
    {
      if (dataContext is IRFChartZoneDataContext == false)
      {
        throw new ArgumentException("Invalid data context");
      }

      DataContext = dataContext as IRFChartZoneDataContext;
      ParentPanel = parentPanel;
      Height = ParentPanel.ActualHeight;

      PropertyChangedEventHelper.Observe(DataContext, DataContext_PropertyChanged);
    }

    public IRFChartZoneDataContext DataContext { get; }
    public RFChartZoneType Type => DataContext.ZoneType;

    /// <summary>
    /// The setter removes the previous rectangle from the panel and adds the new one. It then
    /// copies every display property onto the new one through InitializeRectangle, because a pooled
    /// rectangle may still carry the values of the zone that used it before.
    /// </summary>
    private Rectangle Rectangle
    {
      get => rectangle_;
      set
      {
        if (rectangle_ != value)
        {
          if (rectangle_ != null)
          {
            ParentPanel.Children.Remove(rectangle_);
            rectangle_ = null;
          }
          rectangle_ = value;
          if (rectangle_ != null)
          {
            ParentPanel.Children.Add(rectangle_);
            InitializeRectangle();
          }
        }
      }
    }
    private Rectangle rectangle_;

    private Panel ParentPanel { get; }

    public void Cleanup()
    {
      PropertyChangedEventHelper.Unobserve(DataContext, DataContext_PropertyChanged);
      Rectangle = null;
    }

    private void InitializeRectangle()
    {
      UpdateRectangleColor();
      UpdateRectangleHeight();
      UpdateRectangleOffset();
      UpdateRectangleWidth();
      UpdateRectangleZIndex();
      UpdateToolTip();
    }

    public double Offset => DataContext.Offset;

    private void UpdateRectangleOffset()
    {
      // A NaN offset leaves the current margin unchanged.
      if (Rectangle != null && double.IsNaN(DataContext.Offset) == false)
      {
        Rectangle.Margin = new Thickness(DataContext.Offset, 0, 0, 0);
      }
    }

    public double Width => DataContext.Width;

    private void UpdateRectangleWidth()
    {
      if (Rectangle != null)
      {
        Rectangle.Width = DataContext.Width;
      }
    }

    public double Height
    {
      get => height_;
      set
      {
        if (height_ != value)
        {
          height_ = value;
          UpdateRectangleHeight();
        }
      }
    }

    private void UpdateRectangleHeight()
    {
      if (Rectangle != null)
      {
        Rectangle.Height = Height;
      }
    }

    private double height_;

    private void UpdateRectangleColor()
    {
      if (Rectangle != null)
      {
        // A new frozen brush is built each time the colour changes.
        var brush = new SolidColorBrush(GetColor(DataContext.ZoneType, DataContext.IsSelected));
        brush.Freeze();
        Rectangle.Fill = brush;
      }
    }

    /// <summary>
    /// Tests only the horizontal extent, inclusive at both ends. For example, offset 10 and width
    /// 20 contain every X from 10 to 30, whatever Y is.
    /// </summary>
    public bool Contains(Point point)
    {
      return DataContext.Offset <= point.X && point.X <= DataContext.Offset + DataContext.Width;
    }

    public bool IsSelected
    {
      get => DataContext.IsSelected;
      set => DataContext.IsSelected = value;
    }

    public bool IsEditable => DataContext.IsEditable;

    /// <summary>
    /// Setting the same value again does nothing. Otherwise, any shown rectangle is detached and
    /// returned to the pool before the flag changes, and a new one is retained only when the zone
    /// becomes visible.
    /// </summary>
    public bool IsVisible
    {
      get => isVisible;
      set
      {
        if (isVisible != value)
        {
          if (Rectangle != null)
          {
            var rectangle = Rectangle;
            Rectangle = null;
            ReleaseRectangle(rectangle);
          }
          isVisible = value;
          if (isVisible)
          {
            Rectangle = RetainRectangle();
          }
        }
      }
    }

    private bool isVisible;

    private void UpdateToolTip()
    {
      if (Rectangle != null)
      {
        Rectangle.ToolTip = DataContext.Description;
      }
    }

    public int ZIndex => DataContext.ZIndex;

    private void UpdateRectangleZIndex()
    {
      if (Rectangle != null)
      {
        Panel.SetZIndex(Rectangle, DataContext.ZIndex);
      }
    }

    /// <summary>
    /// A pool shared by every zone and created on first use. Entries are only ever added, never
    /// removed.
    /// </summary>
    private static List<RectanglesInfo> RectangleInfos { get; set; }

    /// <summary>
    /// Returns the first entry not marked as used, or adds a new entry with a fresh Rectangle when
    /// every entry is taken. The entry is marked used before its rectangle is returned.
    /// </summary>
    private static Rectangle RetainRectangle()
    {
      if (RectangleInfos == null)
      {
        RectangleInfos = new List<RectanglesInfo>();
      }

      var unuseInfo = RectangleInfos.Find(x => x.Used == false);
      if (unuseInfo == null)
      {
        unuseInfo = new RectanglesInfo();
        RectangleInfos.Add(unuseInfo);
      }
      unuseInfo.Used = true;

      return unuseInfo.Rectangle;
    }

    /// <summary>
    /// Finds the entry by reference. A rectangle that is not in the pool is ignored.
    /// </summary>
    private static void ReleaseRectangle(Rectangle rectangle)
    {
      if (RectangleInfos == null)
      {
        RectangleInfos = new List<RectanglesInfo>();
      }

      var usedInfo = RectangleInfos.Find(x => x.Rectangle == rectangle);
      if (usedInfo == null)
      {
        return;
      }

      usedInfo.Used = false;
    }

    /// <summary>
    /// Only Offset, Width, IsSelected and Description are followed. Offset and IsSelected are also
    /// raised again on this object for its own observers.
    /// </summary>
    private void DataContext_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      switch (e.PropertyName)
      {
        case nameof(DataContext.Offset):
          UpdateRectangleOffset();
          RaisePropertyChanged(nameof(Offset));
          break;
        case nameof(DataContext.Width):
          UpdateRectangleWidth();
          break;
        case nameof(DataContext.IsSelected):
          UpdateRectangleColor();
          RaisePropertyChanged(nameof(IsSelected));
          break;
        case nameof(DataContext.Description):
          UpdateToolTip();
          break;
      }
    }

    /// <summary>
    /// Each zone type has a normal colour and a focus colour, and the focus colour is used while
    /// the zone is selected. Any other type throws ArgumentException.
    /// </summary>
    private static Color GetColor(RFChartZoneType zoneType, bool selected)
    {
      switch (zoneType)
      {
        case RFChartZoneType.Alert:
          return selected ? RFChartColorConstants.AlertFocusColor : RFChartColorConstants.AlertColor;
        case RFChartZoneType.Mark:
          return selected ? RFChartColorConstants.MarkFocusColor : RFChartColorConstants.MarkColor;
        case RFChartZoneType.MarkAll:
          return selected ? RFChartColorConstants.MarkAllFocusColor : RFChartColorConstants.MarkAllColor;
        default:
          throw new ArgumentException("Invalid RFChartZoneType");
      }
    }
  }

  /// <summary>
  /// A pool entry that pairs a Rectangle with whether a zone currently holds it.
  /// </summary>
  internal class RectanglesInfo : Object
  {
    public RectanglesInfo()
    {
      Used = false;
      Rectangle = new Rectangle();
    }

    public bool Used { get; set; }
    public Rectangle Rectangle { get; set; }
  }
}
