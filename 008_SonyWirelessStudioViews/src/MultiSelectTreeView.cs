/*
 * Keeps its own list of highlighted data items beside the TreeView's single SelectedItem, and
 * paints their containers with the system highlight brushes. Mouse presses are handled in the
 * preview phase before the base class selects the item, while keyboard moves arrive through
 * OnSelectedItemChanged. Both paths share highlightedItems and anchorItem. Containers are found by
 * walking only the generated item containers, so items under never-expanded nodes cannot be
 * reached or painted.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Sony.WirelessStudio.Views.Utilities;

namespace Sony.WirelessStudio.Views
{
    /// <summary>
    /// A tree view in which several items can be highlighted: a click highlights one item,
    /// Ctrl+click adds or removes one, Shift+click a range; moving the selection with the keys
    /// highlights the new item alone.
    /// </summary>
    public class MultiSelectTreeView : TreeView
    {
        /// <summary>
        /// Holds data items, not containers, so a highlight is still recorded when its container is
        /// recycled or not yet generated.
        /// </summary>
        private readonly List<object> highlightedItems = new List<object>();

        /// <summary>
        /// The item the last range starts from.
        /// </summary>
        private object anchorItem;

        /// <summary>
        /// The data items that are highlighted.
        /// </summary>
        public ICollection<object> HighlightedItems => this.highlightedItems;

        /// <summary>
        /// Every data item whose parent's container has been generated, depth first.
        /// </summary>
        public IEnumerable AllItems => AllItemsOf(this);

        /// <summary>
        /// Highlights an item's container, or removes its highlight.
        /// </summary>
        public void SetHighlightedStatus(TreeViewItem item, bool isHighlighted)
        {
            if (item == null)
            {
                return;
            }

            object dataItem = this.ItemFromContainer(item);
            // Adding checks Contains first, so the list never holds the same item twice.
            if (isHighlighted)
            {
                if (!this.highlightedItems.Contains(dataItem))
                {
                    this.highlightedItems.Add(dataItem);
                }

                item.Background = SystemColors.HighlightBrush;
                item.Foreground = SystemColors.HighlightTextBrush;
            }
            else
            {
                this.highlightedItems.Remove(dataItem);
                // ClearValue rather than setting a brush, so the item's style or inherited colours
                // return.
                item.ClearValue(BackgroundProperty);
                item.ClearValue(ForegroundProperty);
            }
        }

        protected override void OnPreviewMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            // The click may land on a text or border inside the item, so the nearest TreeViewItem
            // ancestor is used, else the source itself.
            TreeViewItem item = VisualTreeUtility.FindVisualAncestor<TreeViewItem>(e.OriginalSource as DependencyObject)
                ?? e.OriginalSource as TreeViewItem;
            if (item != null)
            {
                object dataItem = this.ItemFromContainer(item);
                if (KeyboardUtility.IsCtrlKeyDown)
                {
                    this.SetHighlightedStatus(item, !this.highlightedItems.Contains(dataItem));
                    this.anchorItem = dataItem;
                }
                else if (KeyboardUtility.IsShiftKeyDown && this.anchorItem != null)
                {
                    this.HighlightRange(this.anchorItem, dataItem);
                }
                else
                {
                    this.ClearHighlights();
                    this.SetHighlightedStatus(item, true);
                    this.anchorItem = dataItem;
                }
            }

            // The base call still runs, so the TreeView's own selection and focus follow the
            // click.
            base.OnPreviewMouseLeftButtonDown(e);
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            // A selection moved with the keys (no mouse button) highlights the new item alone.
            if (Mouse.LeftButton != MouseButtonState.Pressed && !KeyboardUtility.IsCtrlKeyDown && !KeyboardUtility.IsShiftKeyDown)
            {
                TreeViewItem container = this.ContainerOf(e.NewValue);
                // A null container, one not generated, leaves the highlights as they are.
                if (container != null)
                {
                    this.ClearHighlights();
                    this.SetHighlightedStatus(container, true);
                    this.anchorItem = e.NewValue;
                }
            }

            base.OnSelectedItemChanged(e);
        }

        private static IEnumerable<object> AllItemsOf(ItemsControl parent)
        {
            foreach (object item in parent.Items)
            {
                yield return item;
                // Children are only walked when the item's container has been generated and is
                // itself an ItemsControl.
                if (parent.ItemContainerGenerator.ContainerFromItem(item) is ItemsControl container)
                {
                    foreach (object child in AllItemsOf(container))
                    {
                        yield return child;
                    }
                }
            }
        }

        private object ItemFromContainer(TreeViewItem item)
        {
            ItemsControl owner = ItemsControlFromItemContainer(item);
            // Falls back to the container when it has no owning ItemsControl, such as an item
            // added directly rather than generated.
            return owner?.ItemContainerGenerator.ItemFromContainer(item) ?? item;
        }

        private TreeViewItem ContainerOf(object dataItem)
        {
            return this.ContainersOf(this).FirstOrDefault(container => Equals(this.ItemFromContainer(container), dataItem));
        }

        private IEnumerable<TreeViewItem> ContainersOf(ItemsControl parent)
        {
            foreach (object item in parent.Items)
            {
                if (parent.ItemContainerGenerator.ContainerFromItem(item) is TreeViewItem container)
                {
                    // The parent comes before its children, which matches the order the items
                    // appear on screen.
                    yield return container;
                    foreach (TreeViewItem child in this.ContainersOf(container))
                    {
                        yield return child;
                    }
                }
            }
        }

        private void ClearHighlights()
        {
            // Copied to a list before the loop because SetHighlightedStatus changes the highlight
            // state while the walk is still running.
            foreach (TreeViewItem container in this.ContainersOf(this).ToList())
            {
                this.SetHighlightedStatus(container, false);
            }

            // The final Clear also drops highlighted items whose containers could not be reached
            // by the walk.
            this.highlightedItems.Clear();
        }

        private void HighlightRange(object from, object to)
        {
            // Only visible containers count, so children of collapsed nodes fall outside a range.
            // For example, with visible A, B, C, D, an anchor D (index 3) and a click on B (index
            // 1), items B through D are highlighted.
            List<TreeViewItem> containers = this.ContainersOf(this).Where(c => c.IsVisible).ToList();
            int start = containers.FindIndex(c => Equals(this.ItemFromContainer(c), from));
            int end = containers.FindIndex(c => Equals(this.ItemFromContainer(c), to));
            // If either end is not a visible container, the current highlights are left untouched.
            if (start < 0 || end < 0)
            {
                return;
            }

            this.ClearHighlights();
            for (int i = System.Math.Min(start, end); i <= System.Math.Max(start, end); i++)
            {
                this.SetHighlightedStatus(containers[i], true);
            }
        }
    }
}
