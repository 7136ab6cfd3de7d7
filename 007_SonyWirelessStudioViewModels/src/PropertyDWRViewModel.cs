/*
 * Backs the property window of one wireless receiver with two channels. The constructor checks its
 * dependencies and pulls the delay and diversity device properties from the receiver. It then
 * builds one data source per editable setting, hands every source the same SettingLockSource, and
 * copies the per-setting lock flags and the starting lock state from ISettingLockSetting. Each
 * IsChangeable property combines a source's IsEnabled with that lock state, and the event handlers
 * turn change events from the receiver and the sources into property-change notifications for the
 * view. Some handlers run on the UI thread. Cleanup must run when the window closes, to undo the
 * subscriptions the constructor made and to release the sources.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;

using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewCommon;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.DataSources.Ex;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Messaging;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    public class PropertyDWRViewModel : ViewModelBase
    {
        /// <summary>
        /// Logger for this class, taken from the declaring type of the static initializer, so it
        /// needs no type name written out.
        /// </summary>
        private readonly static log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);
        // LogOP can only be used for operation log. Do not use for internal development debug.
        private readonly static log4net.ILog LogOP = LogUtility.GetLoggerOP(System.Reflection.MethodInfo.GetCurrentMethod().DeclaringType);

        #region Private Field - Lock

        /// <summary>
        /// The button caption names the action the button will take, not the current state: while
        /// settings are locked it reads "Unlock Settings".
        /// </summary>
        private readonly static string BUTTON_UNLOCK_SETTINGS = "Unlock Settings";
        private readonly static string BUTTON_LOCK_SETTINGS = "Lock Settings";

        #endregion Private Field - Lock

        #region Private Field

        /// <summary>
        /// Filled from ReceiverNameSource.ValueForDisplay in the constructor and again whenever
        /// that display name changes.
        /// </summary>
        private string windowTitle;
        /// <summary>
        /// Starts at 0 and only takes values that CanSelectTabIndex accepts: 0 to 2, or 0 to 1 in
        /// the _1Ch4Diver diversity mode.
        /// </summary>
        private int selectedTabIndex;
        /// <summary>
        /// Starts as the enum default, Visible, until UpdateCh2TabVisibility sets it from the
        /// diversity setting during construction.
        /// </summary>
        private Visibility ch2TabVisibility;

        #endregion Private Field

        /// <summary>
        /// Convenience constructor that takes every dependency from the global Context locators.
        /// </summary>
        public PropertyDWRViewModel(IReceiver receiver)
            : this(receiver, Context.Instance.ModelLocator, Context.Instance.ViewModelLocator)
        {

        }

        /// <summary>
        /// Resolves the configuration, channel plan provider, DwlNc and lock setting from the two
        /// locators and passes them to the main constructor, which does the null checks.
        /// </summary>
        public PropertyDWRViewModel(IReceiver receiver, Toolkit.IServiceLocator modelLocator, Toolkit.IServiceLocator viewModelLocator)
            : this(receiver,
                  modelLocator.GetInstance<IConfiguration>(),
                  viewModelLocator.GetInstance<DataSources.IChannelPlanSourceProvider>(),
                  modelLocator.GetInstance<IDwlNc>(),
                  modelLocator.GetInstance<ISettingLockSetting>())
        {

        }

        /// <summary>
        /// The four delay strings are written only through their properties by UpdateSystemDelay,
        /// so each change raises a notification.
        /// </summary>
        private string digitalDelayOfChannel1 = string.Empty;
        private string analogDelayOfChannel1 = string.Empty;
        private string digitalDelayOfChannel2 = string.Empty;
        private string analogDelayOfChannel2 = string.Empty;
        /// <summary>
        /// Set by the constructor to one of the two button captions, depending on the starting lock
        /// state.
        /// </summary>
        private string contentLockButton = "";
        /// <summary>
        /// Stays Hidden unless settings start locked or the lock command locks them.
        /// </summary>
        private Visibility isVisibilityProtectIcon = Visibility.Hidden;
        /// <summary>
        /// Tab headers start as the bare channel number; the constructor may append the channel
        /// label.
        /// </summary>
        private string channelNoAndLabelString_1 = "1";
        private string channelNoAndLabelString_2 = "2";

        /// <summary>
        /// The steps run in a fixed order: validate, fetch properties, create the sources, attach
        /// the shared lock, copy the lock flags, set the starting lock state, subscribe, then
        /// compute derived display state. Lock state is set before the SettingLockSource
        /// subscription, so setting it raises no IsChangeable refresh from the handler during
        /// construction.
        /// </summary>
        public PropertyDWRViewModel(IReceiver receiver, IConfiguration configuration, DataSources.IChannelPlanSourceProvider channelPlanSourceProvider, IDwlNc dwlNc, ISettingLockSetting settingLockSetting)
        {
            // Any missing dependency stops construction with ArgumentNullException before any
            // field is assigned.
            if (receiver == null)
            {
                throw new ArgumentNullException("receiver");
            }
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (dwlNc == null)
            {
                throw new ArgumentNullException("dwlNc");
            }
            if(settingLockSetting == null)
            {
                throw new ArgumentNullException("settingLockSetting");
            }

            // The "as" cast gives null both when the receiver lacks the property and when it has a
            // different value type; both cases throw ArgumentException naming "receiver".
            IDeviceProperty<DelayInfo> delayProperty = receiver.GetProperty(RXPropertyIDs.Delay) as IDeviceProperty<DelayInfo>;
            if (delayProperty == null)
            {
                throw new ArgumentException("DelayProperty is null", "receiver");
            }

            // The diversity property drives the channel 2 tab visibility, the allowed tab index
            // range and the AntAtt C/D refresh, so the window cannot work without it.
            IDeviceProperty<DiversitySetting> diversitySettingProperty = receiver.GetProperty(RXPropertyIDs.DiversitySetting) as IDeviceProperty<DiversitySetting>;
            if (diversitySettingProperty == null)
            {
                throw new ArgumentException("DiversitySettingProperty is null", "receiver");
            }
            // Taken from the global Context even when the locators were passed in explicitly; it
            // is only read here, for the PropertyWindowLabel switch.
            IDisplaySettings displaySettings = Context.Instance.ModelLocator.GetInstance<IDisplaySettings>();
            if(displaySettings == null)
            {
                throw new ArgumentNullException("displaySettings");
            }

            // Fields are assigned only after every check has passed, so a throwing constructor
            // leaves nothing half-wired.
            this.Receiver = receiver;
            this.Configuration = configuration;
            this.DwlNc = dwlNc;
            this.SettingLockSetting = settingLockSetting;
            this.DelayProperty = delayProperty;
            this.DiversitySettingProperty = diversitySettingProperty;

            // One SettingLockSource instance is shared by both channel tabs and every setting
            // source below, so setting Locked on it reaches all of them at once.
            this.SettingLockSource = new SettingLockSource();

            // Each channel tab view model gets a channel index (0 or 1) and the same shared lock
            // objects as this window.
            this.ChannelTabViewModel1 = new PropertyChannelTabViewModel(this.Receiver, 0, this.SettingLockSource, settingLockSetting, false);
            this.ChannelTabViewModel2 = new PropertyChannelTabViewModel(this.Receiver, 1, this.SettingLockSource, settingLockSetting, false);


            // Status display per channel, indexed 0 and 1 like the tabs.
            this.StatusSource1 = new PropertyDWRStatusSource(receiver, 0, configuration, channelPlanSourceProvider);
            this.StatusSource2 = new PropertyDWRStatusSource(receiver, 1, configuration, channelPlanSourceProvider);

            this.ReceiverModelSource = new PropertyDeviceModelSource(this.Receiver);
            this.DestinationSource = DestinationSource.Create(this.Receiver);
            this.ReceiverNameSource = new ReceiverNameSource(this.Receiver);
            // Going through the WindowTitle setter also sends the SetWindowTitleMessage for the
            // initial title.
            this.WindowTitle = this.ReceiverNameSource.ValueForDisplay;

            this.DanteIDModeSource = new DanteIDModeSource(this.Receiver);
            this.DanteIDSource = new DanteIDSource(this.Receiver);
            this.BandBlockSource = BandBlockSource.Create(this.Receiver);
            this.BandSource = BandSource.Create(this.Receiver);
            // Four attenuation sources, one per antenna branch A to D, each with its own
            // IsChangeable property and lock flag.
            this.AntAttASource = new AntAttSource(AntAttBranch.A, this.Receiver);
            this.AntAttBSource = new AntAttSource(AntAttBranch.B, this.Receiver);
            this.AntAttCSource = new AntAttSource(AntAttBranch.C, this.Receiver);
            this.AntAttDSource = new AntAttSource(AntAttBranch.D, this.Receiver);
            this.AntDCOutSource = new AntDCOutSource(this.Receiver);
            this.DiversitySettingSource = new DiversitySettingSource(this.Receiver);
            this.MonitoringModeSource = new MonitoringModeSource(this.Receiver);
            this.WordSyncSource = new WordSyncItemsSource(this.Receiver);
            this.DelayAdjustSource = new DelayAdjustSource(this.Receiver);
            this.SuboutSelectSource = new SuboutSelectSource(this.Receiver);
            this.AlertFunctionSettingSource = new AlertFunctionSettingSource(this.Receiver);
            this.QLSensitivitySource = new QLSensitivitySource(this.Receiver);
            this.RXSettingLockSource = new RXSettingLockSource(this.Receiver);

            // Each source gets the shared lock object so it can consult the window-wide lock
            // state.
            this.ReceiverModelSource.SettingLock = this.SettingLockSource;
            this.ReceiverNameSource.SettingLock = this.SettingLockSource;
            this.DanteIDModeSource.SettingLock = this.SettingLockSource;
            this.DanteIDSource.SettingLock = this.SettingLockSource;
            this.DestinationSource.SettingLock = this.SettingLockSource;
            this.BandBlockSource.SettingLock = this.SettingLockSource;
            this.BandSource.SettingLock = this.SettingLockSource;
            this.ReceiverNameSource.SettingLock = this.SettingLockSource;
            this.AntAttASource.SettingLock = this.SettingLockSource;
            this.AntAttBSource.SettingLock = this.SettingLockSource;
            this.AntAttCSource.SettingLock = this.SettingLockSource;
            this.AntAttDSource.SettingLock = this.SettingLockSource;
            this.AntDCOutSource.SettingLock = this.SettingLockSource;
            this.MonitoringModeSource.SettingLock = this.SettingLockSource;
            this.DiversitySettingSource.SettingLock = this.SettingLockSource;
            this.WordSyncSource.SettingLock = this.SettingLockSource;
            this.DelayAdjustSource.SettingLock = this.SettingLockSource;
            this.SuboutSelectSource.SettingLock = this.SettingLockSource;
            this.AlertFunctionSettingSource.SettingLock = this.SettingLockSource;
            this.QLSensitivitySource.SettingLock = this.SettingLockSource;
            this.RXSettingLockSource.SettingLock = this.SettingLockSource;

            // Copies, at construction time, which individual settings the lock covers. A setting
            // whose flag is false stays editable even while Locked is true.
            this.SettingLockSource.CheckedSettingLockReceiverType = SettingLockSetting.IsLockedReceiverType;
            this.SettingLockSource.CheckedSettingLockReceiverName = SettingLockSetting.IsLockedReceiverName;
            this.SettingLockSource.CheckedSettingLockDanteID = SettingLockSetting.IsLockedDanteID;
            this.SettingLockSource.CheckedSettingLockReceiverModel = SettingLockSetting.IsLockedReceiverModel;
            this.SettingLockSource.CheckedSettingLockBandBlock = SettingLockSetting.IsLockedBandBlock;
            this.SettingLockSource.CheckedSettingLockUtilityBand = SettingLockSetting.IsLockedUtilityBand;
            this.SettingLockSource.CheckedSettingLockRxANTATTa = SettingLockSetting.IsLockedRxANTATTa;
            this.SettingLockSource.CheckedSettingLockRxANTATTb = SettingLockSetting.IsLockedRxANTATTb;


            this.SettingLockSource.CheckedSettingLockRxANTATTc = SettingLockSetting.IsLockedRxANTATTc;
            this.SettingLockSource.CheckedSettingLockRxANTATTd = SettingLockSetting.IsLockedRxANTATTd;
            this.SettingLockSource.CheckedSettingLockRxANTDCOutput = SettingLockSetting.IsLockedRxANTDCOutput;
            this.SettingLockSource.CheckedSettingLockMonitorMode = SettingLockSetting.IsLockedMonitorMode;
            this.SettingLockSource.CheckedSettingLockDiversity = SettingLockSetting.IsLockedDiversity;
            this.SettingLockSource.CheckedSettingLockRxSyncSource = SettingLockSetting.IsLockedRxSyncSource;
            this.SettingLockSource.CheckedSettingLockDelayAdjust = SettingLockSetting.IsLockedDelayAdjust;
            this.SettingLockSource.CheckedSettingLockSuboutSelect = SettingLockSetting.IsLockedSuboutSelect;
            this.SettingLockSource.CheckedSettingLockRxAlertfunction = SettingLockSetting.IsLockedRxAlertfunction;
            this.SettingLockSource.CheckedSettingLockRxQLAlertSENS = SettingLockSetting.IsLockedRxQLAlertSENS;
            this.SettingLockSource.CheckedSettingLockRxLock = SettingLockSetting.IsLockedRxLock;
            // IsLocked gives the starting lock state; the caption names the opposite action, and
            // the protect icon shows only while locked.
            if (SettingLockSetting.IsLocked)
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

            // Each subscription here has a matching UnobserveWeakly call in Cleanup; keep the two
            // lists in step when adding a source.
            PropertyChangedEventHelper.ObserveWeakly(this.Receiver, this.Receiver_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.DelayAdjustSource, this.DelayAdjustSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.DelayProperty, this.DelayProperty_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.DiversitySettingProperty, this.DiversitySettingProperty_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.ReceiverNameSource, this.ReceiverNameSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.DanteIDSource, this.DanteIDSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.BandSource, this.BandSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.BandBlockSource, this.BandBlockSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.DiversitySettingSource, this.DiversitySettingSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.AntAttASource, this.AntAttASource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.AntAttBSource, this.AntAttBSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.AntAttCSource, this.AntAttCSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.AntAttDSource, this.AntAttDSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.AntDCOutSource, this.AntDCOutSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.MonitoringModeSource, this.MonitoringModeSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.WordSyncSource, this.WordSyncSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.AlertFunctionSettingSource, this.AlertFunctionSettingSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.QLSensitivitySource, this.QLSensitivitySource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.SuboutSelectSource, this.SuboutSelectSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.RXSettingLockSource, this.RXSettingLockSource_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.SettingLockSource, this.SettingLockSource_PropertyChanged);

            // Fills the four delay strings and the channel 2 tab visibility from the current
            // property values before the view binds.
            this.UpdateSystemDelay();
            this.UpdateCh2TabVisibility();
            // With the label option on, a label is appended after two spaces; for example, channel
            // 0 labelled "Vocal" gives the header "1  Vocal". A null channel or empty label keeps
            // the bare number.
            if (displaySettings.PropertyWindowLabel)
            {
                if ((this.Receiver.ChannelAt(0) != null) && (!string.IsNullOrEmpty(this.Receiver.ChannelAt(0)?.LabelName)))
                {
                    this.ChannelNoAndLabelString_1 = this.ChannelNoAndLabelString_1 + "  " + this.Receiver.ChannelAt(0).LabelName;
                }
                if ((this.Receiver.ChannelAt(1) != null) && (!string.IsNullOrEmpty(this.Receiver.ChannelAt(1)?.LabelName)))
                {
                    this.ChannelNoAndLabelString_2 = this.ChannelNoAndLabelString_2 + "  " + this.Receiver.ChannelAt(1).LabelName;
                }
            }
            // Clamps a tab index that the current diversity mode does not allow; the diversity
            // handler calls it again on each change.
            this.AdjustSelectedTabIndex();
        }

        #region Models

        /// <summary>
        /// Model references fixed for the lifetime of the view model; the receiver is also the
        /// target of every source created above.
        /// </summary>
        private IReceiver Receiver { get; }
        private IConfiguration Configuration { get; }
        private ISettingLockSetting SettingLockSetting { get; }
        private IDwlNc DwlNc { get; }
        private IDeviceProperty<DelayInfo> DelayProperty { get; }
        private IDeviceProperty<DiversitySetting> DiversitySettingProperty { get; }

        #endregion Models

        #region ViewModels

        // Window Title
        public string WindowTitle
        {
            get
            {
                return this.windowTitle;
            }
            set
            {
                // The message is sent only when the title actually changes. It carries
                // WindowIdentifiers.PropertyDWR so the window host can tell which window to
                // retitle.
                if (this.windowTitle != value)
                {
                    this.windowTitle = value;
                    this.RaisePropertyChanged("WindowTitle");
                    Messenger.Default.Send<SetWindowTitleMessage>(
                        new SetWindowTitleMessage(this.windowTitle, WindowIdentifiers.PropertyDWR),
                        SetWindowTitleMessage.Token);
                }
            }
        }

        public string ReceiverName
        {
            get
            {
                // Falls back to the display form when the raw name is null or empty, so the bound
                // text box never shows a blank name.
                if (string.IsNullOrEmpty(this.ReceiverNameSource.Value))
                {
                    return this.ReceiverNameSource.ValueForDisplay;
                }
                return this.ReceiverNameSource.Value;
            }
            set
            {
                // Writes straight into the source and raises a notification even when the value is
                // unchanged.
                this.ReceiverNameSource.Value = value;
                this.RaisePropertyChanged("ReceiverName");
            }
        }

        public int SelectedTabIndex
        {
            get
            {
                return this.selectedTabIndex;
            }
            set
            {
                if (this.selectedTabIndex != value)
                {
                    // A rejected index leaves the field as it was and raises nothing; for example,
                    // index 2 is rejected while the diversity mode is _1Ch4Diver.
                    if (!this.CanSelectTabIndex(value))
                    {
                        return;
                    }
                    this.selectedTabIndex = value;
                    this.RaisePropertyChanged("SelectedTabIndex");
                }
            }
        }

        // Lock settings
        // Model
        public PropertyDeviceModelSource ReceiverModelSource { get; }
        // Destination
        public DestinationSource DestinationSource { get; }
        // Receiver Name
        public ReceiverNameSource ReceiverNameSource { get; }

        // Dante ID
        public DanteIDSource DanteIDSource { get; }
        public DanteIDModeSource DanteIDModeSource { get; }
        public BandBlockSource BandBlockSource { get; }

        // IsEnabled
        #region IsEnabled - Lock
        public bool IsChangeableReceiverModel
        {
            // Every IsChangeable property follows this pattern: false if the source or the lock
            // object is missing, otherwise the source's IsEnabled, unless the window is locked and
            // this setting's flag is set. For example, IsEnabled true, Locked true and flag false
            // gives true.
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
                // The receiver model field is gated by the ReceiverType lock flag.
                return this.ReceiverModelSource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockReceiverType);
            }
        }

        public bool IsChangeableReceiverName
        {
            get
            {
                if (this.ReceiverNameSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.ReceiverNameSource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockReceiverName);
            }
        }

        public bool IsChangeableDanteIDMode
        {
            // Dante ID mode is governed only by its source's IsEnabled; no lock flag is consulted.
            get
            {
                if (this.DanteIDModeSource == null)
                {
                    return false;
                }
                return this.DanteIDModeSource.IsEnabled;
            }
        }

        public bool IsChangeableDanteID
        {
            get
            {
                if (this.DanteIDSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.DanteIDSource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockDanteID);
            }
        }

        public bool IsChangeableDestination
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
                // Destination is gated by the ReceiverModel lock flag.
                return this.DestinationSource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockReceiverModel);
            }
        }

        public bool IsChangeableAntAttA
        {
            get
            {
                if (this.AntAttASource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.AntAttASource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockRxANTATTa);
            }
        }

        public bool IsChangeableAntAttB
        {
            get
            {
                if (this.AntAttBSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.AntAttBSource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockRxANTATTb);
            }
        }

        public bool IsChangeableAntAttC
        {
            get
            {
                if (this.AntAttCSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.AntAttCSource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockRxANTATTc);
            }
        }

        public bool IsChangeableAntAttD
        {
            get
            {
                if (this.AntAttDSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.AntAttDSource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockRxANTATTd);
            }
        }

        public bool IsChangeableAntDCOut
        {
            get
            {
                if (this.AntDCOutSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.AntDCOutSource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockRxANTDCOutput);
            }
        }

        public bool IsChangeableMonitoringMode
        {
            get
            {
                if (this.MonitoringModeSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.MonitoringModeSource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockMonitorMode);
            }
        }

        public bool IsChangeableWordSync
        {
            get
            {
                if (this.WordSyncSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.WordSyncSource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockRxSyncSource);
            }
        }
        public bool IsChangeableDelayAdjust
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
                return this.DelayAdjustSource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockDelayAdjust);
            }
        }

        public bool IsChangeableSuboutSelect
        {
            get
            {
                if (this.SuboutSelectSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.SuboutSelectSource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockSuboutSelect);
            }
        }

        public bool IsChangeableAlertFunctionSetting
        {
            get
            {
                if (this.AlertFunctionSettingSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.AlertFunctionSettingSource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockRxAlertfunction);
            }
        }

        public bool IsChangeableQLSensitivity
        {
            get
            {
                if (this.QLSensitivitySource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.QLSensitivitySource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockRxQLAlertSENS);
            }
        }

        public bool IsChangeableRXSettingLock
        {
            get
            {
                if (this.RXSettingLockSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.RXSettingLockSource.IsEnabled && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockRxLock);
            }
        }

        public bool IsChangeableUtilityBand
        {
            // Band, band block and diversity are also blocked while the receiver is a spectrum
            // scan target; Receiver_PropertyChanged refreshes these three when that flag changes.
            get
            {
                if (this.BandSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.BandSource.IsEnabled && !this.Receiver.IsSpectrumScanTarget && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockUtilityBand);
            }

        }

        public bool IsChangeableBandBlock
        {
            get
            {
                if (this.BandBlockSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.BandBlockSource.IsEnabled && !this.Receiver.IsSpectrumScanTarget && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockBandBlock);
            }
        }

        public bool IsChangeableDiversitySetting
        {
            get
            {
                if (this.DiversitySettingSource == null)
                {
                    return false;
                }
                if (this.SettingLockSource == null)
                {
                    return false;
                }
                return this.DiversitySettingSource.IsEnabled && !this.Receiver.IsSpectrumScanTarget && !(this.SettingLockSource.Locked && this.SettingLockSource.CheckedSettingLockDiversity);
            }
        }


        #endregion IsEnabled - Lock

        public BandSource BandSource { get; }

        public AntAttSource AntAttASource { get; }
        public AntAttSource AntAttBSource { get; }
        public AntAttSource AntAttCSource { get; }
        public AntAttSource AntAttDSource { get; }
        public AntDCOutSource AntDCOutSource { get; }
        public DiversitySettingSource DiversitySettingSource { get; }
        public MonitoringModeSource MonitoringModeSource { get; }
        public WordSyncItemsSource WordSyncSource { get; }
        public DelayAdjustSource DelayAdjustSource { get; }
        public SuboutSelectSource SuboutSelectSource { get; }

        /// <summary>
        /// DelayAdjustOff and DelayAdjustOn are two views of the one boolean
        /// DelayAdjustSource.Value, for a pair of option buttons. Each setter raises both names so
        /// both buttons refresh; for example, setting DelayAdjustOff to false writes Value = true.
        /// </summary>
        public bool DelayAdjustOff
        {
            get
            {
                return !this.DelayAdjustSource.Value;
            }
            set
            {
                bool b = !value;
                // The comparison skips the write when a button re-asserts the current state, which
                // avoids sending an unchanged value back to the source.
                if (this.DelayAdjustSource.Value != b)
                {
                    this.DelayAdjustSource.Value = b;
                    this.RaisePropertyChanged("DelayAdjustOff");
                    this.RaisePropertyChanged("DelayAdjustOn");
                }
            }
        }

        public bool DelayAdjustOn
        {
            get
            {
                return this.DelayAdjustSource.Value;
            }
            set
            {
                bool b = value;
                if (this.DelayAdjustSource.Value != b)
                {
                    this.DelayAdjustSource.Value = b;
                    this.RaisePropertyChanged("DelayAdjustOn");
                    this.RaisePropertyChanged("DelayAdjustOff");
                }
            }
        }

        /// <summary>
        /// The four delay text properties raise a notification only when the formatted text differs
        /// from the stored text.
        /// </summary>
        public string DigitalDelayOfChannel1
        {
            get
            {
                return digitalDelayOfChannel1;
            }
            set
            {
                if (digitalDelayOfChannel1 != value)
                {
                    digitalDelayOfChannel1 = value;
                    this.RaisePropertyChanged("DigitalDelayOfChannel1");
                }
            }
        }

        public string AnalogDelayOfChannel1
        {
            get
            {
                return analogDelayOfChannel1;
            }
            set
            {
                if (analogDelayOfChannel1 != value)
                {
                    analogDelayOfChannel1 = value;
                    this.RaisePropertyChanged("AnalogDelayOfChannel1");
                }
            }
        }

        public string DigitalDelayOfChannel2
        {
            get
            {
                return digitalDelayOfChannel2;
            }
            set
            {
                if (digitalDelayOfChannel2 != value)
                {
                    digitalDelayOfChannel2 = value;
                    this.RaisePropertyChanged("DigitalDelayOfChannel2");
                }
            }
        }

        public string AnalogDelayOfChannel2
        {
            get
            {
                return analogDelayOfChannel2;
            }
            set
            {
                if (analogDelayOfChannel2 != value)
                {
                    analogDelayOfChannel2 = value;
                    this.RaisePropertyChanged("AnalogDelayOfChannel2");
                }
            }
        }

        public RXSettingLockSource RXSettingLockSource { get; }
        public AlertFunctionSettingSource AlertFunctionSettingSource { get; }
        public QLSensitivitySource QLSensitivitySource { get; }
        public PropertyDWRStatusSource StatusSource1 { get; }
        public PropertyDWRStatusSource StatusSource2 { get; }

        #region Lock

        private SettingLockSource SettingLockSource { get; }
        /// <summary>
        /// Raises a notification even when the caption is unchanged.
        /// </summary>
        public string ContentLockButton
        {
            get
            {
                return this.contentLockButton;
            }
            set
            {
                this.contentLockButton = value;
                this.RaisePropertyChanged("ContentLockButton");
            }
        }

        /// <summary>
        /// Reads and writes are serialized on this instance's monitor. The change notification is
        /// raised inside the lock, so its handlers run while the lock is held.
        /// </summary>
        public Visibility ProtectIconVisibility
        {
            get
            {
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

        #endregion Lock

        /// <summary>
        /// Collapsed rather than Hidden, so the collapsed channel 2 tab takes no space in the tab
        /// strip.
        /// </summary>
        public Visibility Ch2TabVisibility
        {
            get
            {
                return this.ch2TabVisibility;
            }
            set
            {
                if (this.ch2TabVisibility != value)
                {
                    this.ch2TabVisibility = value;
                    this.RaisePropertyChanged("Ch2TabVisibility");
                }
            }
        }
        #endregion ViewModels
        /// <summary>
        /// The two header setters raise a notification unconditionally, as the constructor relies
        /// on when appending labels.
        /// </summary>
        public string ChannelNoAndLabelString_1
        {
            get
            {
                return this.channelNoAndLabelString_1;
            }
            set
            {
                this.channelNoAndLabelString_1 = value;
                this.RaisePropertyChanged("ChannelNoAndLabelString_1");
            }
        }
        public string ChannelNoAndLabelString_2
        {
            get
            {
                return this.channelNoAndLabelString_2;
            }
            set
            {
                this.channelNoAndLabelString_2 = value;
                this.RaisePropertyChanged("ChannelNoAndLabelString_2");
            }
        }
        public PropertyChannelTabViewModel ChannelTabViewModel1 { get; }
        public PropertyChannelTabViewModel ChannelTabViewModel2 { get; }
        /// <summary>
        /// Read through Receiver on every access, so it always reflects the receiver's current
        /// status object.
        /// </summary>
        private IReceiverStatus ReceiverStatus
        {
            get
            {
                return this.Receiver.Status;
            }
        }

        /// <summary>
        /// Reads one DelayInfo snapshot and formats the digital and analog delay of each channel
        /// with SystemDelayUtility.ToDisplayString. It runs from the constructor and from
        /// DelayProperty_PropertyChanged, which calls it directly without marshalling to the UI
        /// thread.
        /// </summary>
        private void UpdateSystemDelay()
        {

            DelayInfo val = this.DelayProperty.Value;
            ChannelDelayInfo ch1 = val.Channel1;
            ChannelDelayInfo ch2 = val.Channel2;

            this.DigitalDelayOfChannel1 = SystemDelayUtility.ToDisplayString(ch1.DigitalDelay);
            this.DigitalDelayOfChannel2 = SystemDelayUtility.ToDisplayString(ch2.DigitalDelay);
            this.AnalogDelayOfChannel1 = SystemDelayUtility.ToDisplayString(ch1.AnalogDelay);
            this.AnalogDelayOfChannel2 = SystemDelayUtility.ToDisplayString(ch2.AnalogDelay);
        }

        /// <summary>
        /// Only _1Ch4Diver hides the channel 2 tab; every other diversity value shows it.
        /// </summary>
        private void UpdateCh2TabVisibility()
        {
            DiversitySetting currentSetting = this.DiversitySettingProperty.Value;
            if (currentSetting == DiversitySetting._1Ch4Diver)
            {
                this.Ch2TabVisibility = Visibility.Collapsed;
            }
            else
            {
                this.Ch2TabVisibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Each null-conditional step makes a missing status or channel status give null instead of
        /// throwing.
        /// </summary>
        private IReceiverChannelMetadata ReceiverChannelMetadataAt(int channelIndex)
        {
            return this.ReceiverStatus?.ChannelStatusAt(channelIndex)?.Metadata;
        }

        private IReceiverChannelRxStatus ReceiverChannelRxStatusAt(int channelIndex)
        {
            return this.ReceiverStatus?.ChannelStatusAt(channelIndex)?.RxStatus;
        }

        #region Cleanup

        /// <summary>
        /// Subscriptions are undone first, so events that the sources raise while cleaning up no
        /// longer reach this view model's handlers; the sources and child view models are cleaned
        /// up next, and the base class last.
        /// </summary>
        public override void Cleanup()
        {
            PropertyChangedEventHelper.UnobserveWeakly(this.Receiver, this.Receiver_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.DelayProperty, this.DelayProperty_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.DelayAdjustSource, this.DelayAdjustSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.DiversitySettingProperty, this.DiversitySettingProperty_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.ReceiverNameSource, this.ReceiverNameSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.DanteIDSource, this.DanteIDSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.BandSource, this.BandSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.BandBlockSource, this.BandBlockSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.DiversitySettingSource, this.DiversitySettingSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.AntAttASource, this.AntAttASource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.AntAttBSource, this.AntAttBSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.AntAttCSource, this.AntAttCSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.AntAttDSource, this.AntAttDSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.AntDCOutSource, this.AntDCOutSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.MonitoringModeSource, this.MonitoringModeSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.WordSyncSource, this.WordSyncSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.SuboutSelectSource, this.SuboutSelectSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.AlertFunctionSettingSource, this.AlertFunctionSettingSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.QLSensitivitySource, this.QLSensitivitySource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.RXSettingLockSource, this.RXSettingLockSource_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.SettingLockSource, this.SettingLockSource_PropertyChanged);
            this.DestinationSource.Cleanup();
            this.ReceiverNameSource.Cleanup();
            this.DanteIDModeSource.Cleanup();
            this.DanteIDSource.Cleanup();
            this.BandBlockSource.Cleanup();
            this.BandSource.Cleanup();
            this.AntAttASource.Cleanup();
            this.AntAttBSource.Cleanup();
            this.AntAttCSource.Cleanup();
            this.AntAttDSource.Cleanup();
            this.AntDCOutSource.Cleanup();
            this.DiversitySettingSource.Cleanup();
            this.WordSyncSource.Cleanup();
            this.DelayAdjustSource.Cleanup();
            this.SuboutSelectSource.Cleanup();
            this.AlertFunctionSettingSource.Cleanup();
            this.RXSettingLockSource.Cleanup();
            this.QLSensitivitySource.Cleanup();
            this.ReceiverModelSource.Cleanup();
            this.StatusSource1.Cleanup();
            this.StatusSource2.Cleanup();
            this.ChannelTabViewModel1.Cleanup();
            this.ChannelTabViewModel2.Cleanup();

            base.Cleanup();
        }

        #endregion Cleanup

        #region Public Methods
        /// <summary>
        /// Lets callers outside this class force the view to re-read ReceiverName without changing
        /// the underlying source.
        /// </summary>
        public void UpdateReceiverName()
        {
            this.RaisePropertyChanged("ReceiverName");
        }

        /// <summary>
        /// Range is 0 to 2, narrowed to 0 to 1 in _1Ch4Diver mode. A missing property or a null
        /// value keeps the full range; for example, index 1 passes in every mode, index 3 never
        /// does.
        /// </summary>
        private bool CanSelectTabIndex(int tabIndex)
        {
            int leastTabIndex = 0;
            int mostTabIndex = 2;
            DiversitySetting? diversity = this.DiversitySettingProperty?.Value;
            if (diversity.HasValue && diversity.Value == DiversitySetting._1Ch4Diver)
            {
                mostTabIndex = 1;
            }
            return (leastTabIndex <= tabIndex) && (tabIndex <= mostTabIndex);
        }

        /// <summary>
        /// Run this after any diversity change. A window that was showing the channel 2 tab when
        /// the mode became single would otherwise keep index 2 while that tab is collapsed.
        /// Example: index 2 with _1Ch4Diver becomes 1.
        /// </summary>
        private void AdjustSelectedTabIndex()
        {
            if (this.SelectedTabIndex == 2 && this.DiversitySettingProperty.Value == DiversitySetting._1Ch4Diver)
            {
                this.SelectedTabIndex = 1;
            }
        }

        /// <summary>
        /// Returns false to veto a band block change. Only a selection that adds exactly one item
        /// is checked. If the new block forces codec mode 1 and some displayable channel is not
        /// already in Mode1, the user is asked to confirm. On any answer but Yes, orgSelectedIndex
        /// receives the source's current SelectedIndex so the caller can restore the combo box.
        /// </summary>
        public bool CanChangeBandBlockComboSelection(SelectionChangedEventArgs e, ref int orgSelectedIndex)
        {
            bool ret = true;
            if (e.AddedItems != null && e.AddedItems.Count == 1)
            {
                DevicePropertyValueSource<IChannelPlanBandBlock> item = e.AddedItems[0] as DevicePropertyValueSource<IChannelPlanBandBlock>;
                if (this.BandBlockSource.IsForcibilityCodecMode1(item.Value.Code) && !this.IsBothChannelsCodecMode1Only())
                {
                    // Result is read right after Send returns, so whatever handles this message
                    // must fill in Result during Send.
                    if (new OpenMessageBoxMessage()
                        .Do(x => x.MessageText = "Changing to this setting, Codec mode will change to \"Mode 1\". Are you sure?")
                        .Do(x => x.Caption = "Band Block")
                        .Do(x => x.Image = MessageBoxImage.Question)
                        .Do(x => x.Button = MessageBoxButton.YesNo)
                        .Send()
                        .Result != MessageBoxResult.Yes)
                    {
                        ret = false;
                        orgSelectedIndex = this.BandBlockSource.SelectedIndex;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// True when every displayable channel already runs codec Mode1. Channels that are not
        /// displayable are skipped, and a receiver reporting zero channels gives true, so no
        /// confirmation is asked.
        /// </summary>
        private bool IsBothChannelsCodecMode1Only()
        {
            bool ret = true;
            for (int i = 0; i < this.Receiver.Status.NumberOfChannels; i++)
            {
                IReceiverChannel channel = this.Receiver.ChannelAt(i);
                if (channel.IsDisplayable && channel.Status.RxStatus.CodecMode != CodecMode.Mode1)
                {
                    ret = false;
                    break;
                }
            }
            return ret;
        }

        /// <summary>
        /// Wraps the receiver's IP text in square brackets; a null receiver or address gives "[]".
        /// </summary>
        public string getReceiverIpStr()
        {
            return "[" + this.Receiver?.IPAddress?.ToString() + "]";
        }
        #endregion Public Methods

        #region EventHandlers

        private void Receiver_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The name filter runs before dispatching, so other receiver property changes queue no
            // UI work.
            if (e.PropertyName != "IsSpectrumScanTarget") { return; }
            // CheckBeginInvokeOnUI runs the action at once on the UI thread and posts it to the
            // dispatcher otherwise, because receiver events may arrive on another thread.
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                if (e.PropertyName == "IsSpectrumScanTarget")
                {
                    this.RaisePropertyChanged("IsChangeableUtilityBand");
                    this.RaisePropertyChanged("IsChangeableBandBlock");
                    this.RaisePropertyChanged("IsChangeableDiversitySetting");
                }
            });
        }

        /// <summary>
        /// A Value change refreshes both option-button properties; an IsEnabled change refreshes
        /// the matching IsChangeable property.
        /// </summary>
        private void DelayAdjustSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                this.RaisePropertyChanged("DelayAdjustOn");
                this.RaisePropertyChanged("DelayAdjustOff");
            }
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableDelayAdjust");
            }
        }

        private void DelayProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // Reformats all four delay strings from the new DelayInfo, not just the channel
                // that changed.
                this.UpdateSystemDelay();
            }
        }

        private void DiversitySettingProperty_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Value")
            {
                // Dispatched to the UI thread because the work sets the tab visibility and the
                // selected tab index, which the view binds to.
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    // Visibility is updated before the index is clamped. For example, a switch to
                    // _1Ch4Diver with tab 2 selected collapses the tab and then moves the
                    // selection to 1.
                    this.UpdateCh2TabVisibility();
                    this.AdjustSelectedTabIndex();
                    // The AntAtt C and D availability is refreshed on a diversity change, so the
                    // view re-reads those two IsChangeable properties.
                    this.RaisePropertyChanged("IsChangeableAntAttC");
                    this.RaisePropertyChanged("IsChangeableAntAttD");
                });
            }
        }

        private void ReceiverNameSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ValueForDisplay")
            {
                // ReceiverName is refreshed at once; the title is set on the UI thread, and its
                // setter then sends the window title message.
                this.RaisePropertyChanged("ReceiverName");
                DispatcherHelper.CheckBeginInvokeOnUI(() => this.WindowTitle = this.ReceiverNameSource.ValueForDisplay);
            }
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableReceiverName");
            }
        }

        private void DanteIDSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // From here on, each single-source handler maps its source's IsEnabled change onto the
            // one IsChangeable property built from it.
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableDanteID");
            }
        }

        private void BandSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableUtilityBand");
            }
        }

        private void BandBlockSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableBandBlock");
            }
        }

        private void DiversitySettingSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableDiversitySetting");
            }
        }

        private void AntAttASource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableAntAttA");
            }
        }

        private void AntAttBSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableAntAttB");
            }
        }

        private void AntAttCSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableAntAttC");
            }
        }

        private void AntAttDSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableAntAttD");
            }
        }

        private void AntDCOutSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableAntDCOut");
            }
        }

        private void MonitoringModeSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableMonitoringMode");
            }
        }

        private void WordSyncSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableWordSync");
            }
        }

        private void SuboutSelectSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableSuboutSelect");
            }
        }

        private void AlertFunctionSettingSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Besides refreshing the IsChangeable property, this change is written to the
            // operation log.
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableAlertFunctionSetting");
                LogOP.Info("@OPERATION PropertyDWR/AlertFunctionSettingSource_PropertyChanged");
            }
        }

        private void QLSensitivitySource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableQLSensitivity");
            }
        }

        private void RXSettingLockSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "IsEnabled")
            {
                this.RaisePropertyChanged("IsChangeableRXSettingLock");
            }
        }

        private void SettingLockSource_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a Locked change triggers a refresh. It re-raises all twenty IsChangeable
            // properties, since each one reads Locked.
            if (e.PropertyName == "Locked")
            {
                this.RaisePropertyChanged("IsChangeableReceiverModel");
                this.RaisePropertyChanged("IsChangeableReceiverName");
                this.RaisePropertyChanged("IsChangeableDanteIDMode");
                this.RaisePropertyChanged("IsChangeableDanteID");
                this.RaisePropertyChanged("IsChangeableDestination");
                this.RaisePropertyChanged("IsChangeableAntAttA");
                this.RaisePropertyChanged("IsChangeableAntAttB");
                this.RaisePropertyChanged("IsChangeableAntAttC");
                this.RaisePropertyChanged("IsChangeableAntAttD");
                this.RaisePropertyChanged("IsChangeableAntDCOut");
                this.RaisePropertyChanged("IsChangeableMonitoringMode");
                this.RaisePropertyChanged("IsChangeableWordSync");
                this.RaisePropertyChanged("IsChangeableDelayAdjust");
                this.RaisePropertyChanged("IsChangeableSuboutSelect");
                this.RaisePropertyChanged("IsChangeableAlertFunctionSetting");
                this.RaisePropertyChanged("IsChangeableQLSensitivity");
                this.RaisePropertyChanged("IsChangeableRXSettingLock");
                this.RaisePropertyChanged("IsChangeableUtilityBand");
                this.RaisePropertyChanged("IsChangeableBandBlock");
                this.RaisePropertyChanged("IsChangeableDiversitySetting");
            }
        }

        public ICommand ButtonLockUnlockCommand
        {
            get
            {
                // A new RelayCommand is built on every read of the property.
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION PropertyDWR/ButtonLockUnlock");
                    // Unlocking needs a password check; locking does not. The password message
                    // carries the stored lock password and the main window, and
                    // ReturnPasswordConfirmation is read right after the synchronous Send.
                    if (this.SettingLockSource.Locked)
                    {
                        OpenPasswordConfirmationWindowMessage message = new OpenPasswordConfirmationWindowMessage(this.DwlNc.General.LockPassword, Application.Current.MainWindow);

                        Messenger.Default.Send<OpenPasswordConfirmationWindowMessage>(message, OpenPasswordConfirmationWindowMessage.Token);
                        if (message.ReturnPasswordConfirmation)
                        {
                            // Caption, lock state and icon change together; setting Locked
                            // triggers the handler that refreshes every IsChangeable property.
                            this.ContentLockButton = BUTTON_LOCK_SETTINGS;
                            this.SettingLockSource.Locked = false;
                            this.ProtectIconVisibility = Visibility.Hidden;
                        }
                    }
                    else
                    {
                        this.ContentLockButton = BUTTON_UNLOCK_SETTINGS;
                        this.SettingLockSource.Locked = true;
                        this.ProtectIconVisibility = Visibility.Visible;
                    }
                },
                    () => SettingLockSetting.IsLocked
                );
            }
        }

        public ICommand ViewAdvancedSettingsCommand
        {
            get
            {
                // The window passed as the command parameter travels in the message together with
                // the receiver.
                return new RelayCommand<Window>((window) =>
                {
                    LogOP.Info("@OPERATION PropertyDWR/ViewAdvancedSettings");
                    Messenger.Default.Send<OpenViewAdvancedSettingsWindowMessage>(
                        new OpenViewAdvancedSettingsWindowMessage(Receiver, window),
                        OpenViewAdvancedSettingsWindowMessage.Token);
                }
                ,
                (window) =>
                {
                    // Disabled when the receiver has no advanced network settings property;
                    // otherwise follows that property's IsEnabled.
                    return this.Receiver.AdvancedNetworkSettingsProperty != null ? this.Receiver.AdvancedNetworkSettingsProperty.IsEnabled : false;
                }
                );
            }
        }

        #endregion EventHandlers
    }
}
