// Stand-in for Xceed AvalonDock's layout model and its XmlLayoutSerializer: a plain tree of panels, panes and
// contents with the members MainWindow uses. Showing, hiding, closing and moving change the tree, and every
// change tells the DockingManager, which presents the shown contents again. The serializer writes which
// contents each pane holds (by ContentId) and whether each anchorable is shown, and restores that onto the
// existing tree.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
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

        /// <summary>
        /// Tells the root that the tree below it has changed.
        /// </summary>
        internal virtual void OnTreeChanged()
        {
            this.Parent?.OnTreeChanged();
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

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            base.OnCollectionChanged(e);
            this.owner.OnTreeChanged();
        }
    }

    /// <summary>
    /// An element that holds children, with the size it takes in its panel.
    /// </summary>
    public abstract class LayoutGroupBase : LayoutElement
    {
        private GridLength dockWidth = new GridLength(1, GridUnitType.Star);

        private GridLength dockHeight = new GridLength(1, GridUnitType.Star);

        public GridLength DockWidth
        {
            get { return this.dockWidth; }
            set
            {
                this.dockWidth = value;
                this.OnTreeChanged();
            }
        }

        public GridLength DockHeight
        {
            get { return this.dockHeight; }
            set
            {
                this.dockHeight = value;
                this.OnTreeChanged();
            }
        }
    }

    /// <summary>
    /// An element that holds children of type T.
    /// </summary>
    public abstract class LayoutGroup<T> : LayoutGroupBase where T : LayoutElement
    {
        protected LayoutGroup()
        {
            this.Children = new LayoutElementCollection<T>(this);
        }

        public LayoutElementCollection<T> Children { get; }

        public int ChildrenCount => this.Children.Count;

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
                this.OnTreeChanged();
            }
        }

        /// <summary>
        /// Raised when anything in the tree has changed.
        /// </summary>
        internal event EventHandler TreeChanged;

        internal override void OnTreeChanged()
        {
            this.TreeChanged?.Invoke(this, EventArgs.Empty);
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
                    this.OnTreeChanged();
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
    using System.Xml.Linq;

    /// <summary>
    /// Saves and restores a docking manager's layout: each pane in tree order with its size and the contents
    /// it holds (by ContentId), and whether each anchorable is shown. Restoring reads the whole file first,
    /// then closes every content of the tree and puts those the file names back into their panes in its
    /// order; a content closed before the restore isn't in the tree any more and stays closed.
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
            new XElement("LayoutRoot", Panes(this.Manager.Layout).Select(pane => new XElement(pane.GetType().Name,
                new XAttribute("DockWidth", pane.DockWidth), new XAttribute("DockHeight", pane.DockHeight),
                pane.ChildElements.Cast<LayoutContent>().Select(content => new XElement(content.GetType().Name,
                    new XAttribute("ContentId", content.ContentId),
                    content is LayoutAnchorable anchorable ? new XAttribute("IsVisible", anchorable.IsVisible) : null))))).Save(writer);
        }

        public void Deserialize(TextReader reader)
        {
            List<LayoutGroupBase> panes = Panes(this.Manager.Layout).ToList();
            List<LayoutContent> contents = this.Manager.Layout.Descendents().OfType<LayoutContent>().ToList();
            GridLengthConverter converter = new GridLengthConverter();
            var restored = XElement.Load(reader).Elements().Select((element, index) => new
            {
                Pane = panes[index],
                DockWidth = (GridLength)converter.ConvertFromInvariantString((string)element.Attribute("DockWidth")),
                DockHeight = (GridLength)converter.ConvertFromInvariantString((string)element.Attribute("DockHeight")),
                Contents = element.Elements().Select(item => new
                {
                    Content = contents.FirstOrDefault(content => content.ContentId == (string)item.Attribute("ContentId")),
                    IsVisible = (bool?)item.Attribute("IsVisible"),
                }).Where(item => item.Content != null).ToList(),
            }).ToList();

            contents.ForEach(content => content.Close());
            foreach (var pane in restored)
            {
                pane.Pane.DockWidth = pane.DockWidth;
                pane.Pane.DockHeight = pane.DockHeight;
                foreach (var item in pane.Contents)
                {
                    (pane.Pane as LayoutAnchorablePane)?.Children.Add((LayoutAnchorable)item.Content);
                    (pane.Pane as LayoutDocumentPane)?.Children.Add(item.Content);
                    if (item.Content is LayoutAnchorable anchorable)
                    {
                        anchorable.IsVisible = item.IsVisible ?? true;
                    }
                }
            }
        }

        /// <summary>
        /// The panes of the tree, in tree order.
        /// </summary>
        private static IEnumerable<LayoutGroupBase> Panes(LayoutRoot layout)
        {
            return layout.Descendents().Where(element => element is LayoutAnchorablePane || element is LayoutDocumentPane).Cast<LayoutGroupBase>();
        }
    }
}
