/*
 * Builds a fixed set of per-slot channel view models for a status-viewer page and keeps them in
 * step with that page, a shared channel selection and the display settings. Setting Page hands it
 * to every slot, rebinds the slots to the page's channels and resets the scale state; page,
 * receiver-channel and slot property changes then flow back in through weakly attached handlers.
 * Selection runs both ways: OnSelectedItemsChanged writes the view's choice into
 * IChannelSelection, and ChannelSelection_Changed copies the selection back onto the slots.
 * Commands and drag-drop members act on the selected slots through the page or by sending
 * Messenger messages.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Input;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.Fundamental.Constants;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using Constants = Sony.WirelessStudio.ViewModels.Constants;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// View model for the simple status viewer's slot grid. Create it, assign Page, and call
    /// Cleanup when done, because the ChannelSelection.Changed subscription is a strong one.
    /// </summary>
    public class SimpleStatusControlsContainerViewModel : ViewModelBase
    {
        /// <summary>
        /// Backing field for Page; only the setter assigns it, so the weak page observation is
        /// moved along with it.
        /// </summary>
        IStatusViewerPage _page;

        /// <summary>
        /// Convenience constructor that takes every other dependency from the application's model
        /// and view-model locators.
        /// </summary>
        public SimpleStatusControlsContainerViewModel(IDisplaySettings displaySettings)
            : this(
                  displaySettings,
                  Context.Instance.ModelLocator.GetInstance<IRFChartGrapherManager>(),
                  Context.Instance.ModelLocator.GetInstance<IChannelSelection>(),
                  Context.Instance.ViewModelLocator.GetInstance<IChannelPlanSourceProvider>(),
                  Context.Instance.ModelLocator.GetInstance<IConfiguration>())
        {
        }

        /// <summary>
        /// Main constructor; rejects any null dependency with ArgumentNullException before any
        /// state is built.
        /// </summary>
        public SimpleStatusControlsContainerViewModel(
            IDisplaySettings displaySettings,
            IRFChartGrapherManager rfChartGrapherManager,
            IChannelSelection channelSelection,
            IChannelPlanSourceProvider channelPlanSourceProvider,
            IConfiguration configuration
            )
        {
            if (displaySettings == null)
            {
                throw new ArgumentNullException("displaySettings");
            }

            if (rfChartGrapherManager == null)
            {
                throw new ArgumentNullException("rfChartGrapherManager");
            }

            if (channelSelection == null)
            {
                throw new ArgumentNullException("channelSelection");
            }

            if (channelPlanSourceProvider == null)
            {
                throw new ArgumentNullException("channelPlanSourceProvider");
            }

            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            // All FixedValue.MaxStatusViewerChannelCount slots are created up front and kept for
            // the object's lifetime; OnPageChannelsChanged later binds slot i to page channel i.
            simpleChannelViewModels = new ObservableCollection<StatusViewerChannelViewModelSimple>();
            for (int i = 0; i < FixedValue.MaxStatusViewerChannelCount; i++)
            {
                var vm = new StatusViewerChannelViewModelSimple(channelPlanSourceProvider, configuration, displaySettings);
                simpleChannelViewModels.Add(vm);
                // Weak observation lets a slot raise IsControlSelected changes without holding
                // this container alive.
                PropertyChangedEventHelper.ObserveWeakly(vm, ChannelViewModel_PropertyChanged);
            }

            DisplaySettings = displaySettings;
            RFChartGrapherManager = rfChartGrapherManager;
            ChannelSelection = channelSelection;

            // No page is set yet, so ScaleMode is None and this starts as false.
            _individualScaleEnabled = GetIndividualScaleEnabled();

            PropertyChangedEventHelper.ObserveWeakly(DisplaySettings, DisplaySettings_PropertyChanged);
            // A strong subscription, unlike the weak ones above; Cleanup removes it, and
            // OnSelectedItemsChanged detaches it for a moment.
            ChannelSelection.Changed += ChannelSelection_Changed;
        }

        /// <summary>
        /// Detaches every handler this object attached. Setting Page to null first also stops
        /// observing the current page and queues the slots' page reset.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            Page = null;
            foreach (var vm in SimpleChannelViewModels)
            {
                PropertyChangedEventHelper.UnobserveWeakly(vm, ChannelViewModel_PropertyChanged);
            }
            PropertyChangedEventHelper.UnobserveWeakly(DisplaySettings, DisplaySettings_PropertyChanged);
            ChannelSelection.Changed -= ChannelSelection_Changed;
        }

        /// <summary>
        /// Changing the page moves the weak observation from the old page to the new one, then
        /// refreshes the slots on the UI thread. Assigning the same instance again does nothing.
        /// </summary>
        public IStatusViewerPage Page
        {
            get
            {
                return _page;
            }

            set
            {
                if (_page != value)
                {
                    if (_page != null)
                    {
                        PropertyChangedEventHelper.UnobserveWeakly(_page, Page_PropertyChanged);
                    }

                    _page = value;

                    if (_page != null)
                    {
                        PropertyChangedEventHelper.ObserveWeakly(_page, Page_PropertyChanged);
                    }

                    // CheckBeginInvokeOnUI runs the block at once when already on the UI thread
                    // and queues it otherwise, so callers on other threads return before the slots
                    // are updated.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        foreach (var vm in SimpleChannelViewModels)
                        {
                            vm.Page = _page;
                        }

                        // Runs after every slot has its Page, so slot bindings and blank or
                        // collapsed states match the new page's channel list.
                        OnPageChannelsChanged();

                        IndividualScaleEnabled = GetIndividualScaleEnabled();
                        // Drops the cached checked scale because it described a selection on the
                        // previous page.
                        ClearCheckedIndividualScale();
                    });
                }
            }
        }

        /// <summary>
        /// The slot collection bound by the view; the constructor fills it, and replacing it
        /// through the setter does not move the observers attached there.
        /// </summary>
        public ObservableCollection<StatusViewerChannelViewModelSimple> SimpleChannelViewModels
        {
            get
            {
                return simpleChannelViewModels;
            }

            set
            {
                simpleChannelViewModels = value;
            }
        }
        ObservableCollection<StatusViewerChannelViewModelSimple> simpleChannelViewModels;

        /// <summary>
        /// True only while the page is in Individual scale mode. Setting it raises a change
        /// notification only when the value actually changes.
        /// </summary>
        public bool IndividualScaleEnabled
        {
            get
            {
                return _individualScaleEnabled;
            }

            set
            {
                if (_individualScaleEnabled != value)
                {
                    _individualScaleEnabled = value;
                    RaisePropertyChanged("IndividualScaleEnabled");
                }
            }
        }
        bool _individualScaleEnabled;

        /// <summary>
        /// The four IsChecked getters share _checkedIndividualScale and fill it lazily from
        /// GetCheckedIndividualScale. That method returns Invalid unless Individual mode is active
        /// with exactly one slot selected, so in every other case all four report false. For
        /// example, with one selected slot at Scale2, only IndividualScaleMediumIsChecked is true.
        /// </summary>
        public bool IndividualScaleTinyIsChecked
        {
            get
            {
                if (!_checkedIndividualScale.HasValue)
                {
                    _checkedIndividualScale = GetCheckedIndividualScale();
                }

                if (!_checkedIndividualScale.HasValue)
                {
                    return false;
                }

                return _checkedIndividualScale.Value == SimpleStatusControlScale.Scale0;
            }
        }

        public bool IndividualScaleSmallIsChecked
        {
            get
            {
                if (!_checkedIndividualScale.HasValue)
                {
                    _checkedIndividualScale = GetCheckedIndividualScale();
                }

                if (!_checkedIndividualScale.HasValue)
                {
                    return false;
                }

                return _checkedIndividualScale.Value == SimpleStatusControlScale.Scale1;
            }
        }

        public bool IndividualScaleMediumIsChecked
        {
            get
            {
                if (!_checkedIndividualScale.HasValue)
                {
                    _checkedIndividualScale = GetCheckedIndividualScale();
                }

                if (!_checkedIndividualScale.HasValue)
                {
                    return false;
                }

                return _checkedIndividualScale.Value == SimpleStatusControlScale.Scale2;
            }
        }

        public bool IndividualScaleLargeIsChecked
        {
            get
            {
                if (!_checkedIndividualScale.HasValue)
                {
                    _checkedIndividualScale = GetCheckedIndividualScale();
                }

                if (!_checkedIndividualScale.HasValue)
                {
                    return false;
                }

                return _checkedIndividualScale.Value == SimpleStatusControlScale.Scale3;
            }
        }

        IChannelSelection ChannelSelection { get; set; }
        Utilities.IBlinkingTrigger BlinkingTrigger { get; set; }
        IRFChartGrapherManager RFChartGrapherManager { get; set; }

        /// <summary>
        /// Falls back to None while no page is set, which keeps IndividualScaleEnabled false.
        /// </summary>
        SimpleStatusViewerScaleMode ScaleMode
        {
            get
            {
                var page = Page;
                if (page == null)
                {
                    return SimpleStatusViewerScaleMode.None;
                }

                return page.ScaleMode;
            }
        }

        /// <summary>
        /// Falls back to Invalid while no page is set.
        /// </summary>
        SimpleStatusControlScale CommonScale
        {
            get
            {
                var page = Page;
                if (page == null)
                {
                    return SimpleStatusControlScale.Invalid;
                }

                return page.Scale;
            }
        }

        /// <summary>
        /// A new RelayCommand is built on every read. Raising a property change for this name, as
        /// OnSelectedItemsChanged does, makes bindings fetch a fresh command and re-query its
        /// can-execute.
        /// </summary>
        public ICommand OpenPropertyCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.CommandWpf.RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION SimpleStatusViewer/OpenProperty");

                        IReceiverChannel receiverChannel = null;
                        IReceiver childReceiver = null;
                        // Returns null unless exactly one displayable slot is selected and its
                        // device type is DWR or PB. For PB the child receiver is filled in as
                        // well.
                        var device = FindDeviceToShowProperty(ref receiverChannel, ref childReceiver);
                        if (device == null)
                        {
                            return;
                        }

                        // A value of -1 means the index is not known or not found; it is passed on
                        // unchanged in the message.
                        int channelIndex = -1;
                        int childIndex = -1;
                        if (childReceiver != null)
                        {
                            var unit = device as IPortableBaseUnit;
                            if (unit != null)
                            {
                                // Finds the child's slot by reference among the unit's
                                // MaximumNumberOfChildren positions, then the channel's position
                                // inside that child. For example, a child at slot 2 with the
                                // channel at position 1 sends (device, 1, 2).
                                for (int i = 0; i < unit.MaximumNumberOfChildren; i++)
                                {
                                    if (unit.ReceiverAt(i) == childReceiver)
                                    {
                                        childIndex = i;
                                        break;
                                    }
                                }

                                if (receiverChannel != null)
                                {
                                    for (int i = 0; i < childReceiver.NumberOfChannels; i++)
                                    {
                                        if (childReceiver.ChannelAt(i) == receiverChannel)
                                        {
                                            channelIndex = i;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (receiverChannel != null && device is IReceiver)
                        {
                            // Without a child receiver, only the channel's position on the
                            // receiver itself is looked up, and childIndex stays -1.
                            var receiver = device as IReceiver;
                            for (int i = 0; i < receiver.NumberOfChannels; i++)
                            {
                                if (receiver.ChannelAt(i) == receiverChannel)
                                {
                                    channelIndex = i;
                                    break;
                                }
                            }
                        }

                        Messenger.Default.Send(new OpenPropertyWindowMessage(device, channelIndex, childIndex), OpenPropertyWindowMessage.Token);
                    },
                    () =>
                    {
                        // Applies the same counting rule as FindDeviceToShowProperty, so the
                        // command is enabled exactly when that method can find one displayable
                        // selected slot.
                        int selectedChannelCounter = 0;
                        foreach (var vm in SimpleChannelViewModels)
                        {
                            if (vm.ReceiverChannel != null
                                && vm.IsControlSelected
                                && vm.ReceiverChannel.IsDisplayable)
                            {
                                selectedChannelCounter += 1;
                            }
                        }

                        return selectedChannelCounter == 1;
                    }
                    );
            }
        }

        public ICommand DeleteChannelsCommand
        {
            get
            {
                return new GalaSoft.MvvmLight.CommandWpf.RelayCommand(
                        () =>
                        {
                            LogOP.Info("@OPERATION SimpleStatusViewer/DeleteChannels");

                            // Removal goes through the page. The slots pick up the result only
                            // through later page or channel notifications, not from this call.
                            Page.RemoveSelectedChannels();
                        },
                        () =>
                        {
                            // This command is only usable while a page is set.
                            return Page != null && Page.IsEditable && SimpleChannelViewModels.Any(x => x.IsControlSelected);
                        });
            }
        }

        /// <summary>
        /// Adds a monitor to the RF chart grapher for one selected channel; a new command is built
        /// on every read.
        /// </summary>
        public ICommand AddSubMonitorForRFChartGrapher
        {
            get
            {
                return new GalaSoft.MvvmLight.CommandWpf.RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION SimpleStatusViewer/AddSubMonitorForRFChartGrapher");

                        // Takes the first slot whose IsChannelVMSelected is set. If no slot has
                        // it, or that slot has no receiver channel, nothing is added.
                        IReceiverChannel channel = null;
                        foreach (StatusViewerChannelViewModelSimple vm in SimpleChannelViewModels)
                        {
                            if (vm.IsChannelVMSelected)
                            {
                                channel = vm.ReceiverChannel;
                                break;
                            }
                        }

                        if (channel != null)
                        {
                            RFChartGrapherManager.AddMonitor(channel);
                        }
                    },
                    () =>
                    {
                        // The manager can refuse more monitors; after that, exactly one slot must
                        // be selected.
                        if (RFChartGrapherManager.CanAddMonitor == false)
                        {
                            return false;
                        }

                        int selectedChannelCounter = 0;
                        foreach (StatusViewerChannelViewModelSimple vm in SimpleChannelViewModels)
                        {
                            if (vm.IsControlSelected)
                            {
                                selectedChannelCounter += 1;
                            }
                        }
                        return selectedChannelCounter == 1;
                    });
            }
        }


        /// <summary>
        /// Unlike the other commands, this one is created once and cached in
        /// _individualScaleCommand.
        /// </summary>
        public ICommand IndividualScaleCommand
        {
            get
            {
                if (_individualScaleCommand == null)
                {
                    _individualScaleCommand = new GalaSoft.MvvmLight.CommandWpf.RelayCommand<string>(
                        (param) =>
                        {
                            LogOP.Info("@OPERATION SimpleStatusViewer/IndividualScale(" + param + ")");

                            SimpleStatusControlScale scale;
                            // The command parameter must parse as a SimpleStatusControlScale name;
                            // a parameter that does not parse is logged and then ignored.
                            if (Enum.TryParse(param, out scale))
                            {
                                ChangeIndividualScale(scale);
                            }
                        },
                        (param) =>
                        {
                            // Requires Individual mode and at least one selected slot; every
                            // selected slot gets the scale.
                            return (IndividualScaleEnabled && SimpleChannelViewModels.Any(x => x.IsControlSelected));
                        });
                }

                return _individualScaleCommand;
            }
        }

        /// <summary>
        /// Called by the view with its selected slots; it rebuilds the shared selection to match
        /// them.
        /// </summary>
        public void OnSelectedItemsChanged(List<StatusViewerChannelViewModelSimple> selectedItems)
        {
            // Detached so that any Changed raised by Clear or Add does not run
            // ChannelSelection_Changed. That handler would send ClearSelectedItemsMessage and
            // overwrite the selection being built here.
            ChannelSelection.Changed -= ChannelSelection_Changed;
            ChannelSelection.Clear();

            // Every slot is unselected first, so only slots that pass the check below end up
            // selected.
            foreach (var channelVM in SimpleChannelViewModels)
            {
                channelVM.IsControlSelected = false;
            }

            var items = new List<Tuple<IReceiver, int>>();
            foreach (var vm in selectedItems)
            {
                var receiver = vm.Channel?.AssociatedReceiver;
                var receiverChannel = vm.ReceiverChannel;
                // Slots without an associated receiver or a receiver channel are skipped, stay
                // unselected and are not added to the shared selection.
                if (receiver != null
                    && receiverChannel != null
                    )
                {
                    items.Add(new Tuple<IReceiver, int>(receiver, receiverChannel.ChannelIndex));
                    vm.IsControlSelected = true;
                }
            }
            // Adds all selected pairs in one call, after the loop.
            ChannelSelection.Add(items);
            ChannelSelection.Changed += ChannelSelection_Changed;

            // Refreshes the OpenProperty command binding, since its can-execute depends on the
            // selection that just changed.
            RaisePropertyChanged("OpenPropertyCommand");
        }

        /// <summary>
        /// Returns the device whose property window should open and fills the ref arguments. It
        /// returns null when zero or several displayable slots are selected, when the slot finds no
        /// device, or when the device is neither DWR nor PB.
        /// </summary>
        IDevice FindDeviceToShowProperty(ref IReceiverChannel receiverChannel, ref IReceiver childReceiver)
        {
            StatusViewerChannelViewModelCore selectedVM = null;
            foreach (var vm in SimpleChannelViewModels)
            {
                if (vm.ReceiverChannel != null
                    && vm.IsControlSelected
                    && vm.ReceiverChannel.IsDisplayable
                    )
                {
                    if (selectedVM != null)
                    {
                        // A second match ends the search at once, because the property window
                        // handles only one channel.
                        return null;
                    }
                    selectedVM = vm;
                }
            }

            if (selectedVM == null)
            {
                return null;
            }

            var target = selectedVM.FindDeviceToShowProperty();
            if (target == null)
            {
                return null;
            }

            if (target.Type == DeviceType.DWR)
            {
                receiverChannel = selectedVM.ReceiverChannel;
            }
            else if (target.Type == DeviceType.PB)
            {
                receiverChannel = selectedVM.ReceiverChannel;
                childReceiver = selectedVM.Channel?.AssociatedReceiver;
            }
            else
            {
                return null;
            }

            return target;
        }

        /// <summary>
        /// Binds slot i to page channel i and decides how each slot looks. An empty channel before
        /// the last configured one becomes a blank placeholder; one after it is collapsed. For
        /// example, with channels [set, empty, set, empty] the last configured index is 2, so slot
        /// 1 is blank and slot 3 is collapsed.
        /// </summary>
        public void OnPageChannelsChanged()
        {
            var channels = Page?.Channels;
            if (channels == null)
            {
                return;
            }

            int currentIndex = 0;
            int lastConfiguredIndex = -1;
            // First pass: finds the index of the last non-empty channel, or -1 when all are empty,
            // in which case every slot collapses.
            foreach (IStatusViewerChannel channel in channels)
            {
                if (!channel.IsEmpty)
                {
                    lastConfiguredIndex = currentIndex;
                }
                currentIndex += 1;
            }

            for (int i = 0; i < simpleChannelViewModels.Count; i++)
            {
                var vm = simpleChannelViewModels.ElementAt(i);

                var channel = channels.ElementAt(i);
                // The old observation is removed before the slot is rebound, so a repeat call for
                // the same channel does not stack handlers.
                PropertyChangedEventHelper.UnobserveWeakly(channel.ReceiverChannel, ReceiverChannel_PropertyChanged);
                vm.Channel = channel;
                PropertyChangedEventHelper.ObserveWeakly(channel.ReceiverChannel, ReceiverChannel_PropertyChanged);

                if (!channel.IsEmpty)
                {
                    // A configured channel whose receiver channel is not displayable is collapsed
                    // rather than shown.
                    if (channel.ReceiverChannel != null
                        && !channel.ReceiverChannel.IsDisplayable
                        )
                    {
                        vm.ShouldCollapseNoDataControl = true;
                        vm.IsBlankControl = false;
                    }
                    else
                    {
                        vm.IsBlankControl = false;
                        vm.ShouldCollapseNoDataControl = false;
                    }
                }
                else
                {
                    if (i <= lastConfiguredIndex)
                    {
                        vm.IsBlankControl = true;
                        vm.ShouldCollapseNoDataControl = false;
                    }
                    else
                    {
                        vm.ShouldCollapseNoDataControl = true;
                        vm.IsBlankControl = false;
                    }
                }
            }
        }

        /// <summary>
        /// Copies the shared selection onto the slots. Only slots that are neither collapsed nor
        /// blank and have a receiver channel are touched; the others keep their current flag.
        /// </summary>
        public void ReflectChannelSelectionToView()
        {
            foreach (var channelViewModel in SimpleChannelViewModels)
            {
                if (!channelViewModel.ShouldCollapseNoDataControl
                    && !channelViewModel.IsBlankControl
                    && channelViewModel.ReceiverChannel != null)
                {
                    channelViewModel.IsControlSelected = ChannelSelection.IsChannelSelected(
                            channelViewModel.ReceiverChannel.Receiver,
                            channelViewModel.ReceiverChannel.ChannelIndex);
                }
            }
        }

        bool GetIndividualScaleEnabled()
        {
            return (ScaleMode == SimpleStatusViewerScaleMode.Individual);
        }

        /// <summary>
        /// Returns the one selected slot's scale in Individual mode. With no selection, several
        /// selected slots or another mode it returns Invalid, which none of the IsChecked getters
        /// match.
        /// </summary>
        SimpleStatusControlScale GetCheckedIndividualScale()
        {
            if (ScaleMode == SimpleStatusViewerScaleMode.Individual)
            {
                var selectedChannels = SimpleChannelViewModels.Where(x => x.IsControlSelected);
                if (selectedChannels.Count() == 1)
                {
                    return selectedChannels.Single().Scale;
                }
            }

            return SimpleStatusControlScale.Invalid;
        }

        /// <summary>
        /// Resets the cache so the IsChecked getters recompute. It raises the four notifications
        /// only when a value was cached, so repeated calls after the first are silent.
        /// </summary>
        void ClearCheckedIndividualScale()
        {
            if (_checkedIndividualScale != null)
            {
                _checkedIndividualScale = null;
                RaisePropertyChanged("IndividualScaleTinyIsChecked");
                RaisePropertyChanged("IndividualScaleSmallIsChecked");
                RaisePropertyChanged("IndividualScaleMediumIsChecked");
                RaisePropertyChanged("IndividualScaleLargeIsChecked");
            }
        }

        /// <summary>
        /// Writes the scale to each selected slot's page channel; slots without a channel are
        /// skipped. The cache is then cleared so the checked marks follow the new value.
        /// </summary>
        void ChangeIndividualScale(SimpleStatusControlScale scale)
        {
            foreach (var channelViewModel in SimpleChannelViewModels)
            {
                if (channelViewModel.IsControlSelected)
                {
                    IStatusViewerChannel channel = channelViewModel.Channel;
                    if (channel != null)
                    {
                        channel.Scale = scale;
                    }
                }
            }

            ClearCheckedIndividualScale();
        }

        /// <summary>
        /// Only ScaleMode changes matter here: they re-enable or disable individual scaling and
        /// invalidate the cached checked scale.
        /// </summary>
        void Page_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ScaleMode")
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    IndividualScaleEnabled = GetIndividualScaleEnabled();
                    ClearCheckedIndividualScale();
                });
            }
        }

        /// <summary>
        /// A receiver channel switching IsDisplayable changes which slots collapse, so the whole
        /// slot layout is recomputed on the UI thread.
        /// </summary>
        void ReceiverChannel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsDisplayable")
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    OnPageChannelsChanged();
                });
            }
        }

        /// <summary>
        /// Reacts to selection changes made elsewhere. It clears the view's own selected items,
        /// then mirrors the shared selection onto the visible slots.
        /// </summary>
        void ChannelSelection_Changed(object sender, EventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                Messenger.Default.Send(new ClearSelectedItemsMessage(false), ClearSelectedItemsMessage.Token);

                foreach (var channelViewModel in SimpleChannelViewModels)
                {
                    if (!channelViewModel.ShouldCollapseNoDataControl
                        && !channelViewModel.IsBlankControl)
                    {
                        if (channelViewModel.ReceiverChannel != null)
                        {
                            channelViewModel.IsControlSelected = ChannelSelection.IsChannelSelected(
                                channelViewModel.ReceiverChannel.Receiver,
                                channelViewModel.ReceiverChannel.ChannelIndex);
                        }

                        // Runs inside the loop for each visible slot, but only the first call
                        // raises notifications, because the cache is null after that.
                        ClearCheckedIndividualScale();
                    }
                }
            });

            // This lookup runs on the calling thread, outside the queued UI block. The scroll
            // message is queued separately afterwards.
            var lastAddedItem = ChannelSelection.GetLastAddedItem();
            if (lastAddedItem != null)
            {
                StatusViewerChannelViewModelCore lastAddedChannelViewModel = null;
                foreach (var vm in SimpleChannelViewModels)
                {
                    // Finds the first slot showing the receiver and channel index that were last
                    // added to the selection, so the view can scroll that slot into view.
                    var receiver = vm.ReceiverChannel?.Receiver;
                    if (receiver != null
                        && lastAddedItem.IsForSameReceiverChannelAs(receiver, vm.ReceiverChannel.ChannelIndex)
                        )
                    {
                        lastAddedChannelViewModel = vm;
                        break;
                    }
                }

                if (lastAddedChannelViewModel != null)
                {
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        Messenger.Default.Send(new ScrollIntoStatusViewerMessage(lastAddedChannelViewModel, false), ScrollIntoStatusViewerMessage.Token);
                    });
                }
            }
        }

        /// <summary>
        /// Each recognised display-settings property is copied to the matching flag on every slot.
        /// Property names not listed here are ignored.
        /// </summary>
        void DisplaySettings_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "SimpleStatusNumber":
                    foreach (var vm in simpleChannelViewModels)
                    {
                        vm.NumberVisible = DisplaySettings.SimpleStatusNumber;
                    }
                    break;
                case "SimpleStatusSearchTX":
                    foreach (var vm in simpleChannelViewModels)
                    {
                        vm.SearchTXVisible = DisplaySettings.SimpleStatusSearchTX;
                    }
                    break;
                case "SimpleStatusLabel":
                    foreach (var vm in simpleChannelViewModels)
                    {
                        vm.LabelVisible = DisplaySettings.SimpleStatusLabel;
                    }
                    break;
                case "SimpleStatusTxName":
                    foreach (var vm in simpleChannelViewModels)
                    {
                        vm.TxNameVisible = DisplaySettings.SimpleStatusTxName;
                    }
                    break;
                case "SimpleStatusQLalert":
                    foreach (var vm in simpleChannelViewModels)
                    {
                        vm.QLIndicatorVisible = DisplaySettings.SimpleStatusQLalert;
                    }
                    break;
                case "SimpleStatusQLmeter":
                    foreach (var vm in simpleChannelViewModels)
                    {
                        vm.QLMeterVisible = DisplaySettings.SimpleStatusQLmeter;
                    }
                    break;
                case "SimpleStatusRFmeter":
                    foreach (var vm in simpleChannelViewModels)
                    {
                        vm.RFLevelMeterVisible = DisplaySettings.SimpleStatusRFmeter;
                    }
                    break;
                case "SimpleStatusRFalert":
                    foreach (var vm in simpleChannelViewModels)
                    {
                        vm.RFIndicatorVisible = DisplaySettings.SimpleStatusRFalert;
                    }
                    break;
                case "SimpleStatusAFMeterArea":
                    foreach (var vm in simpleChannelViewModels)
                    {
                        vm.AFLevelMeterVisible = DisplaySettings.SimpleStatusAFMeterArea;
                    }
                    break;
                case "SimpleStatusBattertStatus":
                    foreach (var vm in simpleChannelViewModels)
                    {
                        vm.BatteryStatusVisible = DisplaySettings.SimpleStatusBattertStatus;
                    }
                    break;
                case "SimpleStatusOutputChannel":
                    foreach (var vm in simpleChannelViewModels)
                    {
                        vm.OutputChannelVisible = DisplaySettings.SimpleStatusOutputChannel;
                    }
                    break;
                case "SimpleStatusAutoFreqChangeStatus":
                    foreach (var vm in simpleChannelViewModels)
                    {
                        vm.AutoFreqChangeStatusDisplaySettingVisible = DisplaySettings.SimpleStatusAutoFreqChangeStatus;
                    }
                    break;
                case "OtherIndividualMutingEnabled":
                    foreach (var vm in simpleChannelViewModels)
                    {
                        vm.OtherIndividualMutingEnabled = DisplaySettings.OtherIndividualMutingEnabled;
                    }
                    break;
                case "SimpleStatusDanteAudioMonitoring":
                    foreach (var vm in simpleChannelViewModels)
                    {
                        vm.SimpleDanteMonitorVisible = DisplaySettings.SimpleStatusDanteAudioMonitoring;
                    }
                    break;
            }
        }

        /// <summary>
        /// Any slot's selection change makes the cached checked scale stale.
        /// </summary>
        void ChannelViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsControlSelected")
            {
                ClearCheckedIndividualScale();
            }
        }

        /// <summary>
        /// Null means not yet computed; Invalid means computed, with no single selected slot in
        /// Individual mode.
        /// </summary>
        SimpleStatusControlScale? _checkedIndividualScale = null;
        ICommand _individualScaleCommand = null;
        IDisplaySettings DisplaySettings;

        #region DragDropSupport

        public string DragDropDataFormat
        {
            get
            {
                return DragDropDataFormats.ReceiverChannel;
            }
        }

        public string DragSourceName
        {
            get
            {
                return Constants.DragSources.SimpleStatusViewer;
            }
        }

        public string DragSourceNameForStatusViewer
        {
            get
            {
                return Constants.DragSources.StatusViewer;
            }
        }

        /// <summary>
        /// Dragging to move is allowed in exactly the same cases as dropping to add, and both are
        /// false while no page is set.
        /// </summary>
        public bool CanDragDataToMove()
        {
            return CanDropDataToAdd();
        }

        public bool CanDropDataToAdd()
        {
            return Page?.CanAddSelectedChannels() ?? false;
        }

        /// <summary>
        /// The page does the adding at the drop position. When it reports that not every channel
        /// could be registered, a message box tells the user so.
        /// </summary>
        public void DropDataToAdd(int droppedIndex)
        {
            var page = Page;
            if (page == null)
            {
                return;
            }

            if (!page.AddSelectedChannels(droppedIndex))
            {
                MessageExtension.Send(new OpenMessageBoxMessage("Wireless Studio was not able to register some receiver channels to Simple Status Viewer.\nTo register all receiver channels, please relocate the receiver channels in Simple Status Viewer.", "Wireless Studio", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk, System.Windows.MessageBoxResult.OK));
            }
        }

        public bool CanDropDataToMove()
        {
            return Page?.CanAddSelectedChannels() ?? false;
        }

        /// <summary>
        /// Does nothing while no page is set.
        /// </summary>
        public void DropDataToMove(int droppedIndex)
        {
            Page?.MoveSelectedChannels(droppedIndex);
        }

        #endregion

        /// <summary>
        /// The per-class logger; GetCurrentMethod().DeclaringType in a static initializer resolves
        /// to this class.
        /// </summary>
        static readonly log4net.ILog Log = Utilities.LogUtility.GetLogger(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        static readonly log4net.ILog LogOP = Utilities.LogUtility.GetLoggerOP(
            System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
