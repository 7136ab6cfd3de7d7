/*
 * Hosts a fixed pool of channel view models and binds them to the channels of the current status
 * viewer page. Setting CurrentPageViewModel, or a receiver channel changing IsDisplayable, reruns
 * OnPageChannelsChanged on the UI thread; that call rebinds the pool and decides which controls
 * are shown, blank or collapsed. Selection flows both ways with the shared IChannelSelection:
 * OnSelectedItemsChanged writes the view's selection into it, and its Changed event writes the
 * selection back onto the controls. Display settings and scale changes are copied onto every
 * pooled control. Two commands open a property window or add an RF chart monitor for a single
 * selected channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using log4net;
using Sony.WirelessStudio.Fundamental.Constants;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using Sony.WirelessStudio.ViewCommon;

namespace Sony.WirelessStudio.ViewModels {
    public class SimpleStatusContorolsContainerViewModel : ViewModelBase {
        #region Constructor
        /// <summary>
        /// Resolves the chart manager, channel selection, channel plan provider and configuration
        /// from the application's locators and passes them on.
        /// </summary>
        public SimpleStatusContorolsContainerViewModel(ISimpleStatusViewerData simpleStatusViewerData, IDisplaySettings displaySettings)
            : this(simpleStatusViewerData, displaySettings, Context.Instance.ModelLocator.GetInstance<IRFChartGrapherManager>(),
                                                            Context.Instance.ModelLocator.GetInstance<IChannelSelection>(),
                                                            Context.Instance.ViewModelLocator.GetInstance<IChannelPlanSourceProvider>(),
                                                            Context.Instance.ModelLocator.GetInstance<IConfiguration>()) {
        }

        /// <summary>
        /// Rejects any null dependency. It then builds the pool before storing fields and
        /// subscribing, so the list is complete before any change handler is attached.
        /// </summary>
        public SimpleStatusContorolsContainerViewModel(ISimpleStatusViewerData simpleStatusViewerData, IDisplaySettings displaySettings, IRFChartGrapherManager rfChartGrapherManager, IChannelSelection channelSelection, IChannelPlanSourceProvider channelPlanSourceProvider, IConfiguration configuration) {
            if (simpleStatusViewerData == null) {
                throw new ArgumentNullException("simpleStatusViewerData");
            }

            if (displaySettings == null) {
                throw new ArgumentNullException("displaySettings");
            }

            if (rfChartGrapherManager == null) {
                throw new ArgumentNullException("rfChartGrapherManager");
            }

            if (channelSelection == null) {
                throw new ArgumentNullException("channelSelection");
            }

            if (channelPlanSourceProvider == null) {
                throw new ArgumentNullException("channelPlanSourceProvider");
            }

            if (configuration == null) {
                throw new ArgumentNullException("configuration");
            }

            simpleChannelViewModels = new ObservableCollection<StatusViewerChannelViewModelSimple>();
            // The pool size is FixedValue.MaxStatusViewerChannelCount, and this class adds or
            // removes no controls after this loop. Each control gets the scale current at
            // construction; later scale changes arrive through
            // SimpleStatusViewerData_PropertyChanged.
            for (int i = 0; i < FixedValue.MaxStatusViewerChannelCount; ++i) {
                simpleChannelViewModels.Add(new StatusViewerChannelViewModelSimple(channelPlanSourceProvider, configuration, simpleStatusViewerData.SimpleControlScale, displaySettings));
            }

            SimpleStatusViewerData = simpleStatusViewerData;
            DisplaySettings = displaySettings;
            RFChartGrapherManager = rfChartGrapherManager;
            ChannelSelection = channelSelection;

            PropertyChangedEventHelper.ObserveWeakly(SimpleStatusViewerData, SimpleStatusViewerData_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(DisplaySettings, DisplaySettings_PropertyChanged);
            // A plain event subscription, unlike the weak ones above, so the selection object
            // holds this one until Cleanup removes it.
            ChannelSelection.Changed += ChannelSelection_Changed;
        }

        /// <summary>
        /// Undoes each subscription made in the constructor.
        /// </summary>
        public override void Cleanup() {
            base.Cleanup();
            PropertyChangedEventHelper.UnobserveWeakly(SimpleStatusViewerData, SimpleStatusViewerData_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(DisplaySettings, DisplaySettings_PropertyChanged);
            ChannelSelection.Changed -= ChannelSelection_Changed;
        }
        #endregion

        #region Property
        public StatusViewerPageViewModel CurrentPageViewModel {
            get { return currentPageViewModel; }
            set {
                if (currentPageViewModel != value) {
                    currentPageViewModel = value;

                    // Rebinding is queued through CheckBeginInvokeOnUI, so it runs at once on the
                    // UI thread and later from other threads. The setter itself raises no property
                    // change.
                    DispatcherHelper.CheckBeginInvokeOnUI(() => {
                        OnPageChannelsChanged();
                    });
                }
            }
        }
        private StatusViewerPageViewModel currentPageViewModel;

        /// <summary>
        /// Replacing the collection raises no change notification and does not rebuild the pool.
        /// </summary>
        public ObservableCollection<StatusViewerChannelViewModelSimple> SimpleChannelViewModels {
            get { return simpleChannelViewModels; }
            set { simpleChannelViewModels = value; }
        }
        private ObservableCollection<StatusViewerChannelViewModelSimple> simpleChannelViewModels;
        #endregion

        #region Command
        public ICommand OpenPropertyCommand {
            get {
                // Each read of this property builds a new RelayCommand. Raising a change for the
                // property, as OnSelectedItemsChanged does, therefore makes bindings fetch a fresh
                // command and evaluate its CanExecute again.
                return new RelayCommand(() => {
                    Log.Info("@OPERATION SimpleStatusViewer/OpenProperty");

                    IReceiverChannel receiverChannel = null;
                    IReceiver childReceiver = null;
                    var device = FindDeviceToShowProperty(ref receiverChannel, ref childReceiver);
                    if (device == null) {
                        return;
                    }

                    // Minus one means the position was not found or does not apply; both numbers
                    // go into the OpenPropertyWindowMessage.
                    var outputReceiverChannelNumber = -1;
                    var outputUnitChannelNumber = -1;
                    // With a child receiver, the device is searched as a portable base unit. The
                    // child's slot gives the unit channel number. When a channel is known, its
                    // position within the child gives the receiver channel number.
                    if (childReceiver != null) {
                        var portableBaseUnit = device as IPortableBaseUnit;
                        if (portableBaseUnit != null) {
                            for (var i = 0; i < portableBaseUnit.MaximumNumberOfChildren; ++i) {
                                if (portableBaseUnit.ReceiverAt(i) == childReceiver) {
                                    outputUnitChannelNumber = i;
                                    break;
                                }
                            }

                            if (receiverChannel != null) {
                                for (var i = 0; i < childReceiver.NumberOfChannels; ++i) {
                                    if (childReceiver.ChannelAt(i) == receiverChannel) {
                                        outputReceiverChannelNumber = i;
                                        break;
                                    }
                                }
                            }
                        }
                    } else if (receiverChannel != null) {
                        // Without a child receiver, the device itself is read as the receiver and
                        // only the receiver channel number is looked up.
                        var receiver = device as IReceiver;
                        for (var i = 0; i < receiver.NumberOfChannels; ++i) {
                            if (receiver.ChannelAt(i) == receiverChannel) {
                                outputReceiverChannelNumber = i;
                                break;
                            }
                        }
                    }
                    // Sent with OpenPropertyWindowMessage.Token, so only recipients registered
                    // under that token receive it.
                    Messenger.Default.Send<OpenPropertyWindowMessage>(new OpenPropertyWindowMessage(device, outputReceiverChannelNumber, outputUnitChannelNumber), OpenPropertyWindowMessage.Token);
                }, () => {
                    // Counts the same selected, bound and displayable controls that
                    // FindDeviceToShowProperty accepts. The command is enabled only when exactly
                    // one such control exists, the same condition that search requires.
                    var selectedControlCount = 0;
                    foreach (var simpleChannelViewModel in SimpleChannelViewModels) {
                        if (simpleChannelViewModel.ReceiverChannel != null && simpleChannelViewModel.IsControlSelected && simpleChannelViewModel.ReceiverChannel.IsDisplayable) {
                            ++selectedControlCount;
                        }
                    }
                    return selectedControlCount == 1;
                });
            }
        }

        public ICommand AddSubMonitorForRFChartGrapher {
            get {
                return new RelayCommand(() => {
                    Log.Info("@OPERATION SimpleStatusViewer/AddSubMonitorForRFChartGrapher");

                    // Uses the first pooled control flagged IsChannelVMSelected. Nothing is added
                    // when no control is flagged or its receiver channel is null.
                    IReceiverChannel receiverChannel = null;
                    foreach (var vm in SimpleChannelViewModels) {
                        if (vm.IsChannelVMSelected) {
                            receiverChannel = vm.ReceiverChannel;
                            break;
                        }
                    }

                    if (receiverChannel != null) {
                        RFChartGrapherManager.AddMonitor(receiverChannel);
                    }
                }, () => {
                    // Disabled while the chart manager cannot take another monitor; otherwise
                    // enabled only when exactly one control has IsControlSelected set.
                    if (!RFChartGrapherManager.CanAddMonitor)
                        return false;

                    var selectedChannelCount = 0;
                    foreach (var item in SimpleChannelViewModels) {
                        if (item.IsControlSelected) {
                            ++selectedChannelCount;
                        }
                    }

                    return selectedChannelCount == 1;
                });
            }
        }

        #endregion

        #region Public methods
        public void OnSelectedItemsChanged(List<StatusViewerChannelViewModelSimple> selectedItems) {
            // Unsubscribed while the selection is rebuilt, so the Clear and Add below do not fire
            // ChannelSelection_Changed and feed the same selection back into the controls. The
            // handler is attached again afterwards.
            ChannelSelection.Changed -= ChannelSelection_Changed;
            ChannelSelection.Clear();

            // Every control is deselected first. Then only items with both an associated receiver
            // and a receiver channel are marked and added; other selected items stay unselected.
            foreach (var viewModel in SimpleChannelViewModels) {
                viewModel.IsControlSelected = false;
            }

            var tupleList = new List<Tuple<IReceiver, int>>();
            foreach (var selectedItem in selectedItems) {
                var receiver = selectedItem.Channel?.AssociatedReceiver;
                var receiverChannel = selectedItem.ReceiverChannel;
                if (receiver != null && receiverChannel != null) {
                    tupleList.Add(new Tuple<IReceiver, int>(receiver, receiverChannel.ChannelIndex));
                    selectedItem.IsControlSelected = true;
                }
            }
            // Added as one list of receiver and channel index pairs after the loop.
            ChannelSelection.Add(tupleList);

            ChannelSelection.Changed += ChannelSelection_Changed;

            // Prompts bindings to re-evaluate the property command against the new selection.
            RaisePropertyChanged("OpenPropertyCommand");
        }
        #endregion

        #region Private methods
        /// <summary>
        /// Finds the device behind the single selected, bound and displayable control and fills the
        /// ref arguments. Returns null when zero or several such controls exist, when the control
        /// has no device, or when the device type is not handled.
        /// </summary>
        private IDevice FindDeviceToShowProperty(ref IReceiverChannel receiverChannel, ref IReceiver childReceiver) {
            StatusViewerChannelViewModelCore selectedChannelViewModel = null;
            foreach (var vm in SimpleChannelViewModels) {
                if (vm.ReceiverChannel != null && vm.IsControlSelected && vm.ReceiverChannel.IsDisplayable) {
                    if (selectedChannelViewModel != null) {
                        // Should have exactly one channel selected.
                        return null;
                    }

                    selectedChannelViewModel = vm;
                }
            }

            if (selectedChannelViewModel == null) {
                return null;
            }

            var device = selectedChannelViewModel.FindDeviceToShowProperty();
            if (device == null) {
                return null;
            }

            if (device.Type == DeviceType.PB) {
                receiverChannel = selectedChannelViewModel.ReceiverChannel;
            } else if (device.Type == DeviceType.PB) {
                receiverChannel = selectedChannelViewModel.ReceiverChannel;
                childReceiver = selectedChannelViewModel.Channel?.AssociatedReceiver;
            } else {
                return null;
            }
            return device;
        }

        /// <summary>
        /// Rebinds every pooled control to the channel at the same position on the current page, so
        /// the page must hold at least as many channels as the pool. Empty channels before the last
        /// non-empty one become blank placeholders, and those after it are collapsed. For example,
        /// with channels full, empty, full, empty, the last non-empty index is 2, so control 1 is
        /// blank and control 3 is collapsed.
        /// </summary>
        public void OnPageChannelsChanged() {
            var channels = CurrentPageViewModel?.Page?.Channels;
            if (channels == null) {
                return;
            }

            var index = 0;
            // Stays at minus one when every channel is empty, which collapses every empty control.
            var indexOfLastNonEmptyChannel = -1;
            foreach (var channel in channels) {
                if (!channel.IsEmpty) {
                    indexOfLastNonEmptyChannel = index;
                }
                ++index;
            }

            for (var i = 0; i < simpleChannelViewModels.Count; ++i) {
                var viewModel = simpleChannelViewModels.ElementAt(i);
                var deviceChannel = channels.ElementAt(i);
                // Removing before adding keeps one subscription per receiver channel when the same
                // channel is bound again on a later pass.
                PropertyChangedEventHelper.UnobserveWeakly(deviceChannel.ReceiverChannel, ReceiverChannel_PropertyChanged);
                viewModel.Channel = deviceChannel;
                PropertyChangedEventHelper.ObserveWeakly(deviceChannel.ReceiverChannel, ReceiverChannel_PropertyChanged);
                if (!deviceChannel.IsEmpty) {
                    // A receiver channel that is not displayable is collapsed.
                    if (deviceChannel.ReceiverChannel != null && !deviceChannel.ReceiverChannel.IsDisplayable) {
                        viewModel.ShouldCollapseNoDataControl = true;
                        viewModel.IsBlankControl = false;
                        continue;
                    }
                    // A displayable, non-empty channel shows a normal control, neither blank nor
                    // collapsed.
                    viewModel.IsBlankControl = false;
                    viewModel.ShouldCollapseNoDataControl = false;
                } else if (i <= indexOfLastNonEmptyChannel) {
                    // An empty channel with a non-empty one after it keeps its slot as a blank
                    // control instead of being collapsed.
                    viewModel.IsBlankControl = true;
                    viewModel.ShouldCollapseNoDataControl = false;
                } else {
                    viewModel.ShouldCollapseNoDataControl = true;
                    viewModel.IsBlankControl = false;
                }
            }
        }

        /// <summary>
        /// Pushes a new SimpleControlScale to every pooled control; other property names are
        /// ignored.
        /// </summary>
        private void SimpleStatusViewerData_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            switch (e.PropertyName) {
            case "SimpleControlScale":
                foreach (var svChannel in simpleChannelViewModels) {
                    svChannel.Scale = SimpleStatusViewerData.SimpleControlScale;
                }
                break;
            default:
                break;
            }
        }

        private void ReceiverChannel_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            var propertyName = e.PropertyName;
            switch (propertyName) {
            // Should update if IsDisplayable property value changed
            case "IsDisplayable":
                // Queued onto the UI thread because OnPageChannelsChanged changes view-bound
                // state; other property names are ignored.
                DispatcherHelper.CheckBeginInvokeOnUI(() => {
                    OnPageChannelsChanged();
                });
                break;
            default:
                break;
            }
        }

        /// <summary>
        /// Runs when the shared selection changes outside OnSelectedItemsChanged. On the UI thread,
        /// it clears the view's own selected items, then sets IsControlSelected on each visible,
        /// non-blank, bound control from the shared selection. The last added item is matched to a
        /// pooled control on the raising thread; if one is found, a scroll request for that control
        /// is queued on the UI thread.
        /// </summary>
        private void ChannelSelection_Changed(object sender, EventArgs e) {
            DispatcherHelper.CheckBeginInvokeOnUI(() => {
                Messenger.Default.Send<ClearSelectedItemsMessage>(new ClearSelectedItemsMessage(false), ClearSelectedItemsMessage.Token);

                foreach (var vm in SimpleChannelViewModels) {
                    // Collapsed, blank and unbound controls keep their current flag.
                    if (!vm.ShouldCollapseNoDataControl && !vm.IsBlankControl && vm.ReceiverChannel != null) {
                        vm.IsControlSelected = ChannelSelection.IsChannelSelected(vm.ReceiverChannel.Receiver, vm.ReceiverChannel.ChannelIndex);
                    }
                }
            });

            var lastAddedItem = ChannelSelection.GetLastAddedItem();
            if (lastAddedItem != null) {
                StatusViewerChannelViewModelCore lastAddedChannelViewModel = null;
                foreach (var svChVM in SimpleChannelViewModels) {
                    var receiver = svChVM.ReceiverChannel?.Receiver;
                    // Matches on receiver and channel index, the same key that
                    // OnSelectedItemsChanged stores.
                    if (receiver != null && lastAddedItem.IsForSameReceiverChannelAs(receiver, svChVM.ReceiverChannel.ChannelIndex)) {
                        lastAddedChannelViewModel = svChVM;
                        break;
                    }
                }
                if (lastAddedChannelViewModel != null) {
                    DispatcherHelper.CheckBeginInvokeOnUI(() => {
                        Messenger.Default.Send<ScrollIntoStatusViewerMessage>(new ScrollIntoStatusViewerMessage(lastAddedChannelViewModel, false), ScrollIntoStatusViewerMessage.Token);  
                    });
                }
            }
        }

        /// <summary>
        /// Each recognized setting name maps to one visibility or enable flag, which is copied onto
        /// every pooled control. Names are matched as string literals, so a renamed setting
        /// property stops being forwarded until its case label is changed too.
        /// </summary>
        private void DisplaySettings_PropertyChanged(object sender, PropertyChangedEventArgs e) {
            var propertyName = e.PropertyName;
            switch (propertyName) {
                case "SimpleStatusNumber":
                foreach (var channelsVM in simpleChannelViewModels) {
                    channelsVM.NumberVisible = DisplaySettings.SimpleStatusNumber;
                }
                break;
                case "SimpleStatusSearchTX":
                foreach (var channelsVM in simpleChannelViewModels) {
                    channelsVM.SearchTXVisible = DisplaySettings.SimpleStatusSearchTX;
                }
                break;
                case "SimpleStatusLabel":
                foreach (var channelsVM in simpleChannelViewModels) {
                    channelsVM.LabelVisible = DisplaySettings.SimpleStatusLabel;
                }
                break;
                case "SimpleStatusTxName":
                foreach (var channelsVM in simpleChannelViewModels) {
                    channelsVM.TxNameVisible = DisplaySettings.SimpleStatusTxName;
                }
                break;
                case "SimpleStatusQLalert":
                foreach (var channelsVM in simpleChannelViewModels) {
                    channelsVM.QLIndicatorVisible = DisplaySettings.SimpleStatusQLalert;
                }
                break;
                case "SimpleStatusQLmeter":
                foreach (var channelsVM in simpleChannelViewModels) {
                    channelsVM.QLMeterVisible = DisplaySettings.SimpleStatusQLmeter;
                }
                break;
                case "SimpleStatusRFmeter":
                foreach (var channelsVM in simpleChannelViewModels) {
                    channelsVM.RFLevelMeterVisible = DisplaySettings.SimpleStatusRFmeter;
                }
                break;
                case "SimpleStatusRFalert":
                foreach (var channelsVM in simpleChannelViewModels) {
                    channelsVM.RFIndicatorVisible = DisplaySettings.SimpleStatusRFalert;
                }
                break;
                case "SimpleStatusAFPeakAlert":
                foreach (var channelsVM in simpleChannelViewModels) {
                    channelsVM.AFPeakAlertIndicatorVisible = DisplaySettings.SimpleStatusAFPeakAlert;
                }
                break;
                case "SimpleStatusIndividual":
                foreach (var channelsVM in simpleChannelViewModels) {
                    channelsVM.MutingBtnVisible = DisplaySettings.SimpleStatusIndividual;
                }
                break;
                case "SimpleStatusAFmeter":
                foreach (var channelsVM in simpleChannelViewModels) {
                    channelsVM.AFLevelMeterVisible = DisplaySettings.SimpleStatusAFmeter;
                }
                break;
                case "SimpleStatusBattertStatus":
                foreach (var channelsVM in simpleChannelViewModels) {
                    channelsVM.BatteryStatusVisible = DisplaySettings.SimpleStatusBattertStatus;
                }
                break;
                case "OtherIndividualMutingEnabled":
                foreach (var channelsVM in simpleChannelViewModels) {
                    channelsVM.OtherIndividualMutingEnabled = DisplaySettings.OtherIndividualMutingEnabled;
                }
                break;
            default:
                break;
            }
        }
        #endregion

        /// <summary>
        /// Set once in the constructor and read by the change handlers and Cleanup.
        /// </summary>
        ISimpleStatusViewerData SimpleStatusViewerData;
        IDisplaySettings DisplaySettings;
        IChannelSelection ChannelSelection { get; }
        IBlinkingTrigger BlinkingTrigger { get; }
        IRFChartGrapherManager RFChartGrapherManager { get; }

        /// <summary>
        /// One logger shared by all instances, named after this class.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
