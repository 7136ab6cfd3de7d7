/*
 * Mirrors the message log manager's row list into a UI-bound collection and tracks whether the
 * link is offline, online without alerts, or online with alerts. The manager's collection-change
 * events are replayed onto RowDataCollection on the UI thread. Each append or insert also raises
 * AutoScrollPositionChanged with a percentage for the view to scroll to. CurrentState is
 * recomputed from the configuration's OnlineMode and the manager's AlertExists whenever either
 * reports a change. The selected tab index sets the manager's display mode, picks which sort rule
 * OnSorting edits, and enables or disables the clear command.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows.Input;

namespace Sony.WirelessStudio.ViewModels
{
    public class MessageLogViewModel : ViewModelBase
    {
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Resolves both dependencies from the model locator held by Context.Instance and delegates
        /// to the constructor that checks them for null.
        /// </summary>
        public MessageLogViewModel()
            : this(Context.Instance.ModelLocator.GetInstance<IMessageLogManager>(), Context.Instance.ModelLocator.GetInstance<IConfiguration>())
        {
        }

        private CurrentState currentState = CurrentState.Unknown;
        /// <summary>
        /// 0 means the event log and any other value means unresolved problems; the constructor
        /// sets 0 on the field directly, bypassing the setter, so no display mode is pushed to the
        /// manager at construction.
        /// </summary>
        private int selectedLogTypeIndex = -1;

        public MessageLogViewModel(IMessageLogManager messageLogManager, IConfiguration configuration)
        {
            if (messageLogManager == null)
            {
                throw new ArgumentNullException("messageLogManager");
            }

            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            // Created before the manager's event is subscribed, so the collection-changed handler
            // always has a list to update.
            this.RowDataCollection = new ObservableCollection<IMessageLogRowData>();

            this.MessageLogManager = messageLogManager;
            this.Configuration = configuration;

            this.selectedLogTypeIndex = 0;

            // The initial state comes from OnlineMode and, when online, from AlertExists.
            this.CurrentState = this.Configuration.OnlineMode ? (this.MessageLogManager.AlertExists ? CurrentState.AlertExists : CurrentState.NoAlert) : CurrentState.Offline;
            // Subscriptions are made after CurrentState is first computed, so later state changes
            // come only through the two property-changed handlers.
            PropertyChangedEventHelper.ObserveWeakly(this.Configuration, this.Configuration_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.MessageLogManager, this.MessageLogManager_PropertyChanged);
            this.MessageLogManager.RowDataCollectionChanged += this.MessageLogRowData_CollectionChanged;
        }

        /// <summary>
        /// Detaches the two property-change observers added in the constructor before running the
        /// base cleanup.
        /// </summary>
        public override void Cleanup()
        {
            PropertyChangedEventHelper.UnobserveWeakly(this.Configuration, this.Configuration_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.MessageLogManager, this.MessageLogManager_PropertyChanged);

            base.Cleanup();
        }

        public CurrentState CurrentState
        {
            get
            {
                return this.currentState;
            }
            set
            {
                if (this.currentState != value)
                {
                    this.currentState = value;
                    this.RaisePropertyChanged("CurrentState");
                }
            }
        }

        public int SelectedLogTypeIndex
        {
            get { return this.selectedLogTypeIndex; }
            // Raising ClearEventLogCommand makes a binding fetch a fresh command whose CanExecute
            // matches the new index; the manager's display mode is switched last, with index 0
            // giving EventLog and anything else UnsolvedProblems.
            set
            {
                if (this.selectedLogTypeIndex != value)
                {
                    this.selectedLogTypeIndex = value;
                    this.RaisePropertyChanged("SelectedLogTypeIndex");
                    this.RaisePropertyChanged("ClearEventLogCommand");

                    this.MessageLogManager.CurrentDisplayMode = value == 0 ? MessageLogDisplayModeType.EventLog : MessageLogDisplayModeType.UnsolvedProblems;
                }
            }
        }

        public ObservableCollection<IMessageLogRowData> RowDataCollection
        {
            get;
            set;
        }

        /// <summary>
        /// A new command is built on every read, so its enabled state is evaluated against
        /// SelectedLogTypeIndex when it is fetched; it can run only on the event-log tab (index 0).
        /// </summary>
        public ICommand ClearEventLogCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION ClearEventLog");
                        this.MessageLogManager.ClearEventLog();
                    },
                    () =>
                    {
                        return SelectedLogTypeIndex == 0;
                    },
                    false
                    );
            }
        }

        private IMessageLogManager MessageLogManager { get; }

        private IConfiguration Configuration { get; }

        /// <summary>
        /// OnSorting edits whichever of these two rules belongs to the active tab and then notifies
        /// the manager.
        /// </summary>
        public MessageLogSortRule EventLogSortRule { get { return this.MessageLogManager.EventLogSortRule; } }

        public MessageLogSortRule UnsolevedProblemSortRule { get { return this.MessageLogManager.UnsolevedProblemSortRule; } }

        /// <summary>
        /// The argument is a scroll position as a percentage of the list: 100 after an append, or
        /// the position of the last inserted row after a mid-list insert.
        /// </summary>
        public event EventHandler<AutoScrollPositionChangedEventArgs> AutoScrollPositionChanged;

        /// <summary>
        /// Replays one change from the manager onto RowDataCollection; the work runs inline when
        /// already on the UI thread and is queued to it otherwise, so the manager may raise this
        /// event from any thread.
        /// </summary>
        private void MessageLogRowData_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Action operation = new Action(
                () =>
                {
                    switch (e.Action)
                    {
                        case NotifyCollectionChangedAction.Reset:
                            this.RowDataCollection.Clear();
                            break;
                        case NotifyCollectionChangedAction.Add:
                            // Copies the untyped NewItems into a typed list; an item that is not a
                            // row throws InvalidCastException here.
                            List<IMessageLogRowData> addData = new List<IMessageLogRowData>();
                            foreach (var new_item in e.NewItems)
                            {
                                addData.Add((IMessageLogRowData)new_item);
                            }

                            // An empty list takes the new rows in order whatever NewStartingIndex
                            // says, then scrolls to the bottom.
                            if (this.RowDataCollection.Count == 0)
                            {
                                foreach (IMessageLogRowData row in addData)
                                {
                                    this.RowDataCollection.Add(row);
                                }

                                AutoScrollPositionChanged?.Invoke(this, new AutoScrollPositionChangedEventArgs(100));
                            }
                            else if (e.NewStartingIndex >= 0)
                            {
                                // An add at or past the end of the list is treated as an
                                // append and scrolls to the bottom; with 5 rows, a starting index
                                // of 5 or more appends.
                                if (e.NewStartingIndex >= this.RowDataCollection.Count)
                                {
                                    foreach (IMessageLogRowData row in addData)
                                    {
                                        this.RowDataCollection.Add(row);
                                    }

                                    AutoScrollPositionChanged?.Invoke(this, new AutoScrollPositionChangedEventArgs(100));
                                }
                                else
                                {
                                    // Rows go in one after another from the starting index; the
                                    // loop breaks before the last increment, so insertIndex ends
                                    // on the last inserted row. Example: with 10 rows, 2 rows
                                    // added at index 3 land at 3 and 4, insertIndex ends at 4, and
                                    // the scroll is 4 / 12 * 100 ≈ 33.3.
                                    int insertIndex = e.NewStartingIndex;
                                    for (int i = 0; i < addData.Count; i++)
                                    {
                                        this.RowDataCollection.Insert(insertIndex, addData[i]);

                                        if (i == addData.Count - 1)
                                        {
                                            break;
                                        }

                                        insertIndex++;
                                    }

                                    // Casting to double avoids integer division, which would give
                                    // 0 for every insert before the end of the list.
                                    AutoScrollPositionChanged?.Invoke(this, new AutoScrollPositionChangedEventArgs((double)insertIndex / (double)this.RowDataCollection.Count * 100));
                                }
                            }
                            break;
                        case NotifyCollectionChangedAction.Remove:
                            // Rows are removed by equality, not by OldStartingIndex; an item not
                            // in the list is passed over by Remove.
                            if (e.OldItems != null)
                            {
                                foreach (var old_item in e.OldItems)
                                {
                                    this.RowDataCollection.Remove((IMessageLogRowData)old_item);
                                }
                            }
                            break;
                        case NotifyCollectionChangedAction.Replace:
                            // Only single-item replacements are applied; a replacement of several
                            // items leaves the list as it is.
                            if (e.NewItems != null && e.OldItems != null &&
                                e.NewItems.Count == 1 && e.OldItems.Count == 1)
                            {
                                // The item from OldItems is looked up and the item from NewItems
                                // is stored in its slot; if the old item is not in the list,
                                // nothing changes.
                                IMessageLogRowData oldRow = e.NewItems[0] as IMessageLogRowData;
                                IMessageLogRowData newRow = e.OldItems[0] as IMessageLogRowData;

                                int index = this.RowDataCollection.IndexOf(newRow);
                                if (index >= 0)
                                {
                                    this.RowDataCollection[index] = oldRow;
                                }
                            }
                            break;
                    }
                }
                );

            DispatcherHelper.CheckBeginInvokeOnUI(operation);
        }

        /// <summary>
        /// Only OnlineMode changes are acted on; going online re-reads AlertExists, which picks up
        /// any alert change that was ignored while offline.
        /// </summary>
        private void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Action operation = new Action(
                () =>
                {
                    if (e.PropertyName == "OnlineMode")
                    {
                        if (this.Configuration.OnlineMode)
                        {
                            this.CurrentState = this.MessageLogManager.AlertExists ? CurrentState.AlertExists : CurrentState.NoAlert;
                        }
                        else
                        {
                            this.CurrentState = CurrentState.Offline;
                        }
                    }
                }
                );

            DispatcherHelper.CheckBeginInvokeOnUI(operation);
        }

        private void MessageLogManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Alert changes are dropped while offline so they cannot overwrite the Offline state;
            // this check runs on the raising thread, before the update is dispatched.
            if (!this.Configuration.OnlineMode)
            {
                return;
            }

            Action operation = new Action(
                () =>
                {
                    if (e.PropertyName == "AlertExists")
                    {
                        this.CurrentState = this.MessageLogManager.AlertExists ? CurrentState.AlertExists : CurrentState.NoAlert;
                    }
                }
                );

            DispatcherHelper.CheckBeginInvokeOnUI(operation);
        }

        // LCOV_EXCL_START
        public void OnSorting(int columnIndex, System.ComponentModel.ListSortDirection direction)
        {
            // The column index is cast straight to MessageLogColumnType, so column order must
            // match that enum; the active tab's rule is changed in place, then the manager is told
            // to apply it.
            MessageLogSortRule sortRule = this.SelectedLogTypeIndex == 0 ? this.EventLogSortRule : this.UnsolevedProblemSortRule;
            sortRule.ColumnType = (MessageLogColumnType)columnIndex;
            sortRule.SortDirection = direction;

            this.MessageLogManager.OnSortRuleChanged();
        }
        // LCOV_EXCL_STOP
    }

    /// <summary>
    /// The percentage stays between 0 and 100: appends send 100, and inserts send an index below
    /// the row count divided by that count.
    /// </summary>
    public class AutoScrollPositionChangedEventArgs : EventArgs
    {
        public AutoScrollPositionChangedEventArgs(double percentToScroll)
        {
            this.PercentToScroll = percentToScroll;
        }

        public double PercentToScroll { get; }
    }
}
