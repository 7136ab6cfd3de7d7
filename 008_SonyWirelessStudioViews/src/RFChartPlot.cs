using System;
using System.Windows;
using Sony.WirelessStudio.ViewCommon;

namespace Sony.WirelessStudio.Views
{
  /// <summary>
  /// Draws every stroke of one plot with a single brush chosen by plot type.
  /// </summary>
  internal class RFChartPlot : GalaSoft.MvvmLight.ICleanup
  {
    internal RFChartPlot(object dataContext, FrameworkElement brushSource)
    {
      if (brushSource == null)
      {
        throw new ArgumentNullException(nameof(brushSource));
      }

      // A data context that is not an IRFChartPlotDataContext becomes null, and the next line then
      // throws NullReferenceException.
      DataContext = dataContext as IRFChartPlotDataContext;

      Brush = FindBrush(brushSource, DataContext.PlotType);
      // Brushes from resources may already be frozen; freezing is tried only when it is allowed.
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

    internal void Draw(System.Windows.Media.DrawingContext drawingContext)
    {
      foreach (IRFChartStrokeDataContext stroke in DataContext.Strokes)
      {
        RFChartStroke.Draw(drawingContext, stroke, DataContext.StrokeThickness, Brush);
      }
    }

    /// <summary>
    /// Looks the brush up by resource key from the given element upward. FindResource throws if the
    /// key is missing, and a plot type without a case gives null, which the constructor then
    /// dereferences.
    /// </summary>
    private static System.Windows.Media.Brush FindBrush(FrameworkElement frameworkElement, RFChartPlotType plotType)
    {
      string brushName = null;
      switch (plotType)
      {
        case RFChartPlotType.QL:
          brushName = "ChartQLBrush";
          break;
        case RFChartPlotType.DiversityAve:
          brushName = "ChartOverviewDiversityAveBrush";
          break;
        case RFChartPlotType.DiversityMax:
          brushName = "ChartOverviewDiversityMaxBrush";
          break;
        case RFChartPlotType.DiversityMin:
          brushName = "ChartOverviewDiversityMinBrush";
          break;
        case RFChartPlotType.MaxA:
          brushName = "ChartIndividualMaxABranchBrush";
          break;
        case RFChartPlotType.MaxB:
          brushName = "ChartIndividualMaxBBranchBrush";
          break;
        case RFChartPlotType.MaxC:
          brushName = "ChartIndividualMaxCBranchBrush";
          break;
        case RFChartPlotType.MaxD:
          brushName = "ChartIndividualMaxDBranchBrush";
          break;
        case RFChartPlotType.MaxDiversity:
          brushName = "ChartIndividualMaxDiversityBrush";
          break;
        case RFChartPlotType.MinA:
          brushName = "ChartIndividualMinABranchBrush";
          break;
        case RFChartPlotType.MinB:
          brushName = "ChartIndividualMinBBranchBrush";
          break;
        case RFChartPlotType.MinC:
          brushName = "ChartIndividualMinCBranchBrush";
          break;
        case RFChartPlotType.MinD:
          brushName = "ChartIndividualMinDBranchBrush";
          break;
        case RFChartPlotType.MinDiversity:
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
