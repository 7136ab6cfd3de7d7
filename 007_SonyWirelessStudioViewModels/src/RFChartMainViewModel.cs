/*
 * Shared base for chart screens, generic over the manager type, that mirrors the manager's
 * monitors as a collection of monitor view models built by a factory the subclass supplies. The
 * constructor checks its arguments, fills the collection from the manager's current monitors and
 * then subscribes to added, removed and exchanged events. Those handlers, and the display-setting
 * handler that refreshes TimeMode, marshal their work to the UI thread. IsSyncControl writes
 * changes through to the sync-controls data manager. The save-all and mark-all commands are
 * created lazily and cleaned up along with every subscription in Cleanup, which must be called to
 * detach this instance from the manager and the display setting.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using log4net;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Commands;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Defines the methods and properties that are necessary for a RFChartMainViewModel object.
    /// </summary>
    public abstract class RFChartMainViewModel<TManager> : ViewModelBase
        where TManager : IRFChartManager
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        private RFChartSaveAllCommand saveAllCommand;
        private RFChartMarkAllCommand markAllCommand;
        private string timeMode;
        private bool isSyncControl;

        /// <summary>
        /// Gets the title of the view that uses this view model.
        /// </summary>
        protected abstract string ActivityTitle { get; }

        /// <summary>
        /// Initializes a new instance of the RFChartMainViewModel.
        /// </summary>
        internal RFChartMainViewModel(TManager manager, IRFChartDisplaySetting displaySetting, Func<TManager, IRFChartMonitor, RFChartMonitorViewModel> monitorViewModelFactory, IRFChartSyncControlsDataManager syncControlsDataManager)
        {
            // Each of the four arguments is required; a null for any one throws
            // ArgumentNullException naming that parameter.
            if (manager == null)
                throw new ArgumentNullException("manager");
            if (displaySetting == null)
                throw new ArgumentNullException("displaySetting");
            if (monitorViewModelFactory == null)
                throw new ArgumentNullException("monitorViewModelFactory");
            if (syncControlsDataManager == null)
                throw new ArgumentNullException("syncControlsDataManager");

            this.Manager = manager;
            this.DisplaySetting = displaySetting;
            this.CreateMonitorViewModel = monitorViewModelFactory;
            this.SyncControlsDataManager = syncControlsDataManager;

            // The collection is filled in the manager's own order, so position i holds the view
            // model for the manager's monitor i, and the exchange handler relies on that
            // alignment.
            this.Monitors = new ObservableCollection<RFChartMonitorViewModel>();

            foreach (var monitor in this.Manager.Monitors)
            {
                this.Monitors.Add(this.CreateMonitorViewModel(this.Manager, monitor));
            }

            // These subscriptions keep this instance reachable from the manager until Cleanup
            // removes them.
            this.Manager.MonitorAdded += this.Manager_MonitorAdded;
            this.Manager.MonitorRemoved += this.Manager_MonitorRemoved;
            this.Manager.MonitorExchanged += this.Manager_MonitorExchanged;

            // The backing field is set directly, so the initial value raises no notification and
            // is not written back to the sync manager.
            this.isSyncControl = this.SyncControlsDataManager.IsSynchronizable;

            // TimeMode is seeded here, and afterwards only changes to the display setting's
            // TimeMode refresh it.
            this.UpdateTimeMode();

            PropertyChangedEventHelper.Observe(this.DisplaySetting, this.DisplaySetting_PropertyChanged);
        }

        /// <summary>
        /// Gets current manager.
        /// </summary>
        protected TManager Manager { get; }

        /// <summary>
        /// Gets the display settings data manager that contain the display settings.
        /// </summary>
        protected IRFChartDisplaySetting DisplaySetting { get; }

        /// <summary>
        /// Gets the SyncControlsDataManager.
        /// </summary>
        private IRFChartSyncControlsDataManager SyncControlsDataManager { get; }

        /// <summary>
        /// Gets a function that generate a monitor view model.
        /// </summary>
        private Func<TManager, IRFChartMonitor, RFChartMonitorViewModel> CreateMonitorViewModel { get; }

        #region Commands

        /// <summary>
        /// Gets a command that will save all texts.
        /// </summary>
        public System.Windows.Input.ICommand SaveAllCommand
        {
            get
            {
                // The command is built on first read and then reused, which lets Cleanup reach the
                // same instance. ActivityTitle is read from the subclass override at that moment.
                if (this.saveAllCommand == null)
                {
                    this.saveAllCommand = new RFChartSaveAllCommand(this.Manager, this.ActivityTitle);
                }

                return this.saveAllCommand;
            }
        }

        /// <summary>
        /// Gets a command that will add a mark to all charts.
        /// </summary>
        public System.Windows.Input.ICommand MarkAllCommand
        {
            get
            {
                if (this.markAllCommand == null)
                {
                    this.markAllCommand = new RFChartMarkAllCommand(this.Manager);
                    // The executer is attached only once, when the command is first created. It
                    // acts on the first monitor view model and does nothing if the collection is
                    // empty.
                    this.markAllCommand.Executer = () =>
                    {
                        var monitorViewModel = this.GetMainMonitorViewModel();

                        if (monitorViewModel == null)
                        {
                            return;
                        }

                        // When the limit is reached a message is shown instead of the edit window;
                        // the number shown comes from the manager's maximum for mark-all marks.
                        if (this.Manager.MarkAllCountIsUpToLimit())
                        {
                            new OpenMessageBoxMessage()
                                .Do(x =>
                                {
                                    x.MessageText = string.Format("The maximum number of marks is {0}.\nPlease delete the mark that you registered when\nyou want to add a mark.", this.Manager.GetMaximumNumberOfMarks(RFChartMarkType.MarkAll));
                                })
                                .Do(x =>
                                {
                                    x.Caption = RFChartMarkUtility.GetEditMarkWindowTitle(RFChartMarkType.MarkAll);
                                })
                                .Do(x =>
                                {
                                    x.Image = MessageBoxImage.Exclamation;
                                })
                                .Send();
                        }
                        else
                        {
                            // The edit-mark window returns its Text after Send; a null text adds
                            // no mark.
                            var markText = new OpenRFChartEditMarkWindowMessage().Do(x =>
                            {
                                x.Title = RFChartMarkUtility.GetEditMarkWindowTitle(RFChartMarkType.MarkAll);
                            }).Send().Text;

                            if (markText != null)
                            {
                                monitorViewModel.AddMarkAll(markText);
                            }
                        }
                    };
                }

                return this.markAllCommand;
            }
        }

        #endregion
        #region DependencyProperty: TimeMode

        /// <summary>
        /// Gets or sets the TimeMode.
        /// </summary>
        public string TimeMode
        {
            get
            {
                return this.timeMode;
            }

            set
            {
                // Assigning the current value again raises no PropertyChanged event.
                if (this.timeMode != value)
                {
                    this.timeMode = value;
                    this.RaisePropertyChanged(() => this.TimeMode);
                }
            }
        }

        /// <summary>
        /// Update the TimeMode.
        /// </summary>
        private void UpdateTimeMode()
        {
            // The setting's TimeMode is exposed as its string form, and the TimeMode setter
            // suppresses notification when that string is unchanged.
            this.TimeMode = this.DisplaySetting.TimeMode.ToString();
        }

        #endregion
        #region DependencyProperty: IsSyncControl

        /// <summary>
        /// Gets or sets a value indicating whether synchronized control flag is valid.
        /// </summary>
        public bool IsSyncControl
        {
            get
            {
                return this.isSyncControl;
            }
            set
            {
                // The change is raised to the view first and then written to the sync manager.
                // Repeating the same value does neither.
                if (this.isSyncControl != value)
                {
                    this.isSyncControl = value;
                    this.RaisePropertyChanged(() => this.IsSyncControl);
                    this.SyncControlsDataManager.IsSynchronizable = value;
                }
            }
        }

        #endregion
        #region DependencyProperty: Monitors

        /// <summary>
        /// Gets a collection of the monitors to be displayed.
        /// </summary>
        public ObservableCollection<RFChartMonitorViewModel> Monitors { get; }

        #endregion
        #region RelayCommand: HideThisViewCommand

        /// <summary>
        /// Gets a command that Hide this view.
        /// </summary>
        public System.Windows.Input.ICommand HideThisViewCommand
        {
            get
            {
                // The parameter selects the target view: "Grapher" sends true and "Analyzer" sends
                // false. Any other string, including null, which a switch sends to default,
                // returns without sending a message.
                return new RelayCommand<string>(
                    paramString =>
                    {
                        LogOP.Info("@OPERATION RFChartMain/HideThisView");

                        bool isForGrapher = false;
                        switch (paramString)
                        {
                            case "Grapher":
                                {
                                    isForGrapher = true;
                                    break;
                                }
                            case "Analyzer":
                                {
                                    break;
                                }
                            default:
                                {
                                    return;
                                }
                        }

                        Messenger.Default.Send(new HideRFChartViewMessage(isForGrapher), HideRFChartViewMessage.Token);
                    });
            }
        }

        #endregion

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        public override void Cleanup()
        {
            // The lazy command fields are still null below if SaveAllCommand or MarkAllCommand was
            // never read.
            PropertyChangedEventHelper.Unobserve(this.DisplaySetting, this.DisplaySetting_PropertyChanged);

            // These mirror the three subscriptions made in the constructor; without them the
            // manager keeps invoking this instance after cleanup.
            this.Manager.MonitorAdded -= this.Manager_MonitorAdded;
            this.Manager.MonitorRemoved -= this.Manager_MonitorRemoved;
            this.Manager.MonitorExchanged -= this.Manager_MonitorExchanged;
            this.saveAllCommand?.Cleanup();
            this.markAllCommand?.Cleanup();
            base.Cleanup();
        }

        /// <summary>
        /// Gets the top view model in monitor model list.
        /// </summary>
        protected RFChartMonitorViewModel GetMainMonitorViewModel()
        {
            // Returns the view model at position 0, or null when there are no monitors; callers
            // must check for null.
            return (this.Monitors.Count > 0) ? this.Monitors[0] : null;
        }

        /// <summary>
        /// Called when a monitor is added to the manager.
        /// </summary>
        private void Manager_MonitorAdded(object sender, RFChartMonitorCollectionChangedEventArgs e)
        {
            // CheckBeginInvokeOnUI runs the action at once on the UI thread and queues it
            // asynchronously from any other thread, so the collection is changed only on the UI
            // thread. The new view model is appended at the end of the collection.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                this.Monitors.Add(this.CreateMonitorViewModel(this.Manager, e.Monitor));
            });
        }

        /// <summary>
        /// Called when a monitor is removed from the manager.
        /// </summary>
        private void Manager_MonitorRemoved(object sender, RFChartMonitorCollectionChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // The monitor is matched with ==, which for an interface type compares references.
                // If no view model holds that monitor, the index is -1 and nothing is removed.
                int index = this.Monitors.FindIndex(x => x.Monitor == e.Monitor);

                if (index != -1)
                {
                    this.Monitors.RemoveAt(index);
                }
            });
        }

        /// <summary>
        /// Called when monitors are exchanged in the manager.
        /// </summary>
        private void Manager_MonitorExchanged(object sender, RFChartMonitorExchangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // The two indexes are checked against the view-model count here and against the
                // manager snapshot below; if either check fails, the exchange is ignored.
                if ((0 <= e.Index1) &&
                    (e.Index1 < this.Monitors.Count) &&
                    (0 <= e.Index2) &&
                    (e.Index2 < this.Monitors.Count))
                {
                    // The view models stay where they are. Each one is given the monitor the
                    // manager now holds at its position, and the two ViewerMiscData values are
                    // swapped. For example, with Index1 0 and Index2 2, the view model at 0 takes
                    // monitors[0] and the misc data previously held at position 2.
                    var monitors = this.Manager.Monitors.ToArray();

                    if ((0 <= e.Index1) &&
                        (e.Index1 < monitors.Length) &&
                        (0 <= e.Index2) &&
                        (e.Index2 < monitors.Length))
                    {
                        var monitor1 = monitors[e.Index1];
                        var monitor2 = monitors[e.Index2];

                        var viewModel1 = this.Monitors[e.Index1];
                        var viewModel2 = this.Monitors[e.Index2];

                        // Both misc-data values are read before either Monitor is reassigned, so
                        // the swap uses the values held before the exchange.
                        var miscData1 = viewModel1.ViewerMiscData;
                        var miscData2 = viewModel2.ViewerMiscData;

                        viewModel1.Monitor = monitor1;
                        viewModel2.Monitor = monitor2;

                        viewModel1.ViewerMiscData = miscData2;
                        viewModel2.ViewerMiscData = miscData1;
                    }
                }
            });
        }

        /// <summary>
        /// Called when any display setting is changed.
        /// </summary>
        private void DisplaySetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                // Only a TimeMode change is acted on; every other property change on the display
                // setting is ignored here.
                if (e.PropertyName == nameof(IRFChartDisplaySetting.TimeMode))
                {
                    this.UpdateTimeMode();
                }
            });
        }
    }
}
