using System;
using System.Windows;
using System.Windows.Media;

namespace Sony.WirelessStudio.Views.Utilities
{
    /// <summary>
    /// Searches of the visual tree.
    /// </summary>
    public static class VisualTreeUtility
    {
        /// <summary>
        /// The first descendant of type T, depth first, or null.
        /// </summary>
        public static T FindFirstChild<T>(DependencyObject parent) where T : DependencyObject
        {
            return FindControl(parent, typeof(T)) as T;
        }

        /// <summary>
        /// The first descendant of the given type, depth first, or null.
        /// </summary>
        public static DependencyObject FindControl(DependencyObject parent, Type type)
        {
            if (parent == null)
            {
                return null;
            }

            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(parent); i++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(parent, i);
                if (type.IsInstanceOfType(child))
                {
                    return child;
                }

                DependencyObject found = FindControl(child, type);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// The nearest ancestor of type T, or null.
        /// </summary>
        public static T FindVisualAncestor<T>(DependencyObject child) where T : DependencyObject
        {
            DependencyObject current = child == null ? null : VisualTreeHelper.GetParent(child);
            while (current != null && !(current is T))
            {
                current = VisualTreeHelper.GetParent(current);
            }

            return current as T;
        }
    }
}
