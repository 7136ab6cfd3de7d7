/*
 * Keeps a list of chart monitors over a shared materials source. The first entry is the main
 * monitor and any later entries are sub-monitors, each bound to one material. Mark requests go to
 * the marker of the matching material, or to the mark-all manager. Initialize must run before most
 * members, because it creates the materials source, the main monitor and MarkAllManager. After
 * that, collection changes on the source drive the content subscriptions, the removal of
 * sub-monitors whose material is gone, and the CanSaveAllContents flag. Shared state is guarded by
 * lock(this), and monitor events are raised after the lock is released.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.SRD;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit.Extensions.UInt16;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Subclasses supply the materials source, the save task and the default output directory, and
    /// may override how monitors and the mark-all source are created.
    /// </summary>
    internal abstract class RFChartManager : ObservableObject, IRFChartManager, Sony.WirelessStudio.Toolkit.IInitialize, GalaSoft.MvvmLight.ICleanup
    {
        /// <summary>
        /// Resolves the configuration from the service locator and passes it to the main
        /// constructor.
        /// </summary>
        internal RFChartManager()
            : this(ServiceLocator.GetInstance<IConfiguration>())
        {}

        /// <summary>
        /// Throws ArgumentNullException for a null configuration, then creates the empty
        /// collections that the other members use before Initialize runs.
        /// </summary>
        internal RFChartManager(IConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            Configuration = configuration;
            InternalMonitors = new List<RFChartMonitor>();
            TaskContainer = new TaskContainer<ITask<ITaskResult>>();
            Contents = new List<IRFChartContent>();

            // Passes the latest SRD format version to the CSV document type as its upper and lower
            // bytes.
            ushort version = SRDFormatVersion.Latest.Value;
            RFChartCSVDocument.SetVersion(version.GetUpperByte(), version.GetLowerByte());
        }

        /// <summary>
        /// The entry at index 0 is treated as the main monitor by GetMainMonitor, so new monitors
        /// are appended and exchanges never involve the main one.
        /// </summary>
        private List<RFChartMonitor> InternalMonitors { get; }
        /// <summary>
        /// Null until Initialize assigns it, so members that read it require Initialize first.
        /// </summary>
        protected IRFChartMaterialsSource MaterialsSource { get; set; }
        /// <summary>
        /// Read and written only inside lock(this) through the CanSaveAllContents property.
        /// </summary>
        private bool canSaveAllContents = false;
        /// <summary>
        /// Runs the save-all task, and its ExecuteTask result decides whether SaveAllContents
        /// returns the real task or the error task.
        /// </summary>
        protected TaskContainer<ITask<ITaskResult>> TaskContainer { get; }
        protected IConfiguration Configuration { get; }

        public virtual void Initialize()
        {
            // The source is created and subscribed before the main monitor exists, so collection
            // changes from then on reach this manager.
            MaterialsSource = CreateMaterialsSource();
            MaterialsSource.CollectionChanged += MaterialsSource_CollectionChanged;

            // The main chart has not MarkAll yet, and it will switch sample sources later.
            RFChartMonitor mainMonitor = CreateMainMonitor(MaterialsSource);
            // A subclass may return null here, and then there is no main monitor: CanAddMonitor
            // stays false and AddMonitor returns early.
            if (mainMonitor != null)
            {
                InternalMonitors.Add(mainMonitor);
            }

            // Built last, from the virtual hook, so a subclass can give mark-all a different
            // materials source than the main monitor's.
            MarkAllManager = new RFChartMarkAllManager(GetMaterialsSourceForMarkAll());
        }

        protected abstract IRFChartMaterialsSource CreateMaterialsSource();

        /// <summary>
        /// By default, mark-all works over the same source as the main monitor.
        /// </summary>
        protected virtual IRFChartMaterialsSource GetMaterialsSourceForMarkAll()
        {
            return MaterialsSource;
        }

        public virtual void Cleanup()
        {
            // Unsubscribing first means that changes raised while the source is cleaned up below
            // no longer reach this manager.
            MaterialsSource.CollectionChanged -= MaterialsSource_CollectionChanged;

            // Detaches the sample handlers from every tracked content before the monitors and the
            // source are cleaned up.
            ClearContents();

            CleanupUtility.Cleanup(InternalMonitors);
            CleanupUtility.Cleanup(MaterialsSource);
        }

        public IEnumerable<IRFChartMonitor> Monitors
        {
            get
            {
                // Returns an array copy, so callers can enumerate it while monitors are added or
                // removed.
                lock (this)
                {
                    return InternalMonitors.ToArray();
                }
            }
        }

        public IRFChartMonitor MainMonitor
        {
            get
            {
                lock (this)
                {
                    return GetMainMonitor();
                }
            }
        }

        /// <summary>
        /// True only when the monitor count is below MaxNumberOfMonitors, a main monitor exists and
        /// that monitor has a selection (SelectedMaterialIndex other than -1).
        /// </summary>
        public bool CanAddMonitor
        {
            get
            {
                lock (this)
                {
                    if (InternalMonitors.Count >= RFChartConstants.MaxNumberOfMonitors)
                    {
                        return false;
                    }

                    RFChartMonitor monitor = GetMainMonitor();
                    if (monitor == null)
                    {
                        return false;
                    }
                    if (monitor.SelectedMaterialIndex == -1)
                    {
                        return false;
                    }

                    return true;
                }
            }
        }

        /// <summary>
        /// Creates a sub-monitor for the material selected on the main monitor, and returns with no
        /// event when nothing is selected.
        /// </summary>
        public void AddMonitor()
        {
            RFChartMonitor monitor = null;

            lock (this)
            {
                IRFChartMaterial selectedMaterial = FindSelectedMaterialOnMainMonitor();
                if (selectedMaterial == null)
                {
                    return;
                }

                monitor = CreateSubMonitor(selectedMaterial);
                InternalMonitors.Add(monitor);
            }

            // Raised outside the lock, so handlers can call back into this manager.
            RaiseMonitorAdded(monitor);
        }

        public event EventHandler<RFChartMonitorCollectionChangedEventArgs> MonitorAdded;

        /// <summary>
        /// The main monitor is never removable, and any other monitor is removable only if this
        /// manager holds that same instance.
        /// </summary>
        public bool CanRemoveMonitor(IRFChartMonitor monitor)
        {
            if (monitor == null)
            {
                return false;
            }
            if (monitor.IsMainMonitor)
            {
                return false;
            }

            lock (this)
            {
                // Compares by reference, so only the exact instance held in the list matches.
                int foundIndex = InternalMonitors.FindIndex(delegate(RFChartMonitor x) { return x == monitor; });
                return foundIndex != -1;
            }
        }

        public void RemoveMonitor(IRFChartMonitor monitor)
        {
            lock (this)
            {
                int foundIndex = InternalMonitors.FindIndex(delegate(RFChartMonitor x) { return x == monitor; });
                if (foundIndex == -1)
                {
                    // A monitor that is not in the list is ignored, with no event and no cleanup.
                    return;
                }

                InternalMonitors.RemoveAt(foundIndex);
            }

            // The event fires before the monitor is cleaned up, so handlers still see it intact.
            if (MonitorRemoved != null)
            {
                MonitorRemoved(this, new RFChartMonitorCollectionChangedEventArgs(monitor));
            }
            CleanupUtility.Cleanup(monitor);
        }

        public event EventHandler<RFChartMonitorCollectionChangedEventArgs> MonitorRemoved;

        public bool CanExchangeMonitors(int index1, int index2)
        {
            lock (this)
            {
                return InternalCanExchangeMonitors(index1, index2);
            }
        }

		/// <summary>
		/// Swaps two sub-monitors in place and then raises MonitorExchanged with the two indexes;
		/// invalid pairs return silently.
		/// </summary>
		public void ExchangeMonitors(int index1, int index2)
        {
            lock (this)
            {
                if (!InternalCanExchangeMonitors(index1, index2))
                {
                    return;
                }

                RFChartMonitor m1 = InternalMonitors[index1];
                RFChartMonitor m2 = InternalMonitors[index2];

                // To avoid exceptions because ListBoxItem has Focus and is being removed
                m1.OccurrenceSelection.Clear();
                m2.OccurrenceSelection.Clear();

                // Swaps the two positions, so the list keeps its length and the main monitor keeps
                // index 0.
                InternalMonitors[index1] = m2;
                InternalMonitors[index2] = m1;
            }

            if (MonitorExchanged != null)
            {
                MonitorExchanged(this, new RFChartMonitorExchangedEventArgs(index1, index2));
            }
        }

        public event EventHandler<RFChartMonitorExchangedEventArgs> MonitorExchanged;

        /// <summary>
        /// Snapshot of the source's materials, copied under the lock.
        /// </summary>
        public IEnumerable<IRFChartMaterial> Materials
        {
            get
            {
                lock (this)
                {
                    return MaterialsSource.Materials.ToArray();
                }
            }
        }

        public bool CanSaveAllContents
        {
            get
            {
                lock (this)
                {
                    return canSaveAllContents;
                }
            }
            // The compare and the write happen under the lock, but the notification is raised
            // after it, and only when the value actually changed.
            protected set
            {
                bool hasChanged = false;

                lock (this)
                {
                    if (canSaveAllContents != value)
                    {
                        canSaveAllContents = value;
                        hasChanged = true;
                    }
                }

                if (hasChanged)
                {
                    RaisePropertyChanged("CanSaveAllContents");
                }
            }
        }

        /// <summary>
        /// Throws for a null folder. Otherwise it builds the task and hands the container a
        /// delegate that starts it asynchronously and returns it.
        /// </summary>
        public virtual ITask<ITaskResult> SaveAllContents(string folderPath, bool dirtyContentOnly)
        {
            if (folderPath == null)
            {
                throw new ArgumentNullException("folderPath");
            }

            lock (this)
            {
                RFChartSaveAllContentsTask newTask = CreateSaveAllContentsTask(folderPath, dirtyContentOnly);

                if (!TaskContainer.ExecuteTask(
                    delegate
                    {
                        newTask.ExecuteAsync();
                        return newTask;
                    }))
                {
                    // When the container does not execute the delegate, callers get
                    // PseudoTaskConstants.ErrorTask instead of the new task.
                    return PseudoTaskConstants.ErrorTask;
                }

                return newTask;
            }
        }

        public abstract string GetDefaultOutputDirectory();

        protected abstract RFChartSaveAllContentsTask CreateSaveAllContentsTask(string folderPath, bool dirtyContentOnly);

        /// <summary>
        /// Stops at the first dirty content. Materials whose content does not implement the
        /// internal interface are skipped, and an empty source gives false.
        /// </summary>
        public bool DirtyContentExists
        {
            get
            {
                lock (this)
                {
                    foreach (IRFChartMaterial material in MaterialsSource.Materials)
                    {
                        Internal.IRFChartContent content = material.Content as Internal.IRFChartContent;
                        if (content == null)
                        {
                            continue;
                        }

                        if (content.IsDirty)
                        {
                            return true;
                        }
                    }

                    return false;
                }
            }
        }

        /// <summary>
        /// Throws on null content, unlike FindMarker, which returns null; it checks only the normal
        /// marker type.
        /// </summary>
        public bool CanAddMark(IRFChartContent content)
        {
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            lock (this)
            {
                return CanAddMark(content, RFChartMarkType.Normal);
            }
        }

        /// <summary>
        /// Adds a mark through the normal marker of the material owning this content; when no
        /// material matches, it only logs and returns.
        /// </summary>
        public void AddMark(IRFChartContent content, string description)
        {
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            lock (this)
            {
                Internal.IRFChartMarker marker = FindMarkerFor(content, RFChartMarkType.Normal);
                if (marker == null)
                {
                    Log.Debug("@ERROR Marker not found");
                    return;
                }

                marker.AddMark(description);
            }
        }

        /// <summary>
        /// Same as the overload above, but the mark gets the given time.
        /// </summary>
        public void AddMark(IRFChartContent content, string description, DateTime dateTime)
        {
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            lock (this)
            {
                Internal.IRFChartMarker marker = FindMarkerFor(content, RFChartMarkType.Normal);
                if (marker == null)
                {
                    Log.Debug("@ERROR Marker not found");
                    return;
                }

                marker.AddMark(description, dateTime);
            }
        }

        public bool CanAddMarkToSomeContents()
        {
            // AddMarkToAllContents can be executed if AddMark can be executed to some contents(materials).
            IReadOnlyList<IRFChartMaterial> materials = MaterialsSource.Materials;
            lock (this)
            {
                // Stops at the first content that accepts a normal mark. An empty source gives
                // false.
                foreach (var material in materials)
                {
                    if (CanAddMark(material.Content))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Delegates to MarkAllManager, which exists only after Initialize.
        /// </summary>
        public bool CanAddMarkToAllContents(DateTime dateTime)
        {
            return MarkAllManager.CanAddMark(dateTime);
        }

        public void AddMarkToAllContents(string description)
        {
            MarkAllManager.AddMark(description);
        }

        public void AddMarkToAllContents(string description, DateTime dateTime)
        {
            MarkAllManager.AddMark(description, dateTime);
        }

        public IRFChartMarker FindMarker(IRFChartContent content)
        {
            if (content == null)
            {
                return null;
            }

            lock (this)
            {
                return FindMarkerFor(content, RFChartMarkType.Normal);
            }
        }

        /// <summary>
        /// A normal mark resolves to the marker of the material whose content holds it. A mark-all
        /// mark resolves to MarkAllManager itself. Any other type gives null.
        /// </summary>
        public IRFChartMarker FindMarkerFor(IRFChartMark mark)
        {
            if (mark == null)
            {
                return null;
            }

            lock (this)
            {
                switch (mark.Type)
                {
                    case RFChartMarkType.Normal:
                        return FindNormalMarkerFor(mark);
                    case RFChartMarkType.MarkAll:
                        return MarkAllManager;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Returns null before Initialize, since MarkAllManager is assigned there.
        /// </summary>
        public IRFChartMarker GetMarkAllMarker()
        {
            return MarkAllManager;
        }

        /// <summary>
        /// Throws on null content, and returns false when no material owns the content.
        /// </summary>
        public bool MarkCountIsUpToLimit(IRFChartContent content)
        {
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            lock (this)
            {
                Internal.IRFChartMarker marker = FindMarkerFor(content, RFChartMarkType.Normal);
                if (marker == null)
                {
                    Log.Debug("@ERROR Marker not found");
                    return false;
                }

                return marker.MarkCountIsUpToLimit();
            }
        }

        public bool MarkAllCountIsUpToLimit()
        {
            lock (this)
            {
                return MarkAllManager.MarkCountIsUpToLimit();
            }
        }

        /// <summary>
        /// Both mark types share the same limit, and any other enum value throws ArgumentException.
        /// </summary>
        public int GetMaximumNumberOfMarks(RFChartMarkType markType)
        {
            switch (markType)
            {
                case RFChartMarkType.Normal:
                case RFChartMarkType.MarkAll:
                    return RFChartConstants.MaxNumberOfMarks;
                default:
                    throw new ArgumentException("Invalid RFChartMarkType");
            }
        }

        /// <summary>
        /// Gives null when the list is empty, otherwise the first entry. Callers in this class call
        /// it while holding the lock.
        /// </summary>
        protected RFChartMonitor GetMainMonitor()
        {
            if (InternalMonitors.Count <= 0)
            {
                return null;
            }

            return InternalMonitors[0];
        }

        /// <summary>
        /// Gives null when there is no main monitor; otherwise it gives that monitor's current
        /// selection.
        /// </summary>
        protected IRFChartMaterial FindSelectedMaterialOnMainMonitor()
        {
            RFChartMonitor monitor = GetMainMonitor();
            if (monitor == null)
            {
                return null;
            }

            return monitor.SelectedMaterial;
        }

        /// <summary>
        /// Finds the first material whose content is this same instance and that implements the
        /// internal interface. A match that lacks the interface is skipped, and the search goes on.
        /// No match gives null.
        /// </summary>
        private Internal.IRFChartMarker FindMarkerFor(IRFChartContent content, RFChartMarkType markType)
        {
            foreach (IRFChartMaterial material in MaterialsSource.Materials)
            {
                if (material.Content != content)
                {
                    continue;
                }
                Internal.IRFChartMaterial internalMaterial = material as Internal.IRFChartMaterial;
                if (internalMaterial == null)
                {
                    continue;
                }

                return internalMaterial.GetMarker(markType);
            }

            return null;
        }

        protected virtual RFChartMonitor CreateMainMonitor(IRFChartMaterialsSource materialsSource)
        {
            // The main monitor sees the whole shared source, so its material list follows the
            // source's changes.
            return new RFChartMonitor(true, materialsSource);
        }

		protected virtual RFChartMonitor CreateSubMonitor(IRFChartMaterial material)
        {
            // A sub-monitor gets a fixed source holding exactly one material, which is the shape
            // SubMonitorIsFor checks for when materials are removed.
            return new RFChartMonitor(false, new RFChartFixedMaterialsSource(new[] { material }));
        }

        /// <summary>
        /// Unlike the public AddMonitor, this checks CanAddMonitor first and reports refusal as
        /// false. The nested lock on the same object is allowed, because the lock is re-entrant.
        /// </summary>
        protected bool AddMonitor(RFChartMonitor monitor)
        {
            if (monitor == null)
            {
                throw new ArgumentNullException("monitor");
            }

            lock (this)
            {
                if (!CanAddMonitor)
                {
                    return false;
                }

                InternalMonitors.Add(monitor);
            }

            RaiseMonitorAdded(monitor);
            return true;
        }

        /// <summary>
        /// Example with three monitors, where index 0 is the main one: (1,2) passes; (0,2) fails
        /// because index 0 is main; (2,3) fails because 3 is out of range; (1,1) fails because the
        /// indexes are equal.
        /// </summary>
        private bool InternalCanExchangeMonitors(int index1, int index2)
        {
            if (index1 == index2)
            {
                return false;
            }
            if (index1 < 0)
            {
                return false;
            }
            if (InternalMonitors.Count <= index1)
            {
                return false;
            }
            if (index2 < 0)
            {
                return false;
            }
            if (InternalMonitors.Count <= index2)
            {
                return false;
            }
            if (InternalMonitors[index1].IsMainMonitor)
            {
                return false;
            }
            if (InternalMonitors[index2].IsMainMonitor)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gathers the sub-monitors bound to each removed material under the lock, then raises
        /// MonitorRemoved and cleans up each one outside it.
        /// </summary>
        private void RemoveUnnecessarySubMonitors(System.Collections.IList removedMaterials)
        {
            var removedMonitors = new List<RFChartMonitor>();

            lock (this)
            {
                foreach (object material in removedMaterials)
                {
                    // An item that is not an IRFChartMaterial becomes null here, so it can match
                    // no single-material sub-monitor.
                    foreach (RFChartMonitor monitor in FindUnnecessarySubMonitors(material as IRFChartMaterial))
                    {
                        InternalMonitors.Remove(monitor);
                        removedMonitors.Add(monitor);
                    }
                }
            }

            foreach (RFChartMonitor monitor in removedMonitors)
            {
                if (MonitorRemoved != null)
                {
                    MonitorRemoved(this, new RFChartMonitorCollectionChangedEventArgs(monitor));
                }
                CleanupUtility.Cleanup(monitor);
            }
        }

        /// <summary>
        /// Removes every monitor except the main one, raising MonitorRemoved and cleaning up each
        /// in list order.
        /// </summary>
        private void RemoveAllSubMonitors()
        {
            var removedMonitors = new List<RFChartMonitor>();

            lock (this)
            {
                // Only the removal candidates are collected here, because removing from
                // InternalMonitors while enumerating it would throw.
                foreach (RFChartMonitor monitor in InternalMonitors)
                {
                    if (monitor.IsMainMonitor)
                    {
                        continue;
                    }

                    removedMonitors.Add(monitor);
                }
            }

            foreach (RFChartMonitor monitor in removedMonitors)
            {
                InternalMonitors.Remove(monitor);
                if (MonitorRemoved != null)
                {
                    MonitorRemoved(this, new RFChartMonitorCollectionChangedEventArgs(monitor));
                }
                CleanupUtility.Cleanup(monitor);
            }
        }

        protected void RaiseMonitorAdded(IRFChartMonitor monitor)
        {
            if (MonitorAdded != null)
            {
                MonitorAdded(this, new RFChartMonitorCollectionChangedEventArgs(monitor));
            }
        }

        /// <summary>
        /// Replace and Move actions fall through the switch, so they change no subscriptions and no
        /// monitors.
        /// </summary>
        protected virtual void OnMaterialsSourceCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    OnMaterialsSourceCollectionAdded(e);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    OnMaterialsSourceCollectionRemoved(e);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    OnMaterialsSourceCollectionReset(e);
                    break;
            }
        }

        /// <summary>
        /// Subscribes to the sample events of each new material's content, skipping null and
        /// already tracked contents, and then recomputes the save flag.
        /// </summary>
        protected virtual void OnMaterialsSourceCollectionAdded(NotifyCollectionChangedEventArgs e)
        {
            lock (this)
            {
                foreach (object tmp in e.NewItems)
                {
                    IRFChartMaterial material = tmp as IRFChartMaterial;
                    AddContentIfNotExist(material.Content);
                }
            }

            UpdateCanSaveAllContents();
        }

        /// <summary>
        /// Detaches the removed contents, drops the sub-monitors bound to the removed materials,
        /// and then recomputes the save flag, in that order.
        /// </summary>
        protected virtual void OnMaterialsSourceCollectionRemoved(NotifyCollectionChangedEventArgs e)
        {
            lock (this)
            {
                foreach (object tmp in e.OldItems)
                {
                    IRFChartMaterial material = tmp as IRFChartMaterial;
                    RemoveContentIfExist(material.Content);
                }
            }

            RemoveUnnecessarySubMonitors(e.OldItems);
            UpdateCanSaveAllContents();
        }

        /// <summary>
        /// A reset carries no old items, so all content subscriptions and all sub-monitors are
        /// dropped, whatever the source now holds.
        /// </summary>
        protected virtual void OnMaterialsSourceCollectionReset(NotifyCollectionChangedEventArgs e)
        {
            ClearContents();
            RemoveAllSubMonitors();
            UpdateCanSaveAllContents();
        }

        /// <summary>
        /// The contents whose SampleAdded and SamplesCleared events this manager handles. Keeping
        /// this list stops a content being subscribed twice and allows a full unsubscribe.
        /// </summary>
        private List<IRFChartContent> Contents { get; }

        /// <summary>
        /// True when any material's content has at least one sample. For example, sample counts 0,
        /// 0 and 3 give true, and an empty source gives false. The property setter locks and
        /// notifies.
        /// </summary>
        protected void UpdateCanSaveAllContents()
        {
            bool canSave = false;

            IReadOnlyList<IRFChartMaterial> materials = MaterialsSource.Materials;
            foreach (IRFChartMaterial material in materials)
            {
                if (material.Content.NumberOfSamples > 0)
                {
                    canSave = true;
                    break;
                }
            }

            CanSaveAllContents = canSave;
        }

        /// <summary>
        /// Ignores null and duplicates, so each content carries at most one pair of handlers from
        /// this manager.
        /// </summary>
        private void AddContentIfNotExist(IRFChartContent content)
        {
            if (content == null)
            {
                return;
            }
            if (Contents.Contains(content))
            {
                return;
            }

            Contents.Add(content);
            content.SampleAdded += Content_SampleAdded;
            content.SamplesCleared += Content_SamplesCleared;
        }

        private void RemoveContentIfExist(IRFChartContent content)
        {
            if (content == null)
            {
                return;
            }

            // Handlers are detached only when the content was actually tracked, so removing an
            // unknown content does nothing.
            if (Contents.Remove(content))
            {
                content.SampleAdded -= Content_SampleAdded;
                content.SamplesCleared -= Content_SamplesCleared;
            }
        }

        /// <summary>
        /// Detaches every handler before clearing the list, because once the list is cleared the
        /// subscribed contents are no longer known.
        /// </summary>
        private void ClearContents()
        {
            foreach (IRFChartContent content in Contents)
            {
                content.SampleAdded -= Content_SampleAdded;
                content.SamplesCleared -= Content_SamplesCleared;
            }

            Contents.Clear();
        }

        protected virtual void OnContentSampleAdded(IRFChartContent content, RFChartSampleAddedEventArgs e)
        {
            // Samples added while flushing leave the save flag alone.
            if (!e.IsFlushing)
            {
                UpdateCanSaveAllContents();
            }

            // Only a sample at index 0 triggers the mark-all notification; samples at higher
            // indexes do not.
            if (e.Index == 0)
            {
                // Execute CanAddMark when a sample is added.
                MarkAllManager.RaiseCanAddMarkChanged();
            }
        }

        /// <summary>
        /// Clearing samples can drop the last sample, so both the save flag and the mark-all state
        /// are refreshed.
        /// </summary>
        protected virtual void OnContentSampleCleared()
        {
            UpdateCanSaveAllContents();
            // Execute CanAddMark when all the samples have been cleared.
            MarkAllManager.RaiseCanAddMarkChanged();
        }

        /// <summary>
        /// Scans materials implementing the internal interface for one whose content's Marks holds
        /// this mark, and returns that material's normal marker. No match gives null.
        /// </summary>
        private IRFChartMarker FindNormalMarkerFor(IRFChartMark mark)
        {
            if (mark == null)
            {
                return null;
            }

            foreach (IRFChartMaterial material in MaterialsSource.Materials)
            {
                var internalMaterial = material as Internal.IRFChartMaterial;
                if (internalMaterial == null)
                {
                    continue;
                }

                if (internalMaterial.Content.Marks.Contains(mark))
                {
                    return internalMaterial.GetMarker(RFChartMarkType.Normal);
                }
            }

            return null;
        }

        /// <summary>
        /// Assigned in Initialize and used both as the mark-all marker and as the source of
        /// mark-all limits.
        /// </summary>
        protected RFChartMarkAllManager MarkAllManager { get; set; }

        /// <summary>
        /// Throws on null content. A missing marker is logged with its type and reported as false.
        /// </summary>
        private bool CanAddMark(IRFChartContent content, RFChartMarkType markType)
        {
            if (content == null)
            {
                throw new ArgumentNullException("content");
            }

            Internal.IRFChartMarker marker = FindMarkerFor(content, markType);
            if (marker == null)
            {
                Log.DebugFormat("@ERROR Marker ({0}) not found", markType);
                return false;
            }

            return marker.CanAddMark();
        }

        /// <summary>
        /// Forwards to the virtual handler, so subclasses can change how collection changes are
        /// processed.
        /// </summary>
        private void MaterialsSource_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnMaterialsSourceCollectionChanged(e);
        }

        private void Content_SampleAdded(object sender, RFChartSampleAddedEventArgs e)
        {
            // The sender is cast to content and may arrive as null if it is not one.
            OnContentSampleAdded(sender as IRFChartContent, e);
        }

        private void Content_SamplesCleared(object sender, EventArgs e)
        {
            OnContentSampleCleared();
        }

        /// <summary>
        /// ToArray builds the result now, because the caller removes these monitors from
        /// InternalMonitors. A lazy Where would throw once the list changed mid-enumeration.
        /// </summary>
        private IEnumerable<RFChartMonitor> FindUnnecessarySubMonitors(IRFChartMaterial material)
        {
            return InternalMonitors
                .Where(delegate(RFChartMonitor monitor)
                {
                    if (monitor.IsMainMonitor)
                    {
                        return false;
                    }
                    if (!SubMonitorIsFor(monitor, material))
                    {
                        return false;
                    }

                    return true;
                })
                .ToArray();
        }

        /// <summary>
        /// Matches only monitors with exactly one material, and that material must be this same
        /// instance by reference. The main monitor's source, holding several materials, never
        /// matches.
        /// </summary>
        private static bool SubMonitorIsFor(RFChartMonitor subMonitor, IRFChartMaterial material)
        {
            IEnumerable<IRFChartMaterial> materials = subMonitor.Materials;
            if (materials.Count() != 1)
            {
                return false;
            }
            return materials.ElementAt(0) == material;
        }

        /// <summary>
        /// Logger for this type, used for the missing-marker debug messages.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
