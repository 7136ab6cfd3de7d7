using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Sony.WirelessStudio.ViewCommon
{
    /// <summary>
    /// What the RF chart canvas of the views reads from its data context: it redraws its plots on PlotsUpdated.
    /// </summary>
    public interface IRFChartPlotCanvasDataContext
    {
        event EventHandler PlotsUpdated;
    }

    /// <summary>
    /// One plotted line of an RF chart (its kind picks the brush).
    /// </summary>
    public interface IRFChartPlotDataContext
    {
        RFChartPlotType PlotType { get; }

        IEnumerable<IRFChartStrokeDataContext> Strokes { get; }

        double StrokeThickness { get; }
    }

    /// <summary>
    /// One continuous stroke of a plot.
    /// </summary>
    public interface IRFChartStrokeDataContext
    {
        IEnumerable<Point> Points { get; }
    }

    /// <summary>
    /// A marked or alert span of an RF chart; the view follows its Offset, Width, IsSelected and Description changes.
    /// </summary>
    public interface IRFChartZoneDataContext : INotifyPropertyChanged
    {
        double Offset { get; }

        double Width { get; }

        bool IsSelected { get; set; }

        RFChartZoneType ZoneType { get; }

        string Description { get; }

        int ZIndex { get; }

        bool IsEditable { get; }
    }

    public enum RFChartPlotType
    {
        QL,
        RFDiversityAve,
        RFDiversityMax,
        RFDiversityMin,
        RFBranchAMax,
        RFBranchBMax,
        RFBranchCMax,
        RFBranchDMax,
        RFDiversityIndividualMax,
        RFBranchAMin,
        RFBranchBMin,
        RFBranchCMin,
        RFBranchDMin,
        RFDiversityIndividualMin,
        AF,
        Battery,
        RFRemote,
    }

    public enum RFChartZoneType
    {
        Alert,
        Mark,
        MarkAll,
        ManualMark,
        SportImpressionMark,
        EditingCH,
        EditingCH_Green,
    }
}
