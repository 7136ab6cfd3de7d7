/*
 * Keeps an ordered list of chart materials behind lock(this) and reports each change as a
 * CollectionChanged event plus a NumberOfMaterials property change. Every mutator edits the list
 * inside the lock and wraps the notifications in delegates. These are raised at once after the
 * lock is released, or appended to a caller-supplied collection so the caller can raise them later
 * in the order added. Removed materials move to a second list with its own lock and wait there
 * until CleanupUnnecessaryMaterials cleans them. RFChartFixedMaterialsSource is a separate source
 * holding a copy of its input, which none of its members change.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models
{
    internal abstract class RFChartMaterialsSourceBase : ObservableObject, IRFChartMaterialsSource
    {
        internal RFChartMaterialsSourceBase()
        {
            InternalMaterials = new List<IRFChartMaterial>();
            UnnecessaryMaterials = new List<IRFChartMaterial>();
        }

        /// <summary>
        /// Materials removed earlier are cleaned first, under the UnnecessaryMaterials lock, and
        /// then the current materials under lock(this). The current materials stay in the list
        /// after they are cleaned.
        /// </summary>
        public virtual void Cleanup()
        {
            CleanupUnnecessaryMaterials();

            lock (this)
            {
                InternalMaterials.ForEach(x => CleanupMaterial(x));
            }
        }

        public int NumberOfMaterials
        {
            get
            {
                lock (this)
                {
                    return InternalMaterials.Count;
                }
            }
        }

        public IReadOnlyList<IRFChartMaterial> Materials
        {
            get
            {
                lock (this)
                {
                    // ToArray returns a snapshot, so callers can enumerate it after the lock is
                    // released while other threads keep changing the list.
                    return InternalMaterials.ToArray();
                }
            }
        }
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private List<IRFChartMaterial> InternalMaterials { get; }

        private List<IRFChartMaterial> UnnecessaryMaterials { get; }

        /// <summary>
        /// startingIndex is the count before the add, which is the new item's position: with 3
        /// materials it is 3. If changeEvents is given, nothing is raised here, and the caller must
        /// invoke the delegates, collection change first and then the property change.
        /// </summary>
        protected void AddMaterial(IRFChartMaterial material, ICollection<System.Action> changeEvents = null)
        {
            if (material == null)
            {
                throw new System.ArgumentNullException("material");
            }

            int startingIndex = -1;

            lock (this)
            {
                startingIndex = InternalMaterials.Count;
                InternalMaterials.Add(material);
            }

            // The delegate captures material and startingIndex, so a deferred call reports the
            // values from this add even if the list has changed since.
            var ev = new System.Action(() =>
            {
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, material, startingIndex));
            });

            var p = new System.Action(() =>
            {
                RaisePropertyChanged("NumberOfMaterials");
            });

            if (changeEvents != null)
            {
                changeEvents.Add(ev);
                changeEvents.Add(p);
            }
            else
            {
                ev();
                p();
            }
        }

        protected void AddMaterials(IEnumerable<IRFChartMaterial> materials, ICollection<System.Action> changeEvents = null)
        {
            if (materials == null)
            {
                throw new System.ArgumentNullException("materials");
            }
            // An empty sequence returns without raising events. Count() enumerates materials, and
            // AddRange enumerates it again.
            if (materials.Count() <= 0)
            {
                return;
            }

            int startingIndex = -1;

            lock (this)
            {
                startingIndex = InternalMaterials.Count;
                InternalMaterials.AddRange(materials);
            }

            var ev = new System.Action(() =>
            {
                // The list given to the event is built from materials when the delegate runs, not
                // when the items were added.
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<IRFChartMaterial>(materials), startingIndex));
            });

            var p = new System.Action(() =>
            {
                RaisePropertyChanged("NumberOfMaterials");
            });

            if (changeEvents != null)
            {
                changeEvents.Add(ev);
                changeEvents.Add(p);
            }
            else
            {
                ev();
                p();
            }
        }

        /// <summary>
        /// index is not checked here. List.Insert throws for an index below 0 or above Count, and
        /// it does so before any event is built.
        /// </summary>
        protected void InsertMaterial(int index, IRFChartMaterial material, ICollection<System.Action> changeEvents = null)
        {
            if (material == null)
            {
                throw new System.ArgumentNullException("material");
            }

            lock (this)
            {
                InternalMaterials.Insert(index, material);
            }

            var ev = new System.Action(() =>
            {
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, material, index));
            });

            var p = new System.Action(() =>
            {
                RaisePropertyChanged("NumberOfMaterials");
            });

            if (changeEvents != null)
            {
                changeEvents.Add(ev);
                changeEvents.Add(p);
            }
            else
            {
                ev();
                p();
            }
        }

        /// <summary>
        /// IndexOf matches by Equals. If nothing matches, the method returns with no event, and the
        /// material is not queued for cleanup.
        /// </summary>
        protected void RemoveMaterial(IRFChartMaterial material, ICollection<System.Action> changeEvents = null)
        {
            int index = -1;

            lock (this)
            {
                index = InternalMaterials.IndexOf(material);
                if (index == -1)
                {
                    return;
                }
                InternalMaterials.RemoveAt(index);
            }

            var ev = new System.Action(() =>
            {
                // index is the material's position before removal, as the Remove action requires.
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, material, index));
            });

            var p = new System.Action(() =>
            {
                RaisePropertyChanged("NumberOfMaterials");
            });

            if (changeEvents != null)
            {
                changeEvents.Add(ev);
                changeEvents.Add(p);
            }
            else
            {
                ev();
                p();
            }

            // The removed material is not cleaned here. It waits in UnnecessaryMaterials until
            // CleanupUnnecessaryMaterials runs.
            lock (UnnecessaryMaterials)
            {
                UnnecessaryMaterials.Add(material);
            }
        }

        /// <summary>
        /// index is not checked. The list indexer throws for an index out of range, before anything
        /// is removed or raised.
        /// </summary>
        protected void RemoveMaterialAt(int index, ICollection<System.Action> changeEvents = null)
        {
            IRFChartMaterial material = null;

            lock (this)
            {
                material = InternalMaterials[index];
                InternalMaterials.RemoveAt(index);
            }

            var ev = new System.Action(() =>
            {
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, material, index));
            });

            var p = new System.Action(() =>
            {
                RaisePropertyChanged("NumberOfMaterials");
            });

            if (changeEvents != null)
            {
                changeEvents.Add(ev);
                changeEvents.Add(p);
            }
            else
            {
                ev();
                p();
            }

            lock (UnnecessaryMaterials)
            {
                UnnecessaryMaterials.Add(material);
            }
        }

        protected void RemoveMaterials(int index, int count, ICollection<System.Action> changeEvents = null)
        {
            List<IRFChartMaterial> removedMaterials = null;

            lock (this)
            {
                // GetRange copies the items before RemoveRange drops them. With index 2 and count
                // 3, items 2, 3 and 4 are removed and reported as one Remove starting at 2. With
                // count 0 the events are still raised, with an empty list.
                removedMaterials = InternalMaterials.GetRange(index, count);
                InternalMaterials.RemoveRange(index, count);
            }

            var ev = new System.Action(() =>
            {
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedMaterials, index));
            });

            var p = new System.Action(() =>
            {
                RaisePropertyChanged("NumberOfMaterials");
            });

            if (changeEvents != null)
            {
                changeEvents.Add(ev);
                changeEvents.Add(p);
            }
            else
            {
                ev();
                p();
            }

            lock (UnnecessaryMaterials)
            {
                UnnecessaryMaterials.AddRange(removedMaterials);
            }
        }

        protected void RemoveAllMaterials(ICollection<System.Action> changeEvents = null)
        {
            List<IRFChartMaterial> removedMaterials = null;

            lock (this)
            {
                var count = InternalMaterials.Count;
                // An empty list returns early, so no Reset event and no property change are
                // raised.
                if (count == 0)
                {
                    return;
                }

                removedMaterials = InternalMaterials.GetRange(0, count);
                InternalMaterials.Clear();
            }

            var ev = new System.Action(() =>
            {
                // Reset carries no items. Listeners must re-read Materials.
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            });

            var p = new System.Action(() =>
            {
                RaisePropertyChanged("NumberOfMaterials");
            });

            if (changeEvents != null)
            {
                changeEvents.Add(ev);
                changeEvents.Add(p);
            }
            else
            {
                ev();
                p();
            }

            lock (UnnecessaryMaterials)
            {
                UnnecessaryMaterials.AddRange(removedMaterials);
            }
        }

        /// <summary>
        /// Both indices are checked against the current count before anything changes. newIndex is
        /// the position after removal: in [A,B,C,D], moving 0 to 2 gives [B,C,A,D].
        /// </summary>
        protected void MoveMaterial(int oldIndex, int newIndex, ICollection<System.Action> changeEvents = null)
        {
            IRFChartMaterial material = null;

            lock (this)
            {
                if (oldIndex < 0 || InternalMaterials.Count <= oldIndex)
                {
                    throw new System.ArgumentOutOfRangeException("oldIndex");
                }

                if (newIndex < 0 || InternalMaterials.Count <= newIndex)
                {
                    throw new System.ArgumentOutOfRangeException("newIndex");
                }

                // The same index is a no-op and raises nothing.
                if (oldIndex == newIndex)
                {
                    return;
                }

                material = InternalMaterials[oldIndex];
                InternalMaterials.RemoveAt(oldIndex);
                InternalMaterials.Insert(newIndex, material);
            }

            var ev = new System.Action(() =>
            {
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, material, newIndex, oldIndex));
            });

            // Only the Move event is queued or raised, because a move leaves NumberOfMaterials
            // unchanged.
            if (changeEvents != null)
            {
                changeEvents.Add(ev);
            }
            else
            {
                ev();
            }

        }

        /// <summary>
        /// Cleans every queued material but leaves them in the list. A second call cleans the same
        /// materials again unless RemoveUnnecessaryMaterials runs in between.
        /// </summary>
        protected void CleanupUnnecessaryMaterials()
        {
            lock (UnnecessaryMaterials)
            {
                UnnecessaryMaterials.ForEach(x => CleanupMaterial(x));
            }
        }

        /// <summary>
        /// Override point for per-material cleanup. By default it passes the material to
        /// CleanupUtility.Cleanup.
        /// </summary>
        protected virtual void CleanupMaterial(IRFChartMaterial material)
        {
            CleanupUtility.Cleanup(material);
        }
        /// <summary>
        /// Drops the queued references without cleaning them. Call it after
        /// CleanupUnnecessaryMaterials so cleaned materials are not kept.
        /// </summary>
        protected void RemoveUnnecessaryMaterials()
        {
            UnnecessaryMaterials.Clear();
        }
    }

    internal class RFChartFixedMaterialsSource : IRFChartMaterialsSource
    {
        internal RFChartFixedMaterialsSource(IEnumerable<IRFChartMaterial> materials)
        {
            // The sequence is copied once at construction, so later changes to the caller's
            // collection do not show here.
            Materials = new List<IRFChartMaterial>(materials);
        }

        public int NumberOfMaterials
        {
            get { return Materials.Count; }
        }

        public IReadOnlyList<IRFChartMaterial> Materials { get; }

        public event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
