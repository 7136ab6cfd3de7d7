/*
 * Drives the property window of a three-channel portable base unit. The constructor copies lock
 * flags from the stored lock settings into one SettingLockSource, builds one channel view model
 * per slot and selects a starting channel. Each selection change, through SelectedPBChannel or a
 * PBChannelNChecked toggle, detaches handlers from the old receiver sources, rebuilds them for the
 * new receiver, re-attaches the handlers and re-reads the receiver's delay into four display
 * strings. Every IsChangeable getter combines a source's IsEnabled with the lock state, and
 * handlers re-raise those getters when either changes. Cleanup detaches everything the constructor
 * and selection attached.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.DataSources.Ex;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Represents the property editing controller of a PB connected to Wireless Studio.
    /// </summary>
    public class PropertyPBViewModel : ViewModelBase
    {
        //------------------------------------------------------------
        // #region Fields

        #region Private and protected field

        private static readonly log4net.ILog Log =
                LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly log4net.ILog LogOP =
                LogUtility.GetLoggerOP(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Lock button captions. The caption names the action the next click performs, so a locked
        /// window shows the unlock caption. The constructor and ButtonLockUnlockCommand set
        /// ContentLockButton, SettingLockSource.Locked and ProtectIconVisibility together so the
        /// three always agree.
        /// </summary>
        private static readonly String BUTTON_UNLOCK_SETTINGS = "Unlock Settings";
        private static readonly String BUTTON_LOCK_SETTINGS = "Lock Settings";

        /// <summary>
        /// Delay property of the selected receiver. It is kept so the DelayProperty setter can move
        /// the Value-change handler from the old property to the new one when the selection
        /// changes.
        /// </summary>
        private IDeviceProperty<DelayInfo> delayProperty;
        private string windowTitle;

        /// <summary>
        /// Starts empty, but the constructor always replaces it with one of the two captions before
        /// the view can bind.
        /// </summary>
        private String contentLockButton ="";
        private string pbIPAddress;

        /// <summary>
        /// Null until the constructor selects a channel. It stays null when no slot holds a
        /// receiver, and then every receiver-side source stays null as well.
        /// </summary>
        private PropertyPBChannelViewModel selectedPBChannel;
        private PropertyChannelTabViewModel channelTabViewModelOdd;
        /// <summary>
        /// Copied from the selected channel's Channel1 and Channel2 on each selection change. Odd
        /// pairs with Channel1 and Even with Channel2, the same split the delay strings use.
        /// </summary>
        private PropertyChannelTabViewModel channelTabViewModelEven;
        /// <summary>
        /// Status sources taken from the selected channel's StatusSource1 and StatusSource2,
        /// replaced together with the tab view models.
        /// </summary>
        private PropertyDWRStatusSource statusSourceOdd;
        private PropertyDWRStatusSource statusSourceEven;

        private bool receiver1IsChecked;
        /// <summary>
        /// Radio-style selection flags. Only a change to true moves the selection.
        /// </summary>
        private bool pbChannel1Checked;
        private bool pbChannel2Checked;
        private bool pbChannel3Checked;

        /// <summary>
        /// Set to true in the constructor only for slots whose receiver is non-null. An empty slot
        /// keeps false, so the view can disable its toggle.
        /// </summary>
        private bool isPBChannel1Enabled;
        private bool isPBChannel2Enabled;
        private bool isPBChannel3Enabled;

        /// <summary>
        /// True when at least one of the three slots holds a receiver. It drives IsNoReceiver and
        /// WindowFixedWidth.
        /// </summary>
        private bool isReceiverExist;

        /// <summary>
        /// These sources are built from the selected channel's receiver each time the selection
        /// changes. Each setter cleans up the instance it replaces.
        /// </summary>
        private PropertyDeviceModelSource receiverModelSource;
        private DestinationSource destinationSource;

        private ReceiverNameSource pbReceiverNameSource;
        private AntAttSource rxAntAttSourceABCommon;

        private DelayAdjustSource delayAdjustSource;
        /// <summary>
        /// Display text produced by SystemDelayUtility.ToDisplayString and refreshed only by
        /// UpdateSystemDelay. Each string stays empty until the constructor's first delay update.
        /// </summary>
        private String digitalDelayOfChannel1 = string.Empty;
        private String analogDelayOfChannel1 = string.Empty;
        private String digitalDelayOfChannel2 = string.Empty;
        private String analogDelayOfChannel2 = string.Empty;

        /// <summary>
        /// Starts hidden. The constructor and the lock command set it to visible exactly when
        /// SettingLockSource.Locked is true.
        /// </summary>
        private Visibility isVisibilityProtectIcon = Visibility.Hidden;

        #endregion

        #region Private property

        /// <summary>
        /// Stored lock settings from the model locator. The constructor copies their per-item flags
        /// into SettingLockSource once. Their IsLocked value sets the initial lock state and
        /// decides whether the lock command can execute.
        /// </summary>
        private ISettingLockSetting SettingLockSetting { get; }
        /// <summary>
        /// Provides General.LockPassword, which the unlock path hands to the password confirmation
        /// window.
        /// </summary>
        private IDwlNc DwlNc { get; }
        /// <summary>
        /// Lock state shared by this window. It is passed to PBConfiguration, to every channel view
        /// model and to each receiver source, so a change to Locked here reaches all of them.
        /// </summary>
        private SettingLockSource SettingLockSource { get; }

        #endregion

        // #endregion
        //------------------------------------------------------------
        // #region Constructor

        #region Constructor

        /// <summary>
        /// Initializes a new instance for the given portable base unit.
        /// </summary>
        /// <param name="portableBaseUnit">the portable base unit to edit</param>
        /// <param name="initialChildReceiverIndex">the index of the channel selected first</param>
        public PropertyPBViewModel(IPortableBaseUnit portableBaseUnit, int initialChildReceiverIndex)
        {
            if (portableBaseUnit == null)
            {
                throw new ArgumentNullException("portableBaseUnit");
            }
            // Only three-channel units are accepted. The enable switch, the selection fallback and
            // the PBChannels[0], [1] and [2] lookups all assume exactly three slots.
            if (portableBaseUnit.NumberOfChannels != 3)
            {
                throw new ArgumentException("Invalid number of channels", "portableBaseUnit");
            }

            // Each model service is checked right after lookup. A missing service throws
            // ArgumentNullException naming it, before any field is assigned.
            ISettingLockSetting settingLockSetting =
                Context.Instance.ModelLocator.GetInstance<ISettingLockSetting>();
            if (settingLockSetting == null)
            {
                throw new ArgumentNullException("SettingLockSetting");
            }
            IDwlNc dwlNc = Context.Instance.ModelLocator.GetInstance<IDwlNc>();
            if (dwlNc == null)
            {
                throw new ArgumentNullException("dwlNc");
            }
            IDisplaySettings displaySettings =
                Context.Instance.ModelLocator.GetInstance<IDisplaySettings>();
            if (displaySettings == null)
            {
                throw new ArgumentNullException("displaySettings");
            }

            this.SettingLockSetting = settingLockSetting;
            // SettingLockSource must exist before PBConfiguration and the channels are built,
            // because both receive it in their constructors.
            this.SettingLockSource = new SettingLockSource();
            this.PBConfiguration = new PropertyPBConfigurationViewModel(portableBaseUnit, this.SettingLockSource);
            this.DwlNc = dwlNc;
            // The unit is cast to IDevice to read its address. The string is captured once here
            // and is never refreshed afterwards.
            this.pbIPAddress = ((IDevice)portableBaseUnit).IPAddress.ToString();

            // The per-item lock flags are copied once. This class never reads SettingLockSetting's
            // per-item flags again.
            this.SettingLockSource.CheckedSettingLockBaseUnitType = this.SettingLockSetting.IsLockedBaseUnitType;
            this.SettingLockSource.CheckedSettingLockPBName = this.SettingLockSetting.IsLockedPBName;
            this.SettingLockSource.CheckedSettingLockPBANTATTa = this.SettingLockSetting.IsLockedPBANTATTa;
            this.SettingLockSource.CheckedSettingLockPBANTATTb = this.SettingLockSetting.IsLockedPBANTATTb;
            this.SettingLockSource.CheckedSettingLockPBANTDCOutput = this.SettingLockSetting.IsLockedPBANTDCOutput;
            this.SettingLockSource.CheckedSettingLockAnalogOUTLevel = this.SettingLockSetting.IsLockedAnalogOUTLevel;
            this.SettingLockSource.CheckedSettingLockAesEbuLevel = this.SettingLockSetting.IsLockedAesEbuLevel;
            this.SettingLockSource.CheckedSettingLockPBSyncSource = this.SettingLockSetting.IsLockedPBSyncSource;
            this.SettingLockSource.CheckedSettingLockPhonesOutput = this.SettingLockSetting.IsLockedPhonesOutput;
            this.SettingLockSource.CheckedSettingLockPBAlertFunction = this.SettingLockSetting.IsLockedPBAlertFunction;
            this.SettingLockSource.CheckedSettingLockPBQLAlertSENS = this.SettingLockSetting.IsLockedPBQLAlertSENS;
            this.SettingLockSource.CheckedSettingLockReceiverType = this.SettingLockSetting.IsLockedReceiverType;
            this.SettingLockSource.CheckedSettingLockReceiverName = this.SettingLockSetting.IsLockedReceiverName;
            this.SettingLockSource.CheckedSettingLockRxANTATTa = this.SettingLockSetting.IsLockedRxANTATTa;
            this.SettingLockSource.CheckedSettingLockDelayAdjust = this.SettingLockSetting.IsLockedDelayAdjust;
            this.SettingLockSource.CheckedSettingLockReceiverModel = this.SettingLockSetting.IsLockedReceiverModel;

            // A view model is created for every slot, including empty ones, so PBChannels[index]
            // always matches the slot index. Only slots that hold a receiver enable their toggle.
            this.PBChannels = new List<PropertyPBChannelViewModel>();
            for (int index = 0; index < portableBaseUnit.NumberOfChannels; index++)
            {
                PropertyPBChannelViewModel channel = new PropertyPBChannelViewModel(
                    index, portableBaseUnit.ReceiverAt(index), this.SettingLockSource,
                    this.SettingLockSetting, displaySettings.PropertyWindowLabel);
                this.PBChannels.Add(channel);

                // A null receiver marks an empty slot. The slot's enabled flag stays false and the
                // switch is skipped.
                if (channel.Receiver == null)
                {
                    continue;
                }
                switch (index)
                {
                    case 0:
                        this.IsPBChannel1Enabled = true;
                        break;
                    case 1:
                        this.IsPBChannel2Enabled = true;
                        break;
                    case 2:
                        this.IsPBChannel3Enabled = true;
                        break;
                }
            }

            // Computed once from the three enabled flags. With no receiver, nothing is selected
            // and the receiver-side sources stay null.
            this.IsReceiverExist =
                this.IsPBChannel1Enabled || this.IsPBChannel2Enabled || this.IsPBChannel3Enabled;
            if (this.IsReceiverExist)
            {
                // An in-range index is used only if its slot holds a receiver. If it names an
                // empty slot, nothing is selected. An index outside 0 to 2 falls back to the first
                // occupied slot. Example: with slots [receiver, empty, receiver], index 1 selects
                // nothing, while index 5 selects slot 0.
                if (initialChildReceiverIndex >= 0 && initialChildReceiverIndex <= 2)
                {
                    if (initialChildReceiverIndex == 0)
                    {
                        if (this.IsPBChannel1Enabled)
                        {
                            // Setting the flag already assigns PBChannels[0] through its setter.
                            // The assignment that follows finds the same value, and the setter's
                            // equality check makes it do nothing.
                            this.PBChannel1Checked = true;
                            this.SelectedPBChannel = this.PBChannels[0];
                        }
                    }
                    else if (initialChildReceiverIndex == 1)
                    {
                        if (this.IsPBChannel2Enabled)
                        {
                            this.PBChannel2Checked = true;
                            this.SelectedPBChannel = this.PBChannels[1];
                        }
                    }
                    else
                    {
                        if (this.IsPBChannel3Enabled)
                        {
                            this.PBChannel3Checked = true;
                            this.SelectedPBChannel = this.PBChannels[2];
                        }
                    }
                }
                else if (this.IsPBChannel1Enabled)
                {
                    this.PBChannel1Checked = true;
                    this.SelectedPBChannel = this.PBChannels[0];
                }
                else if (this.IsPBChannel2Enabled)
                {
                    this.PBChannel2Checked = true;
                    this.SelectedPBChannel = this.PBChannels[1];
                }
                else if (this.IsPBChannel3Enabled)
                {
                    this.PBChannel3Checked = true;
                    this.SelectedPBChannel = this.PBChannels[2];
                }
            }

            // The initial lock state comes from the stored setting. The caption and the protect
            // icon are set to match it.
            if (this.SettingLockSetting.IsLocked)
            {
                this.SettingLockSource.Locked = true;
                this.ContentLockButton = BUTTON_UNLOCK_SETTINGS;
                this.ProtectIconVisibility = Visibility.Visible;
            }
            else
            {
                this.SettingLockSource.Locked = false;
                this.ContentLockButton = BUTTON_LOCK_SETTINGS;
                this.ProtectIconVisibility = Visibility.Hidden;
            }

            // The SelectedPBChannel setter already refreshed the delay for a selected channel.
            // This call also covers the no-selection case, where DelayProperty stays null and the
            // strings are filled from DelayInfo.Invalid.
            this.UpdateDelayProperty();
            // If PBNameSource is null the title is null. The WindowTitle setter also sends the
            // title message whenever the value changes.
            this.WindowTitle = this.PBConfiguration.PBNameSource?.ValueForDisplay;

            // The name and lock sources are observed strongly and the configuration sources
            // weakly. Cleanup unhooks each with the matching Unobserve or UnobserveWeakly call, so
            // any subscription added here needs a matching line there.
            PropertyChangedEventHelper.Observe(
                this.PBConfiguration.PBNameSource, this.PBNameSource_PropertyChanged);
            PropertyChangedEventHelper.Observe(
                this.SettingLockSource, this.SettingLockSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(
                this.PBConfiguration.PBAntAttASource, this.PBAntAttASource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(
                this.PBConfiguration.PBAntAttBSource, this.PBAntAttBSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(
                this.PBConfiguration.PBAntDCOutSource, this.PBAntDCOutSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(
                this.PBConfiguration.PBAnalogOutputLevelSource, this.PBAnalogOutputLevelSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(
                this.PBConfiguration.PBAesEbuLvlSource, this.PBAesEbuLvlSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(
                this.PBConfiguration.PBWordSyncSource, this.PBWordSyncSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(
                this.PBConfiguration.PBHPMonitorModeSource, this.PBHPMonitorModeSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(
                this.PBConfiguration.PBAlertFunction, this.PBAlertFunction_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(
                this.PBConfiguration.QLSensitivitySource, this.QLSensitivitySource_PropertyChanged);
        }

        #endregion

        // #endregion
        //------------------------------------------------------------
        // #region Properties

        #region Internal properties

        /// <summary>
        /// the width of the interior frame
        /// </summary>
        public double WindowFixedWidth
        {
            get
            {
                // Returns 956 when a receiver exists and 346 otherwise. The IsReceiverExist setter
                // does not raise this property, so a binding reads it fresh only when it
                // re-queries.
                return this.IsReceiverExist ? 956 : 346;
            }
        }

        /// <summary>
        /// Delay property of connections
        /// </summary>
        private IDeviceProperty<DelayInfo> DelayProperty
        {
            get { return this.delayProperty; }
            set
            {
                // Detaches the handler from the old property before storing the new one and then
                // attaches it there, so at most one delay property is observed. The strings are
                // then refreshed. Assigning null, as Cleanup does, detaches the handler and shows
                // the Invalid values.
                if (this.delayProperty != value)
                {
                    PropertyChangedEventHelper.Unobserve(
                        this.delayProperty, this.DelayProperty_PropertyChanged);
                    this.delayProperty = value;
                    PropertyChangedEventHelper.Observe(
                        this.delayProperty, this.DelayProperty_PropertyChanged);

                    this.OnDelayPropertyChanged();
                }
            }
        }

        public String WindowTitle
        {
            get { return this.windowTitle; }

            set
            {
                // Only a real change raises the event and sends a SetWindowTitleMessage tagged
                // with WindowIdentifiers.PropertyPB. The message goes on
                // SetWindowTitleMessage.Token through the default messenger, so recipients
                // registered on that token can retitle their window.
                if(this.windowTitle != value)
                {
                    this.windowTitle = value;
                    this.RaisePropertyChanged("WindowTitle");
                    SetWindowTitleMessage message =
                        new SetWindowTitleMessage(this.windowTitle, WindowIdentifiers.PropertyPB);
                    Messenger.Default.Send(message, SetWindowTitleMessage.Token);
                }

            }
        }
        /// <summary>
        /// Name of portable base unit.
        /// </summary>
        public String PBName {
            get
            {
                // Returns Value when it has text and otherwise falls back to ValueForDisplay. If
                // PBConfiguration or its name source is null, the result is null.
                return string.IsNullOrEmpty(this.PBConfiguration?.PBNameSource?.Value) ? this.PBConfiguration?.PBNameSource?.ValueForDisplay : this.PBConfiguration.PBNameSource.Value;
            }
            set
            {
                // Writes through to the name source. With no configuration or no name source, the
                // value is dropped and no event is raised.
                if( this.PBConfiguration?.PBNameSource != null)
                {
                    this.PBConfiguration.PBNameSource.Value = value;
                    this.RaisePropertyChanged("PBName");
                }
            }
        }

        /// <summary>
        /// Name of the receiver of the selected channel.
        /// </summary>
        public String PBReceiverName {
            get
            {
                // Same fallback as PBName, applied to the receiver name source of the current
                // selection. Before any selection this returns null.
                return string.IsNullOrEmpty(this.PBReceiverNameSource?.Value) ? this.PBReceiverNameSource?.ValueForDisplay : this.PBReceiverNameSource.Value;
            }
            set
            {
                // With no selection there is no receiver name source, so the assignment is
                // ignored.
                if( this.PBReceiverNameSource != null)
                {
                    this.PBReceiverNameSource.Value = value;
                    this.RaisePropertyChanged("PBReceiverName");
                }
            }
        }

        /// <summary>
        /// The IP address of portable base unit for access.
        /// </summary>
        public String PBIPAddress
        {
            get
            {
                return this.pbIPAddress;
            }
        }

        /// <summary>
        /// Gets the available property view models for Portable base unit.
        /// </summary>
        public PropertyPBConfigurationViewModel PBConfiguration
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the available property view models for Wireless Microphone Receivers.
        /// </summary>
        private List<PropertyDWRViewModel> ReceiverViewModels
        {
            get;
            set;
        }

        /// <summary>
        /// the selected PB channel
        /// </summary>
        public PropertyPBChannelViewModel SelectedPBChannel
        {
            get
            {
                return this.selectedPBChannel;
            }
            set
            {
                // A selection change rebuilds everything tied to the receiver. Handlers are
                // detached from the old sources before those sources are cleaned up and replaced.
                // New handlers are attached only after the new sources exist, so no handler stays
                // attached to a discarded source.
                if( this.selectedPBChannel != value)
                {
                    this.selectedPBChannel = value;
                    this.RaisePropertyChanged("SelectedPBChannel");
                    // The tab view models and status sources come straight from the channel view
                    // model; only the receiver sources below are newly built.
                    this.ChannelTabViewModelOdd = this.selectedPBChannel.Channel1;
                    this.ChannelTabViewModelEven = this.selectedPBChannel.Channel2;
                    this.StatusSourceOdd = this.selectedPBChannel.StatusSource1;
                    this.StatusSourceEven = this.selectedPBChannel.StatusSource2;

                    PropertyChangedEventHelper.Unobserve(
                        this.DelayAdjustSource, this.DelayAdjustSource_PropertyChanged);
                    PropertyChangedEventHelper.Unobserve(
                        this.PBReceiverNameSource, this.PBReceiverNameSource_PropertyChanged);
                    PropertyChangedEventHelper.UnobserveWeakly(
                        this.RxAntAttSourceABCommon, this.RxAntAttSourceABCommon_PropertyChanged);
                    this.CleanupReceiverSources();

                    // Each source wraps the newly selected receiver. Each property setter also
                    // cleans up the instance it replaces.
                    this.ReceiverModelSource =
                        new PropertyDeviceModelSource(this.selectedPBChannel.Receiver);
                    this.DestinationSource =
                        DestinationSource.Create(this.selectedPBChannel.Receiver);
                    // A single AntAttSource on branch A serves as the receiver attenuation
                    // control. IsChangeableAntAttA gates it with the RxANTATTa lock flag.
                    this.PBReceiverNameSource = new ReceiverNameSource(this.selectedPBChannel.Receiver);
                    // AntAttSource
                    this.RxAntAttSourceABCommon =
                        new AntAttSource(AntAttBranch.A, this.selectedPBChannel.Receiver);
                    // Delay Adjust
                    this.DelayAdjustSource =
                        new DelayAdjustSource(this.selectedPBChannel.Receiver);

                    // Handlers are attached in the same strong and weak pairing used when they are
                    // detached, both above and in Cleanup.
                    PropertyChangedEventHelper.Observe(
                        this.DelayAdjustSource, this.DelayAdjustSource_PropertyChanged);
                    PropertyChangedEventHelper.Observe(
                        this.PBReceiverNameSource, this.PBReceiverNameSource_PropertyChanged);
                    PropertyChangedEventHelper.ObserveWeakly(
                        this.RxAntAttSourceABCommon, this.RxAntAttSourceABCommon_PropertyChanged);

                    // PBReceiverName's getter reads the new name source, so bindings must re-query
                    // it.
                    this.RaisePropertyChanged("PBReceiverName");
                    // SettingLock is assigned after each source is constructed. Any source added
                    // to this rebuild needs the same assignment, or it would not see the lock
                    // state.
                    this.ReceiverModelSource.SettingLock = this.SettingLockSource;
                    this.DestinationSource.SettingLock = this.SettingLockSource;
                    this.PBReceiverNameSource.SettingLock = this.SettingLockSource;
                    this.RxAntAttSourceABCommon.SettingLock = this.SettingLockSource;
                    this.DelayAdjustSource.SettingLock = this.SettingLockSource;

                    // These getters read the sources that were just replaced, so bindings are told
                    // to re-evaluate them. The setting-lock handler raises the same names when
                    // Locked changes.
                    this.RaisePropertyChanged("IsChangeableReceiverModel");
                    this.RaisePropertyChanged("IsChangeableReceiverName");
                    this.RaisePropertyChanged("IsChangeableAntAttA");
                    this.RaisePropertyChanged("IsChangeableDelayAdjust");
                    this.RaisePropertyChanged("IsChangeableDestination");

                    // The delay property belongs to the receiver, so it is fetched again for the
                    // new selection, and the four delay strings are refreshed through the
                    // DelayProperty setter.
                    this.UpdateDelayProperty();
                }
            }
        }

        /// <summary>
        /// Gets the view models of the portable base unit channels
        /// </summary>
        private List<PropertyPBChannelViewModel> PBChannels
        {
            get;
            set;
        }

        /// <summary>
        /// View model for the property channel1.
        /// </summary>
        public PropertyChannelTabViewModel ChannelTabViewModelOdd
        {
            get
            {
                return this.channelTabViewModelOdd;
            }
            private set
            {
                // Compares references, so reassigning the same tab view model raises nothing.
                if (value != this.channelTabViewModelOdd)
                {
                    this.channelTabViewModelOdd = value;
                    this.RaisePropertyChanged("ChannelTabViewModelOdd");
                }
            }
        }

        /// <summary>
        /// View model for the property channel2.
        /// </summary>
        public PropertyChannelTabViewModel ChannelTabViewModelEven
        {
            get
            {
                return this.channelTabViewModelEven;
            }
            private set
            {
                if (value != this.channelTabViewModelEven)
                {
                    this.channelTabViewModelEven = value;
                    this.RaisePropertyChanged("ChannelTabViewModelEven");
                }
            }
        }

        /// <summary>
        /// Property Pairing status source for Channel 1.
        /// </summary>
        public PropertyDWRStatusSource StatusSourceOdd
        {
            get
            {
                return this.statusSourceOdd;
            }
            private set
            {
                // No equality check: every assignment raises the event, even when the instance is
                // the same.
                this.statusSourceOdd = value;
                this.RaisePropertyChanged("StatusSourceOdd");
            }
        }

        /// <summary>
        /// Property Pairing status source for Channel 2.
        /// </summary>
        public PropertyDWRStatusSource StatusSourceEven
        {
            get
            {
                return this.statusSourceEven;
            }
            private set
            {
                this.statusSourceEven = value;
                this.RaisePropertyChanged("StatusSourceEven");
            }
        }

        /// <summary>
        /// Gets or sets the content of Button Control "SettingLock"
        /// </summary>
        public String ContentLockButton {
            get
            {
                return this.contentLockButton;
            }
            set
            {
                // Raises on every assignment. The constructor and the lock command always pair it
                // with a Locked change.
                this.contentLockButton = value;
                this.RaisePropertyChanged("ContentLockButton");
            }
        }

        /// <summary>
        /// The index of the portable base unit channel
        /// </summary>
        private int IndexOfReceiver { get; set; }

        /// <summary>
        /// The state of receiver 1 isChecked
        /// </summary>
        public Boolean Receiver1IsChecked
        {
            get { return this.receiver1IsChecked; }
            set
            {
                if (this.receiver1IsChecked != value)
                {
                    this.receiver1IsChecked = value;
                    this.RaisePropertyChanged("Receiver1IsChecked");
                }
            }
        }

        /// <summary>
        /// Gets or sets whether channel 1 is selected
        /// </summary>
        public Boolean PBChannel1Checked
        {
            get { return this.pbChannel1Checked; }
            set
            {
                // Only a change to true selects slot 0. Setting false records the flag and leaves
                // SelectedPBChannel unchanged.
                if (this.pbChannel1Checked != value)
                {
                    this.pbChannel1Checked = value;
                    this.RaisePropertyChanged("PBChannel1Checked");
                    if (value)
                    {
                        this.SelectedPBChannel = this.PBChannels[0];
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether channel 2 is selected
        /// </summary>
        public Boolean PBChannel2Checked
        {
            get { return this.pbChannel2Checked; }
            set
            {
                // Same pattern as channel 1, selecting PBChannels[1] when the flag turns true.
                if (this.pbChannel2Checked != value)
                {
                    this.pbChannel2Checked = value;
                    this.RaisePropertyChanged("PBChannel2Checked");
                    if (value)
                    {
                        this.SelectedPBChannel = this.PBChannels[1];
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether channel 3 is selected
        /// </summary>
        public Boolean PBChannel3Checked
        {
            get { return this.pbChannel3Checked; }
            set
            {
                // Same pattern, selecting PBChannels[2] when the flag turns true.
                if (this.pbChannel3Checked != value)
                {
                    this.pbChannel3Checked = value;
                    this.RaisePropertyChanged("PBChannel3Checked");
                    if (value)
                    {
                        this.SelectedPBChannel = this.PBChannels[2];
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the state of channel 1 isEnabled
        /// </summary>
        public Boolean IsPBChannel1Enabled
        {
            get { return this.isPBChannel1Enabled; }

            set
            {
                // Raises on every assignment. The constructor only ever sets it to true for an
                // occupied slot.
                this.isPBChannel1Enabled = value;
                this.RaisePropertyChanged("IsPBChannel1Enabled");
            }
        }

        /// <summary>
        /// Gets or sets the state of channel 2 isEnabled
        /// </summary>
        public Boolean IsPBChannel2Enabled
        {
            get { return this.isPBChannel2Enabled; }

            set
            {
                this.isPBChannel2Enabled = value;
                this.RaisePropertyChanged("IsPBChannel2Enabled");
            }
        }

        /// <summary>
        /// Gets or sets the state of channel 3 isEnabled
        /// </summary>
        public Boolean IsPBChannel3Enabled
        {
            get { return this.isPBChannel3Enabled; }

            set
            {
                this.isPBChannel3Enabled = value;
                this.RaisePropertyChanged("IsPBChannel3Enabled");
            }
        }

        /// <summary>
        /// Gets and sets the display and hides the receiver tab
        /// </summary>
        public Boolean IsReceiverExist
        {
            get
            {
                return this.isReceiverExist;
            }

            set
            {
                // Also raises IsNoReceiver, because that getter is the negation of this flag.
                this.isReceiverExist = value;
                this.RaisePropertyChanged("IsReceiverExist");
                this.RaisePropertyChanged("IsNoReceiver");
            }
        }

        /// <summary>
        /// Gets whether no receiver exists
        /// </summary>
        public Boolean IsNoReceiver
        {
            get
            {
                // Inverse of IsReceiverExist, for bindings that show content only when no receiver
                // exists.
                return !this.IsReceiverExist;
            }
        }

        /// <summary>
        /// Receiver Model Source
        /// </summary>
        public PropertyDeviceModelSource ReceiverModelSource
        {
            get
            {
                return this.receiverModelSource;
            }

            set
            {
                // No equality check: the previous source is cleaned up on every assignment before
                // the new one is stored.
                if( this.receiverModelSource != null )
                {
                    this.receiverModelSource.Cleanup();
                }
                this.receiverModelSource = value;
                this.RaisePropertyChanged("ReceiverModelSource");
            }
        }

        /// <summary>
        /// Destination Source
        /// </summary>
        public DestinationSource DestinationSource
        {
            get
            {
                return this.destinationSource;
            }

            set
            {
                // Same replace-and-clean pattern, using a null-conditional call for the first
                // assignment.
                this.destinationSource?.Cleanup();
                this.destinationSource = value;
                this.RaisePropertyChanged("DestinationSource");
            }
        }

        /// <summary>
        /// Receiver Name Source
        /// </summary>
        public ReceiverNameSource PBReceiverNameSource
        {
            get
            {
                return this.pbReceiverNameSource;
            }
            set
            {
                if( this.pbReceiverNameSource != null)
                {
                    this.pbReceiverNameSource.Cleanup();
                }
                this.pbReceiverNameSource = value;
                this.RaisePropertyChanged("PBReceiverNameSource");
            }
        }

        /// <summary>
        /// Rx AntAtt ABCommon Source
        /// </summary>
        public AntAttSource RxAntAttSourceABCommon
        {
            get
            {
                return this.rxAntAttSourceABCommon;
            }
            set
            {
                // Only a different instance triggers the cleanup of the old source and the change
                // event.
                if( this.rxAntAttSourceABCommon != value)
                {
                    this.rxAntAttSourceABCommon?.Cleanup();
                    this.rxAntAttSourceABCommon = value;
                    this.RaisePropertyChanged("RxAntAttSourceABCommon");
                }
            }
        }

        private void SetAntATTSpeceial(IReceiver targetReceiver, AntAttBranch branch, Byte value)
        {
            if(!(
                targetReceiver.GetProperty(RXPropertyIDs.AntAtt) is IAntAttProperty antAtt &&
                antAtt.Branch(branch) is ISelectableDeviceProperty<Byte> property))
            {
                return;
            }
            var availableValues = property.AvailableValues;

            switch (value)
            {
                case 0x00:
                    antAtt.SetValue(branch, 0x00);
                    return;
                case 0x03:
                    antAtt.SetValue(branch, availableValues.Contains(value) ? value : (Byte)0x05);
                    return;
                case 0x05:
                    antAtt.SetValue(branch, availableValues.Contains(value) ? value : (Byte)0x06);
                    return;
                case 0x06:
                    antAtt.SetValue(branch, availableValues.Contains(value) ? value : (Byte)0x05);
                    return;
                case 0x09:
                case 0x0C:
                    antAtt.SetValue(branch, availableValues.Contains(value) ? value : (Byte)0x0A);
                    return;
                case 0x0A:
                    antAtt.SetValue(branch, availableValues.Contains(value) ? value : (Byte)0x09);
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Delay Adjust Source
        /// </summary>
        public DelayAdjustSource DelayAdjustSource
        {
            get
            {
                return this.delayAdjustSource;
            }
            set
            {
                if( this.delayAdjustSource != null )
                {
                    this.delayAdjustSource.Cleanup();
                }
                // DelayAdjustOff and DelayAdjustOn are derived from this source, so both are
                // raised with it.
                this.delayAdjustSource = value;
                this.RaisePropertyChanged("DelayAdjustSource");

                this.RaisePropertyChanged("DelayAdjustOff");
                this.RaisePropertyChanged("DelayAdjustOn");
            }
        }

        /// <summary>
        /// Gets or sets the value of "OFF" radio button
        /// </summary>
        public bool DelayAdjustOff
        {
            get
            {
                // With no source, Off reads true and On reads false, so the radio pair shows Off.
                if( this.DelayAdjustSource == null )
                {
                    return true;
                }

                return !this.DelayAdjustSource.Value;
            }
            set
            {
                // Off is the inverse of the source Value. Example: Value true and DelayAdjustOff
                // set to true gives isChecked false, which differs from Value, so Value becomes
                // false and both radio properties are raised.
                bool isChecked = !value;
                if( this.DelayAdjustSource.Value != isChecked )
                {
                    this.DelayAdjustSource.Value = isChecked;
                    this.RaisePropertyChanged("DelayAdjustOff");
                    this.RaisePropertyChanged("DelayAdjustOn");
                }
            }
        }

        /// <summary>
        /// Gets or sets the value of "ON" radio button
        /// </summary>
        public bool DelayAdjustOn
        {
            get
            {
                if( this.DelayAdjustSource == null )
                {
                    return false;
                }

                return this.DelayAdjustSource.Value;
            }
            set
            {
                // On maps directly to the source Value. Writing the value Value already holds
                // raises nothing.
                bool isChecked = value;
                if( this.DelayAdjustSource.Value != isChecked )
                {
                    this.DelayAdjustSource.Value = isChecked;
                    this.RaisePropertyChanged("DelayAdjustOn");
                    this.RaisePropertyChanged("DelayAdjustOff");
                }
            }
        }

        /// <summary>
        /// system delay(digital delay) of channel1
        /// </summary>
        public String DigitalDelayOfChannel1
        {
            get
            {
                return this.digitalDelayOfChannel1;
            }

            set
            {
                // The delay strings raise only on a real change, so a refresh that yields the same
                // text is silent.
                if (this.digitalDelayOfChannel1 != value)
                {
                    this.digitalDelayOfChannel1 = value;
                    this.RaisePropertyChanged("DigitalDelayOfChannel1");
                }
            }
        }

        /// <summary>
        /// system delay(analog delay) of channel1
        /// </summary>
        public String AnalogDelayOfChannel1
        {
            get
            {
                return this.analogDelayOfChannel1;
            }

            set
            {
                if (this.analogDelayOfChannel1 != value)
                {
                    this.analogDelayOfChannel1 = value;
                    this.RaisePropertyChanged("AnalogDelayOfChannel1");
                }
            }
        }
        /// <summary>
        /// system delay(digital delay) of channel2
        /// </summary>
        public String DigitalDelayOfChannel2
        {
            get
            {
                return this.digitalDelayOfChannel2;
            }

            set
            {
                if (this.digitalDelayOfChannel2 != value)
                {
                    this.digitalDelayOfChannel2 = value;
                    this.RaisePropertyChanged("DigitalDelayOfChannel2");
                }
            }
        }

        /// <summary>
        /// system delay(analog delay) of channel2
        /// </summary>
        public String AnalogDelayOfChannel2
        {
            get
            {
                return this.analogDelayOfChannel2;
            }

            set
            {
                if (this.analogDelayOfChannel2 != value)
                {
                    this.analogDelayOfChannel2 = value;
                    this.RaisePropertyChanged("AnalogDelayOfChannel2");
                }
            }
        }

        public Visibility ProtectIconVisibility
        {
            get
            {
                // Reads and writes lock on this instance. The change event is raised while the
                // lock is held.
                lock (this)
                {
                    return this.isVisibilityProtectIcon;
                }
            }

            set
            {
                lock (this)
                {
                    if (this.isVisibilityProtectIcon != value)
                    {
                        this.isVisibilityProtectIcon = value;
                        this.RaisePropertyChanged("ProtectIconVisibility");
                    }
                }
            }
        }

        #endregion

        #region generic access authority property

        /// <summary>
        /// whether the Portable Base Unit Type can be changed
        /// </summary>
        public Boolean IsChangeableBaseUnitType
        {
            get
            {
                // PBConfiguration itself is not null-checked here. It is assigned in the
                // constructor before anything can read this getter.
                if (PBConfiguration.PBModelSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Editable only when the source is enabled and not both locked and flagged.
                // Example: Locked true with the flag true gives false, while Locked false returns
                // IsEnabled whatever the flag says.
                return PBConfiguration.PBModelSource.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockBaseUnitType);
            }
        }

        /// <summary>
        /// whether the Portable Base Unit name can be changed
        /// </summary>
        public Boolean IsChangeablePBName
        {
            get
            {
                if (PBConfiguration.PBNameSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // The name's IsEnabled changes reach the view through
                // PBNameSource_PropertyChanged, which raises this getter.
                return PBConfiguration.PBNameSource.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockPBName);
            }
        }

        /// <summary>
        /// whether the Portable Base Unit antenna A attenuation can be changed
        /// </summary>
        public Boolean IsChangeablePBANTATTa
        {
            get
            {
                if (PBConfiguration.PBAntAttASource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Antenna A uses the PBANTATTa flag, and its handler re-raises this getter when
                // IsEnabled changes.
                return PBConfiguration.PBAntAttASource.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockPBANTATTa);
            }
        }

        /// <summary>
        /// whether the Portable Base Unit antenna B attenuation can be changed
        /// </summary>
        public Boolean IsChangeablePBANTATTb
        {
            get
            {
                if (PBConfiguration.PBAntAttBSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Antenna B follows the same rule with the PBANTATTb flag.
                return PBConfiguration.PBAntAttBSource.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockPBANTATTb);
            }
        }

        /// <summary>
        /// whether the Portable Base Unit antenna DC output can be changed
        /// </summary>
        public Boolean IsChangeablePBANTDCOutput
        {
            get
            {
                if (PBConfiguration.PBAntDCOutSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Gated by the PBANTDCOutput flag, and re-raised by the DC output handler when
                // IsEnabled changes.
                return PBConfiguration.PBAntDCOutSource.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockPBANTDCOutput);
            }
        }

        /// <summary>
        /// whether the analog output level can be changed
        /// </summary>
        public Boolean IsChangeableAnalogOUTLevel
        {
            get
            {
                if (PBConfiguration.PBAnalogOutputLevelSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Gated by the AnalogOUTLevel flag, and re-raised by the analog level handler.
                return PBConfiguration.PBAnalogOutputLevelSource.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockAnalogOUTLevel);
            }
        }

        /// <summary>
        /// whether the AES/EBU level can be changed
        /// </summary>
        public Boolean IsChangeableAesEbuLevel
        {
            get
            {
                if (PBConfiguration.PBAesEbuLvlSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Gated by the AesEbuLevel flag, and re-raised by the AES/EBU level handler.
                return PBConfiguration.PBAesEbuLvlSource.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockAesEbuLevel);
            }
        }

        /// <summary>
        /// whether the Portable Base Unit sync source can be changed
        /// </summary>
        public Boolean IsChangeablePBSyncSource
        {
            get
            {
                if (PBConfiguration.PBWordSyncSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // The word sync source is gated by the PBSyncSource flag.
                return PBConfiguration.PBWordSyncSource.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockPBSyncSource);
            }
        }

        /// <summary>
        /// whether the phones output can be changed
        /// </summary>
        public Boolean IsChangeablePhonesOutput
        {
            get
            {
                if (PBConfiguration.PBHPMonitorModeSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // The HP monitor mode source is gated by the PhonesOutput flag.
                return PBConfiguration.PBHPMonitorModeSource.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockPhonesOutput);
            }
        }

        /// <summary>
        /// whether the Portable Base Unit alert function can be changed
        /// </summary>
        public Boolean IsChangeablePBAlertFunction
        {
            get
            {
                if (PBConfiguration.PBAlertFunction == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Gated by the PBAlertFunction flag, and re-raised by the alert function handler.
                return PBConfiguration.PBAlertFunction.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockPBAlertFunction);
            }
        }

        /// <summary>
        /// whether the Portable Base Unit QL alert sensitivity can be changed
        /// </summary>
        public Boolean IsChangeablePBQLAlertSENS
        {
            get
            {
                if (PBConfiguration.QLSensitivitySource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // The QL sensitivity source is gated by the PBQLAlertSENS flag.
                return PBConfiguration.QLSensitivitySource.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockPBQLAlertSENS);
            }
        }

        /// <summary>
        /// whether the receiver model can be changed
        /// </summary>
        public Boolean IsChangeableReceiverModel
        {
            get
            {
                if (this.ReceiverModelSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // The receiver model source is gated by the ReceiverType flag, not the
                // ReceiverModel flag.
                return this.ReceiverModelSource.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockReceiverType);
            }
        }

        /// <summary>
        /// whether the receiver name can be changed
        /// </summary>
        public Boolean IsChangeableReceiverName
        {
            get
            {
                if (PBReceiverNameSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Null before any selection, so the name field stays read-only when no receiver
                // exists.
                return this.PBReceiverNameSource.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockReceiverName);
            }
        }

        /// <summary>
        /// whether the receiver antenna attenuation can be changed
        /// </summary>
        public Boolean IsChangeableAntAttA
        {
            get
            {
                if (this.RxAntAttSourceABCommon == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // The branch A source is gated by the RxANTATTa flag and re-raised by its
                // IsEnabled handler.
                return this.RxAntAttSourceABCommon.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockRxANTATTa);
            }
        }

        /// <summary>
        /// whether the delay adjustment can be changed
        /// </summary>
        public Boolean IsChangeableDelayAdjust
        {
            get
            {
                if (this.DelayAdjustSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // Re-raised by DelayAdjustSource_PropertyChanged when the source's IsEnabled
                // changes.
                return this.DelayAdjustSource.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockDelayAdjust);
            }
        }

        /// <summary>
        /// whether the destination can be changed
        /// </summary>
        public Boolean IsChangeableDestination
        {
            get
            {
                if (this.DestinationSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                // The destination is gated by the ReceiverModel flag.
                return this.DestinationSource.IsEnabled &&
                    !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockReceiverModel);
            }
        }

        #endregion
        // #endregion

        //------------------------------------------------------------
        // #region WindowLockUnlockCommand

        #region ICommand property

        public ICommand ButtonLockUnlockCommand
        {
            get
            {
                // A new RelayCommand is built on every read of the property. Each execution first
                // logs the operation.
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info("@OPERATION PropertyWindowPB/LockUnlock");

                        if (this.SettingLockSource.Locked)
                        {
                            // Unlocking requires a password. The confirmation message carries the
                            // stored password and the main window, and the default messenger
                            // delivers it synchronously, so ReturnPasswordConfirmation already
                            // holds the recipient's answer when it is read. If it is false,
                            // nothing changes.
                            OpenPasswordConfirmationWindowMessage message =
                                new OpenPasswordConfirmationWindowMessage(this.DwlNc.General.LockPassword,
                                    System.Windows.Application.Current.MainWindow);
                            Messenger.Default.Send(message, OpenPasswordConfirmationWindowMessage.Token);
                            if (message.ReturnPasswordConfirmation)
                            {
                                this.ContentLockButton = BUTTON_LOCK_SETTINGS;
                                this.SettingLockSource.Locked = false;
                                this.ProtectIconVisibility = Visibility.Hidden;
                            }
                        }
                        else
                        {
                            // Locking needs no password. The caption, Locked and the icon switch
                            // at once, and the lock handler re-raises every IsChangeable getter.
                            this.ContentLockButton = BUTTON_UNLOCK_SETTINGS;
                            this.SettingLockSource.Locked = true;
                            this.ProtectIconVisibility = Visibility.Visible;
                        }
                    },

                    () => this.SettingLockSetting.IsLocked);
            }
        }
        #endregion

        // #endregion

        //------------------------------------------------------------
        // #region Cleanup

        #region Public method

        /// <summary>
        /// A preparation for the instance which is released is performed.
        /// </summary>
        public override void Cleanup()
        {
            // Assigning null through the setter detaches the delay handler and resets the strings
            // to the Invalid values.
            this.DelayProperty = null;

            // Every channel view model, including those for empty slots, is cleaned up, followed
            // by the configuration.
            foreach(var channel in this.PBChannels)
            {
                channel.Cleanup();
            }

            this.PBConfiguration.Cleanup();

            // Each Unobserve mirrors an Observe from the constructor or the selection setter, with
            // the same strong or weak form and the same handler.
            PropertyChangedEventHelper.Unobserve(
                this.PBConfiguration.PBNameSource, this.PBNameSource_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(
                this.DelayAdjustSource, this.DelayAdjustSource_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(
                this.PBReceiverNameSource, this.PBReceiverNameSource_PropertyChanged);
            PropertyChangedEventHelper.Unobserve(
                this.SettingLockSource, this.SettingLockSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(
                this.PBConfiguration.PBAntAttASource, this.PBAntAttASource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(
                this.PBConfiguration.PBAntAttBSource, this.PBAntAttBSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(
                this.PBConfiguration.PBAntDCOutSource, this.PBAntDCOutSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(
                this.PBConfiguration.PBAnalogOutputLevelSource, this.PBAnalogOutputLevelSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(
                this.PBConfiguration.PBAesEbuLvlSource, this.PBAesEbuLvlSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(
                this.PBConfiguration.PBWordSyncSource, this.PBWordSyncSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(
                this.PBConfiguration.PBHPMonitorModeSource, this.PBHPMonitorModeSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(
                this.PBConfiguration.PBAlertFunction, this.PBAlertFunction_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(
                this.PBConfiguration.QLSensitivitySource, this.QLSensitivitySource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(
                this.RxAntAttSourceABCommon, this.RxAntAttSourceABCommon_PropertyChanged);

            // The selection's receiver sources are cleaned up last. The references are not
            // cleared.
            this.CleanupReceiverSources();


            // The base cleanup runs after this class has detached its own handlers.
            base.Cleanup();
        }

        #endregion

        #region Private method

        /// <summary>
        /// Cleans up the sources made for the selected channel's receiver.
        /// </summary>
        private void CleanupReceiverSources()
        {
            // Null-conditional calls allow this to run before any selection, when every receiver
            // source is still null.
            this.ReceiverModelSource?.Cleanup();
            this.DestinationSource?.Cleanup();
            this.PBReceiverNameSource?.Cleanup();
            this.RxAntAttSourceABCommon?.Cleanup();
            this.DelayAdjustSource?.Cleanup();
        }

        private void UpdateDelayProperty()
        {
            // A null selection, a null receiver, or a property of another type all yield null
            // through the null-conditional chain and the 'as' cast.
            this.DelayProperty =
                this.SelectedPBChannel?.Receiver?.
                GetProperty(RXPropertyIDs.Delay) as IDeviceProperty<DelayInfo>;
        }

        private void OnDelayPropertyChanged()
        {
            // Hook called by the DelayProperty setter after the property instance changes.
            this.UpdateSystemDelay();
        }

        private void UpdateSystemDelay()
        {
            // DelayInfo.Invalid fills in when there is no property or no value. Example: with no
            // receiver selected, all four strings are formatted from Invalid's two channel
            // entries.
            DelayInfo info = this.DelayProperty?.Value ?? DelayInfo.Invalid;
            ChannelDelayInfo channelInfoOdd = info.Channel1;
            ChannelDelayInfo channelInfoEven = info.Channel2;

            // Channel1 feeds the Odd-side strings and Channel2 the Even-side strings, matching the
            // tab view model pairing.
            this.DigitalDelayOfChannel1=SystemDelayUtility.ToDisplayString( channelInfoOdd.DigitalDelay);
            this.DigitalDelayOfChannel2=SystemDelayUtility.ToDisplayString( channelInfoEven.DigitalDelay);
            this.AnalogDelayOfChannel1=SystemDelayUtility.ToDisplayString( channelInfoOdd.AnalogDelay);
            this.AnalogDelayOfChannel2=SystemDelayUtility.ToDisplayString( channelInfoEven.AnalogDelay);
        }

        public void UpdatePBName()
        {
            // Lets outside callers make bindings re-read PBName without changing the source.
            this.RaisePropertyChanged("PBName");
        }
        public void UpdatePBReceiverName()
        {
            // Receiver-name counterpart of UpdatePBName.
            this.RaisePropertyChanged("PBReceiverName");
        }


        #endregion

        #region Event handlers

        private void DelayProperty_PropertyChanged(
                object sender, PropertyChangedEventArgs e)
        {
            // Only Value changes refresh the strings. Other property names on the delay property
            // are ignored.
            if (e.PropertyName == "Value")
            {
                this.UpdateSystemDelay();
            }
        }

        private void PBNameSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ValueForDisplay")
            {
                this.RaisePropertyChanged("PBName");
                // The title is set through DispatcherHelper.CheckBeginInvokeOnUI. It runs inline
                // on the UI thread and is queued to the dispatcher otherwise, so a name change
                // raised on another thread still updates the title from the UI thread.
                DispatcherHelper.CheckBeginInvokeOnUI(
                        () =>
                        {
                            this.WindowTitle = this.PBConfiguration.PBNameSource.ValueForDisplay;
                        });
            }
            // An IsEnabled change on the name source changes IsChangeablePBName's result.
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeablePBName");
            }
        }

        private void PBReceiverNameSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Mirrors the unit name handler, but there is no title to update.
            if (e.PropertyName == "ValueForDisplay")
            {
                this.RaisePropertyChanged("PBReceiverName");
            }
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableReceiverName");
            }
        }

        private void DelayAdjustSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // nameof yields "Value" and "IsEnabled", so these cases match the source's own
                // property names.
                case nameof(DelayAdjustSource.Value):
                    this.RaisePropertyChanged("DelayAdjustOn");
                    this.RaisePropertyChanged("DelayAdjustOff");
                    break;
                case nameof(DelayAdjustSource.IsEnabled):
                    this.RaisePropertyChanged("IsChangeableDelayAdjust");
                    break;
            }
         }

        private void RxAntAttSourceABCommon_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only IsEnabled affects this view model. The attenuation value itself is bound
            // through the source.
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableAntAttA");
            }
        }

        private void SettingLockSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Locked feeds every IsChangeable getter, so all sixteen are raised together.
            if (e.PropertyName == "Locked")
            {
                this.RaisePropertyChanged("IsChangeableBaseUnitType");
                this.RaisePropertyChanged("IsChangeablePBName");
                this.RaisePropertyChanged("IsChangeablePBANTATTa");
                this.RaisePropertyChanged("IsChangeablePBANTATTb");
                this.RaisePropertyChanged("IsChangeablePBANTDCOutput");
                this.RaisePropertyChanged("IsChangeableAnalogOUTLevel");
                this.RaisePropertyChanged("IsChangeableAesEbuLevel");
                this.RaisePropertyChanged("IsChangeablePBSyncSource");
                this.RaisePropertyChanged("IsChangeablePhonesOutput");
                this.RaisePropertyChanged("IsChangeablePBAlertFunction");
                this.RaisePropertyChanged("IsChangeablePBQLAlertSENS");
                this.RaisePropertyChanged("IsChangeableReceiverModel");
                this.RaisePropertyChanged("IsChangeableReceiverName");
                this.RaisePropertyChanged("IsChangeableAntAttA");
                this.RaisePropertyChanged("IsChangeableDelayAdjust");
                this.RaisePropertyChanged("IsChangeableDestination");
            }
        }

        /// <summary>
        /// Each configuration source handler maps that source's IsEnabled change to its own
        /// IsChangeable getter.
        /// </summary>
        private void PBAntAttASource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeablePBANTATTa");
            }
        }

        private void PBAntAttBSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Antenna B counterpart of the antenna A handler.
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeablePBANTATTb");
            }
        }

        private void PBAntDCOutSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises the DC output getter.
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeablePBANTDCOutput");
            }
        }

        private void PBAnalogOutputLevelSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises the analog output level getter.
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableAnalogOUTLevel");
            }
        }

        private void PBAesEbuLvlSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises the AES/EBU level getter.
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableAesEbuLevel");
            }
        }

        private void PBWordSyncSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The word sync source maps to IsChangeablePBSyncSource.
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeablePBSyncSource");
            }
        }

        private void PBHPMonitorModeSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The HP monitor mode source maps to IsChangeablePhonesOutput.
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeablePhonesOutput");
            }
        }

        private void PBAlertFunction_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Re-raises the alert function getter.
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeablePBAlertFunction");
            }
        }

        private void QLSensitivitySource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The QL sensitivity source maps to IsChangeablePBQLAlertSENS.
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeablePBQLAlertSENS");
            }
        }

        #endregion

        // #endregion
    }
}
