/*
 * Wraps a materials source for one chart view and keeps a selected index that stays on the same
 * material while the source changes. The constructor subscribes to the source's CollectionChanged.
 * Each change is remapped through FollowSelection, forwarded as MaterialsChanged, and then applied
 * with SetSelectedMaterialIndex, which raises PropertyChanged for SelectedMaterialIndex and
 * SelectedMaterial. The index is guarded by a lock on the instance, and Cleanup is where the
 * subscription to the source is removed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// A view over a materials source. The main monitor shows every material of the manager and
    /// lets one be selected; a sub monitor shows one fixed material, which is always selected.
    /// The selection follows its material when the source changes.
    /// </summary>
    internal class RFChartMonitor : ObservableObject, IRFChartMonitor, ICleanup
    {
        /// <summary>
        /// -1 stands for no selection, which is where a main monitor starts.
        /// </summary>
        private int selectedMaterialIndex = -1;

        internal RFChartMonitor(bool isMainMonitor, IRFChartMaterialsSource materialsSource)
        {
            if (materialsSource == null)
            {
                throw new ArgumentNullException(nameof(materialsSource));
            }

            IsMainMonitor = isMainMonitor;
            MaterialsSource = materialsSource;
            OccurrenceSelection = new RFChartOccurrenceSelection();

            // With an empty source a sub monitor starts at -1, and FollowSelection keeps -1 as -1
            // on later adds.
            if (!isMainMonitor && materialsSource.NumberOfMaterials > 0)
            {
                selectedMaterialIndex = 0;
            }

            MaterialsSource.CollectionChanged += MaterialsSource_CollectionChanged;
        }

        private IRFChartMaterialsSource MaterialsSource { get; }

        public bool IsMainMonitor { get; }

        public IEnumerable<IRFChartMaterial> Materials
        {
            get { return MaterialsSource.Materials; }
        }

        public int SelectedMaterialIndex
        {
            get
            {
                lock (this)
                {
                    return selectedMaterialIndex;
                }
            }
            set
            {
                // Anything outside the materials means no selection.
                if (value < 0 || MaterialsSource.NumberOfMaterials <= value)
                {
                    // With three materials, both 3 and -5 become -1, which clears the selection.
                    value = -1;
                }

                SetSelectedMaterialIndex(value);
            }
        }

        public IRFChartMaterial SelectedMaterial
        {
            get
            {
                var materials = MaterialsSource.Materials;
                var index = SelectedMaterialIndex;
                // The bounds are checked against the list read here, so an index that does not fit
                // the current list gives null rather than an indexing error.
                return (0 <= index && index < materials.Count) ? materials[index] : null;
            }
        }

        public event NotifyCollectionChangedEventHandler MaterialsChanged;

        public IRFChartOccurrenceSelection OccurrenceSelection { get; }

        public void Cleanup()
        {
            MaterialsSource.CollectionChanged -= MaterialsSource_CollectionChanged;
        }

        private void SetSelectedMaterialIndex(int value)
        {
            lock (this)
            {
                // Setting the current value again raises no notification.
                if (selectedMaterialIndex == value)
                {
                    return;
                }

                selectedMaterialIndex = value;
            }

            // Both notifications are raised after the lock is released, so PropertyChanged
            // handlers run without holding it. SelectedMaterial is announced too because it is
            // derived from the index.
            RaisePropertyChanged(nameof(SelectedMaterialIndex));
            RaisePropertyChanged(nameof(SelectedMaterial));
        }

        /// <summary>
        /// Where the selected material is after the change: it moves with inserts, removals and
        /// moves before it, and is lost when it is removed or the source is reset.
        /// </summary>
        private static int FollowSelection(int selected, NotifyCollectionChangedEventArgs e)
        {
            if (selected == -1)
            {
                return -1;
            }

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // An insert at or before the selection pushes it back: with selection 3, two
                    // items added at 1 or at 3 give 5, while items added at 4 leave 3.
                    return (e.NewStartingIndex <= selected) ? selected + e.NewItems.Count : selected;
                case NotifyCollectionChangedAction.Remove:
                    if (selected < e.OldStartingIndex)
                    {
                        return selected;
                    }
                    // With selection 3, one item removed at 1 gives 2. Removing three items from 2
                    // covers indexes 2 to 4, which includes 3, so the selection is lost.
                    return (selected < e.OldStartingIndex + e.OldItems.Count) ? -1 : selected - e.OldItems.Count;
                case NotifyCollectionChangedAction.Move:
                    if (selected == e.OldStartingIndex)
                    {
                        return e.NewStartingIndex;
                    }
                    // A move is traced as removing one item at the old index and inserting it at
                    // the new one: with selection 2, a move from 0 to 4 gives 1 and a move from 4
                    // to 0 gives 3.
                    var index = (e.OldStartingIndex < selected) ? selected - 1 : selected;
                    return (e.NewStartingIndex <= index) ? index + 1 : index;
                default:
                    // Replace, Reset and any other action drop the selection.
                    return -1;
            }
        }

        private void MaterialsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            int selected;
            lock (this)
            {
                selected = FollowSelection(selectedMaterialIndex, e);
            }

            // Listeners see the collection change before the selection update that follows it. The
            // new index is computed under the lock but applied outside it.
            MaterialsChanged?.Invoke(this, e);
            SetSelectedMaterialIndex(selected);
        }
    }
}
