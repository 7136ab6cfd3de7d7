// Stand-in for Xceed AvalonDock's layout model (compile-only stand-in: a plain tree of panes and contents
// with the members MainWindow uses; showing, hiding and closing change the tree, nothing is drawn).
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Xceed.Wpf.AvalonDock.Layout
{
    /// <summary>
    /// A node of the layout tree.
    /// </summary>
    public abstract class LayoutElement : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The container that holds this element, or null.
        /// </summary>
        public LayoutElement Parent { get; internal set; }

        /// <summary>
        /// The elements directly below this one.
        /// </summary>
        public virtual IEnumerable<LayoutElement> ChildElements
        {
            get { yield break; }
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// A list of child elements that keeps their Parent.
    /// </summary>
    public class LayoutElementCollection<T> : ObservableCollection<T> where T : LayoutElement
    {
        private readonly LayoutElement owner;

        public LayoutElementCollection(LayoutElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, T item)
        {
            item.Parent?.RemoveChild(item);
            item.Parent = this.owner;
            base.InsertItem(index, item);
        }

        protected override void RemoveItem(int index)
        {
            this[index].Parent = null;
            base.RemoveItem(index);
        }
    }

    /// <summary>
    /// An element that holds children of type T.
    /// </summary>
    public abstract class LayoutGroup<T> : LayoutElement where T : LayoutElement
    {
        protected LayoutGroup()
        {
            this.Children = new LayoutElementCollection<T>(this);
        }

        public LayoutElementCollection<T> Children { get; }

        public int ChildrenCount => this.Children.Count;

        public GridLength DockWidth { get; set; } = new GridLength(1, GridUnitType.Star);

        public GridLength DockHeight { get; set; } = new GridLength(1, GridUnitType.Star);

        public override IEnumerable<LayoutElement> ChildElements => this.Children;

        public void InsertChildAt(int index, T element)
        {
            this.Children.Insert(index, element);
        }
    }

    /// <summary>
    /// The root of the tree.
    /// </summary>
    [ContentProperty("RootPanel")]
    public class LayoutRoot : LayoutElement
    {
        private LayoutPanel rootPanel;

        public LayoutPanel RootPanel
        {
            get { return this.rootPanel; }
            set
            {
                this.rootPanel = value;
                value.Parent = this;
            }
        }

        public override IEnumerable<LayoutElement> ChildElements
        {
            get
            {
                if (this.rootPanel != null)
                {
                    yield return this.rootPanel;
                }
            }
        }
    }

    /// <summary>
    /// A row or column of panes and panels.
    /// </summary>
    [ContentProperty("Children")]
    public class LayoutPanel : LayoutGroup<LayoutElement>
    {
        public Orientation Orientation { get; set; }
    }

    /// <summary>
    /// A pane of anchorables.
    /// </summary>
    [ContentProperty("Children")]
    public class LayoutAnchorablePane : LayoutGroup<LayoutAnchorable>
    {
        public string Name { get; set; }
    }

    /// <summary>
    /// A pane of documents; anchorables can be put into it too.
    /// </summary>
    [ContentProperty("Children")]
    public class LayoutDocumentPane : LayoutGroup<LayoutContent>
    {
    }

    /// <summary>
    /// A leaf that shows one piece of content.
    /// </summary>
    [ContentProperty("Content")]
    public abstract class LayoutContent : LayoutElement
    {
        public string ContentId { get; set; }

        public string Title { get; set; }

        public object Content { get; set; }

        public bool CanClose { get; set; } = true;

        public bool CanFloat { get; set; } = true;

        /// <summary>
        /// Takes the content out of its pane.
        /// </summary>
        public void Close()
        {
            this.Parent?.RemoveChild(this);
        }
    }

    /// <summary>
    /// A tool pane content that can be hidden and shown again.
    /// </summary>
    public class LayoutAnchorable : LayoutContent
    {
        private bool isVisible = true;

        public bool IsVisible
        {
            get { return this.isVisible; }
            set
            {
                if (this.isVisible != value)
                {
                    this.isVisible = value;
                    this.RaisePropertyChanged(nameof(this.IsVisible));
                }
            }
        }
    }

    /// <summary>
    /// A document content.
    /// </summary>
    public class LayoutDocument : LayoutContent
    {
    }

    /// <summary>
    /// Walks the layout tree.
    /// </summary>
    public static class LayoutExtensions
    {
        /// <summary>
        /// Every element below the given one, depth first.
        /// </summary>
        public static IEnumerable<LayoutElement> Descendents(this LayoutElement element)
        {
            foreach (LayoutElement child in element.ChildElements)
            {
                yield return child;
                foreach (LayoutElement descendent in child.Descendents())
                {
                    yield return descendent;
                }
            }
        }

        internal static void RemoveChild(this LayoutElement parent, LayoutElement child)
        {
            (parent as LayoutGroup<LayoutElement>)?.Children.Remove(child);
            (parent as LayoutAnchorablePane)?.Children.Remove(child as LayoutAnchorable);
            (parent as LayoutDocumentPane)?.Children.Remove(child as LayoutContent);
        }
    }
}

namespace Xceed.Wpf.AvalonDock.Layout.Serialization
{
    using System.IO;

    /// <summary>
    /// Saves and restores a docking manager's layout. In this stand-in nothing is docked on screen, so
    /// the layout written is empty and reading one leaves the tree declared in XAML as it is.
    /// </summary>
    public class XmlLayoutSerializer
    {
        public XmlLayoutSerializer(DockingManager manager)
        {
            this.Manager = manager;
        }

        public DockingManager Manager { get; }

        public void Serialize(TextWriter writer)
        {
        }

        public void Deserialize(TextReader reader)
        {
        }
    }
}
