/*
 * Keeps a list of RFChartPlot objects in step with the PlotsSource collection and draws all of
 * them in OnRender. When PlotsSource is replaced, the list is rebuilt and the collection-change
 * subscription moves to the new collection. Later Add, Remove, Replace, Move and Reset
 * notifications edit the list at the reported indices. A PlotsUpdated event from a DataContext
 * that implements IRFChartPlotCanvasDataContext asks for a redraw. While RenderingEnabled is
 * false, redraw requests are only recorded in a dirty flag, and one redraw is issued when
 * rendering is turned back on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Media;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewCommon;
using Sony.WirelessStudio.Views.Utilities;

namespace Sony.WirelessStudio.Views
{
  public partial class RFChartPlotCanvas : GalaSoft.MvvmLight.ICleanup
  {
    /// <summary>
    /// Plots and the DataContextChanged handler are set up before InitializeComponent, so that
    /// values assigned while the markup loads find them ready.
    /// </summary>
    public RFChartPlotCanvas()
    {
      Plots = new List<RFChartPlot>();

      DataContextChanged += This_DataContextChanged;

      InitializeComponent();
    }

    /// <summary>
    /// Nulling the context detaches its PlotsUpdated handler; the current PlotsSource is then no
    /// longer observed, and the DataContextChanged handler is dropped.
    /// </summary>
    public void Cleanup()
    {
      PlotCanvasDataContext = null;

      CollectionChangedEventHelper.Unobserve(PlotsSource, PlotsSource_CollectionChanged);

      DataContextChanged -= This_DataContextChanged;
    }

    private List<RFChartPlot> Plots { get; }

    /// <summary>
    /// The setter moves the PlotsUpdated subscription from the old context to the new one.
    /// Assigning the same instance again does nothing, so the handler is never attached twice.
    /// </summary>
    private IRFChartPlotCanvasDataContext PlotCanvasDataContext
    {
      get => plotCanvasDataContext;
      set
      {
        if (plotCanvasDataContext != value)
        {
          if (plotCanvasDataContext != null)
          {
            plotCanvasDataContext.PlotsUpdated -= PlotCanvasDataContext_PlotsUpdated;
          }
          plotCanvasDataContext = value;
          if (plotCanvasDataContext != null)
          {
            plotCanvasDataContext.PlotsUpdated += PlotCanvasDataContext_PlotsUpdated;
          }
        }
      }
    }
    private IRFChartPlotCanvasDataContext plotCanvasDataContext;

    public IEnumerable<object> PlotsSource
    {
      get => (IEnumerable<object>)GetValue(PlotsSourceProperty);
      set => SetValue(PlotsSourceProperty, value);
    }

    /// <summary>
    /// The default is null. Every change of value, including to or from null, goes through
    /// OnPlotsSourceChanged.
    /// </summary>
    public static readonly DependencyProperty PlotsSourceProperty = DependencyProperty.Register("PlotsSource", typeof(IEnumerable<object>), typeof(RFChartPlotCanvas), new FrameworkPropertyMetadata(null, OnPlotsSourceChanged));

    private static void OnPlotsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
      (d as RFChartPlotCanvas).OnPlotsSourceChanged(e);
    }

    private void OnPlotsSourceChanged(DependencyPropertyChangedEventArgs e)
    {
      // The list is rebuilt from the new value first; then the handler moves, so that from here on
      // only the new collection's notifications edit the list.
      ResetPlots();
      CollectionChangedEventHelper.Unobserve(e.OldValue, PlotsSource_CollectionChanged);
      CollectionChangedEventHelper.Observe(e.NewValue, PlotsSource_CollectionChanged);
    }

    private void PlotsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // Replace and Move remove the old items and insert the new ones, so Plots keeps the source
      // order.
      switch (e.Action)
      {
        case NotifyCollectionChangedAction.Add:
          OnPlotsSourcePlotsAdded(e.NewItems, e.NewStartingIndex);
          break;
        case NotifyCollectionChangedAction.Remove:
          // OldItems.Count gives how many consecutive entries to drop, starting at
          // OldStartingIndex.
          OnPlotsSourcePlotsRemoved(e.OldStartingIndex, e.OldItems.Count);
          break;
        case NotifyCollectionChangedAction.Replace:
        case NotifyCollectionChangedAction.Move:
          // Example: moving one item from index 3 to index 1 cleans up and drops Plots[3], then
          // inserts a new RFChartPlot for that item at index 1.
          OnPlotsSourcePlotsRemoved(e.OldStartingIndex, e.OldItems.Count);
          OnPlotsSourcePlotsAdded(e.NewItems, e.NewStartingIndex);
          break;
        case NotifyCollectionChangedAction.Reset:
          // A Reset clears and then rebuilds from the items still in the source.
          OnPlotsSourcePlotsReset();
          break;
      }
    }

    /// <summary>
    /// Inserts one plot per new item at consecutive positions, pushing later plots back. For
    /// example, two items at NewStartingIndex 2 go to indices 2 and 3. Each plot takes its brush
    /// from the element named canvas.
    /// </summary>
    private void OnPlotsSourcePlotsAdded(IList newItems, int startingIndex)
    {
      for (int count = newItems.Count, i = 0; i < count; i++)
      {
        object plotDataContext = newItems[i];
        int index = startingIndex + i;

        Plots.Insert(index, new RFChartPlot(plotDataContext, this.canvas));
      }
    }

    /// <summary>
    /// Removing repeatedly at the same index works because each RemoveAt shifts the next entry into
    /// that slot. For example, index 1 with count 2 cleans up and drops the plots that were at 1
    /// and 2.
    /// </summary>
    private void OnPlotsSourcePlotsRemoved(int index, int count)
    {
      for (int i = 0; i < count; i++)
      {
        CleanupUtility.Cleanup(Plots[index]);
        Plots.RemoveAt(index);
      }
    }

    private void OnPlotsSourcePlotsReset()
    {
      ResetPlots();
    }

    /// <summary>
    /// Clears the list, which also requests a redraw. If a source is set, it then creates one plot
    /// per item, in source order; with no source the canvas stays empty.
    /// </summary>
    private void ResetPlots()
    {
      ClearPlots();

      if (PlotsSource == null)
      {
        return;
      }

      foreach (object plotsSource in PlotsSource)
      {
        Plots.Add(new RFChartPlot(plotsSource, this.canvas));
      }
    }

    private void ClearPlots()
    {
      CleanupUtility.Cleanup(Plots);

      Plots.Clear();

      InvalidateCanvas();
    }

    /// <summary>
    /// WPF calls this after the visual is invalidated. Plots draw in list order, so later ones
    /// appear on top.
    /// </summary>
    protected override void OnRender(DrawingContext drawingContext)
    {
      Render(drawingContext);
    }

    private void Render(DrawingContext drawingContext)
    {
      foreach (RFChartPlot plot in Plots)
      {
        plot.Draw(drawingContext);
      }
    }

    private void PlotCanvasDataContext_PlotsUpdated(object sender, EventArgs e)
    {
      InvalidateCanvas();
    }

    /// <summary>
    /// With rendering off, the request is only remembered. Several updates while rendering is
    /// disabled therefore lead to a single redraw once it is enabled again.
    /// </summary>
    private void InvalidateCanvas()
    {
      if (RenderingEnabled)
      {
        InvalidateVisual();
      }
      else
      {
        PlotSourceDirty = true;
      }
    }

    /// <summary>
    /// Only a real change of value runs OnRenderingEnabledChanged. Enabling rendering with no
    /// pending request does not redraw.
    /// </summary>
    public bool RenderingEnabled
    {
      get => renderingEnabled;
      set
      {
        if (renderingEnabled != value)
        {
          renderingEnabled = value;
          OnRenderingEnabledChanged();
        }
      }
    }
    private bool renderingEnabled = true;

    private void OnRenderingEnabledChanged()
    {
      if (RenderingEnabled && PlotSourceDirty)
      {
        PlotSourceDirty = false;
        InvalidateVisual();
      }
    }

    private bool PlotSourceDirty { get; set; }

    /// <summary>
    /// A data context that does not implement the interface gives null, which unsubscribes from the
    /// previous one.
    /// </summary>
    private void This_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
      PlotCanvasDataContext = DataContext as IRFChartPlotCanvasDataContext;
    }
  }
}
