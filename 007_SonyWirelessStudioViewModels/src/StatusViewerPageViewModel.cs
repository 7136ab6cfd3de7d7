/*
 * Presents one Status Viewer page as a fixed grid of channel tile view models and keeps those
 * tiles bound to whichever IStatusViewerPage is assigned. Setting Page unhooks the old page,
 * rebinds tiles by position and subscribes weakly to the new page's PropertyChanged, where a
 * "Channels" change recomputes each tile's left/right flag. Context-menu state and page-level
 * commands are forwarded to a weakly held parent, while channel commands read the tiles' selection
 * flags and act on the page or on shared managers from Context.Instance.ModelLocator. Because
 * command getters build a new RelayCommand on every read, raising PropertyChanged for a command
 * name makes bindings fetch a fresh command and re-evaluate CanExecute.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using Sony.WirelessStudio.Fundamental.Constants;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Messaging;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using log4net;
using PropertyChangedEventHelper = Sony.WirelessStudio.Toolkit.PropertyChangedEventHelper;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// ViewModel for a page of StatusViewer.
    /// </summary>
    public class StatusViewerPageViewModel : ViewModelBase
    {
        #region fields & constructor

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        private IStatusViewerPage page;
        /// <summary>
        /// Held weakly so this page view model does not keep its parent alive; once the parent is
        /// collected, ParentViewModel returns null and every forwarded property falls back to null
        /// or false.
        /// </summary>
        private WeakReference<IParentViewModel> weakParentViewModel;

        /// <summary>
        /// Filled once in the constructor with MaxStatusViewerChannelCount tiles; the same tiles
        /// are reused for every page assigned later, only their Channel is swapped.
        /// </summary>
        private ObservableCollection<StatusViewerChannelViewModelCore> statusViewerChannelViewModels = new ObservableCollection<StatusViewerChannelViewModelCore>();
        private bool isStatusViewerFrequencyVisible = false;
        /// <summary>
        /// Initializes a new instance of the <see cref="StatusViewerPageViewModel"/> class.
        /// </summary>
        /// <param name="channelSelection"></param>
        /// <param name="channelPlanSourceProvider"></param>
        /// <param name="configuration"></param>
        /// <remarks>configuration argument is used for GP/CH capability for each StatusViewer</remarks>
        internal StatusViewerPageViewModel(IChannelSelection channelSelection, IChannelPlanSourceProvider channelPlanSourceProvider, IConfiguration configuration)
            : this(channelSelection, channelPlanSourceProvider, configuration, Context.Instance.ModelLocator.GetInstance<IRFChartGrapherManager>())
        {
            // DO NOTHING
        }

        /// <summary>
        /// channelPlanSourceProvider is not checked here and is passed to each tile as given; the
        /// other three arguments must be non-null.
        /// </summary>
        internal StatusViewerPageViewModel(IChannelSelection channelSelection, IChannelPlanSourceProvider channelPlanSourceProvider, IConfiguration configuration, IRFChartGrapherManager rfChartGrapherManager)
        {
            if (channelSelection == null)
                throw new ArgumentNullException("channelSelection");
            if (configuration == null)
                throw new ArgumentNullException("configuration");
            if (rfChartGrapherManager == null)
                throw new ArgumentNullException("rfChartGrapherManager");

            this.ChannelSelection = channelSelection;
            this.Configuration = configuration;
            this.RFChartGrapherManager = rfChartGrapherManager;

            // Every slot exists from the start, so later code can index any position below
            // MaxStatusViewerChannelCount without checking the page's channel count.
            for (int index = 0; index < FixedValue.MaxStatusViewerChannelCount; index++)
            {
                this.statusViewerChannelViewModels.Add(new StatusViewerChannelViewModelDetail(channelPlanSourceProvider, configuration));

                // Positions 0, 2, 4 and so on get true, which is the same alternating pattern
                // Page_PropertyChanged produces when no tile is a SlaveOf1Ch4Diver.
                if ((index % 2) == 0)
                {
                    this.statusViewerChannelViewModels[index].IsOddIndexChannel = true;
                }
            }
        }

        private IConfiguration Configuration { get; }

        /// <summary>
        /// Each tile is cleaned up before the base cleanup, so the tiles release their own
        /// resources while this view model is still intact.
        /// </summary>
        public override void Cleanup()
        {
            foreach (var viewModel in this.statusViewerChannelViewModels)
            {
                viewModel.Cleanup();
            }

            base.Cleanup();
        }
        #endregion

        #region StatusViewerChannel ViewModel

        /// <summary>
        /// Assigning the same reference does nothing; otherwise OnPageChanging runs against the old
        /// page and OnPageChanged against the new one, and this order is what lets the old page be
        /// deselected and unsubscribed before it is replaced.
        /// </summary>
        public IStatusViewerPage Page
        {
            get { return this.page; }
            set
            {
                if (this.page != value)
                {
                    this.OnPageChanging();
                    this.page = value;
                    this.OnPageChanged();
                }
            }
        }

        /// <summary>
        ///	Gets or sets the name of the page.
        /// </summary>
        /// <value>
        /// The name of the page.
        /// </value>
        public string Name
        {
            // Returns null while no page is assigned; the setter writes straight through to the
            // page and raises the notification only when the text differs.
            get { return this.page?.Name; }
            set
            {
                if (!string.Equals(this.page.Name, value))
                {
                    this.page.Name = value;
                    this.RaisePropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// Gets the collection of the StatusViewerChannelViewModel.
        /// </summary>
        /// <value>
        /// The <see cref="IEnumerable{T}"/> of <see cref="StatusViewerChannelViewModelCore"/>
        /// </value>
        public IEnumerable<StatusViewerChannelViewModelCore> StatusViewerChannels
        {
            get { return this.statusViewerChannelViewModels; }
        }

        /// <summary>
        ///	Gets or sets whether this page is selected.
        /// </summary>
        /// <value>
        /// true if this page is selected; otherwise, false.
        /// </value>
        public bool IsSelected
        {
            // False when no page is assigned; the setter is a no-op without a page and writes only
            // a changed value, raising no notification of its own.
            get { return this.Page?.IsSelected ?? false; }
            set
            {
                if (this.Page == null)
                {
                    return;
                }

                if (this.IsSelected != value)
                {
                    this.Page.IsSelected = value;
                }
            }
        }

        /// <summary>
        /// Gets whether this page can be deleted.
        /// </summary>
        /// <value>
        /// true if this page can be deleted; otherwise, false.
        /// </value>
        public bool CanDelete
        {
            get
            {
                // Deleting and renaming both depend only on the page's IsEditable flag, so these
                // two properties always agree.
                if (this.Page == null) { return false; }

                return this.Page.IsEditable;
            }
        }

        /// <summary>
        /// Gets whether this page can change the name.
        /// </summary>
        /// <value>
        /// true if this page can change the name; otherwise, false.
        /// </value>
        public bool CanChangeName
        {
            get
            {
                if (this.Page == null) { return false; }

                return this.Page.IsEditable;
            }
        }


        /// <summary>
        /// Gets or sets the parent view model.
        /// </summary>
        /// <value>
        /// The parent view model which implements <see cref="IParentViewModel"/>.
        /// </value>
        public IParentViewModel ParentViewModel
        {
            get
            {
                IParentViewModel model;
                // TryGetTarget fails once the parent has been collected, giving the same null
                // result as never having set a parent.
                if (this.weakParentViewModel != null && this.weakParentViewModel.TryGetTarget(out model))
                {
                    return model;
                }

                return null;
            }
            set
            {
                if (value == null)
                {
                    this.weakParentViewModel = null;
                }
                else
                {
                    this.weakParentViewModel = new WeakReference<IParentViewModel>(value);
                }
            }
        }

        /// <summary>
        /// <see cref="IParentViewModel.MenuItemHeaderOfAddPage"/> of ParentViewModel.
        /// </summary>
        public string MenuItemHeaderOfAddPage
        {
            // The forwarded menu headers and flags have no change notification of their own here;
            // UpdateContextMenu raises it for them.
            get { return this.ParentViewModel?.MenuItemHeaderOfAddPage; }
        }

        /// <summary>
        /// <see cref="IParentViewModel.MenuItemHeaderOfDeletePage"/> of ParentViewModel.
        /// </summary>
        public string MenuItemHeaderOfDeletePage
        {
            get { return this.ParentViewModel?.MenuItemHeaderOfDeletePage; }
        }

        /// <summary>
        /// <see cref="IParentViewModel.MenuItemHeaderOfChangePageName"/> of ParentViewModel.
        /// </summary>
        public string MenuItemHeaderOfChangePageName
        {
            get { return this.ParentViewModel?.MenuItemHeaderOfChangePageName; }
        }

        /// <summary>
        /// <see cref="IParentViewModel.CanAddPage"/> of ParentViewModel.
        /// </summary>
        public bool CanAddPage
        {
            get
            {
                // A missing or collected parent disables the add, delete and rename items.
                if (this.ParentViewModel == null) { return false; }

                return ParentViewModel.CanAddPage;
            }
        }

        /// <summary>
        /// <see cref="IParentViewModel.CanDeletePage"/> of ParentViewModel.
        /// </summary>
        public bool CanDeletePage
        {
            get
            {
                if (this.ParentViewModel == null) { return false; }

                return this.ParentViewModel.CanDeletePage;
            }
        }

        /// <summary>
        /// <see cref="IParentViewModel.CanChangePageName"/> of ParentViewModel.
        /// </summary>
        public bool CanChangePageName
        {
            get
            {
                if (this.ParentViewModel == null) { return false; }

                return this.ParentViewModel.CanChangePageName;
            }
        }

        /// <summary>
        /// <see cref="IParentViewModel.AddPageCommand"/> of ParentViewModel.
        /// </summary>
        public ICommand AddPageCommand
        {
            get { return this.ParentViewModel?.AddPageCommand; }
        }

        /// <summary>
        /// <see cref="IParentViewModel.DeletePageCommand"/> of ParentViewModel.
        /// </summary>
        public ICommand DeletePageCommand
        {
            get { return this.ParentViewModel?.DeletePageCommand; }
        }

        /// <summary>
        /// <see cref="IParentViewModel.ChangePageNameCommand"/> of ParentViewModel.
        /// </summary>
        public ICommand ChangePageNameCommand
        {
            get { return this.ParentViewModel?.ChangePageNameCommand; }
        }

        /// <summary>
        /// Gets the command to open property window.
        /// </summary>
        /// <value>
        /// The <see cref="ICommand"/> to open property window.
        /// </value>
        public ICommand OpenPropertyCommand
        {
            get
            {
                // A new command is built on every read; the third argument leaves MvvmLight's
                // keepTargetAlive off.
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION StatusViewerPage/OpenProperty");

                        IReceiverChannel receiverChannel = null;
                        IReceiver childReceiver = null;

                        // Yields the device plus, depending on its type, the selected receiver
                        // channel and the child receiver; null means zero or several tiles are
                        // selected or the device type is not handled.
                        IDevice deviceToShowProperty = this.FindDeviceToShowProperty(out receiverChannel, out childReceiver);
                        if (deviceToShowProperty == null)
                        {
                            return;
                        }

                        // weでIReceiver選択されているか、wg/weでIReceiver選択されているかを特別扱いする
                        // WE PR-ME1000T用だが、IReceiver単独選択を特別扱いしたい(Wg/We共通)ので子IReceiverオブジェクトを見る

                        // IReceiver for each property window (index of 0 - 3) (when relevant IReceiverChannel == null)
                        int receiverChannelIndex = -1;
                        // PortableBaseUnit index for each IReceiver property window (index of 0 - 1)
                        int receiverChildIndex = -1;

                        // With a child receiver, the device is searched as a portable base unit:
                        // the child's slot gives receiverChildIndex, then the channel's slot
                        // within that child gives receiverChannelIndex. Example: child at slot 1
                        // whose channel 0 is selected sends indexes (0, 1).
                        if (childReceiver != null)
                        {
                            IPortableBaseUnit pbu = deviceToShowProperty as IPortableBaseUnit;
                            if (pbu != null)
                            {
                                // Comparison is by reference; if the child is not among the unit's
                                // receivers, receiverChildIndex stays -1.
                                for (int i = 0; i < pbu.MaximumNumberOfChildren; i++)
                                {
                                    if (pbu.ReceiverAt(i) == childReceiver)
                                    {
                                        receiverChildIndex = i;
                                        break;
                                    }
                                }

                                if (receiverChannel != null)
                                {
                                    for (int i = 0; i < childReceiver.NumberOfChannels; i++)
                                    {
                                        if (childReceiver.ChannelAt(i) == receiverChannel)
                                        {
                                            receiverChannelIndex = i;
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                        else if (receiverChannel != null && deviceToShowProperty is IReceiver)
                        {
                            IReceiver receiver = deviceToShowProperty as IReceiver;
                            for (int i = 0; i < receiver.NumberOfChannels; i++)
                            {
                                if (receiver.ChannelAt(i) == receiverChannel)
                                {
                                    receiverChannelIndex = i;
                                    break;
                                }
                            }
                        }

                        // The property window is opened by whoever listens on this token; -1 in
                        // either index means that level was not resolved.
                        Messenger.Default.Send(new OpenPropertyWindowMessage(deviceToShowProperty, receiverChannelIndex, receiverChildIndex), OpenPropertyWindowMessage.Token);
                    },
                    () =>
                    {
                        // Counts tiles that have a displayable receiver channel and are selected,
                        // the same filter FindDeviceToShowProperty applies, so the command is
                        // enabled only when that method can find a single target.
                        int selectedChannelCount = 0;
                        foreach (var viewModel in this.statusViewerChannelViewModels)
                        {
                            if (viewModel.ReceiverChannel != null
                             && viewModel.ReceiverChannel.IsDisplayable
                             && viewModel.IsChannelVMSelected)
                            {
                                selectedChannelCount++;
                            }
                        }

                        IStatusViewerManager statusViewerManager = Context.Instance.ModelLocator.GetInstance<IStatusViewerManager>();
                        
                        // Also disabled while the status viewer manager reports that
                        // frequency-list entry is in progress.
                        return (selectedChannelCount == 1) && !statusViewerManager.IsFreqListEntered;
                    },
                    false);
            }
        }

        /// <summary>
        /// Gets the command to delete channels.
        /// </summary>
        /// <value>
        /// The <see cref="ICommand"/> to delete channels.
        /// </value>
        public ICommand DeleteChannelsCommand
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION StatusViewerPage/DeleteChannels");

                        // Removal of the selected channels is left to the page; the tiles are
                        // updated through the page's change notifications.
                        this.Page.RemoveSelectedChannels();
                    },
                    () =>
                    {
                        // A page that is not editable disables deletion even when tiles are
                        // selected.
                        if (this.Page.IsEditable == false)
                        {
                            return false;
                        }

                        // Any one selected tile is enough to enable deletion.
                        foreach (var viewModel in this.StatusViewerChannels)
                        {
                            if (viewModel.IsChannelVMSelected)
                            {
                                return true;
                            }
                        }
                        return false;
                    },
                    false);
            }
        }
        #endregion

        #region ContextMenu


        private IRFChartGrapherManager RFChartGrapherManager { get; }

        public ICommand AddSubMonitorForRFChartGrapher
        {
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // Opens a sub monitor in the RF chart grapher for the receiver channel of
                        // the first selected tile.
                        LogOP.Info("@OPERATION StatusViewerPage/AddSubMonitorForRFChartGrapher");

                        IReceiverChannel channel = null;
                        foreach (var channelViewModel in this.StatusViewerChannels)
                        {
                            if (channelViewModel.IsChannelVMSelected)
                            {
                                channel = channelViewModel.ReceiverChannel;
                                break;
                            }
                        }

                        // A selected tile with no receiver channel leaves channel null, and then
                        // nothing is added.
                        if (channel != null)
                        {
                            this.RFChartGrapherManager.AddMonitor(channel);
                        }
                    },
                    () =>
                    {
                        // The grapher manager's own CanAddMonitor is checked first, so the tile
                        // scan runs only when a monitor can be added.
                        if (!this.RFChartGrapherManager.CanAddMonitor) { return false; }

                        int count = 0;
                        foreach (var channelViewModel in this.StatusViewerChannels)
                        {
                            if (channelViewModel.IsChannelVMSelected)
                            {
                                count++;
                            }
                        }

                        // Exactly one selected tile is required; two or more disable the command
                        // even though execution would use only the first.
                        return ((count == 1));
                    },
                    false);
            }
        }

        public ICommand FrequencyEditCommand
        {
            get
            {
                return new RelayCommand(
                () =>
                {
                    // Executing only raises the shared FreqEditing flag on the status viewer
                    // manager; the editing itself is driven from whatever observes that flag.
                    Context.Instance.ModelLocator.GetInstance<IStatusViewerManager>().FreqEditing = true;
                },
                () =>
                {
                    //Check offline mode
                    if (!Configuration.OnlineMode)
                    {
                        return false;
                    }

                    //Check SettingLock
                    ISettingLockSetting settingLock = Context.Instance.ModelLocator.GetInstance<ISettingLockSetting>();
                    // Editing is blocked only when the lock is on and both the band/receiver and
                    // GP/CH locks are set; any one of them off keeps the command available.
                    if (settingLock.IsLocked && settingLock.IsLockedBandReceiver && settingLock.IsLockedGP_CH)
                    {
                        return false;
                    }

                    //Check DisplaySetting
                    if (!this.IsStatusViewerFrequencyVisible)
                    {
                        return false;
                    }

                    //Check SelectedChannel( Count != 1, or Selected but not CheckSelected)
                    int selectedChannelCount = 0;
                    foreach (var channelViewModel in this.StatusViewerChannels)
                    {
                        if (channelViewModel.IsChannelVMSelected &&
                            channelViewModel.IsChannelVMSelected)
                        {
                            selectedChannelCount++;
                        }
                    }
                    // Zero or several selected tiles both disable editing; exactly one enables it.
                    if (selectedChannelCount != 1)
                    {
                        return false;
                    }

                    return true;

                },
                false);
            }
        }

        /// <summary>
        /// Plain field wrapper with no change notification; it is written by ApplyDisplaySettings
        /// and read by FrequencyEditCommand's CanExecute.
        /// </summary>
        public bool IsStatusViewerFrequencyVisible
        {
            get
            {
                return isStatusViewerFrequencyVisible;
            }
            set
            {
                isStatusViewerFrequencyVisible = value;
            }
        }
        #endregion ContextMenu

        #region ChannelSelection

        private IChannelSelection ChannelSelection { get; }

        #endregion ChannelSelection

        #region Update for StatusViewer ViewModel

        /// <summary>
        /// 表示ページが完全に切り替わったときに呼びます。
        /// ex: PageTabItem.Selected
        /// </summary>
        public void PageSelectionChanged()
        {
            // Refreshes the forwarded menu state first, then clears the IsSelected flag of every
            // bound channel so no selection carries over to the newly shown page.
            this.UpdateContextMenu();

            foreach (StatusViewerChannelViewModelCore viewModel in this.statusViewerChannelViewModels)
            {
                // Tiles with no channel bound are skipped.
                if (viewModel.Channel != null)
                {
                    viewModel.Channel.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// コンテキストメニュー表示の更新のために呼びます
        /// </summary>
        public void UpdateContextMenu()
        {
            // The forwarded parent properties cannot signal changes themselves, so bindings
            // re-read them only when these notifications are raised.
            this.RaisePropertyChanged("MenuItemHeaderOfAddPage");
            this.RaisePropertyChanged("MenuItemHeaderOfDeletePage");
            this.RaisePropertyChanged("MenuItemHeaderOfChangePageName");

            this.RaisePropertyChanged("CanAddPage");
            this.RaisePropertyChanged("CanDeletePage");
            this.RaisePropertyChanged("CanChangePageName");

        }

        /// <summary>
        /// 選択チャンネルの選択状態の更新のために呼びます（現在の StatusViewer にチャンネルが含まれていて追加できるか）
        /// ex: ChannelVM.(PropertyChanged:IsSelected)
        /// </summary>
        public void ChannelSelectionChanged()
        {
            // Because the command getters create a new instance on each read, these notifications
            // make bindings pick up fresh commands whose CanExecute reflects the current
            // selection.
            this.RaisePropertyChanged("OpenPropertyCommand");
            this.RaisePropertyChanged("DeleteChannelsCommand");
        }

        private void OnPageChanging()
        {
            // The outgoing page is deselected and its weak subscription removed before the field
            // changes, so its later property changes no longer reach Page_PropertyChanged.
            if (this.Page != null)
            {
                this.Page.IsSelected = false;
                PropertyChangedEventHelper.UnobserveWeakly(this.Page, this.Page_PropertyChanged);
            }
        }

        private void OnPageChanged()
        {
            // Name reads through the page, so it is raised after the swap to show the new page's
            // name.
            this.RaisePropertyChanged("Name");

            // Tiles are rebound before subscribing, so channel assignment here does not pass
            // through Page_PropertyChanged.
            UpdateChannels();

            if (this.Page != null)
            {
                this.Page.IsSelected = this.IsSelected;
                // The weak subscription lets the page be collected without this view model having
                // to unsubscribe first.
                PropertyChangedEventHelper.ObserveWeakly(this.Page, this.Page_PropertyChanged);
            }
        }

        private void UpdateChannels()
        {
            // Without a page, every tile is unbound so none keeps showing the previous page's
            // channels.
            if (this.Page == null)
            {
                foreach (StatusViewerChannelViewModelCore viewModel in this.statusViewerChannelViewModels)
                {
                    viewModel.Channel = null;
                }
                return;
            }

            var index = 0;
            // Channels are assigned to tiles by position; tiles past the page's last channel are
            // not reassigned here, and the slot count caps how many channels can be bound.
            foreach (IStatusViewerChannel channel in this.Page.Channels)
            {
                this.statusViewerChannelViewModels[index].Channel = channel;
                index++;
            }
        }


        #endregion Update for StatusViewer ViewModel

        /// <summary>
        /// Scans all tiles for one that is selected and has a displayable receiver channel; a
        /// second match ends the scan at once with null results, so the caller only ever receives a
        /// single target.
        /// </summary>
        private IDevice FindDeviceToShowProperty(out IReceiverChannel receiverChannel, out IReceiver childReceiver)
        {
            StatusViewerChannelViewModelCore targetVM = null;

            foreach (StatusViewerChannelViewModelCore viewModel in this.statusViewerChannelViewModels)
            {
                if (viewModel.ReceiverChannel is null || !viewModel.IsChannelVMSelected || !viewModel.ReceiverChannel.IsDisplayable)
                {
                    continue;
                }

                if (targetVM != null)
                {
                    // Two or more channels are selected
                    receiverChannel = null;
                    childReceiver = null;
                    return null;
                }

                targetVM = viewModel;
            }

            if (targetVM == null)
            {
                receiverChannel = null;
                childReceiver = null;
                return null;
            }

            // The tile decides which device backs it; this method only decides which extra context
            // to return for that device type.
            IDevice deviceToShowProperty = targetVM.FindDeviceToShowProperty();
            if (deviceToShowProperty == null)
            {
                receiverChannel = null;
                childReceiver = null;
            }
            else if (deviceToShowProperty.Type == DeviceType.DWR)
            {
                receiverChannel = targetVM.ReceiverChannel;
                childReceiver = null;
            }
            else if (deviceToShowProperty.Type == DeviceType.PB)
            {
                receiverChannel = targetVM.ReceiverChannel;
                childReceiver = targetVM.Channel?.AssociatedReceiver;
            }
            else
            {
                // Any other device type is treated as having no property window to open.
                receiverChannel = null;
                childReceiver = null;
                return null;
            }

            return deviceToShowProperty;
        }

        #region ApplyDisplaySettings
        public void ApplyDisplaySettings(IDisplaySettings displaySetting)
        {
            // The safe cast skips tiles that are not StatusViewerChannelViewModelDetail; every
            // tile the constructor creates is of that type.
            foreach (var channelViewModel in this.statusViewerChannelViewModels)
            {
                (channelViewModel as StatusViewerChannelViewModelDetail)?.ApplyDisplaySettings(displaySetting);
            }
            // Stored last, so FrequencyEditCommand sees the new frequency visibility once every
            // tile has taken the settings.
            IsStatusViewerFrequencyVisible = displaySetting.StatusViewerFrequency;
        }
        #endregion

        #region event handlers

        /// <summary>
        /// The event handler of IStautsViewerPage.PropertyChanged.
        /// It listens some property values.<br />
        /// For "Channels":<br />
        /// - Change the position and the size of each channel viewer.<br />
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">
        /// </param>
        private void Page_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only "Channels" is handled; other property names are ignored.
            if (e.PropertyName == "Channels")
            {
                // Recomputes which tiles sit on the left, walking all tiles in index order. A
                // SlaveOf1Ch4Diver tile does not flip the side, so the tile after it keeps the same value.
                // Example: if tile 0 is SlaveOf1Ch4Diver, tiles 0 and 1 are both left and tile 2 is right.
                var isLeft = true;
                for (var index = 0; index < FixedValue.MaxStatusViewerChannelCount; index++)
                {
                    // The flag written here replaces the one set in the constructor for every
                    // tile, not just for tiles whose channel changed.
                    this.statusViewerChannelViewModels[index].IsOddIndexChannel = isLeft;

                    if (this.statusViewerChannelViewModels[index].ChannelViewType != ChannelViewType.SlaveOf1Ch4Diver)
                    {
                        isLeft = !isLeft;
                    }
                }
            }
        }

        #endregion

        #region drag & drop

        /// <summary>
        /// Determines whether the specified data can be added.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <returns>
        /// true if the specified data can be added; otherwise, false.
        /// </returns>
        public bool CanDropDataToAdd(object data)
        {
            // Whether anything can be added depends only on the page's own check of the current
            // selection; the dragged data is not inspected.
            if (this.Page == null)
            {
                return false;
            }

            return this.Page.CanAddSelectedChannels();
        }

        public void DropDataToAdd(int droppedIndex, object data)
        {
            if (this.Page == null)
            {
                return;
            }

            // If an operation has failed, then display a message to notify this failure.
            if (!this.Page.AddSelectedChannels(droppedIndex))
            {
                const string Caption = "Wireless Studio";
                const string Message = "Wireless Studio was not able to register some receiver\nchannels to Status Viewer. To register all receiver channels,\nplease relocate the receiver channels in Status Viewer.";
                var message = new OpenMessageBoxMessage(Message, Caption, MessageBoxButton.OK, MessageBoxImage.Asterisk, MessageBoxResult.OK);
                Messenger.Default.Send(message, OpenMessageBoxMessage.Token);
            }
        }

        public bool CanMoveDrag()
        {
            // Allows a move drag whenever the shared channel selection is non-empty, even before a
            // page is assigned; DropDataToMove then does nothing without a page.
            return !this.ChannelSelection.IsEmpty;
        }

        public void DropDataToMove(int droppedIndex, object data)
        {
            if (this.Page == null)
            {
                return;
            }

            // The page rearranges its channels starting from droppedIndex; tiles follow through
            // the page's change notifications.
            this.Page.MoveSelectedChannels(droppedIndex);
        }

        #endregion
        

        /// <summary>
        /// Parent of this ViewModel
        /// </summary>
        public interface IParentViewModel
        {
            /// <summary>
            /// コンテキストメニューの"Add StatusViewer"の表示に使われます
            /// </summary>
            string MenuItemHeaderOfAddPage { get; }

            /// <summary>
            /// コンテキストメニューの"Delete StatusViewer"の表示に使われます
            /// </summary>
            string MenuItemHeaderOfDeletePage { get; }

            /// <summary>
            /// コンテキストメニューの"Change StatusViewer Name"の表示に使われます
            /// </summary>
            string MenuItemHeaderOfChangePageName { get; }
            
            /// <summary>
            /// Read by CanAddPage, CanDeletePage and CanChangePageName, which return false when no
            /// parent is reachable.
            /// </summary>
            bool CanAddPage { get; }

            bool CanDeletePage { get; }

            bool CanChangePageName { get; }

            /// <summary>
            /// The page-level commands are passed straight through to the context menu; they are
            /// null when no parent is reachable.
            /// </summary>
            ICommand AddPageCommand { get; }

            ICommand DeletePageCommand { get; }

            ICommand ChangePageNameCommand { get; }
        }
    }
}
