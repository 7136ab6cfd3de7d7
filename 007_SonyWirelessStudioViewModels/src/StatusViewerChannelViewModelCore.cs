/*
 * Presents one status-viewer channel to a WPF view. It follows an IStatusViewerChannel, derives
 * that channel's receiver channel, and exposes display strings, muting and Search TX state, meter
 * layout and a search-blink flag. Assigning Channel starts a cascade: OnChannelChanged resolves
 * ReceiverChannel, and that change rebuilds the plan, transmitter name, AF output, power-save and
 * Dante sources and the view type, moving weak PropertyChanged subscriptions as it goes.
 * Notifications from the channel and the receiver channel are marshalled to the UI thread before
 * view properties are raised. The setting lock gates muting, Search TX and the way available
 * frequencies are refreshed, and Cleanup unwinds the chain by nulling Channel.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;
using Sony.WirelessStudio.ViewModels.Constants;
using log4net;
using System.Windows.Input;
using System.Windows;
using System.Reflection;
using System.Windows.Controls;
using Application = System.Windows.Application;

namespace Sony.WirelessStudio.ViewModels
{
    public class StatusViewerChannelViewModelCore : ViewModelBase, IBlinkingTriggerClient
    {
        #region Constructors
        /// <summary>
        /// Both arguments are required. The blink trigger, setting lock and receiver-channel data
        /// source provider come from the global Context locators instead of being passed in.
        /// </summary>
        public StatusViewerChannelViewModelCore(IChannelPlanSourceProvider channelPlanSourceProvider, IConfiguration configuration)
        {
            if (channelPlanSourceProvider == null) throw new ArgumentNullException("channelPlanSourceProvider");
            if (configuration == null) throw new ArgumentNullException("configuration");
            ChannelPlanSourceProvider = channelPlanSourceProvider;
            Configuration = configuration;

            // Requests the trigger for the 500 ms interval and adds this instance as a client, so
            // StateChanged callbacks start arriving. Cleanup must call RemoveClient to stop them.
            BlinkingTrigger = Context.Instance.ViewModelLocator.GetInstance<IBlinkingTrigger>(BlinkingInterval._500msec);
            BlinkingTrigger.AddClient(this);

            SettingLockSetting = Context.Instance.ModelLocator.GetInstance<ISettingLockSetting>(); 
            // IsMutingEnabled, IsEnabledSearchTX and UpdateReceiverChannel read the setting lock
            // without a null check, so construction fails early with ArgumentNullException when
            // the locator returns none.
            if (SettingLockSetting == null) throw new ArgumentNullException("SettingLockSetting");

            ReceiverChannelDataSourceProvider = Context.Instance.ViewModelLocator.GetInstance<IReceiverChannelDataSourceProvider>();
            // All four subscriptions are weak, so the observed model objects do not keep this view
            // model alive. Cleanup removes the same handlers explicitly.
            PropertyChangedEventHelper.ObserveWeakly(Configuration, Configuration_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(SettingLockSetting, SettingLockSetting_PropertyChanged);
            WeakEventManager<ISettingLockSetting, EventArgs>.AddHandler(SettingLockSetting, "Committed", SettingLockSetting_Committed);
            WeakEventManager<IReceiverChannelDataSourceProvider, ReceiverChannelDataSourceObsoletedEventArgs>.AddHandler(ReceiverChannelDataSourceProvider, "DataSourceObsoleted", ReceiverChannelDataSourceProvider_DataSourceObsoleted);
        }
        #endregion

        #region Protected and public properties - General

        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Removing the blink client first stops StateChanged callbacks before any state below is
        /// cleared. Setting Channel to null runs OnChannelChanging and OnChannelChanged, which set
        /// ReceiverChannel to null; OnReceiverChannelChanged then also clears the plan, transmitter
        /// name, AF output and power-save sources.
        /// </summary>
        public override void Cleanup()
        {
            BlinkingTrigger.RemoveClient(this);
            base.Cleanup();
            ChannelPlanSource?.Cleanup();
            ChannelPlanSource = null;
            TransmitterNameSource?.Cleanup();
            StatusSource = null;
            Channel = null;
            PowerSaveProperty = null;
            PropertyChangedEventHelper.UnobserveWeakly(Configuration, Configuration_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(SettingLockSetting, SettingLockSetting_PropertyChanged);
            WeakEventManager<ISettingLockSetting, EventArgs>.RemoveHandler(SettingLockSetting, "Committed", SettingLockSetting_Committed);
            WeakEventManager<IReceiverChannelDataSourceProvider, ReceiverChannelDataSourceObsoletedEventArgs>.RemoveHandler(ReceiverChannelDataSourceProvider, "DataSourceObsoleted", ReceiverChannelDataSourceProvider_DataSourceObsoleted);
        }

        private bool otherIndividualMutingEnabled;
        /// <summary>
        /// An externally supplied gate that feeds IsMutingEnabled. A change raises only
        /// IsMutingEnabled, not OtherIndividualMutingEnabled itself.
        /// </summary>
        public bool OtherIndividualMutingEnabled
        {
            get => otherIndividualMutingEnabled;

            set
            {
                if (otherIndividualMutingEnabled != value)
                {
                    otherIndividualMutingEnabled = value;
                    RaisePropertyChanged("IsMutingEnabled");
                }
            }
        }

        private IChannelPlanSourceProvider ChannelPlanSourceProvider { get; }
        protected IConfiguration Configuration { get; }
        private IReceiverChannelDataSourceProvider ReceiverChannelDataSourceProvider { get; }

        private ReceiverChannelStatusSource statusSource;
        /// <summary>
        /// Status data for the current receiver channel, obtained in UpdateStatusSource. The setter
        /// moves the weak subscription from the old source to the new one.
        /// StatusSource_PropertyChanged is empty here and can be overridden.
        /// </summary>
        public ReceiverChannelStatusSource StatusSource
        {
            get => statusSource;
            set
            {
                if (!ReferenceEquals(statusSource, value))
                {
                    if (!ReferenceEquals(statusSource, null))
                    {
                        PropertyChangedEventHelper.UnobserveWeakly(StatusSource, StatusSource_PropertyChanged);
                    }
                    statusSource = value;
                    PropertyChangedEventHelper.ObserveWeakly(StatusSource, StatusSource_PropertyChanged);
                    RaisePropertyChanged("StatusSource");
                }
            }
        }
        protected IBlinkingTrigger BlinkingTrigger { get; }

        private IDeviceProperty<PowerSave> powerSaveProperty;
        /// <summary>
        /// Resolved from the receiver channel in OnReceiverChannelChanged. The != on the interface
        /// compares references. On a change the weak subscription moves to the new property, and no
        /// PropertyChanged is raised for this property.
        /// </summary>
        protected IDeviceProperty<PowerSave> PowerSaveProperty
        {
            get
            {
                return this.powerSaveProperty;
            }
            set
            {
                if (this.powerSaveProperty != value)
                {
                    PropertyChangedEventHelper.UnobserveWeakly(this.powerSaveProperty, this.PowerSaveProperty_PropertyChanged);
                    this.powerSaveProperty = value;
                    PropertyChangedEventHelper.ObserveWeakly(this.powerSaveProperty, this.PowerSaveProperty_PropertyChanged);
                }
            }
        }

        private ISettingLockSetting SettingLockSetting { get; }

        #endregion Protected and public properties - General

        #region Protected and public properties - WirelessStudio-specific

        private  IStatusViewerChannel channel;
        /// <summary>
        /// The primary input of the view model. A different instance is unsubscribed from in
        /// OnChannelChanging, and OnChannelChanged then subscribes to the new one and recomputes
        /// everything derived from it. Assigning the same instance does nothing.
        /// </summary>
        public IStatusViewerChannel Channel
        {
            get => channel;

            set
            {
                if (!ReferenceEquals(channel, value))
                {
                    OnChannelChanging();
                    channel = value;
                    OnChannelChanged();
                }
            }
        }

        private IReceiverChannel receiverChannel;
        /// <summary>
        /// Normally set by UpdateReceiverChannel from Channel.ReceiverChannel. A different instance
        /// runs OnReceiverChannelChanging, which drops subscriptions and the search-blink flag, and
        /// then OnReceiverChannelChanged, which rebuilds every source derived from the receiver
        /// channel.
        /// </summary>
        public IReceiverChannel ReceiverChannel
        {
            get => receiverChannel;

            set
            {
                if (!ReferenceEquals(receiverChannel, value))
                {
                    OnReceiverChannelChanging();
                    receiverChannel = value;
                    OnReceiverChannelChanged();
                }
            }
        }

        private ChannelPlanSource channelPlanSource;
        /// <summary>
        /// Backs GroupAndChannel and Frequency. The changing hook cleans up the old source before
        /// it is replaced, so a source assigned here is owned by this view model from then on.
        /// </summary>
        private ChannelPlanSource ChannelPlanSource
        {
            get => channelPlanSource;
            set
            {
                if (!ReferenceEquals(channelPlanSource, value))
                {
                    OnChannelPlanSourceChanging();
                    channelPlanSource = value;
                    OnChannelPlanSourceChanged();
                    RaisePropertyChanged("ChannelPlanSource");
                }
            }
        }

        /// <summary>
        /// False for a missing channel or for one that reports IsEmpty. It is re-raised when
        /// Channel changes and when the channel reports an IsEmpty change.
        /// </summary>
        public bool IsVisible
        {
            get
            {
                if (Channel == null || Channel.IsEmpty) return false;
                return true;
            }
        }
        
        public bool IsSelectable
        {
            get { return IsVisible; }
        }

        /// <summary>
        /// Reads the model's selection state. StatusViewerChannel_PropertyChanged re-raises it on
        /// IsSelected.
        /// </summary>
        public bool IsChannelVMSelected => Channel?.IsSelected ?? false;

        private bool isBlinkingBySearchedRX;
        /// <summary>
        /// Driven by the blink trigger callbacks. It follows each trigger phase while
        /// ShouldBlinkBySearchRXAction is true and stays false otherwise.
        /// </summary>
        public bool IsBlinkingBySearchedRX { 
            get
            {
                return isBlinkingBySearchedRX;
            }
            set
            {
                if (isBlinkingBySearchedRX != value)
                {
                    isBlinkingBySearchedRX = value;
                    RaisePropertyChanged("IsBlinkingBySearchedRX");
                }
            }
        }
        /// <summary>
        /// All three conditions must hold: an AF output property exists, the lock does not cover AF
        /// output, and both the property's IsEnabled and OtherIndividualMutingEnabled are true.
        /// Example: IsLocked true with IsLockedAFOutput false still allows muting, but both true
        /// disable it whatever the property reports.
        /// </summary>
        public bool IsMutingEnabled
        {
            get
            {
                if (AFOutputProperty == null) return false;
                if (SettingLockSetting.IsLocked && SettingLockSetting.IsLockedAFOutput)
                {
                    return false;
                }
                return AFOutputProperty.IsEnabled && OtherIndividualMutingEnabled;
            }
        }

        private bool isOddIndexChannel;
        /// <summary>
        /// The setter raises on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsOddIndexChannel
        {
            get
            {
                return isOddIndexChannel;
            }
            set
            {
                isOddIndexChannel = value;
                RaisePropertyChanged("IsOddIndexChannel");
            }
        }

        private ChannelViewType channelViewType;
        /// <summary>
        /// Set from UpdateChannelViewType. Normal selects the 2Diver meter, MasterOf1Ch4Diver
        /// selects the 4Diver meter, and SlaveOf1Ch4Diver collapses the channel.
        /// </summary>
        public ChannelViewType ChannelViewType
        {
            get => channelViewType;
            set
            {
                if (channelViewType != value)
                {
                    channelViewType = value;
                    RaisePropertyChanged("ChannelViewType");

                    // SlaveOf1Ch4Diver leaves both meter flags as they were and only turns
                    // IsCollapseChannel on.
                    if (value == ChannelViewType.Normal)
                    {
                        Is2DiverRFMeterVisible = true;
                        Is4DiverRFMeterVisible = false;
                    }
                    else if (value == ChannelViewType.MasterOf1Ch4Diver)
                    {
                        Is2DiverRFMeterVisible = false;
                        Is4DiverRFMeterVisible = true;
                    }
                    // This compares the field just assigned, so a switch from SlaveOf1Ch4Diver to
                    // any other type also turns IsCollapseChannel back off.
                    IsCollapseChannel = (channelViewType == ChannelViewType.SlaveOf1Ch4Diver);
                }
            }
        }

        private bool isCollapseChannel;
        public bool IsCollapseChannel
        {
            get => isCollapseChannel;
            set
            {
                if (isCollapseChannel != value)
                {
                    isCollapseChannel = value;
                    RaisePropertyChanged("IsCollapseChannel");
                }
            }
        }

        private bool is2DiverRFMeterVisible=true;
        /// <summary>
        /// Starts true while Is4DiverRFMeterVisible starts false, so the 2Diver meter shows before
        /// any view type is applied. The property is virtual, and its setter raises even for an
        /// unchanged value.
        /// </summary>
        public virtual bool Is2DiverRFMeterVisible
        {
            get
            {
                return is2DiverRFMeterVisible;
            }
            set
            {
                is2DiverRFMeterVisible = value;
                RaisePropertyChanged("Is2DiverRFMeterVisible");
            }
        }

        private bool is4DiverRFMeterVisible;
        public bool Is4DiverRFMeterVisible
        {
            get
            {
                return is4DiverRFMeterVisible;
            }
            set
            {
                is4DiverRFMeterVisible = value;
                RaisePropertyChanged("Is4DiverRFMeterVisible");
            }
        }

        private string channelNumber;
        /// <summary>
        /// Represents the number for display purpose only. No view model should use this string as identification. Otherwise, we will face whole-group blinking issue.
        /// </summary>
        public string ChannelNumber
        {
            get => channelNumber;
            set
            {
                if (channelNumber != value)
                {
                    channelNumber = value;
                    RaisePropertyChanged("ChannelNumber");
                }
            }
        }

        /// <summary>
        /// Empty while there is no receiver channel. It is re-raised on LabelName changes and on
        /// each receiver channel change.
        /// </summary>
        public string Label => ReceiverChannel?.LabelName ?? string.Empty;

        /// <summary>
        /// Represents the ReGSI in a RchA.GA type string.
        /// </summary>
        public string GroupAndChannel
        {
            get
            {
                if (ChannelPlanSource == null) return string.Empty;
                return ChannelPlanSource.GroupAndChannel;
            }
        }

        /// <summary>
        /// Empty while there is no channel plan source. ChannelPlanSource_PropertyChanged re-raises
        /// it.
        /// </summary>
        public string Frequency
        {
            get
            {
                if (ChannelPlanSource == null) return string.Empty;
                return ChannelPlanSource.Frequency;
            }
        }

        /// <summary>
        /// Empty until UpdateTransmitterNameSource creates a source for a receiver channel. It is
        /// re-raised when that source's ValueForDisplay changes.
        /// </summary>
        public virtual string TransmitterName => TransmitterNameSource?.ValueForDisplay ?? string.Empty;

        /// <summary>
        /// True while the receiver channel's RXSearch value is RXSearch.Search. It is reset to
        /// false whenever the receiver channel is replaced.
        /// </summary>
        protected bool ShouldBlinkBySearchRXAction { get; set; }
        /// <summary>
        /// Each read builds a new RelayCommand. The action runs Search TX on the current receiver
        /// channel and hands the returned task to a progress window through the messenger. It then
        /// reads task.Result and reports only two kinds of error in a message box.
        /// </summary>
        public ICommand SearchTXCommand
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StatusViewerChannel/SearchTX");
                    var operation = ReceiverChannel?.SearchTXOperation;
                    // A missing receiver channel, a missing Search TX operation or a null task
                    // from Execute ends the command silently, after only the operation log line is
                    // written.
                    if (operation == null) return;

                    var task = operation.Execute();
                    if (task == null) return;

                    var msg = new OpenProgressWindowMessage();
                    msg.OwnerWindow = Application.Current.MainWindow;
                    msg.TitleSource = new StringSource(null) { Value = "Search TX" };
                    msg.MessageSource = new StringSource(null) { Value = "Now searching for a transmitter...", };
                    msg.Task = task;

                    // Delivered to recipients registered with OpenProgressWindowMessage.Token. The
                    // task result below is read only after Send returns.
                    Messenger.Default.Send(msg, OpenProgressWindowMessage.Token);

                    // Only an Error result is examined. The timeout check runs first, so errors
                    // that contain both a timeout and a remote disconnect show the timeout text.
                    // Any other error returns without a message box.
                    if (task.Result.ResultCode == TaskResultCode.Error)
                    {
                        string message;
                        if (ErrorUtility.ErrorsContainTimeout(task.Result.Errors))
                        {
                            message = "A process for \"Search TX\" was not complete within a time.";
                        }
                        else if (ErrorUtility.ErrorsContain(task.Result.Errors, TXCommonError.Domain, (int)TXCommonError.Code.RMDisconnect))
                        {
                            message = "A remote communication between the receiver and the transmitter is disconnected.";
                        }
                        else
                        {
                            return;
                        }


                        var openMessageBoxRequest = new OpenMessageBoxMessage(
                            messageBoxText: message,
                            caption: "Search TX",
                            button: MessageBoxButton.OK,
                            icon: MessageBoxImage.Error,
                            defaultResult: MessageBoxResult.OK);
                        Messenger.Default.Send(openMessageBoxRequest, OpenMessageBoxMessage.Token);
                    }
                }, keepTargetAlive: false);
            }
        }

        /// <summary>
        /// False when there is no receiver channel or Search TX operation, or when the lock is on
        /// and Search TX is locked. Otherwise it follows the operation's IsEnabled. It is re-raised
        /// on operation, lock and receiver channel changes.
        /// </summary>
        public bool IsEnabledSearchTX
        {
            get
            {
                if (ReceiverChannel == null) return false;
                if (ReceiverChannel.SearchTXOperation == null) return false;
                if (SettingLockSetting.IsLocked && SettingLockSetting.IsLockedSearchTX) return false;
                return ReceiverChannel.SearchTXOperation.IsEnabled;
            }
        }

        public TransmitterNameSource TransmitterNameSource { get; set; }

        #endregion Protected and public properties - WirelessStudio-specific

        #region IBlinkingTriggerClient implementation

        /// <summary>
        /// IBlinkingTriggerClient implementation
        /// </summary>
        void IBlinkingTriggerClient.StateChanged(bool visible)
        {
            // Follows the trigger's on and off phases only while a receiver search is active.
            // Otherwise it forces the flag to false, so it cannot stay true after a search ends
            // mid-phase.
            if (ShouldBlinkBySearchRXAction)
            {
                IsBlinkingBySearchedRX = visible;
            }
            else
            {
                IsBlinkingBySearchedRX = false;
            }
        }

        /// <summary>
        /// Called when the trigger stops. It clears the flag so it does not keep its last phase.
        /// </summary>
        void IBlinkingTriggerClient.Finished()
        {
            IsBlinkingBySearchedRX = false;
        }
        #endregion IBlinkingTriggerClient implementation

        #region Specific method and event handlers (AFOutputProperty)
        private IDeviceProperty<AFOutput> _afOutputProperty;
        /// <summary>
        /// Assigned from UpdateAFOutputProperty. The setter has no equality check, so every
        /// assignment, including the same instance or null, moves the weak subscription and raises
        /// IsMutingEnabled, IsMutingChecked and AFOutputProperty.
        /// </summary>
        public IDeviceProperty<AFOutput> AFOutputProperty
        {
            get { return this._afOutputProperty; }
            set
            {
                if (this._afOutputProperty != null)
                {
                    PropertyChangedEventHelper.UnobserveWeakly(this._afOutputProperty, this.AFOutputProperty_PropertyChanged);
                }

                this._afOutputProperty = value;

                if (this._afOutputProperty != null)
                {
                    PropertyChangedEventHelper.ObserveWeakly(this._afOutputProperty, this.AFOutputProperty_PropertyChanged);
                }

                this.OnAFOutputChanged();
            }
        }

        /// <summary>
        /// IsEnabled feeds IsMutingEnabled and Value feeds IsMutingChecked; other property names
        /// are ignored. These raises happen on the thread that sent the change.
        /// </summary>
        private void AFOutputProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsMutingEnabled");
            }
            else if (e.PropertyName == "Value")
            {
                this.RaisePropertyChanged("IsMutingChecked");
            }
        }
        private void OnAFOutputChanged()
        {
            this.RaisePropertyChanged("IsMutingEnabled");
            this.RaisePropertyChanged("IsMutingChecked");
            this.RaisePropertyChanged("AFOutputProperty");
        }
        /// <summary>
        /// Null when there is no property or when the property does not also implement the editor
        /// interface. IsMutingChecked treats both cases as not editable.
        /// </summary>
        private IDevicePropertyEditor<AFOutput> AFOutputEditor
        {
            get
            {
                if (this.AFOutputProperty == null) return null;
                return this.AFOutputProperty as IDevicePropertyEditor<AFOutput>;
            }
        }

        /// <summary>
        /// Walks from the channel's associated receiver to the root IDevice of its tree. It returns
        /// null when there is no channel or no associated receiver.
        /// </summary>
        public IDevice FindDeviceToShowProperty()
        {
            var receiver = Channel?.AssociatedReceiver;
            if (receiver == null) return null;
            return TreeNodeUtility.GetRoot<IDevice>(receiver);
        }
        #endregion Specific method and event handlers (AFOutputProperty)

        #region Specific method and event handlers

        /// <summary>
        /// Runs while Channel still holds the old instance, so the unsubscribe targets the channel
        /// that is being replaced.
        /// </summary>
        protected virtual void OnChannelChanging()
        {
            PropertyChangedEventHelper.UnobserveWeakly(Channel, StatusViewerChannel_PropertyChanged);
        }
        /// <summary>
        /// UpdateReceiverChannel runs before UpdateStatusSource, and both read the new Channel. A
        /// null Channel clears the receiver channel, the number and the status source.
        /// </summary>
        protected virtual void OnChannelChanged()
        {
            PropertyChangedEventHelper.ObserveWeakly(Channel, StatusViewerChannel_PropertyChanged);
            RaisePropertyChanged("IsVisible");
            UpdateReceiverChannel();
            UpdateChannelNumber();
            UpdateStatusSource();
        }

        /// <summary>
        /// Runs while ReceiverChannel still holds the old instance, so the unsubscribes reach the
        /// old receiver channel, its receiver's diversity property and its RXSearch property.
        /// Resetting ShouldBlinkBySearchRXAction stops the search blink until the new channel's
        /// RXSearch value has been read.
        /// </summary>
        private void OnReceiverChannelChanging()
        {
            PropertyChangedEventHelper.UnobserveWeakly(ReceiverChannel, ReceiverChannel_PropertyChanged);
            if (ReceiverChannel?.Receiver?.DiversitySettingProperty != null)
            {
                PropertyChangedEventHelper.UnobserveWeakly(ReceiverChannel.Receiver.DiversitySettingProperty, ReceiverDiversitySetting_PropertyChanged);
            }
            PropertyChangedEventHelper.UnobserveWeakly(ReceiverChannel?.RXSearchProperty, RXSearchProperty_PropertyChanged);
            ShouldBlinkBySearchRXAction = false;
        }

        /// <summary>
        /// Rebuilds everything derived from the receiver channel. UpdateChannelViewType reads the
        /// diversity property subscribed above, and the Label and IsEnabledSearchTX raises come
        /// last. A null receiver channel clears the plan, transmitter name, AF output and
        /// power-save sources and sets the view type to Normal.
        /// </summary>
        protected virtual void OnReceiverChannelChanged()
        {
            PropertyChangedEventHelper.ObserveWeakly(ReceiverChannel, ReceiverChannel_PropertyChanged);
            if (ReceiverChannel?.Receiver?.DiversitySettingProperty != null)
            {
                PropertyChangedEventHelper.ObserveWeakly(ReceiverChannel.Receiver.DiversitySettingProperty, ReceiverDiversitySetting_PropertyChanged);
            }
            var rxSearchProperty = ReceiverChannel?.RXSearchProperty;
            if (rxSearchProperty != null)
            {
                PropertyChangedEventHelper.ObserveWeakly(rxSearchProperty, RXSearchProperty_PropertyChanged);
                // Reads the current RXSearch value at once, so a channel attached during a search
                // that is already running starts blinking without waiting for a change event.
                UpdateRXSearchBlinkState(rxSearchProperty);
            }
            if (ReceiverChannel != null)
            {
                PropertyChangedEventHelper.ObserveWeakly(ReceiverChannel.SearchTXOperation, SearchTXOperation_PropertyChanged);
            }
            PowerSaveProperty = (ReceiverChannel as IDevicePropertyBag)?.GetProperty(TXPropertyIDs.PowerSave) as IDeviceProperty<PowerSave>;
            UpdateChannelPlanSource();
            UpdateTransmitterNameSource();
            UpdateAFOutputProperty();
            UpdateChannelViewType();
            UpdateSettingSourceReceiverChannel();
            RaisePropertyChanged("Label");
            RaisePropertyChanged("IsEnabledSearchTX");
        }

        /// <summary>
        /// Runs before the field is replaced. The old source is unsubscribed and cleaned up, so it
        /// must not be used after the swap.
        /// </summary>
        private void OnChannelPlanSourceChanging()
        {
            PropertyChangedEventHelper.UnobserveWeakly(channelPlanSource, ChannelPlanSource_PropertyChanged);
            channelPlanSource?.Cleanup();
        }

        /// <summary>
        /// Raises both derived strings, so a null source shows empty text.
        /// </summary>
        protected virtual void OnChannelPlanSourceChanged()
        {
            PropertyChangedEventHelper.ObserveWeakly(channelPlanSource, ChannelPlanSource_PropertyChanged);
            RaisePropertyChanged("GroupAndChannel");
            RaisePropertyChanged("Frequency");
        }

        /// <summary>
        /// Public, and also rerun by the lock handlers. Assigning the same ReceiverChannel again is
        /// a no-op in its setter, but the frequency refresh and the list rebuild below still run
        /// every time.
        /// </summary>
        public void UpdateReceiverChannel()
        {
            ReceiverChannel = Channel?.ReceiverChannel;

            // The refresh depends on lock state. With the lock off, or on with the band receiver
            // unlocked, the full refresh runs. With the band receiver locked but IsLockedGP_CH
            // false, the setting-lock variant runs. With all three true, no refresh runs. Example:
            // IsLocked true, IsLockedBandReceiver true and IsLockedGP_CH false take the second
            // branch.
            if (!SettingLockSetting.IsLocked || !SettingLockSetting.IsLockedBandReceiver)
            {
                ReceiverChannel?.UpdateAllAvailableFreqency();
            }
            else if (!SettingLockSetting.IsLockedGP_CH)
            {
                ReceiverChannel?.UpdateAllAvailableFreqency_SettingLock();
            }
            // Runs in every branch, so even without a refresh the list is rebuilt from whatever
            // AllAvailableFreq currently holds.
            UpdateFrequencyList();
        }

        /// <summary>
        /// A channel number of 3 becomes "3". Zero, a negative number or a missing channel gives
        /// null, and the setter raises only when the value differs.
        /// </summary>
        private void UpdateChannelNumber()
        {
            if (Channel != null && Channel.ChannelNumber > 0)
            {
                ChannelNumber = string.Format("{0}", Channel.ChannelNumber);
                return;
            }

            ChannelNumber = null;
        }

        /// <summary>
        /// Reads Channel.ReceiverChannel directly rather than the ReceiverChannel property; after
        /// UpdateReceiverChannel both refer to the same object.
        /// </summary>
        protected virtual void UpdateStatusSource()
        {
            var receiverChannel = Channel?.ReceiverChannel;
            if (receiverChannel != null)
            {
                StatusSource = ReceiverChannelDataSourceProvider.Request(receiverChannel);
            }
            else
            {
                StatusSource = null;
            }
        }

        /// <summary>
        /// The provider is asked for a new source on each receiver channel change, and the setter
        /// then cleans up the previous one.
        /// </summary>
        private void UpdateChannelPlanSource()
        {
            ChannelPlanSource = (ReceiverChannel == null) ? null : ChannelPlanSourceProvider.Request(ReceiverChannel);
        }

        /// <summary>
        /// This source is constructed here rather than requested from a provider. The old source is
        /// cleaned up and unsubscribed before the replacement, and TransmitterName is raised even
        /// when both the old and the new source are null.
        /// </summary>
        private void UpdateTransmitterNameSource()
        {
            TransmitterNameSource?.Cleanup();
            PropertyChangedEventHelper.UnobserveWeakly(TransmitterNameSource, TransmitterNameSource_PropertyChanged);

            if (ReceiverChannel != null)
            {
                TransmitterNameSource = new TransmitterNameSource(ReceiverChannel);
                PropertyChangedEventHelper.ObserveWeakly(TransmitterNameSource, TransmitterNameSource_PropertyChanged);
            }
            else
            {
                TransmitterNameSource = null;
            }

            RaisePropertyChanged("TransmitterName");
        }

        /// <summary>
        /// A channel that is not an IDevicePropertyBag, or whose returned property is not an
        /// IDeviceProperty&lt;AFOutput&gt;, yields null.
        /// </summary>
        private void UpdateAFOutputProperty()
        {
            if (ReceiverChannel != null)
            {
                AFOutputProperty = (ReceiverChannel as IDevicePropertyBag)?.GetProperty(RXPropertyIDs.AFOutput) as IDeviceProperty<AFOutput>;
            }
            else
            {
                AFOutputProperty = null;
            }
        }

        private void UpdateChannelViewType()
        {
            // A receiver channel that is not displayable always ends as SlaveOf1Ch4Diver, whatever its
            // diversity setting. Without a receiver channel, the diversity check below decides.
            if (ReceiverChannel != null && !ReceiverChannel.IsDisplayable)
            {
                ChannelViewType = (ReceiverChannel == null || ReceiverChannel.IsDisplayable) ? ChannelViewType.Normal : ChannelViewType.SlaveOf1Ch4Diver;
                return;
            }

            // Only DiversitySetting._1Ch4Diver gives the extended four-meter layout. Any other
            // value, or a missing receiver or diversity property, falls back to Normal.
            if (ReceiverChannel?.Receiver?.DiversitySettingProperty != null)
            {
                if (ReceiverChannel.Receiver.DiversitySettingProperty.Value == DiversitySetting._1Ch4Diver)
                {
                    ChannelViewType = ChannelViewType.MasterOf1Ch4Diver;
                    return;
                }
            }
            ChannelViewType = ChannelViewType.Normal;
        }

        /// <summary>
        /// A null property leaves the flag unchanged. Any RXSearch value other than Search turns
        /// search blinking off from the next trigger callback.
        /// </summary>
        private void UpdateRXSearchBlinkState(IDeviceProperty<RXSearch> rxSearchProperty)
        {
            if (rxSearchProperty == null) return;
            ShouldBlinkBySearchRXAction = rxSearchProperty.Value == RXSearch.Search;
        }
        #endregion Specific method and event handlers

        #region Event handlers

        /// <summary>
        /// Re-evaluates the layout when the diversity value changes. For example, a change to
        /// _1Ch4Diver on a displayable channel makes it MasterOf1Ch4Diver. This handler is not
        /// marshalled to the UI thread.
        /// </summary>
        private void ReceiverDiversitySetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                UpdateChannelViewType();
            }
        }

        private void StatusViewerChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            string propertyName = e.PropertyName;

            // The outer switch filters names, so only these four queue work on the UI thread. All
            // other names are dropped without dispatching.
            switch (propertyName)
            {
                case "IsEmpty":
                case "ChannelNumber":
                case "ReceiverChannel":
                case "IsSelected":
                    // Notification should be received by View on UI thread.  Otherwise, an exception occurs.
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        switch (propertyName)
                        {
                            case "IsEmpty":
                                RaisePropertyChanged("IsVisible");
                                break;
                            case "ChannelNumber":
                                UpdateChannelNumber();
                                break;
                            case "ReceiverChannel":
                                UpdateReceiverChannel();
                                UpdateStatusSource();
                                break;
                            case "IsSelected":
                                RaisePropertyChanged("IsChannelVMSelected");
                                break;
                        }
                    });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// LabelName and Number changes are marshalled to the UI thread. Number reruns
        /// UpdateChannelNumber, which reads Channel.ChannelNumber and not a value from the receiver
        /// channel.
        /// </summary>
        protected virtual void ReceiverChannel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "LabelName":
                    DispatcherHelper.CheckBeginInvokeOnUI(() =>
                    {
                        RaisePropertyChanged("Label");
                    });
                    break;
                case "Number":
                    DispatcherHelper.CheckBeginInvokeOnUI(UpdateChannelNumber);
                    break;
            }
        }

        /// <summary>
        /// GroupName, ChannelName and GroupAndChannel all produce the same GroupAndChannel
        /// notification. These raises happen on the thread that sent the change.
        /// </summary>
        protected virtual void ChannelPlanSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "GroupName":
                    RaisePropertyChanged("GroupAndChannel");
                    break;
                case "ChannelName":
                    RaisePropertyChanged("GroupAndChannel");
                    break;
                case "Frequency":
                    RaisePropertyChanged("Frequency");
                    break;
                case "GroupAndChannel":
                    RaisePropertyChanged("GroupAndChannel");
                    break;
            }
        }

        private void TransmitterNameSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ValueForDisplay")
            {
                RaisePropertyChanged("TransmitterName");
            }
        }

        /// <summary>
        /// Uses the sender rather than ReceiverChannel.RXSearchProperty, so the blink state comes
        /// from the property that actually changed. A sender of any other type is ignored.
        /// </summary>
        protected void RXSearchProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var property = sender as IDeviceProperty<RXSearch>;
            if (property == null) return;
            if (e.PropertyName == "Value")
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() => { UpdateRXSearchBlinkState(property); });
            }
        }

        public bool IsMutingChecked
        {
            get
            {
                // Muting counts as muted. Unmuting or any other value reads as unchecked, as does a
                // property that is not editable.
                return (AFOutputEditor != null) && (AFOutputProperty.Value == AFOutput.Muting);
            }
            set
            {
                if (AFOutputEditor != null)
                {
                    // Writing only on a real change avoids sending a device edit when the bound
                    // value is set to what it already is. Example: checked while at Unmuting writes
                    // Muting, and unchecked while at Muting writes Unmuting.
                    bool oldValue = (AFOutputProperty.Value == AFOutput.Muting);
                    if (oldValue != value)
                    {
                        AFOutputEditor.SetValue(oldValue ? AFOutput.Unmuting : AFOutput.Muting);
                    }
                }
            }
        }

        /// <summary>
        /// An empty hook for subclasses, attached by the StatusSource setter.
        /// </summary>
        protected virtual void StatusSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }
        private System.Collections.ObjectModel.Collection<ListBoxItem> _frequencyList = new System.Collections.ObjectModel.Collection<ListBoxItem>();
        /// <summary>
        /// Exposed as IEnumerable and replaced rather than mutated. A plain Collection sends no
        /// change events, so bindings see new items only through the FrequencyList notification.
        /// </summary>
        public System.Collections.Generic.IEnumerable<ListBoxItem> FrequencyList
        {
            get
            {
                return _frequencyList;
            }
        }

        /// <summary>
        /// retrieve all available frequency informations and setup on the list-box.
        /// this method should be used to selected-channel.
        /// </summary>
        public void UpdateFrequencyList()
        {
            // With no receiver channel, or with a null AllAvailableFreq, nothing is rebuilt or
            // raised and the previous list stays in place. Otherwise one ListBoxItem, left-aligned
            // and vertically centred, is created for each entry and shows its Frequency.
            if (this.ReceiverChannel != null && this.ReceiverChannel.AllAvailableFreq != null)
            {
                _frequencyList = new System.Collections.ObjectModel.Collection<ListBoxItem>();
                foreach (IAvailableFreqInfo freqInfo in this.ReceiverChannel.AllAvailableFreq)
                {
                    _frequencyList.Add(new ListBoxItem()
                    {
                        Content = freqInfo.Frequency,
                        VerticalContentAlignment = VerticalAlignment.Center,
                        HorizontalContentAlignment = HorizontalAlignment.Left
                    });
                }
                RaisePropertyChanged("FrequencyList");
            }

        }

        /// <summary>
        /// An empty hook for subclasses, subscribed through the PowerSaveProperty setter.
        /// </summary>
        protected virtual void PowerSaveProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {

        }

        #endregion DataSource eventhandlers
        #region Setting

        /// <summary>
        /// Created once with the view model. UpdateSettingSourceReceiverChannel points it at each
        /// new receiver channel.
        /// </summary>
        private DanteMonitoringSettingSource danteMonitoring = new DanteMonitoringSettingSource();
        public DanteMonitoringSettingSource DanteMonitoring
        {
            get
            {
                return danteMonitoring;
            }
        }

        /// <summary>
        /// An empty hook for subclasses, weakly subscribed to Configuration in the constructor.
        /// </summary>
        protected virtual void Configuration_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// IsLocked changes re-raise both lock-gated flags and rerun UpdateReceiverChannel.
        /// IsLockedBandReceiver and IsLockedGP_CH only rerun it, because they affect just the
        /// refresh branch. IsLockedAFOutput and IsLockedSearchTX are not handled here; they are
        /// covered by the Committed handler.
        /// </summary>
        protected virtual void SettingLockSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsLocked":
                    RaisePropertyChanged("IsMutingEnabled");
                    RaisePropertyChanged("IsEnabledSearchTX");
                    this.UpdateReceiverChannel();
                    break;
                
                case "IsLockedBandReceiver":
                    this.UpdateReceiverChannel();
                    break;

                case "IsLockedGP_CH":
                    this.UpdateReceiverChannel();
                    break;

            }
        }

        /// <summary>
        /// Re-raises both lock-gated flags after a commit, whichever lock option changed.
        /// </summary>
        protected virtual void SettingLockSetting_Committed(object sender, EventArgs e)
        {
            RaisePropertyChanged("IsMutingEnabled");
            RaisePropertyChanged("IsEnabledSearchTX");
        }

        private void SearchTXOperation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                RaisePropertyChanged("IsEnabledSearchTX");
            }
        }

        /// <summary>
        /// Clears StatusSource only when the obsoleted source is the one this view model holds, and
        /// the setter then drops its subscription. An obsoleted source that belongs to another
        /// channel leaves this one untouched.
        /// </summary>
        private void ReceiverChannelDataSourceProvider_DataSourceObsoleted(object sender, ReceiverChannelDataSourceObsoletedEventArgs e)
        {
            if (ReferenceEquals(StatusSource, e.Content))
            {
                StatusSource = null;
            }
        }

        /// <summary>
        /// Passes the current receiver channel, including null, to the Dante monitoring source.
        /// </summary>
        private void UpdateSettingSourceReceiverChannel()
        {
            DanteMonitoring.setChannelAndEvent(ReceiverChannel);
        }
        #endregion
    }
}
