/*
 * Turns one plot data context into something that can be drawn. At construction it looks up the
 * brush resource that matches the plot's type on a given element and freezes it. On each Draw it
 * hands every stroke of the data context to RFChartStroke.Draw, using that brush and the plot's
 * stroke thickness. The brush is fixed for the lifetime of the instance, so a different plot type
 * needs a new RFChartPlot.
 */
using System;
using System.Windows;
using Sony.WirelessStudio.ViewCommon;

namespace Sony.WirelessStudio.Views
{
  internal class RFChartPlot : GalaSoft.MvvmLight.ICleanup
  {
    /// <summary>
    /// brushSource is the element that supplies the brush; FindResource searches its own resources,
    /// then its ancestors', then the application's.
    /// </summary>
    internal RFChartPlot(object dataContext, FrameworkElement brushSource)
    {
      if (brushSource == null)
      {
        throw new ArgumentNullException(nameof(brushSource));
      }

      // The data context is read through the interface, and its plot type chooses the brush once,
      // here.
      DataContext = dataContext as IRFChartPlotDataContext;

      Brush = FindBrush(brushSource, DataContext.PlotType);
      // Freezing makes the brush read-only, so WPF does not have to track changes to it while
      // drawing. A resource that is already frozen, or cannot be frozen, is left as it is.
      if ((Brush.IsFrozen == false) && Brush.CanFreeze)
      {
        Brush.Freeze();
      }
    }

    private IRFChartPlotDataContext DataContext { get; }

    private System.Windows.Media.Brush Brush { get; }

    public void Cleanup()
    {
    }

    /// <summary>
    /// Called for each plot from the canvas's render pass. Strokes are drawn in the order the data
    /// context lists them, so later strokes paint over earlier ones.
    /// </summary>
    internal void Draw(System.Windows.Media.DrawingContext drawingContext)
    {
      foreach (IRFChartStrokeDataContext stroke in DataContext.Strokes)
      {
        RFChartStroke.Draw(drawingContext, stroke, DataContext.StrokeThickness, Brush);
      }
    }

    /// <summary>
    /// Maps each plot type to a resource key. A type with no case leaves the key null, and the
    /// method returns null without a lookup. FindResource throws if the key cannot be found, and
    /// the as-cast gives null if the resource is not a Brush.
    /// </summary>
    private static System.Windows.Media.Brush FindBrush(FrameworkElement frameworkElement, RFChartPlotType plotType)
    {
      string brushName = null;
      switch (plotType)
      {
        case RFChartPlotType.QL:
          brushName = "ChartQLBrush";
          break;
        case RFChartPlotType.RFDiversityAve:
          brushName = "ChartOverviewDiversityAveBrush";
          break;
        case RFChartPlotType.RFDiversityMax:
          brushName = "ChartOverviewDiversityMaxBrush";
          break;
        case RFChartPlotType.RFDiversityMin:
          brushName = "ChartOverviewDiversityMinBrush";
          break;
        case RFChartPlotType.RFBranchAMax:
          brushName = "ChartIndividualMaxABranchBrush";
          break;
        case RFChartPlotType.RFBranchBMax:
          brushName = "ChartIndividualMaxBBranchBrush";
          break;
        case RFChartPlotType.RFBranchCMax:
          brushName = "ChartIndividualMaxCBranchBrush";
          break;
        case RFChartPlotType.RFBranchDMax:
          brushName = "ChartIndividualMaxDBranchBrush";
          break;
        case RFChartPlotType.RFDiversityIndividualMax:
          brushName = "ChartIndividualMaxDiversityBrush";
          break;
        case RFChartPlotType.RFBranchAMin:
          brushName = "ChartIndividualMinABranchBrush";
          break;
        case RFChartPlotType.RFBranchBMin:
          brushName = "ChartIndividualMinBBranchBrush";
          break;
        case RFChartPlotType.RFBranchCMin:
          brushName = "ChartIndividualMinCBranchBrush";
          break;
        case RFChartPlotType.RFBranchDMin:
          brushName = "ChartIndividualMinDBranchBrush";
          break;
        case RFChartPlotType.RFDiversityIndividualMin:
          brushName = "ChartIndividualMinDiversityBrush";
          break;
        case RFChartPlotType.AF:
          brushName = "ChartAFBrush";
          break;
        case RFChartPlotType.Battery:
          brushName = "ChartBatteryBrush";
          break;
        case RFChartPlotType.RFRemote:
          brushName = "ChartRFRemoteBrush";
          break;
      }

      return (brushName == null) ? null : frameworkElement.FindResource(brushName) as System.Windows.Media.Brush;
    }
  }
}
