// Stand-in for Xceed AvalonDock's DockingManager and its XAML namespace (compile-only: it holds the layout
// model MainWindow works on and docks nothing on screen).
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
    public class DockingManager : Control
    {
        /// <summary>
        /// The root of the layout tree.
        /// </summary>
        public LayoutRoot Layout { get; set; }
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
