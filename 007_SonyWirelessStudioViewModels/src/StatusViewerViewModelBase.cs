/*
 * Backs a status viewer screen. It holds the models the screen is built from, a list of page view
 * models, and a set of group-control buttons that each apply one transmitter or receiver setting
 * to the channels of the selected page that are displayable and enabled. Most group controls
 * follow the same path. A button command opens a popup by setting its IsOpen flag. The popup's
 * group-setting command closes it and calls ExecuteGroupSetting, which counts the qualifying
 * channels, runs the per-channel writes in a background task behind a progress window, and reports
 * errors or an abort through Messenger. Control visibility follows DisplaySettings change
 * notifications, the ATT gain/attenuation mode follows the other-setting model, and the
 * subscriptions made in the constructor are removed only by Cleanup.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.CommandWpf;
using GalaSoft.MvvmLight.Messaging;
using GalaSoft.MvvmLight.Threading;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Messaging;
using ModelIF = Sony.WirelessStudio.ModelInterfaces;
using Utilities = Sony.WirelessStudio.ViewModels.Utilities;
using VMDataSources = Sony.WirelessStudio.ViewModels.DataSources;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Base for status viewer view models. It exposes its models through protected getters, and
    /// nothing in this class adds to pages, so the page contents come from derived classes through
    /// the protected field.
    /// </summary>
    public class StatusViewerViewModelBase : ViewModelBase
    {
        #region Log
        private static readonly log4net.ILog Log = Utilities.LogUtility.GetLogger(
            MethodBase.GetCurrentMethod().DeclaringType);
        private static readonly log4net.ILog LogOP = Utilities.LogUtility.GetLoggerOP(
            MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Constructor / Destructor
        /// <summary>
        /// Resolves every dependency from the application's model and view-model locators and
        /// forwards them to the injecting constructor. If a locator returns null for any of them,
        /// the failure surfaces there as an ArgumentNullException naming that dependency.
        /// </summary>
        public StatusViewerViewModelBase()
            : this(
            Context.Instance.ModelLocator.GetInstance<ModelIF.IStatusViewerManager>(),
            Context.Instance.ModelLocator.GetInstance<ModelIF.IStatusViewerPageProvider>(),
            Context.Instance.ModelLocator.GetInstance<ModelIF.IConfiguration>(),
            Context.Instance.ModelLocator.GetInstance<ModelIF.IChannelSelection>(),
            Context.Instance.ViewModelLocator.GetInstance<VMDataSources.IChannelPlanSourceProvider>(),
            Context.Instance.ModelLocator.GetInstance<ModelIF.IDisplaySettings>())
        {
        }

        /// <summary>
        /// The null checks run in parameter order and all complete before anything is stored, so
        /// the exception names the first null argument and no field is assigned on failure.
        /// </summary>
        public StatusViewerViewModelBase(
            ModelIF.IStatusViewerManager manager,
            ModelIF.IStatusViewerPageProvider pageProvider,
            ModelIF.IConfiguration configuration,
            ModelIF.IChannelSelection channelSelection,
            VMDataSources.IChannelPlanSourceProvider channelPlanSourceProvider,
            ModelIF.IDisplaySettings displaySettings)
        {
            if (manager == null)
            {
                throw new ArgumentNullException("manager");
            }
            if (pageProvider == null)
            {
                throw new ArgumentNullException("pageProvider");
            }
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }
            if (channelSelection == null)
            {
                throw new ArgumentNullException("channelSelection");
            }
            if (channelPlanSourceProvider == null)
            {
                throw new ArgumentNullException("channelPlanSourceProvider");
            }
            if (displaySettings == null)
            {
                throw new ArgumentNullException("displaySettings");
            }

            this.Manager = manager;
            this.PageProvider = pageProvider;
            this.ChannelSelection = channelSelection;
            this.ChannelPlanSourceProvider = channelPlanSourceProvider;
            this.Configuration = configuration;
            this.DisplaySettings = displaySettings;

            // IOtherSetting is fetched from the model registry instead of being injected and is
            // not null-checked, yet the next steps read it at once. The registry must therefore
            // supply it before this view model is built.
            this._otherSetting = Utilities.Models.Get<ModelIF.IOtherSetting>();

            // Display title for the ATT control, looked up once here by its TX property ID and
            // never refreshed afterwards.
            this.SettingNameATT = Utilities.DevicePropertyTitleSources.Get(ModelIF.TXPropertyIDs.AttStatus);

            // Seeds the gain/attenuation display flag from the current setting. Later changes
            // arrive through OtherSetting_PropertyChanged.
            this._attIsDisplayedAsGain = (_otherSetting.ATTDisplayMode == ModelIF.ATTDisplayMode.Gain);

            // The lock setting always comes from the model locator, even when the injecting
            // constructor is called directly. Code that builds this class with injected models
            // still needs the locator populated.
            this.SettingLockSetting = Context.Instance.ModelLocator.GetInstance<ModelIF.ISettingLockSetting>();
            if (this.SettingLockSetting == null)
            {
                throw new ArgumentNullException("SettingLockSetting");
            }
            // The three subscriptions made here are removed only in Cleanup. They must be added
            // after the backing fields are set, because the handlers read DisplaySettings and
            // _otherSetting.
            PropertyChangedEventHelper.ObserveWeakly(this.DisplaySettings, this.DisplaySettings_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this.SettingLockSetting, this.SettingLockSetting_PropertyChanged);
            PropertyChangedEventHelper.ObserveWeakly(this._otherSetting, this.OtherSetting_PropertyChanged);
            // Set without raising PropertyChanged. The other IsOpen flags rely on the bool default
            // of false.
            this.PowerSaveIsOpen = false;
        }

        ~StatusViewerViewModelBase()
        {
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Removes the same three handlers the constructor added, then lets ViewModelBase clean up.
        /// After this, display-settings, lock and ATT-mode changes no longer reach this view model.
        /// </summary>
        public override void Cleanup()
        {
            PropertyChangedEventHelper.UnobserveWeakly(this.DisplaySettings, this.DisplaySettings_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this.SettingLockSetting, this.SettingLockSetting_PropertyChanged);
            PropertyChangedEventHelper.UnobserveWeakly(this._otherSetting, this.OtherSetting_PropertyChanged);
            base.Cleanup();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Model-layer services shared with derived classes. Each one is assigned only in the
        /// constructor, because the setters are private.
        /// </summary>
        protected ModelIF.IStatusViewerManager Manager
        {
            get;
            private set;
        }

        protected ModelIF.IChannelSelection ChannelSelection
        {
            get;
            private set;
        }

        protected VMDataSources.IChannelPlanSourceProvider ChannelPlanSourceProvider
        {
            get;
            private set;
        }

        protected ModelIF.IConfiguration Configuration
        {
            get;
            private set;
        }

        protected ModelIF.IDisplaySettings DisplaySettings
        {
            get;
            private set;
        }

        protected ModelIF.IStatusViewerPageProvider PageProvider
        {
            get;
            private set;
        }

        protected ModelIF.ISettingLockSetting SettingLockSetting
        {
            get;
            private set;
        }

        #region StatusViewerPages
        /// <summary>
        /// Protected and mutable so derived classes can fill it. FindSelectedPage and FindPageFor
        /// search it in collection order, so the first matching page wins.
        /// </summary>
        protected ObservableCollection<StatusViewerPageViewModel> pages =
            new ObservableCollection<StatusViewerPageViewModel>();

        /// <summary>
        /// Hands out the same collection instance typed as IEnumerable, so bindings still see the
        /// ObservableCollection's change notifications.
        /// </summary>
        public IEnumerable<StatusViewerPageViewModel> Pages => pages;
        #endregion

        #region Group Setting
        /// <summary>
        /// Source of the ATT display mode. It is read in the constructor, in
        /// ExecuteATTGroupSetting, and whenever its ATTDisplayMode changes.
        /// </summary>
        private readonly ModelIF.IOtherSetting _otherSetting;

        #region Power Save
        private bool powerSaveVisible;

        /// <summary>
        /// Like every *Visible flag in this class, the setter raises PropertyChanged even when the
        /// value is unchanged. Its value is driven by OnDisplaySettingsPropertyChanged.
        /// </summary>
        public bool PowerSaveVisible
        {
            get
            {
                return powerSaveVisible;
            }

            set
            {
                this.powerSaveVisible = value;
                this.RaisePropertyChanged("PowerSaveVisible");
            }
        }

        /// <summary>
        /// Popup open state, as an auto-property without notification. Every writer raises
        /// PropertyChanged("PowerSaveIsOpen") itself right after setting it. A new writer that
        /// skips that step leaves the view showing the old state.
        /// </summary>
        public bool PowerSaveIsOpen
        {
            get;
            set;
        }

        /// <summary>
        /// Returns a new command on each read, so a binding holds whichever instance it read. The
        /// command stays enabled unless the settings are locked and the lock also covers group
        /// control settings; if either flag is false, the popup can open. The string parameter is
        /// ignored.
        /// </summary>
        public ICommand PowerSaveBtnClicked
        {
            get
            {
                return new RelayCommand<string>((p) =>
                {
                    LogOP.Info("@OPERATION StatusViewer/PowerSaveBtnClicked");
                    this.PowerSaveIsOpen = true;
                    this.RaisePropertyChanged("PowerSaveIsOpen");
                }, (p) => !this.SettingLockSetting.IsLocked || !this.SettingLockSetting.IsLockedGroupControlSettings, false);
            }
        }

        /// <summary>
        /// Created on first read and cached, so the view keeps one instance. It has no CanExecute,
        /// so the lock is checked only when the popup is opened, not when the setting is applied.
        /// </summary>
        private RelayCommand<string> powerSaveGroupSettingCommand;

        public ICommand PowerSaveGroupSettingCommand
        {
            get
            {
                if (this.powerSaveGroupSettingCommand == null)
                {
                    this.powerSaveGroupSettingCommand = new RelayCommand<string>(
                        this.ExecutePowerSaveGroupSetting, false);
                }
                return this.powerSaveGroupSettingCommand;
            }
        }

        /// <summary>
        /// Closes the popup before applying the setting. commandParam must be "ACTIVE" or "SLEEP".
        /// Any other value makes the background task return false at the first qualifying channel,
        /// before any channel is written.
        /// </summary>
        private void ExecutePowerSaveGroupSetting(string commandParam)
        {
            LogOP.Info("@OPERATION StatusViewer/PowerSaveGroupSettingCommand");
            this.PowerSaveIsOpen = false;
            this.RaisePropertyChanged("PowerSaveIsOpen");

            this.ExecuteGroupSetting(ModelIF.TXPropertyIDs.PowerSave, commandParam);
        }
        #endregion


        #region RF Power
        private bool rfPowerVisible;

        public bool RFPowerVisible
        {
            get
            {
                return rfPowerVisible;
            }

            set
            {
                this.rfPowerVisible = value;
                this.RaisePropertyChanged("RFPowerVisible");
            }
        }

        /// <summary>
        /// Popup state for RF power. Writers raise the change notification themselves, as with
        /// PowerSaveIsOpen.
        /// </summary>
        public bool RFPowerIsOpen
        {
            get;
            set;
        }

        /// <summary>
        /// Same lock rule as the other group buttons. This is a parameterless RelayCommand, so any
        /// CommandParameter set in the view is not used.
        /// </summary>
        public ICommand RFPowerBtnClicked
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StatusViewer/RFPowerBtnClicked");
                    this.RFPowerIsOpen = true;
                    this.RaisePropertyChanged("RFPowerIsOpen");
                }, () => !this.SettingLockSetting.IsLocked || !this.SettingLockSetting.IsLockedGroupControlSettings, false);
            }
        }

        /// <summary>
        /// Cached on first read, with no CanExecute, like the other group-setting commands.
        /// </summary>
        private RelayCommand<string> rfPowerGroupSettingCommand;

        public ICommand RFPowerGroupSettingCommand
        {
            get
            {
                if (this.rfPowerGroupSettingCommand == null)
                {
                    this.rfPowerGroupSettingCommand = new RelayCommand<string>(
                        this.ExecuteRFPowerGroupSetting, false);
                }
                return this.rfPowerGroupSettingCommand;
            }
        }

        /// <summary>
        /// commandParam is matched by SetRFPowerValue against "Low", "Mid" or "High". Any other
        /// value yields Error on each qualifying channel. That marks the property and produces the
        /// error notice rather than stopping the task.
        /// </summary>
        private void ExecuteRFPowerGroupSetting(string commandParam)
        {
            LogOP.Info("@OPERATION StatusViewer/RFPowerGroupSettingCommand");
            this.RFPowerIsOpen = false;
            this.RaisePropertyChanged("RFPowerIsOpen");

            this.ExecuteGroupSetting(ModelIF.TXPropertyIDs.RFPower, commandParam);
        }
        #endregion


        #region Input Level
        private bool inputLevelVisible;

        public bool InputLevelVisible
        {
            get
            {
                return inputLevelVisible;
            }

            set
            {
                this.inputLevelVisible = value;
                this.RaisePropertyChanged("InputLevelVisible");
            }
        }
        /// <summary>
        /// Popup state for input level. Writers raise the change notification themselves.
        /// </summary>
        public bool InputLevelIsOpen
        {
            get;
            set;
        }

        /// <summary>
        /// Opens the input level popup under the same lock rule as the other group buttons.
        /// </summary>
        public ICommand InputLevelBtnClicked
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StatusViewer/InputLevelBtnClicked");
                    this.InputLevelIsOpen = true;
                    this.RaisePropertyChanged("InputLevelIsOpen");
                }, () => !this.SettingLockSetting.IsLocked || !this.SettingLockSetting.IsLockedGroupControlSettings, false);
            }
        }

        private RelayCommand<string> inputLevelGroupSettingCommand;

        public ICommand InputLevelGroupSettingCommand
        {
            get
            {
                if (this.inputLevelGroupSettingCommand == null)
                {
                    this.inputLevelGroupSettingCommand = new RelayCommand<string>(
                        this.ExecuteInputLevelGroupSetting, false);
                }
                return this.inputLevelGroupSettingCommand;
            }
        }

        /// <summary>
        /// Accepted parameters are "MIC", mapped to InputLevelStatus.MIC, and "LINE", mapped to
        /// InputLevelStatus.LINE_Plus4dBu. Anything else ends the task before a write.
        /// </summary>
        private void ExecuteInputLevelGroupSetting(string commandParam)
        {
            LogOP.Info("@OPERATION StatusViewer/InputLevelGroupSettingCommand");
            this.InputLevelIsOpen = false;
            this.RaisePropertyChanged("InputLevelIsOpen");

            this.ExecuteGroupSetting(ModelIF.TXPropertyIDs.InputLevel, commandParam);
        }
        #endregion

        #region ATT
        /// <summary>
        /// Title source for the ATT label. It is set once in the constructor and has no change
        /// notification.
        /// </summary>
        public IStringSource SettingNameATT
        {
            get;
            private set;
        }

        private bool attVisible;

        public bool ATTVisible
        {
            get
            {
                return attVisible;
            }

            set
            {
                this.attVisible = value;
                this.RaisePropertyChanged("ATTVisible");
            }
        }
        /// <summary>
        /// Popup state for ATT. Writers raise the change notification themselves.
        /// </summary>
        public bool ATTIsOpen
        {
            get;
            set;
        }


        /// <summary>
        /// Mirrors whether _otherSetting.ATTDisplayMode is Gain, for binding. Kept in step by
        /// OtherSetting_PropertyChanged.
        /// </summary>
        private bool _attIsDisplayedAsGain;

        public bool ATTIsDisplayedAsGain
        {
            get
            {
                return _attIsDisplayedAsGain;
            }

            // Unlike the *Visible setters, this setter notifies only on an actual change, so
            // repeated mode events for the same value stay silent.
            set
            {
                if (_attIsDisplayedAsGain != value)
                {
                    _attIsDisplayedAsGain = value;
                    this.RaisePropertyChanged("ATTIsDisplayedAsGain");
                }
            }
        }

        /// <summary>
        /// Opens the ATT popup under the same lock rule as the other group buttons.
        /// </summary>
        public ICommand ATTBtnClicked
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StatusViewer/ATTBtnClicked");
                    this.ATTIsOpen = true;
                    this.RaisePropertyChanged("ATTIsOpen");
                }, () => !this.SettingLockSetting.IsLocked || !this.SettingLockSetting.IsLockedGroupControlSettings, false);
            }
        }

        private RelayCommand<string> attGroupSettingCommand;

        public ICommand ATTGroupSettingCommand
        {
            get
            {
                if (this.attGroupSettingCommand == null)
                {
                    this.attGroupSettingCommand = new RelayCommand<string>(
                        this.ExecuteATTGroupSetting, false);
                }
                return this.attGroupSettingCommand;
            }
        }

        /// <summary>
        /// In Gain mode the step buttons are inverted before the shared code sees them: "+3"
        /// becomes "-3" and "-3" becomes "+3". For example, pressing +3 with a current value of 12
        /// writes 9. Absolute values such as "15" pass through unchanged.
        /// </summary>
        private void ExecuteATTGroupSetting(string commandParam)
        {
            LogOP.Info("@OPERATION StatusViewer/ATTGroupSettingCommand");
            this.ATTIsOpen = false;
            this.RaisePropertyChanged("ATTIsOpen");

            // Reads the model directly rather than the ATTIsDisplayedAsGain flag, so a mode change
            // whose UI update is still queued already takes effect here.
            if (this._otherSetting.ATTDisplayMode == ModelIF.ATTDisplayMode.Gain)
            {
                switch (commandParam)
                {
                    case "+3":
                        commandParam = "-3";
                        break;
                    case "-3":
                        commandParam = "+3";
                        break;
                    default:
                        break;
                }
            }
            this.ExecuteGroupSetting(ModelIF.TXPropertyIDs.AttStatus, commandParam);
        }
        #endregion

        #region LCF
        private bool lcfVisible;

        public bool LCFVisible
        {
            get
            {
                return lcfVisible;
            }

            set
            {
                this.lcfVisible = value;
                this.RaisePropertyChanged("LCFVisible");
            }
        }
        /// <summary>
        /// Popup state for LCF. Writers raise the change notification themselves.
        /// </summary>
        public bool LCFIsOpen
        {
            get;
            set;
        }

        /// <summary>
        /// Opens the LCF popup under the same lock rule as the other group buttons.
        /// </summary>
        public ICommand LCFBtnClicked
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StatusViewer/LCFBtnClicked");
                    this.LCFIsOpen = true;
                    this.RaisePropertyChanged("LCFIsOpen");
                }, () => !this.SettingLockSetting.IsLocked || !this.SettingLockSetting.IsLockedGroupControlSettings, false);
            }
        }

        private RelayCommand<string> lcfGroupSettingCommand;

        public ICommand LCFGroupSettingCommand
        {
            get
            {
                if (this.lcfGroupSettingCommand == null)
                {
                    this.lcfGroupSettingCommand = new RelayCommand<string>(
                        this.ExecuteLCFGroupSetting, false);
                }
                return this.lcfGroupSettingCommand;
            }
        }

        /// <summary>
        /// commandParam must parse as a ushort. For example, "100" is written as 100, while "-1",
        /// "70000" or "abc" ends the task with nothing written.
        /// </summary>
        private void ExecuteLCFGroupSetting(string commandParam)
        {
            LogOP.Info("@OPERATION StatusViewer/LCFGroupSettingCommand");
            this.LCFIsOpen = false;
            this.RaisePropertyChanged("LCFIsOpen");

            this.ExecuteGroupSetting(ModelIF.TXPropertyIDs.Lcf, commandParam);
        }
        #endregion


        #region +48V
        private bool plus48VVisible;

        public bool Plus48VVisible
        {
            get
            {
                return plus48VVisible;
            }

            set
            {
                this.plus48VVisible = value;
                this.RaisePropertyChanged("Plus48VVisible");
            }
        }

        /// <summary>
        /// Popup state for +48V. Writers raise the change notification themselves.
        /// </summary>
        public bool Plus48VIsOpen
        {
            get;
            set;
        }

        /// <summary>
        /// Opens the +48V popup under the same lock rule as the other group buttons.
        /// </summary>
        public ICommand Plus48VBtnClicked
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StatusViewer/Plus48VBtnClicked");
                    this.Plus48VIsOpen = true;
                    this.RaisePropertyChanged("Plus48VIsOpen");
                }, () => !this.SettingLockSetting.IsLocked || !this.SettingLockSetting.IsLockedGroupControlSettings, false);
            }
        }

        /// <summary>
        /// Named after the PhantomStatus property it writes. It is paired with the Plus48V popup
        /// flag and visibility.
        /// </summary>
        private RelayCommand<string> phantomStatusGroupSettingCommand;

        public ICommand PhantomStatusGroupSettingCommand
        {
            get
            {
                if (this.phantomStatusGroupSettingCommand == null)
                {
                    this.phantomStatusGroupSettingCommand = new RelayCommand<string>(
                        this.ExecutePhantomStatusGroupSetting, false);
                }
                return this.phantomStatusGroupSettingCommand;
            }
        }

        /// <summary>
        /// Accepts "ON" or "OFF", which map to PhantomStatus.On and PhantomStatus.Off. Any other
        /// value ends the task before a write.
        /// </summary>
        private void ExecutePhantomStatusGroupSetting(string commandParam)
        {
            LogOP.Info("@OPERATION StatusViewer/PhantomStatusGroupSettingCommand");
            this.Plus48VIsOpen = false;
            this.RaisePropertyChanged("Plus48VIsOpen");

            this.ExecuteGroupSetting(ModelIF.TXPropertyIDs.PhantomStatus, commandParam);
        }
        #endregion

        #region Battery Display
        private bool batteryDisplayVisible;

        public bool BatteryDisplayVisible
        {
            get
            {
                return batteryDisplayVisible;
            }

            set
            {
                this.batteryDisplayVisible = value;
                this.RaisePropertyChanged("BatteryDisplayVisible");
            }
        }

        /// <summary>
        /// Popup state for battery display. Writers raise the change notification themselves.
        /// </summary>
        public bool BatteryDisplayIsOpen
        {
            get;
            set;
        }

        /// <summary>
        /// Opens the battery display popup under the same lock rule as the other group buttons.
        /// </summary>
        public ICommand BatteryDisplayBtnClicked
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StatusViewer/BatteryDisplayBtnClicked");
                    this.BatteryDisplayIsOpen = true;
                    this.RaisePropertyChanged("BatteryDisplayIsOpen");
                }, () => !this.SettingLockSetting.IsLocked || !this.SettingLockSetting.IsLockedGroupControlSettings, false);
            }
        }

        /// <summary>
        /// The field, command and handler names keep the "Battert" spelling, and view bindings must
        /// use it as written.
        /// </summary>
        private RelayCommand<string> battertDisplayGroupSettingCommand;

        public ICommand BattertDisplayGroupSettingCommand
        {
            get
            {
                if (this.battertDisplayGroupSettingCommand == null)
                {
                    this.battertDisplayGroupSettingCommand = new RelayCommand<string>(
                        this.ExecuteBattertDisplayGroupSetting, false);
                }
                return this.battertDisplayGroupSettingCommand;
            }
        }

        /// <summary>
        /// Accepts "ICON", "PERCENT" or "TIME". Unlike most branches, the shared code applies this
        /// value with a synchronous SetValue and checks no result.
        /// </summary>
        private void ExecuteBattertDisplayGroupSetting(string commandParam)
        {
            LogOP.Info("@OPERATION StatusViewer/BattertDisplayGroupSettingCommand");
            this.BatteryDisplayIsOpen = false;
            this.RaisePropertyChanged("BatteryDisplayIsOpen");

            this.ExecuteGroupSetting(ModelIF.TXPropertyIDs.BatteryDisplay, commandParam);
        }
        #endregion


        #region Time Reset
        private bool timeResetVisible;

        public bool TimeResetVisible
        {
            get
            {
                return timeResetVisible;
            }

            set
            {
                this.timeResetVisible = value;
                this.RaisePropertyChanged("TimeResetVisible");
            }
        }

        /// <summary>
        /// No popup here. The button goes straight to ExecuteGroupSetting with an empty parameter,
        /// because the time branch uses only each channel's reset-uptime operation and never reads
        /// the parameter.
        /// </summary>
        public ICommand TimeResetBtnClicked
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StatusViewer/TimeResetBtnClicked");
                    ExecuteGroupSetting(ModelIF.TXPropertyIDs.Time, string.Empty);
                }, () => !this.SettingLockSetting.IsLocked || !this.SettingLockSetting.IsLockedGroupControlSettings, false);
            }
        }
        #endregion


        #region Internal SG
        private bool internalSGVisible;

        public bool InternalSGVisible
        {
            get
            {
                return internalSGVisible;
            }

            set
            {
                this.internalSGVisible = value;
                this.RaisePropertyChanged("InternalSGVisible");
            }
        }
        /// <summary>
        /// Popup state for internal SG. Writers raise the change notification themselves.
        /// </summary>
        public bool InternalSGIsOpen
        {
            get;
            set;
        }
        /// <summary>
        /// Opens the internal SG popup under the same lock rule as the other group buttons.
        /// </summary>
        public ICommand InternalSGBtnClicked
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StatusViewer/InternalSGBtnClicked");
                    this.InternalSGIsOpen = true;
                    this.RaisePropertyChanged("InternalSGIsOpen");
                }, () => !this.SettingLockSetting.IsLocked || !this.SettingLockSetting.IsLockedGroupControlSettings, false);
            }
        }

        private RelayCommand<string> internalSGGroupSettingCommand;

        public ICommand InternalSGGroupSettingCommand
        {
            get
            {
                if (this.internalSGGroupSettingCommand == null)
                {
                    this.internalSGGroupSettingCommand = new RelayCommand<string>(
                        this.ExecuteInternalSGGroupSetting, false);
                }
                return this.internalSGGroupSettingCommand;
            }
        }

        /// <summary>
        /// Accepts "OFF" or "1KHz", matched exactly with that capital K. Any other spelling ends
        /// the task before a write.
        /// </summary>
        private void ExecuteInternalSGGroupSetting(string commandParam)
        {
            LogOP.Info("@OPERATION StatusViewer/InternalSGGroupSettingCommand");
            this.InternalSGIsOpen = false;
            this.RaisePropertyChanged("InternalSGIsOpen");

            this.ExecuteGroupSetting(ModelIF.TXPropertyIDs.InternalSG, commandParam);
        }
        #endregion


        #region Power SW Lock
        private bool powerSWLockVisible;

        public bool PowerSWLockVisible
        {
            get
            {
                return powerSWLockVisible;
            }

            set
            {
                this.powerSWLockVisible = value;
                this.RaisePropertyChanged("PowerSWLockVisible");
            }
        }

        /// <summary>
        /// Popup state for power switch lock. Writers raise the change notification themselves.
        /// </summary>
        public bool PowerSWLockIsOpen
        {
            get;
            set;
        }
        /// <summary>
        /// Opens the lock popup under the same lock rule as the other group buttons.
        /// </summary>
        public ICommand PowerSWLockBtnClicked
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StatusViewer/PowerSWLockBtnClicked");
                    this.PowerSWLockIsOpen = true;
                    this.RaisePropertyChanged("PowerSWLockIsOpen");
                }, () => !this.SettingLockSetting.IsLocked || !this.SettingLockSetting.IsLockedGroupControlSettings, false);
            }
        }

        private RelayCommand<string> powerSWLockGroupSettingCommand;

        public ICommand PowerSWLockGroupSettingCommand
        {
            get
            {
                if (this.powerSWLockGroupSettingCommand == null)
                {
                    this.powerSWLockGroupSettingCommand = new RelayCommand<string>(
                        this.ExecutePowerSWLockGroupSetting, false);
                }
                return this.powerSWLockGroupSettingCommand;
            }
        }

        /// <summary>
        /// Writes the TX Lock property and accepts "UNLOCK", "POWER", "SETTING" or "ALL". A write
        /// that ends in Error is recorded on the property and triggers the error notice.
        /// </summary>
        private void ExecutePowerSWLockGroupSetting(string commandParam)
        {
            LogOP.Info("@OPERATION StatusViewer/PowerSWLockGroupSettingCommand");
            this.PowerSWLockIsOpen = false;
            this.RaisePropertyChanged("PowerSWLockIsOpen");

            this.ExecuteGroupSetting(ModelIF.TXPropertyIDs.Lock, commandParam);
        }
        #endregion


        #region AF Output (mute/unmute)
        private bool allMutingVisible;

        public bool AllMutingVisible
        {
            get
            {
                return allMutingVisible;
            }

            set
            {
                this.allMutingVisible = value;
                this.RaisePropertyChanged("AllMutingVisible");
            }
        }

        /// <summary>
        /// No popup here. The view's CommandParameter, "muting" or "unmuting", is passed straight
        /// through. It targets the receiver AFOutput property, the only RX property ID the shared
        /// code handles.
        /// </summary>
        public ICommand AllMutingBtnClicked
        {
            get
            {
                return new RelayCommand<string>((commandParam) =>
                {
                    LogOP.Info("@OPERATION StatusViewer/AllMutingBtnClicked");
                    ExecuteGroupSetting(ModelIF.RXPropertyIDs.AFOutput, commandParam);
                }, (commandParam) => !this.SettingLockSetting.IsLocked || !this.SettingLockSetting.IsLockedGroupControlSettings, false);
            }
        }
        #endregion AF Output (mute/unmute)

        #region Clear AF Peakhold
        private bool clearAFPeakHoldVisible;

        public bool ClearAFPeakHoldVisible
        {
            get
            {
                return clearAFPeakHoldVisible;
            }

            set
            {
                this.clearAFPeakHoldVisible = value;
                this.RaisePropertyChanged("ClearAFPeakHoldVisible");
            }
        }

        /// <summary>
        /// Works on the page view models rather than the model page. It clears peak hold on each
        /// channel of the selected page that has a status source. CanExecute is always true, so
        /// this button ignores the setting lock, and it runs synchronously without a progress
        /// window or a result message.
        /// </summary>
        public ICommand ClearAFPeakHoldBtnClicked
        {
            get
            {
                return new RelayCommand(() =>
                {
                    LogOP.Info("@OPERATION StatusViewer/ClearAFPeakHoldBtnClicked");

                    // With no selected page view model, the command does nothing.
                    StatusViewerPageViewModel page = this.FindSelectedPage();
                    if (page != null)
                    {
                        foreach (StatusViewerChannelViewModelCore channel in page.StatusViewerChannels)
                        {
                            if (channel != null && channel.StatusSource != null)
                            {
                                channel.StatusSource.ClearAFPeakHold();
                            }
                        }
                    }
                }, () => true, false);
            }
        }
        #endregion Clear AF Peakhold
        #region DanteMonitor
        private bool danteMonitorVisible;
        /// <summary>
        /// Set from DisplaySettings.StatusViewerDanteAudioMonitoring when a "DanteMonitorVisible"
        /// change notification arrives. Like the other flags, it notifies on every set.
        /// </summary>
        public bool DanteMonitorVisible
        {
            get
            {
                return this.danteMonitorVisible;
            }
            set
            {
                this.danteMonitorVisible = value;
                this.RaisePropertyChanged("DanteMonitorVisible");
            }
        }
        #endregion DanteMonitor
        #region Common

        /// <summary>
        /// Applies one setting to the selected page in three stages. It maps the property ID to a
        /// title, counts the channels that can take the change, then runs the writes on a
        /// background task shown in a progress window. It returns silently when there is no
        /// selected page, when the ID is not one listed below, or when no channel qualifies.
        /// </summary>
        private void ExecuteGroupSetting(string targetPropertyID, string settingParam)
        {
            // The page comes from the Manager's model, not from the Pages view models that
            // ClearAFPeakHold uses.
            ModelIF.IStatusViewerPage page = this.Manager?.FindSelectedPage();
            if (page == null)
            {
                return;
            }

            // The title labels the progress window and any result message box. The chain below
            // also acts as the list of supported IDs, because an unlisted ID returns before any
            // work starts.
            string title = "";
            if (targetPropertyID == ModelIF.TXPropertyIDs.PowerSave)
            {
                title = "Power Save";
            }
            else if (targetPropertyID == ModelIF.TXPropertyIDs.RFPower)
            {
                title = "RF Power";
            }
            else if (targetPropertyID == ModelIF.TXPropertyIDs.InputLevel)
            {
                title = "Input Level";
            }
            else if (targetPropertyID == ModelIF.TXPropertyIDs.AttStatus)
            {
                title = "ATT";
            }
            else if (targetPropertyID == ModelIF.TXPropertyIDs.Lcf)
            {
                title = "LCF";
            }
            else if (targetPropertyID == ModelIF.TXPropertyIDs.PhantomStatus)
            {
                title = "+48V";
            }
            else if (targetPropertyID == ModelIF.TXPropertyIDs.InternalSG)
            {
                title = "Internal SG";
            }
            else if (targetPropertyID == ModelIF.TXPropertyIDs.Lock)
            {
                title = "Lock";
            }
            else if (targetPropertyID == ModelIF.TXPropertyIDs.BatteryDisplay)
            {
                title = "Battery Remain";
            }
            else if (targetPropertyID == ModelIF.TXPropertyIDs.Time)
            {
                title = "Time Reset";
            }
            else if (targetPropertyID == ModelIF.RXPropertyIDs.AFOutput)
            {
                title = "AF Output";
            }
            else
            {
                return;
            }

            // tryCount is the progress denominator. A channel counts when it is displayable and
            // either its reset-uptime operation exists and is enabled (for Time) or its property
            // exists and is enabled (for every other ID). For example, 8 channels with 5
            // displayable and 3 of those enabled gives 3.
            int tryCount = 0;
            foreach (ModelIF.IStatusViewerChannel channel in page.Channels)
            {
                if (channel != null && channel.ReceiverChannel != null && channel.ReceiverChannel.IsDisplayable)
                {
                    if (targetPropertyID == ModelIF.TXPropertyIDs.Time)
                    {
                        if (channel.ReceiverChannel.ResetUptimeOperation != null &&
                            channel.ReceiverChannel.ResetUptimeOperation.IsEnabled)
                        {
                            tryCount++;
                        }
                    }
                    else
                    {
                        ModelIF.IDeviceProperty deviceProperty =
                            channel.ReceiverChannel.GetProperty(targetPropertyID);
                        if (deviceProperty != null && deviceProperty.IsEnabled)
                        {
                            tryCount++;
                        }
                    }
                }
            }
            // When nothing qualifies, no progress window opens and no message is shown.
            if (tryCount == 0)
            {
                return;
            }

            // These locals are captured by the task lambda and read again after the progress
            // window message is sent, so the lambda's writes are what the result messages report.
            int finishedCount = 0;
            OpenProgressWindowMessage message = new OpenProgressWindowMessage();
            bool existsAnyErrors = false;

            // One object serves as the progress window's task, its abort handler and its progress
            // source. It is tied to the main window's dispatcher.
            ConvenientBackgroundTask<bool> wholeTask =
                new ConvenientBackgroundTask<bool>(Application.Current.MainWindow.Dispatcher);
            // Updated for each channel from inside the task, so the window shows which receiver
            // and channel is being written.
            StringSource progressMessageSource = new StringSource(null);
            message.OwnerWindow = Application.Current.MainWindow; // This procedure is always run in UI thread
            message.TitleSource = new StringSource(null) { Value = title };
            message.MessageSource = progressMessageSource;
            message.Task = wholeTask;
            message.Aborter = wholeTask;
            message.AbortCaption = "Abort";
            message.ProgressSource = wholeTask.ProgressSource;
            // The lambda returns true when the loop ends or breaks on abort. It returns false when
            // a parameter cannot be mapped or the battery editor is missing, which in every case
            // happens at the first qualifying channel.
            wholeTask.Task =
                (IProgressControl progressControl) =>
                {
                    progressControl.Progress = 0;
                    // Second pass over the same channels. The write filter mirrors the counting
                    // pass, but here the property lookup comes before the displayable check.
                    foreach (ModelIF.IStatusViewerChannel channel in page.Channels)
                    {
                        if (channel != null && channel.ReceiverChannel != null)
                        {
                            ModelIF.IDeviceProperty deviceProperty =
                                channel.ReceiverChannel.GetProperty(targetPropertyID);
                            if (deviceProperty != null && deviceProperty.IsEnabled &&
                                channel.ReceiverChannel.IsDisplayable)
                            {
                                // Abort is checked only between qualifying channels, so a write
                                // already in progress finishes before the loop stops.
                                if (wholeTask.IsAborted)
                                {
                                    break;
                                }

                                // Channel numbers are shown one-based, so ChannelIndex 0 appears
                                // as "CH1". A channel without an associated receiver shows an
                                // empty name, because string.Format renders null as empty.
                                progressMessageSource.Value = string.Format("Now setting {0}  [CH{1}]...",
                                    channel.AssociatedReceiver?.Name, channel.ReceiverChannel.ChannelIndex + 1);
                                // Each branch converts the string parameter into the property's
                                // value type and waits on the change, so channels are written one
                                // at a time on the task's thread.
                                if (targetPropertyID == ModelIF.TXPropertyIDs.PowerSave)
                                {
                                    ModelIF.IDevicePropertyAsyncEditor<PowerSave> editor =
                                        deviceProperty as ModelIF.IDevicePropertyAsyncEditor<PowerSave>;
                                    PowerSave value = PowerSave.Unknown;
                                    if (settingParam == "ACTIVE")
                                    {
                                        value = PowerSave.Active;
                                    }
                                    else if (settingParam == "SLEEP")
                                    {
                                        value = PowerSave.Sleep;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                    editor.ChangeValue(value, null).WaitUntilDone();
                                }
                                else if (targetPropertyID == ModelIF.TXPropertyIDs.RFPower)
                                {
                                    // An Error result is recorded on the property and sets
                                    // existsAnyErrors. The error notice then replaces any abort
                                    // notice.
                                    if (this.SetRFPowerValue(deviceProperty, settingParam) ==
                                        ModelIF.TaskResultCode.Error)
                                    {
                                        this.AddErrorToDeviceProperty(deviceProperty);
                                        existsAnyErrors = true;
                                    }
                                }
                                else if (targetPropertyID == ModelIF.TXPropertyIDs.InputLevel)
                                {
                                    ModelIF.IDevicePropertyAsyncEditor<InputLevelStatus> editor =
                                        deviceProperty as ModelIF.IDevicePropertyAsyncEditor<InputLevelStatus>;
                                    InputLevelStatus value = InputLevelStatus.Unknown;
                                    if (settingParam == "MIC")
                                    {
                                        value = InputLevelStatus.MIC;
                                    }
                                    else if (settingParam == "LINE")
                                    {
                                        value = InputLevelStatus.LINE_Plus4dBu;
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                    ModelIF.ITask<ModelIF.ITaskResult> task = editor.ChangeValue(value, null);
                                    task.WaitUntilDone();
                                    // Input level, RF power and Lock are the branches that check
                                    // their task result for Error. The other async branches wait
                                    // for the change but do not read its result.
                                    if (task.Result.ResultCode == ModelIF.TaskResultCode.Error)
                                    {
                                        this.AddErrorToDeviceProperty(deviceProperty);
                                        existsAnyErrors = true;
                                    }
                                }
                                else if (targetPropertyID == ModelIF.TXPropertyIDs.AttStatus)
                                {
                                    ModelIF.ISelectableDeviceProperty<int> selectable =
                                        deviceProperty as ModelIF.ISelectableDeviceProperty<int>;
                                    ModelIF.IDevicePropertyAsyncEditor<int> editor =
                                        deviceProperty as ModelIF.IDevicePropertyAsyncEditor<int>;
                                    // Relative steps start from each channel's own current Value.
                                    // For example, channels at 6 and 12 pressed with "+3" become 9
                                    // and 15 rather than one shared value.
                                    int value = selectable.Value;
                                    if (settingParam == "+3")
                                    {
                                        value = value + 3;
                                    }
                                    else if (settingParam == "-3")
                                    {
                                        value = value - 3;
                                    }
                                    else
                                    {
                                        int intParam = 0;
                                        if (int.TryParse(settingParam, out intParam))
                                        {
                                            value = intParam;
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    }

                                    // Clamping takes the first and last AvailableValues as minimum
                                    // and maximum, so the list must be in ascending order. For
                                    // example, with values running 0 to 30, a current 30 plus 3
                                    // gives 33 and 30 is written. An empty list skips clamping.
                                    IEnumerable<int> available = selectable.AvailableValues;
                                    if (available.Count() > 0)
                                    {
                                        int minValue = available.First();
                                        int maxValue = available.Last();
                                        if (value > maxValue)
                                        {
                                            value = maxValue;
                                        }
                                        else if (value < minValue)
                                        {
                                            value = minValue;
                                        }
                                    }
                                    editor.ChangeValue(value, null).WaitUntilDone();
                                }
                                else if (targetPropertyID == ModelIF.TXPropertyIDs.Lcf)
                                {
                                    ModelIF.IDevicePropertyAsyncEditor<ushort> editor =
                                        deviceProperty as ModelIF.IDevicePropertyAsyncEditor<ushort>;
                                    ushort value = 0;
                                    // TryParse rejects negatives, values above 65535 and
                                    // non-numeric text, and any of these ends the task before a
                                    // write.
                                    if (!ushort.TryParse(settingParam, out value))
                                    {
                                        return false;
                                    }
                                    editor.ChangeValue(value, null).WaitUntilDone();
                                }
                                else if (targetPropertyID == ModelIF.TXPropertyIDs.PhantomStatus)
                                {
                                    ModelIF.IDevicePropertyAsyncEditor<PhantomStatus> editor =
                                        deviceProperty as ModelIF.IDevicePropertyAsyncEditor<PhantomStatus>;
                                    PhantomStatus value = PhantomStatus.Unknown;
                                    if (settingParam == "OFF")
                                    {
                                        value = PhantomStatus.Off;
                                    }
                                    else if (settingParam == "ON")
                                    {
                                        value = PhantomStatus.On;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                    editor.ChangeValue(value, null).WaitUntilDone();
                                }
                                else if (targetPropertyID == ModelIF.TXPropertyIDs.InternalSG)
                                {
                                    ModelIF.IDevicePropertyAsyncEditor<InternalSG> editor =
                                        deviceProperty as ModelIF.IDevicePropertyAsyncEditor<InternalSG>;
                                    InternalSG value = InternalSG.None;
                                    if (settingParam == "OFF")
                                    {
                                        value = InternalSG.Off;
                                    }
                                    else if (settingParam == "1KHz")
                                    {
                                        value = InternalSG._1kHz;
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                    editor.ChangeValue(value, null).WaitUntilDone();
                                }
                                else if (targetPropertyID == ModelIF.TXPropertyIDs.Lock)
                                {
                                    ModelIF.IDevicePropertyAsyncEditor<TXLock> editor =
                                        deviceProperty as ModelIF.IDevicePropertyAsyncEditor<TXLock>;
                                    TXLock value = TXLock.NoFunction;
                                    if (settingParam == "UNLOCK")
                                    {
                                        value = TXLock.Unlock;
                                    }
                                    else if (settingParam == "POWER")
                                    {
                                        value = TXLock.Power;
                                    }
                                    else if (settingParam == "SETTING")
                                    {
                                        value = TXLock.Setting;
                                    }
                                    else if (settingParam == "ALL")
                                    {
                                        value = TXLock.All;
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                    ModelIF.ITask<ModelIF.ITaskResult> task = editor.ChangeValue(value, null);
                                    task.WaitUntilDone();
                                    if (task.Result.ResultCode == ModelIF.TaskResultCode.Error)
                                    {
                                        this.AddErrorToDeviceProperty(deviceProperty);
                                        existsAnyErrors = true;
                                    }
                                }
                                else if (targetPropertyID == ModelIF.TXPropertyIDs.BatteryDisplay)
                                {
                                    BatteryDisplayMode value = BatteryDisplayMode.None;
                                    ModelIF.IDevicePropertyEditor<BatteryDisplayMode> editor =
                                        deviceProperty as ModelIF.IDevicePropertyEditor<BatteryDisplayMode>;
                                    // A property without the synchronous editor ends the whole
                                    // task at this channel, even though it passed the enabled
                                    // check.
                                    if (editor == null)
                                    {
                                        return false;
                                    }

                                    if (settingParam == "ICON")
                                    {
                                        value = BatteryDisplayMode.Icon;
                                    }
                                    else if (settingParam == "PERCENT")
                                    {
                                        value = BatteryDisplayMode.Percent;
                                    }
                                    else if (settingParam == "TIME")
                                    {
                                        value = BatteryDisplayMode.RemainTime;
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                    editor.SetValue(value);
                                }
                                else if (targetPropertyID == ModelIF.RXPropertyIDs.AFOutput)
                                {
                                    AFOutput value = AFOutput.Unknown;
                                    ModelIF.IDevicePropertyAsyncEditor<AFOutput> editor =
                                        deviceProperty as ModelIF.IDevicePropertyAsyncEditor<AFOutput>;
                                    // The parameter strings are lower-case here, unlike the
                                    // upper-case values used by the TX branches.
                                    if (settingParam == "muting")
                                    {
                                        value = AFOutput.Muting;
                                    }
                                    else if (settingParam == "unmuting")
                                    {
                                        value = AFOutput.Unmuting;
                                    }
                                    else
                                    {
                                        return false;
                                    }

                                    editor.ChangeValue(value, null).WaitUntilDone();
                                }
                            }

                            // The time reset runs outside the property block because it uses the
                            // channel's ResetUptimeOperation instead of a device property. The
                            // code returned by ResetTxTime is not read.
                            if (targetPropertyID == ModelIF.TXPropertyIDs.Time && channel.ReceiverChannel.IsDisplayable)
                            {
                                {
                                    progressMessageSource.Value = string.Format("Now setting {0}  [CH{1}]...",
                                        channel.AssociatedReceiver?.Name, channel.ReceiverChannel.ChannelIndex + 1);
                                    this.ResetTxTime(channel.ReceiverChannel);
                                }
                            }
                            finishedCount++;
                            progressControl.Progress = (double)finishedCount / tryCount;
                        }
                    }
                    if (finishedCount > 0)
                    {
                        // WPF property setting may be async
                        System.Threading.Thread.Sleep(300);
                    }
                    return true;
                };
            // The task is started before the progress window message is sent, so the window opens
            // on a task that is already running.
            wholeTask.Run();

            // The result checks that follow read state set by the task, so they depend on this
            // message's handler returning only once the task has ended.
            Messenger.Default.Send<OpenProgressWindowMessage>(message, OpenProgressWindowMessage.Token);

            // Errors take priority: if some writes failed and the user also aborted, only the
            // error notice appears. A clean finish shows no message.
            if (existsAnyErrors)
            {
                OpenMessageBoxMessage notice = new OpenMessageBoxMessage(
                "Some settings are not applied to devices.\n" +
                "Settings which are not applied are indicated by yellow on Property List.",
                    title, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                Messenger.Default.Send<OpenMessageBoxMessage>(notice, OpenMessageBoxMessage.Token);
            }
            else if (wholeTask.IsAborted)
            {
                OpenMessageBoxMessage notice = new OpenMessageBoxMessage(
                "Aborted.",
                    title, MessageBoxButton.OK, MessageBoxImage.Error, MessageBoxResult.OK);
                Messenger.Default.Send<OpenMessageBoxMessage>(notice, OpenMessageBoxMessage.Token);
            }
        }

        /// <summary>
        /// Finds the RF power entry for a level name in the property's AvailableValues and writes
        /// it, waiting for the device's result. The first entry in list order that matches wins.
        /// </summary>
        private ModelIF.TaskResultCode SetRFPowerValue(
            ModelIF.IDeviceProperty deviceProperty, string settingParam)
        {
            ModelIF.ISelectableDeviceProperty<ModelIF.RFPowerInfo> selectableOnInfo =
                deviceProperty as ModelIF.ISelectableDeviceProperty<ModelIF.RFPowerInfo>;
            ModelIF.IDevicePropertyAsyncEditor<ModelIF.RFPowerInfo> editor =
                deviceProperty as ModelIF.IDevicePropertyAsyncEditor<ModelIF.RFPowerInfo>;
            ModelIF.RFPowerInfo newPowerInfo = ModelIF.RFPowerInfo.Void;

            // A property that is not both selectable and editable counts as Complete, so it is
            // skipped rather than flagged.
            if (selectableOnInfo == null || editor == null)
            {
                return ModelIF.TaskResultCode.Complete;
            }

            // Entries are searched in the property's own order, so a device listing both High 25
            // and High 50 gets whichever comes first for "High".
            IEnumerable<ModelIF.RFPowerInfo> available = selectableOnInfo.AvailableValues;
            if (settingParam == "Low")
            {
                foreach (ModelIF.RFPowerInfo info in available)
                {
                    // "Low" matches mode Low with value 1 or 2.
                    if ((info.Mode == RFPower.Low && info.Value == 1)
                        || (info.Mode == RFPower.Low && info.Value == 2))
                    {
                        newPowerInfo = info;
                        break;
                    }
                }
            }
            else if (settingParam == "Mid")
            {
                foreach (ModelIF.RFPowerInfo info in available)
                {
                    // "Mid" matches Mid with value 10, or High with value 10.
                    if ((info.Mode == RFPower.Mid && info.Value == 10)
                        || (info.Mode == RFPower.High && info.Value == 10))
                    {
                        newPowerInfo = info;
                        break;
                    }
                }
            }
            else if (settingParam == "High")
            {
                foreach (ModelIF.RFPowerInfo info in available)
                {
                    // "High" matches High with value 25 or 50.
                    if ((info.Mode == RFPower.High && info.Value == 25)
                        || (info.Mode == RFPower.High && info.Value == 50))
                    {
                        newPowerInfo = info;
                        break;
                    }
                }
            }

            // Void here means the name was not "Low", "Mid" or "High", or no available entry
            // matched. For example, "Mid" on a device offering only Low 1 and High 25 returns
            // Error.
            if (newPowerInfo == ModelIF.RFPowerInfo.Void)
            {
                return ModelIF.TaskResultCode.Error;
            }

            // Returns the device's own result code. The caller acts only on Error.
            ModelIF.ITask<ModelIF.ITaskResult> task = editor.ChangeValue(newPowerInfo, null);
            task.WaitUntilDone();
            return task.Result.ResultCode;
        }

        /// <summary>
        /// A missing or disabled reset operation counts as Complete. The caller ignores the
        /// returned code.
        /// </summary>
        private ModelIF.TaskResultCode ResetTxTime(ModelIF.IReceiverChannel receiverChannel)
        {
            ModelIF.ICommonDeviceOperation operation = receiverChannel.ResetUptimeOperation;
            if (operation != null && operation.IsEnabled)
            {
                // Blocks the calling task thread until the reset finishes, so channels are reset
                // one after another.
                ModelIF.ITask<ModelIF.ITaskResult> task = operation.Execute();
                task.WaitUntilDone();
                return task.Result.ResultCode;
            }
            return ModelIF.TaskResultCode.Complete;
        }

        /// <summary>
        /// Returns the first page view model whose IsSelected is true, or null when none is
        /// selected. Within this class, only ClearAFPeakHold uses it.
        /// </summary>
        private StatusViewerPageViewModel FindSelectedPage()
        {
            StatusViewerPageViewModel selectedPage = null;

            foreach (StatusViewerPageViewModel page in this.Pages)
            {
                if (page.IsSelected)
                {
                    selectedPage = page;
                    break;
                }
            }

            return selectedPage;
        }

        /// <summary>
        /// ページモデルに対応するページを探す
        /// </summary>
        /// <param name="pageModel">ページモデル</param>
        /// <returns>ページ。該当するページがない場合にはnullが返る</returns>
        protected StatusViewerPageViewModel FindPageFor(ModelIF.IStatusViewerPage pageModel)
        {
            if (pageModel == null)
            {
                return null;
            }

            // Calls Equals on pageModel, so a page view model whose Page is null simply does not
            // match. With several matches, the first in collection order is returned.
            foreach (StatusViewerPageViewModel page in this.pages)
            {
                if (pageModel.Equals(page.Page))
                {
                    return page;
                }
            }

            // Not found
            return null;
        }
        #endregion Common
        #endregion Group Setting
        #endregion Properties

        #region Methods
        /// <summary>
        /// Adds an error to the property's error bag so the Property List can mark the setting as
        /// not applied. Nothing is added when the bag is not an IErrorBagEditor.
        /// </summary>
        private void AddErrorToDeviceProperty(ModelIF.IDeviceProperty deviceProperty)
        {
            ModelIF.IErrorBagEditor errorBagEditor =
                (deviceProperty as ModelIF.IGetErrorBag).GetErrorBag() as ModelIF.IErrorBagEditor;
            if (errorBagEditor != null)
            {
                ModelIF.Error readOnlyError =
                    new ModelIF.Error(ModelIF.CommonError.Domain, 1);
                errorBagEditor.Add(readOnlyError);
            }
        }

        /// <summary>
        /// Change events may arrive on any thread. CheckBeginInvokeOnUI runs the update immediately
        /// when already on the UI thread and queues it otherwise, so DispatcherHelper must be
        /// initialized before such events fire.
        /// </summary>
        protected virtual void DisplaySettings_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            DispatcherHelper.CheckBeginInvokeOnUI(() =>
            {
                OnDisplaySettingsPropertyChanged(e.PropertyName);
            });
        }

        /// <summary>
        /// The base handler takes no action for any property name. Derived classes can override it
        /// to react to lock changes.
        /// </summary>
        protected virtual void SettingLockSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "IsLocked":
                    break;
            }
        }


        /// <summary>
        /// Only ATTDisplayMode is handled. The mode is re-read on the UI thread when the queued
        /// update runs, so the newest value wins even if several changes are queued.
        /// </summary>
        private void OtherSetting_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "ATTDisplayMode")
            {
                DispatcherHelper.CheckBeginInvokeOnUI(() =>
                {
                    this.ATTIsDisplayedAsGain =
                        (_otherSetting.ATTDisplayMode == ModelIF.ATTDisplayMode.Gain);
                });
            }
        }

        /// <summary>
        /// Maps each DisplaySettings property name to the visibility flag it drives, and ignores
        /// unlisted names. Nothing in this class seeds the flags from the current settings, so they
        /// stay false until a matching notification arrives or a derived class calls this method.
        /// </summary>
        protected virtual void OnDisplaySettingsPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "GroupControlPowerSave":
                    this.PowerSaveVisible = this.DisplaySettings.GroupControlPowerSave;
                    break;
                case "GroupControlRFPower":
                    this.RFPowerVisible = this.DisplaySettings.GroupControlRFPower;
                    break;
                case "GroupControlInputLevel":
                    this.InputLevelVisible = this.DisplaySettings.GroupControlInputLevel;
                    break;
                case "GroupControlATT":
                    this.ATTVisible = this.DisplaySettings.GroupControlATT;
                    break;
                case "GroupControlLCF":
                    this.LCFVisible = this.DisplaySettings.GroupControlLCF;
                    break;
                case "GroupControl48V":
                    this.Plus48VVisible = this.DisplaySettings.GroupControl48V;
                    break;
                case "GroupControlBatteryDisplay":
                    this.BatteryDisplayVisible = this.DisplaySettings.GroupControlBatteryDisplay;
                    break;
                case "GroupControlTimeReset":
                    this.TimeResetVisible = this.DisplaySettings.GroupControlTimeReset;
                    break;
                case "GroupControlInternalSG":
                    this.InternalSGVisible = this.DisplaySettings.GroupControlInternalSG;
                    break;
                case "GroupControlPowerSWLock":
                    this.PowerSWLockVisible = this.DisplaySettings.GroupControlPowerSWLock;
                    break;
                case "GroupControlAllMuting":
                    this.AllMutingVisible = this.DisplaySettings.GroupControlAllMuting;
                    break;
                case "GroupControlClearAFPeakhold":
                    this.ClearAFPeakHoldVisible = this.DisplaySettings.GroupControlClearAFPeakhold;
                    break;
                // The notification name here differs from the DisplaySettings property that is
                // read, so both names must stay in step with the model.
                case "DanteMonitorVisible":
                    this.DanteMonitorVisible = this.DisplaySettings.StatusViewerDanteAudioMonitoring;
                    break;
            }
        }
        #endregion Methods
    }
}
