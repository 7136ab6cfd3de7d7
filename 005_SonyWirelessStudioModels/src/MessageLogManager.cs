using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// This class manages logging of event log and AlertCatalog updating.
    /// </summary>
    public class MessageLogManager : ObservableObject, IMessageLogManager
    {
        /// <summary>
        /// Helper object for data of message list appeared in the "Message Log" view
        /// </summary>
        public class MessageLogRowDataWithSubMessages
        {
            /// <summary>
            /// Class construction 
            /// </summary>
            /// <param name="mainRowData">Data for the message to be displayed in the list</param>
            /// <param name="subMessagesData">Data for the sub-message of the message line </param>
            public MessageLogRowDataWithSubMessages(MessageLogRowData mainRowData, List<MessageLogRowData> subMessagesData)
            {
                this.MainRowData = mainRowData;
                this.SubMessagesData = subMessagesData;
            }

            public MessageLogRowData MainRowData
            {
                get;
                private set;
            }

            public DateTime DateTime
            {
                get { return MainRowData.DateTime; }
            }

            public string DeviceString
            {
                get { return MainRowData.DeviceString; }
            }

            public string MainEventString
            {
                get { return MainRowData.EventString; }
            }

            public List<MessageLogRowData> SubMessagesData
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Dedicated type class for MessageLogRowData and IMessageLogItem.
        /// </summary>
        public class MessageLogRowDataWithLogItem
        {
            /// <summary>
            /// Constructor of MessageLogRowDataWithLogItem
            /// </summary>
            public MessageLogRowDataWithLogItem(MessageLogRowData rowData, IMessageLogItem logItem)
            {
                RowData = rowData;
                LogItem = logItem;
            }

            public MessageLogRowData RowData
            {
                get;
                set;
            }

            public DateTime DateTime
            {
                get { return RowData.DateTime; }
            }

            public string DeviceString
            {
                get
                {
                    return this.RowData.DeviceString;
                }
                set
                {
                    this.RowData.DeviceString = value;
                }
            }

            public string EventString
            {
                get { return RowData.EventString; }
            }

            public IMessageLogItem LogItem
            {
                get;
                private set;
            }
        }

        #region Constructor 

        /// <summary>
        /// constructor
        /// </summary>
        /// <param name="deviceRepository"></param>
        public MessageLogManager(IDeviceRepository deviceRepository)
        {
            if (deviceRepository == null)
            {
                throw new ArgumentNullException("deviceRepository");
            }
            // The lists are created before the repository handlers are attached at the end, so a
            // notification never finds them null.
            DisplayRowDataList = new List<IMessageLogRowData>();
            EventLogRowDataList = new List<MessageLogRowDataWithSubMessages>();
            UnsolvedProblemsRowDataList = new List<MessageLogRowDataWithLogItem>();

            EventLogSortRule = new MessageLogSortRule();
            UnsolevedProblemSortRule = new MessageLogSortRule();

            EventLogRepository = new EventLogRepository();
            DeviceAlertCatalog = new DeviceAlertCatalog();
            AlertLogRepository = new AlertLogRepository(DeviceAlertCatalog);
            DeviceAlertCatalogUpdater = new DeviceAlertCatalogUpdater(DeviceAlertCatalog, deviceRepository);

            EventLogCollector = new EventLogCollector(this.EventLogRepository, this.AlertLogRepository);
            // Handlers are attached only after EventLogCollector is built, so items the collector
            // stores while being set up raise no row events here.
            EventLogRepository.ItemsChanged += EventLogItems_CollectionChanged;
            AlertLogRepository.ItemsChanged += AlertLogItems_CollectionChanged;
        }
        #endregion

        #region Implementation of IMessageLogManager properties

        private EventLogRepository EventLogRepository
        {
            get;
        }

        private AlertLogRepository AlertLogRepository
        {
            get;
        }

        private DeviceAlertCatalog DeviceAlertCatalog
        {
            get;
        }

        private DeviceAlertCatalogUpdater DeviceAlertCatalogUpdater
        {
            get;
        }

        private EventLogCollector EventLogCollector
        {
            get;
        }

        private List<IMessageLogRowData> DisplayRowDataList
        {
            get;
            set;
        }

        /// <summary>
        /// The class to save data in order to display the "Event Log".
        /// Saved items order are the same with EventLogRepository
        /// The number of saved items are same with EventLogRepository.
        /// </summary>
        private List<MessageLogRowDataWithSubMessages> EventLogRowDataList
        {
            get;
            set;
        }

        /// <summary>
        /// The class to save data in order to display the "Unsolved problems".
        /// Saved items order are the same with AlertLogRepository
        /// </summary>
        private List<MessageLogRowDataWithLogItem> UnsolvedProblemsRowDataList
        {
            get;
            set;
        }

        /// <summary>
        /// Instance to keep the sorting rule of Event Log.
        /// This class needs to karp this data even if the display mode changes.
        /// </summary>
        public MessageLogSortRule EventLogSortRule
        {
            get;
            set;
        }

        /// <summary>
        /// Instance to keep the sorting rule of Unsolved Problems.
        /// This class needs to karp this data even if the display mode changes.
        /// </summary>
        public MessageLogSortRule UnsolevedProblemSortRule
        {
            get;
            set;
        }

        private MessageLogDisplayModeType currentDisplayMode;
        /// <summary>
        /// This property shows whether each data are displayed in event log mode or in unresolved problems mode.
        /// Row data could be changed form one mode's to the other modes data, even if new message save events occur.
        /// </summary>
        public MessageLogDisplayModeType CurrentDisplayMode
        {
            get
            {
                return currentDisplayMode;
            }
            set
            {
                if (this.currentDisplayMode != value)
                {
                    // Notice "All clear" first.
                    RowDataCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

                    this.currentDisplayMode = value;

                    if (value == MessageLogDisplayModeType.EventLog)
                    {
                        ExpandEventLogDataForDisplay();
                    }
                    else
                    {
                        ExpandUnsolvedProblemDataForDisplay();
                    }

                    // Request redraw
                    RowDataCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, DisplayRowDataList));
                }
            }
        }

        private bool alertExists;
        /// <summary>
        /// This property shows whether unsolved problems item exist or not.
        /// </summary>
        public bool AlertExists
        {
            get => alertExists;
            set
            {
                if (alertExists != value)
                {
                    alertExists = value;
                    RaisePropertyChanged("AlertExists");
                }
            }
        }

        /// <summary>
        /// The event notifying that the contents of data has been modified.
        /// (Includes all type of modifications, Add / Remove / Clear)
        /// </summary>
        public event NotifyCollectionChangedEventHandler RowDataCollectionChanged;
        #endregion

        #region Implementation of IMessageLogManager methods
        private void EventLogItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        // Only single-item adds are handled; an add carrying several items or none
                        // is dropped and never reaches the row list.
                        if (e.NewItems.Count != 1)
                        {
                            return;
                        }

                        // Clear the log if the maximum number of items is reached
                        if (EventLogRowDataList.Count >= MAX_EVENTLOG_COUNT)
                        {
                            // This also clears EventLogRepository and, in event log mode, sends a
                            // Reset to the view before the Add below.
                            ClearEventLog();
                        }

                        // Modify new data to displayable format.
                        var logItem = e.NewItems[0] as IMessageLogItem;
                        // The item is not checked for null; a non-IMessageLogItem entry throws
                        // here.
                        var mainRow = new MessageLogRowData(logItem.DateTime, logItem.SourceName, logItem.Message);
                        var subRows = new List<MessageLogRowData>();
                        foreach (var message in logItem.SubMessages)
                        {
                            subRows.Add(new MessageLogRowData(message));
                        }
                        var addingRowDataWithSubMessages = new MessageLogRowDataWithSubMessages(mainRow, subRows);

                        // Store data to save data
                        lock (this)
                        {
                            EventLogRowDataList.Add(addingRowDataWithSubMessages);
                        }

                        // Sort data list
                        SortEventLogRowDataList();

                        // Set current display mode to add the data for display.
                        if (CurrentDisplayMode == MessageLogDisplayModeType.EventLog)
                        {
                            // Rebuild display list to find the position of the added row.
                            ExpandEventLogDataForDisplay();
                            // The row's position is read back from the freshly rebuilt flat list,
                            // so the index counts sub-message rows of every group above it; it is
                            // the index the view's flat list needs, not the group index.
                            var AddingPosition = DisplayRowDataList.IndexOf(mainRow);
                            {
                                var AddingNewData = new List<IMessageLogRowData>();
                                AddingNewData.Add(mainRow);
                                AddingNewData.AddRange(subRows);

                                // Request redraw
                                RowDataCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, AddingNewData, AddingPosition));
                            }
                        }
                    }
                    break;

                // A reset of the repository discards every stored group; nothing is sent to the
                // view while the unsolved list is shown.
                case NotifyCollectionChangedAction.Reset:
                    {
                        lock (this)
                        {
                            // Discard data collection
                            EventLogRowDataList.Clear();
                        }

                        // Set current display mode to clear the display data.
                        if (CurrentDisplayMode == MessageLogDisplayModeType.EventLog)
                        {
                            // Directly modify display list.
                            RowDataCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                        }
                    }
                    break;
                default:
                    break;
            }

        }

        private void AlertLogItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        if (e.NewItems == null || e.NewItems.Count != 1)
                        {
                            return;
                        }

                        // Modify new data to displayable format
                        var addingMessageLogItem = e.NewItems[0] as IMessageLogItem;
                        var rowData = new MessageLogRowData(addingMessageLogItem.DateTime, addingMessageLogItem.SourceName, addingMessageLogItem.Message);
                        var rowDataWithLogItem = new MessageLogRowDataWithLogItem(rowData, addingMessageLogItem);
                        // The log item is observed so that a later SourceName change can rename
                        // its row; the Remove case below stops observing it.
                        PropertyChangedEventHelper.Observe(rowDataWithLogItem.LogItem, MessageLogItem_PropertyChanged);

                        // Store data to save data
                        lock (this)
                        {
                            UnsolvedProblemsRowDataList.Add(rowDataWithLogItem);
                        }
                        SortUnsolvedProblemRowDataList();

                        // Add UI display data.
                        if (CurrentDisplayMode == MessageLogDisplayModeType.UnsolvedProblems)
                        {
                            // In unsolved mode the display list holds one row per alert with no
                            // sub-rows, so the group index equals the display index and the list
                            // is not rebuilt here; DisplayRowDataList is therefore not updated by
                            // this path.
                            var orderPositionDisplayList = UnsolvedProblemsRowDataList.IndexOf(rowDataWithLogItem);
                            if (orderPositionDisplayList >= 0)
                            {
                                //  Directly modify display list. instead of use ExpandUnsolvedProblemDataForDisplay.
                                // Request redraw
                                RowDataCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, rowData, orderPositionDisplayList));
                            }
                        }
                    }
                    break;
                case NotifyCollectionChangedAction.Remove:
                    {
                        if (e.OldItems == null || e.OldItems.Count != 1)
                        {
                            return;
                        }
                        IMessageLogItem removedItem = e.OldItems[0] as IMessageLogItem;
                        MessageLogRowData removedRow = null;

                        lock (this)
                        {
                            // The match is by reference to the repository item, so a Remove for an
                            // item that was never added here finds nothing and raises no event.
                            var foundData = UnsolvedProblemsRowDataList.Find(data => data.LogItem == removedItem);

                            if (foundData != null)
                            {
                                // Update current displayed data.
                                removedRow = foundData.RowData;

                                // Restore the storeages.
                                PropertyChangedEventHelper.Unobserve(foundData.LogItem, MessageLogItem_PropertyChanged);
                                UnsolvedProblemsRowDataList.Remove(foundData);
                            }
                        }

                        // Requested Redraw
                        if (CurrentDisplayMode == MessageLogDisplayModeType.UnsolvedProblems && removedRow != null)
                        {
                            // The Remove carries no index, only the row object, so the view must
                            // locate the row itself.
                            RowDataCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedRow));
                        }
                    }
                    break;
            }

            // Recomputed after every notification, including ignored ones, so AlertExists follows
            // the unsolved list's count.
            AlertExists = (UnsolvedProblemsRowDataList.Count > 0);
        }

        private void MessageLogItem_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only a device name change affects a row; other property changes are ignored.
            if (e.PropertyName == "SourceName")
            {
                var logItem = sender as IMessageLogItem;

                MessageLogRowData oldData = null;
                MessageLogRowData newData = null;

                lock (this)
                {
                    // Find the specific alert log item in the unsolved problem data list.
                    var foundData = UnsolvedProblemsRowDataList.Find(data => data.LogItem == logItem);

                    // Update the device name
                    if ((foundData != null) && (foundData.DeviceString != logItem.SourceName))
                    {
                        oldData = foundData.RowData;
                        // Time and event text are kept from the old row; only the device string
                        // takes the new SourceName.
                        newData = new MessageLogRowData(oldData.DateTime, logItem.SourceName, oldData.EventString);

                        // Update the event log unsolved problem item.
                        foundData.RowData = newData;
                    }
                }

                // Requested redraw
                if (CurrentDisplayMode == MessageLogDisplayModeType.UnsolvedProblems && oldData != null)
                {
                    // The Replace event has no index, so the view finds the old row by reference.
                    RowDataCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, newData, oldData));
                }
            }
        }


        public void ClearEventLog()
        {
            // Clear the storeages.
            EventLogRepository.Clear();

            lock (this)
            {
                EventLogRowDataList.Clear();
            }

            if (CurrentDisplayMode == MessageLogDisplayModeType.EventLog)
            {
                // Requested redraw (clear).
                RowDataCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Process at the time of changing the display criteria.
        /// </summary>
        public void OnSortRuleChanged()
        {
            // Clear display
            RowDataCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));

            // Only the list of the mode on screen is re-sorted; the other list picks up its rule
            // on its next add, because switching mode does not sort.
            if (CurrentDisplayMode == MessageLogDisplayModeType.EventLog)
            {
                SortEventLogRowDataList();
                ExpandEventLogDataForDisplay();
            }
            else
            {
                SortUnsolvedProblemRowDataList();
                ExpandUnsolvedProblemDataForDisplay();
            }

            // Redraw
            RowDataCollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, DisplayRowDataList));
        }

        #endregion

        #region Normal Methods
        private void SortEventLogRowDataList()
        {
            lock (this)
            {
                // An unlisted column type leaves the list in insertion order.
                switch (EventLogSortRule.ColumnType)
                {
                    case MessageLogColumnType.DateTime:
                        {
                            // The sorted result is a new list assigned back to the property, so
                            // earlier references to the old list no longer see later changes. Ties
                            // on time are broken by device in ascending order even when time is
                            // descending.
                            EventLogRowDataList =
                                (EventLogSortRule.SortDirection == ListSortDirection.Ascending ? EventLogRowDataList.OrderBy(item => item.DateTime).ThenBy(item => item.DeviceString) : EventLogRowDataList.OrderByDescending(item => item.DateTime).ThenBy(item => item.DeviceString))
                                .ToList();
                        }
                        break;
                    case MessageLogColumnType.Device:
                        {
                            // Ties on device are ordered by time ascending in both directions.
                            EventLogRowDataList =
                                (EventLogSortRule.SortDirection == ListSortDirection.Ascending ? EventLogRowDataList.OrderBy(item => item.DeviceString).ThenBy(item => item.DateTime) : EventLogRowDataList.OrderByDescending(item => item.DeviceString).ThenBy(item => item.DateTime))
                                .ToList();
                        }
                        break;
                    case MessageLogColumnType.Event:
                        {
                            // Sorts on the main row text only; sub-messages move with their group
                            // and keep their own order.
                            EventLogRowDataList =
                                (EventLogSortRule.SortDirection == ListSortDirection.Ascending ? EventLogRowDataList.OrderBy(item => item.MainEventString).ThenBy(item => item.DateTime) : EventLogRowDataList.OrderByDescending(item => item.MainEventString).ThenBy(item => item.DateTime))
                                .ToList();
                        }
                        break;
                }
            }
        }

        private void SortUnsolvedProblemRowDataList()
        {
            lock (this)
            {
                switch (UnsolevedProblemSortRule.ColumnType)
                {
                    case MessageLogColumnType.DateTime:
                        {
                            // Same ordering rules as SortEventLogRowDataList, applied to the
                            // unsolved list.
                            UnsolvedProblemsRowDataList =
                                (UnsolevedProblemSortRule.SortDirection == ListSortDirection.Ascending ? UnsolvedProblemsRowDataList.OrderBy(item => item.DateTime).ThenBy(item => item.DeviceString) : UnsolvedProblemsRowDataList.OrderByDescending(item => item.DateTime).ThenBy(item => item.DeviceString))
                                .ToList();
                        }
                        break;
                    case MessageLogColumnType.Device:
                        {
                            UnsolvedProblemsRowDataList =
                                (UnsolevedProblemSortRule.SortDirection == ListSortDirection.Ascending ? UnsolvedProblemsRowDataList.OrderBy(item => item.DeviceString).ThenBy(item => item.DateTime) : UnsolvedProblemsRowDataList.OrderByDescending(item => item.DeviceString).ThenBy(item => item.DateTime))
                                .ToList();
                        }
                        break;
                    case MessageLogColumnType.Event:
                        {
                            UnsolvedProblemsRowDataList =
                                (UnsolevedProblemSortRule.SortDirection == ListSortDirection.Ascending ? UnsolvedProblemsRowDataList.OrderBy(item => item.EventString).ThenBy(item => item.DateTime) : UnsolvedProblemsRowDataList.OrderByDescending(item => item.EventString).ThenBy(item => item.DateTime))
                                .ToList();
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Convert from group data to single data.
        /// NOTE: This action cost to clear and write large data.
        /// </summary>
        private void ExpandEventLogDataForDisplay()
        {
            lock (this)
            {
                // Each group is flattened as its main row followed by its sub-message rows, in the
                // current sort order.
                DisplayRowDataList.Clear();
                foreach (var rowAndMessagesData in EventLogRowDataList)
                {
                    DisplayRowDataList.Add(rowAndMessagesData.MainRowData);
                    foreach (var subMessageRow in rowAndMessagesData.SubMessagesData)
                    {
                        DisplayRowDataList.Add(subMessageRow);
                    }
                }
            }
        }

        /// <summary>
        /// Convert from group data to single data.
        /// NOTE: This action cost to clear and write large data.
        /// </summary>
        private void ExpandUnsolvedProblemDataForDisplay()
        {
            lock (this)
            {
                DisplayRowDataList.Clear();
                foreach (var rowlogitem in UnsolvedProblemsRowDataList)
                {
                    DisplayRowDataList.Add(rowlogitem.RowData);
                }
            }
        }
        #endregion

        #region private consts member
        /// <summary>
        /// Upper limit on event log groups; sub-message rows do not count toward it.
        /// </summary>
        static readonly int MAX_EVENTLOG_COUNT = 1000;
        #endregion
    }
}
