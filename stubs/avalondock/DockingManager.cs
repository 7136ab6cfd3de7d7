// Stand-in for Xceed AvalonDock's DockingManager and its XAML namespace: it holds the layout model MainWindow
// works on and presents the content of each shown anchorable and document in plain grids that follow the
// layout's panels (no docking, floating, tabs or drawing of its own).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Xceed.Wpf.AvalonDock.Layout;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Layout")]
[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/avalondock", "Xceed.Wpf.AvalonDock.Controls")]

namespace Xceed.Wpf.AvalonDock
{
    /// <summary>
    /// The control that hosts a layout tree.
    /// </summary>
    [ContentProperty("Layout")]
    public class DockingManager : ContentControl
    {
        private readonly List<Grid> grids = new List<Grid>();

        private LayoutRoot layout;

        private bool isPresentPending;

        /// <summary>
        /// The root of the layout tree.
        /// </summary>
        public LayoutRoot Layout
        {
            get { return this.layout; }
            set
            {
                this.layout = value;
                this.layout.TreeChanged += this.Layout_TreeChanged;
                this.Layout_TreeChanged(this.layout, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Presents the layout again once the current changes of the tree are done.
        /// </summary>
        private void Layout_TreeChanged(object sender, EventArgs e)
        {
            if (!this.isPresentPending)
            {
                this.isPresentPending = true;
                this.Dispatcher.BeginInvoke(new Action(this.Present));
            }
        }

        /// <summary>
        /// Takes every content out of the grids made last time and builds them anew from the tree.
        /// </summary>
        private void Present()
        {
            this.isPresentPending = false;
            this.grids.ForEach(grid => grid.Children.Clear());
            this.grids.Clear();
            this.Content = this.layout.RootPanel != null && IsShown(this.layout.RootPanel) ? this.Build(this.layout.RootPanel) : null;
        }

        /// <summary>
        /// A content's view, or a grid with one column (horizontal panel) or row (vertical panel, pane)
        /// for each shown child, sized by the child's DockWidth or DockHeight.
        /// </summary>
        private UIElement Build(LayoutElement element)
        {
            if (element is LayoutContent content)
            {
                return (UIElement)content.Content;
            }

            Grid grid = new Grid();
            this.grids.Add(grid);
            bool isHorizontal = (element as LayoutPanel)?.Orientation == Orientation.Horizontal;
            foreach (LayoutElement child in element.ChildElements.Where(IsShown))
            {
                LayoutGroupBase group = child as LayoutGroupBase;
                GridLength length = group == null ? new GridLength(1, GridUnitType.Star) : isHorizontal ? group.DockWidth : group.DockHeight;
                UIElement view = this.Build(child);
                if (isHorizontal)
                {
                    Grid.SetColumn(view, grid.ColumnDefinitions.Count);
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = length });
                }
                else
                {
                    Grid.SetRow(view, grid.RowDefinitions.Count);
                    grid.RowDefinitions.Add(new RowDefinition { Height = length });
                }

                grid.Children.Add(view);
            }

            return grid;
        }

        /// <summary>
        /// A document, a visible anchorable, or a group with one of them below it.
        /// </summary>
        private static bool IsShown(LayoutElement element)
        {
            return element is LayoutContent ? (element as LayoutAnchorable)?.IsVisible != false : element.ChildElements.Any(IsShown);
        }
    }
}

namespace Xceed.Wpf.AvalonDock.Controls
{
    /// <summary>
    /// The window a floating anchorable is shown in.
    /// </summary>
    public class LayoutAnchorableFloatingWindowControl : Window
    {
    }
}
