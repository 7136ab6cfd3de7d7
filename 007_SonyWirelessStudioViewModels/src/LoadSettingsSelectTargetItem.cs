/*
 * Wraps a load-settings scheme item as a tree node for the target-selection view. Its check state
 * reads and writes the item's IsEnabled directly, its Name is the item's TargetName, and Children
 * is filled by whoever builds the tree.
 */
using System;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Represents a UI item of <see cref="ILoadSettingsSchemeItem"/>.
    /// </summary>
    public class LoadSettingsSelectTargetItem
    {
        public LoadSettingsSelectTargetItem(ILoadSettingsSchemeItem schemeItem)
        {
            if (schemeItem == null)
            {
                throw new ArgumentNullException(nameof(schemeItem));
            }

            SchemeItem = schemeItem;
            Children = new ObservableCollection<LoadSettingsSelectTargetItem>();
        }

        private ILoadSettingsSchemeItem SchemeItem { get; }

        /// <summary>
        /// Holds no state of its own and raises no change notification when set.
        /// </summary>
        public bool IsChecked
        {
            get { return SchemeItem.IsEnabled; }
            set { SchemeItem.IsEnabled = value; }
        }

        public string Name
        {
            get { return SchemeItem.TargetName; }
        }

        public ObservableCollection<LoadSettingsSelectTargetItem> Children { get; }
    }
}
