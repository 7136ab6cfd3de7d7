/*
 * Drives the setting-lock window. A pair of radio buttons turns locking on or off, and six
 * checkbox groups (General, PB, Utility, Receiver, Transmitter, Remote) pick the individual items
 * to lock. Each group has a three-state parent: its value is derived from its children, and
 * setting it pushes true or false down to them. The shared lockDelegate flag stops that push from
 * echoing back to the parent, and a per-group bit mask keeps the last mixed selection so an
 * indeterminate parent can restore it. State is loaded from ISettingLockSetting through GetDwlNc
 * and InitDisplay, and is written back by the OK command through SaveComboBoxState and PutDwlNc
 * after a password message returns OK.
 */
using System.Reflection;
using System.Windows.Input;
using log4net;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Messaging;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.Messaging;
using System.Windows;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// SettingLock window view model.
    /// </summary>
    public class SettingLockViewModel : ViewModelBase
    {
        private static readonly ILog Log = Utilities.LogUtility.GetLogger( MethodBase.GetCurrentMethod().DeclaringType );
        private static readonly ILog LogOP = Utilities.LogUtility.GetLoggerOP( MethodBase.GetCurrentMethod().DeclaringType );

        /// <summary>
        /// Heights pushed into the View*Height properties. The collapsed layout, used when locking
        /// is off, puts 150 in every height; the expanded layout uses 650 for the base height and
        /// 772 for the maximums.
        /// </summary>
        private static readonly int VIEW_MIN_HEIGHT = 150;
        private static readonly int VIEW_MAX_HEIGHT = 772;
        private static readonly int VIEW_ENABLE_HEIHG = 650;

        /// <summary>
        /// Model the dialog reads in InitDisplay and writes back on OK. Its GetDwlNc and PutDwlNc
        /// calls load and store the whole lock state in one step.
        /// </summary>
        private ISettingLockSetting iSettingLock;
        /// <summary>
        /// Read-only after the constructor, so the region visibility chosen in InitDisplay and the
        /// PB rule in CheckSettingLockOKEnabled never change while the dialog is open.
        /// </summary>
        private readonly bool _supportsPB;

        #region Common
        /// <summary>
        /// Raised by a group parent's setter while it pushes one value to all its children, so each
        /// child's IsChecked*State call returns at once instead of recomputing the parent halfway
        /// through. A single flag serves all six groups and is reset to false at the end of every
        /// parent setter.
        /// </summary>
        private bool lockDelegate = false;
        /// <summary>
        /// Per-group bit masks of the children last seen checked. The SaveIsChecked*State methods
        /// write them and the RecoverIsChecked*State methods read them; InitDisplay copies them
        /// from the model first.
        /// </summary>
        private int lockGeneral;
        private int lockPB;
        private int lockUtility;
        private int lockReceiver;
        private int lockTransmitter;
        private int lockRemote;
        /// <summary>
        /// Backing field for IsCheckedChannelLabel. It has no initializer, so it starts false,
        /// while every other child field in this class starts true.
        /// </summary>
        private bool _isCheckedChannelLabel;
        /// <summary>
        /// Mirrors the enable radio button. It starts false, which pairs with
        /// isCheckedSettingLockDisable starting true, so the dialog opens in the collapsed,
        /// unlocked layout until InitDisplay says otherwise.
        /// </summary>
        private bool isCheckedSettingLockEnable = false;
        /// <summary>
        /// Both visibilities start collapsed. InitDisplay sets them explicitly because the radio
        /// setters only act when a value actually changes.
        /// </summary>
        private Visibility visibilityLockConfiguration = Visibility.Collapsed;
        private Visibility visibilityRegionSetting = Visibility.Collapsed;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="iSettings">ISettingLock</param>
        public SettingLockViewModel( ISettingLockSetting iSettings )
        {
            // Kept for the whole lifetime of the dialog; every later read and write of lock state
            // goes through this one object.
            this.iSettingLock = iSettings;
            // The PB group is supported only when the location model reports Japan. This decides the
            // region-setting visibility and whether PB alone can enable OK when locking.
            _supportsPB = Utilities.Models.Get<ILocationSetting>().Location == Location.Japan;
            // Title source for the transmitter ATT item. It is fetched once here and exposed
            // unchanged through the get-only SettingNameATT property.
            SettingNameATT = Utilities.DevicePropertyTitleSources.Get( TXPropertyIDs.AttStatus );

            // Loads the model before InitDisplay reads IsLocked, the Lock* masks and the IsLocked*
            // flags from it.
            this.iSettingLock.GetDwlNc();

            // Runs last, so _supportsPB and the freshly loaded model are both in place when the
            // display state is built.
            this.InitDisplay();
        }

        /// <summary>
        /// Copies the model into the view model in this order: radio state and visibilities, the
        /// six saved group masks, every child checkbox, and finally the initial OK enablement. Any
        /// child assignment that changes a value runs its group's state method, which re-saves the
        /// mask and recomputes the parent, so each parent ends up matching the loaded children.
        /// </summary>
        private void InitDisplay()
        {
            // Both radio properties are set, but a setter only runs its layout code when the value
            // differs from the field. For example, IsLocked true flips Enable away from its false
            // default and applies the expanded heights.
            this.IsCheckedSettingLockEnable = this.iSettingLock.IsLocked;
            this.IsCheckedSettingLockDisable = !(this.iSettingLock.IsLocked);

            // Set directly because when IsLocked is false, neither radio setter sees a change, so
            // neither would touch the visibility.
            if ( this.IsCheckedSettingLockEnable )
            {
                this.VisibilityLockConfiguration = Visibility.Visible;
            }
            else
            {
                this.VisibilityLockConfiguration = Visibility.Collapsed;
            }

            // Region visibility follows PB support only and does not depend on the lock radio
            // buttons.
            if ( _supportsPB )
            {
                this.VisibilityRegionSetting = Visibility.Visible;
            }
            else
            {
                this.VisibilityRegionSetting = Visibility.Collapsed;
            }

            // The masks come from the model first. Any child assignment below that changes a value
            // overwrites its group's mask with one rebuilt from the current checkboxes.
            this.lockGeneral = this.iSettingLock.LockGeneral;
            this.lockPB = this.iSettingLock.LockPB;
            this.lockUtility = this.iSettingLock.LockUtility;
            this.lockReceiver = this.iSettingLock.LockReceiver;
            this.lockTransmitter = this.iSettingLock.LockTransmitter;
            this.lockRemote = this.iSettingLock.LockRemote;

            // Each child setter acts only when the model value differs from the field. Since the
            // child fields start true (ChannelLabel aside), only items the model reports as
            // unlocked trigger a parent recompute here.
            this.IsCheckedPairingWizard = this.iSettingLock.IsLockedPairingWizard;
            this.IsCheckedChannelPlanAdviser = this.iSettingLock.IsLockedChannelPlanAdviser;
            this.IsCheckedGroupControlSettings = this.iSettingLock.IsLockedGroupControlSettings;
            this.IsCheckedSpectrumAnalyzer = this.iSettingLock.IsLockedSpectrumAnalyzer;
            this.IsCheckedLoadsettings = this.iSettingLock.IsLockedLoadsettings;
            this.IsCheckedDanteAudioMonitoring = this.iSettingLock.IsLockedDanteAudioMonitoring;

            // PB children are loaded whether or not PB is supported; only their visibility depends
            // on the location.
            this.IsCheckedBaseUnitType = this.iSettingLock.IsLockedBaseUnitType;
            this.IsCheckedPBName = this.iSettingLock.IsLockedPBName;
            this.IsCheckedPBANTATTa = this.iSettingLock.IsLockedPBANTATTa;
            this.IsCheckedPBANTATTb = this.iSettingLock.IsLockedPBANTATTb;
            this.IsCheckedPBANTDCOutput = this.iSettingLock.IsLockedPBANTDCOutput;
            this.IsCheckedAnalogOUTLevel = this.iSettingLock.IsLockedAnalogOUTLevel;
            this.IsCheckedAesEbuLevel = this.iSettingLock.IsLockedAesEbuLevel;
            this.IsCheckedPBSyncSource = this.iSettingLock.IsLockedPBSyncSource;
            this.IsCheckedPhonesOutput = this.iSettingLock.IsLockedPhonesOutput;
            this.IsCheckedPBAlertFunction = this.iSettingLock.IsLockedPBAlertFunction;
            this.IsCheckedPBQLAlertSENS = this.iSettingLock.IsLockedPBQLAlertSENS;

            // Utility children: nineteen items, all feeding lockUtility and the IsCheckedUtility
            // parent.
            this.IsCheckedReceiverType = this.iSettingLock.IsLockedReceiverType;
            this.IsCheckedReceiverModel = this.iSettingLock.IsLockedReceiverModel;
            this.IsCheckedReceiverName = this.iSettingLock.IsLockedReceiverName;
            this.IsCheckedDanteID = this.iSettingLock.IsLockedDanteID;
            this.IsCheckedBandBlock = this.iSettingLock.IsLockedBandBlock;
            this.IsCheckedUtilityBand = this.iSettingLock.IsLockedUtilityBand;
            this.IsCheckedRxANTATTa = this.iSettingLock.IsLockedRxANTATTa;
            this.IsCheckedRxANTATTb = this.iSettingLock.IsLockedRxANTATTb;
            this.IsCheckedRxANTATTc = this.iSettingLock.IsLockedRxANTATTc;
            this.IsCheckedRxANTATTd = this.iSettingLock.IsLockedRxANTATTd;
            this.IsCheckedRxANTDCOutput = this.iSettingLock.IsLockedRxANTDCOutput;
            this.IsCheckedDiversity = this.iSettingLock.IsLockedDiversity;
            this.IsCheckedMonitorMode = this.iSettingLock.IsLockedMonitorMode;
            this.IsCheckedRxSyncSource = this.iSettingLock.IsLockedRxSyncSource;
            this.IsCheckedDelayAdjust = this.iSettingLock.IsLockedDelayAdjust;
            this.IsCheckedSuboutSelect = this.iSettingLock.IsLockedSuboutSelect;
            this.IsCheckedRxAlertfunction = this.iSettingLock.IsLockedRxAlertfunction;
            this.IsCheckedRxQLAlertSENS = this.iSettingLock.IsLockedRxQLAlertSENS;
            this.IsCheckedRxLock = this.iSettingLock.IsLockedRxLock;

            // Receiver children: IsLockedBandReceiver feeds IsCheckedReceiverBand, and all
            // thirteen items feed lockReceiver and the IsCheckedReceiver parent.
            this.IsCheckedReceiverBand = this.iSettingLock.IsLockedBandReceiver;
            this.IsCheckedGP_CH = this.iSettingLock.IsLockedGP_CH;
            this.IsCheckedActiveChannelScan = this.iSettingLock.IsLockedActiveChannelScan;
            this.IsCheckedClearChannelScan = this.iSettingLock.IsLockedClearChannelScan;
            this.IsCheckedEncryption = this.iSettingLock.IsLockedEncryption;
            this.IsCheckedCodecmode = this.iSettingLock.IsLockedCodecmode;
            this.IsCheckedBALOutLevel = this.iSettingLock.IsLockedBALOutLevel;
            this.IsCheckedMainOutLevel = this.iSettingLock.IsLockedMainOutLevel;
            this.IsCheckedUNBALOutATT = this.iSettingLock.IsLockedUNBALOutATT;
            this.IsCheckedGroundLift = this.iSettingLock.IsLockedGroundLift;
            this.IsCheckedAFOutput = this.iSettingLock.IsLockedAFOutput;
            this.IsCheckedSearchTX = this.iSettingLock.IsLockedSearchTX;
            // ChannelLabel starts false, so here it is a model value of true that triggers its
            // setter and the Receiver parent recompute.
            this.IsCheckedChannelLabel = this.iSettingLock.IsLockedChannelLabel;

            // Transmitter children: twelve items feeding lockTransmitter and the
            // IsCheckedTransmitter parent.
            this.IsCheckedTransmitterType = this.iSettingLock.IsLockedTransmitterType;
            this.IsCheckedTransmitterName = this.iSettingLock.IsLockedTransmitterName;
            this.IsCheckedPowerSave = this.iSettingLock.IsLockedPowerSave;
            this.IsCheckedRFPower = this.iSettingLock.IsLockedRFPower;
            this.IsCheckedInputLevel = this.iSettingLock.IsLockedInputLevel;
            this.IsCheckedATT = this.iSettingLock.IsLockedATT;
            this.IsCheckedLCF = this.iSettingLock.IsLockedLCF;
            this.IsChecked48V = this.iSettingLock.IsLocked48V;
            this.IsCheckedBatteryRemain = this.iSettingLock.IsLockedBatteryRemain;
            this.IsCheckedTime = this.iSettingLock.IsLockedTime;
            this.IsCheckedInternalSG = this.iSettingLock.IsLockedInternalSG;
            this.IsCheckedTXLock = this.iSettingLock.IsLockedTXLock;

            // Remote children: two items, so the Remote parent is null exactly when one is checked
            // and the other is not.
            this.IsCheckedRFRemote = this.iSettingLock.IsLockedRFRemote;
            this.IsCheckedPairing = this.iSettingLock.IsLockedPairing;
            // Assigned to the field rather than through UpdateSettingLockOKEnabled, because the OK
            // command may not have been created yet. Its CanExecute reads this field whenever it
            // is queried.
            _settingLockOKEnabled = CheckSettingLockOKEnabled();
        }

        #endregion Common

        #region Button

        /// <summary>
        /// Command to set all type as LOCK.
        /// </summary>
        /// <returns>command</returns>
        public ICommand LockAllSettings
        {
            // Builds a new, always-executable RelayCommand on each get. Its action locks every
            // child of all six groups. lockDelegate is not raised here, so each child change
            // recomputes its group parent, which settles at true once the group's last child is
            // set.
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        // Each call touches only one group's children and mask, so the order of
                        // these six calls does not affect the final state.
                        this.SettingGeneralIsCheckedValue(true);
                        this.SettingPBIsCheckedValue(true);
                        this.SettingUtilityIsCheckedValue(true);
                        this.SettingReceiverIsCheckedValue(true);
                        this.SettingTransmitterIsCheckedValue(true);
                        this.SettingRemoteIsCheckedValue(true);
                    },
                    () =>
                    {
                        return true;
                    }
                    );
            }
        }

        /// <summary>
        /// Command to set all type as UNLOCK.
        /// </summary>
        public ICommand UnlockAllSettings
        {
            // Mirror of LockAllSettings. Every child goes false and each parent settles at false.
            // With locking enabled, all five non-PB parents false and PB false, the parent
            // setters' OK re-check then disables OK.
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        this.SettingGeneralIsCheckedValue(false);
                        this.SettingPBIsCheckedValue(false);
                        this.SettingUtilityIsCheckedValue(false);
                        this.SettingReceiverIsCheckedValue(false);
                        this.SettingTransmitterIsCheckedValue(false);
                        this.SettingRemoteIsCheckedValue(false);
                    },
                    () =>
                    {
                        return true;
                    }
                    );
            }
        }

        #endregion Button

        #region General Checkbox

        /// <summary>
        /// Three-state parent for the General group: true when all six children are checked, false
        /// when none are, and null for any mix.
        /// </summary>
        private bool? isCheckedGeneral = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool? IsCheckedGeneral
        {
            get
            {
                return this.isCheckedGeneral;
            }
            set
            {
                // The equality guard ends re-entry: when a child recomputation assigns the value
                // the parent already holds, nothing further runs.
                if ( isCheckedGeneral != value )
                {
                    // Stored before propagating, so any re-entrant call through a child state
                    // method compares against the new value.
                    this.isCheckedGeneral = value;

                    // An explicit true or false is pushed to all six children. lockDelegate
                    // suppresses their six recomputations, so the parent keeps exactly this value.
                    if ( true == IsCheckedGeneral )
                    {
                        this.lockDelegate = true;
                        this.SettingGeneralIsCheckedValue(true);
                    }
                    else if ( false == IsCheckedGeneral )
                    {
                        this.lockDelegate = true;
                        this.SettingGeneralIsCheckedValue(false);
                    }
                    else
                    {
                        // Null restores the children from lockGeneral without raising
                        // lockDelegate, so those child changes still recompute this parent.
                        this.RecoverIsCheckedGeneralState();
                    }
                    // Cleared on every path, so later individual child clicks recompute the parent
                    // again.
                    this.lockDelegate = false;

                    this.RaisePropertyChanged("IsCheckedGeneral");
                    // The parent setters and the enable radio setter are the only callers of the
                    // OK re-check; individual child changes reach it only through a parent change.
                    UpdateSettingLockOKEnabled();
                }
            }

        }

        /// <summary>
        /// General child, bit 0x01 of lockGeneral. It starts true until InitDisplay loads the
        /// model.
        /// </summary>
        private bool isCheckedPairingWizard = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedPairingWizard
        {
            get
            {
                return this.isCheckedPairingWizard;
            }
            set
            {
                if ( isCheckedPairingWizard != value )
                {
                    this.isCheckedPairingWizard = value;
                    this.RaisePropertyChanged("IsCheckedPairingWizard");

                    // Recomputes the General parent unless a parent-driven push is in progress.
                    this.IsCheckedGeneralState();
                }
            }

        }

        /// <summary>
        /// General child, bit 0x02 of lockGeneral.
        /// </summary>
        private bool isCheckedChannelPlanAdviser = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedChannelPlanAdviser
        {
            get
            {
                return this.isCheckedChannelPlanAdviser;
            }
            set
            {
                if ( isCheckedChannelPlanAdviser != value )
                {
                    this.isCheckedChannelPlanAdviser = value;
                    this.RaisePropertyChanged("IsCheckedChannelPlanAdviser");

                    // Same recompute as the other General children, skipped while lockDelegate is
                    // raised.
                    this.IsCheckedGeneralState();
                }
            }
        }

        /// <summary>
        /// General child, bit 0x04 of lockGeneral.
        /// </summary>
        private bool isCheckedGroupControlSettings = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedGroupControlSettings
        {
            get
            {
                return this.isCheckedGroupControlSettings;
            }
            set
            {
                if ( isCheckedGroupControlSettings != value )
                {
                    this.isCheckedGroupControlSettings = value;
                    this.RaisePropertyChanged("IsCheckedGroupControlSettings");

                    this.IsCheckedGeneralState();
                }
            }
        }

        /// <summary>
        /// General child, bit 0x08 of lockGeneral.
        /// </summary>
        private bool isCheckedSpectrumAnalyzer = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedSpectrumAnalyzer
        {
            get
            {
                return this.isCheckedSpectrumAnalyzer;
            }
            set
            {
                if ( isCheckedSpectrumAnalyzer != value )
                {
                    this.isCheckedSpectrumAnalyzer = value;
                    this.RaisePropertyChanged("IsCheckedSpectrumAnalyzer");

                    this.IsCheckedGeneralState();
                }
            }

        }

        /// <summary>
        /// General child, bit 0x10 of lockGeneral.
        /// </summary>
        private bool isCheckedLoadsettings = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedLoadsettings
        {
            get
            {
                return this.isCheckedLoadsettings;
            }
            set
            {
                if ( isCheckedLoadsettings != value )
                {
                    this.isCheckedLoadsettings = value;
                    this.RaisePropertyChanged("IsCheckedLoadsettings");

                    this.IsCheckedGeneralState();
                }
            }

        }

        /// <summary>
        /// General child, bit 0x20 of lockGeneral, the highest General bit.
        /// </summary>
        private bool isCheckedDanteAudioMonitoring = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedDanteAudioMonitoring
        {
            get
            {
                return this.isCheckedDanteAudioMonitoring;
            }
            set
            {
                if ( isCheckedDanteAudioMonitoring != value )
                {
                    this.isCheckedDanteAudioMonitoring = value;
                    this.RaisePropertyChanged("IsCheckedDanteAudioMonitoring");

                    this.IsCheckedGeneralState();
                }
            }

        }

        /// <summary>
        /// Saves the current children into lockGeneral first, then derives the parent: all six true
        /// gives true, all false gives false, and any mix gives null. Saving first matters because
        /// setting the parent to null calls RecoverIsCheckedGeneralState, which then restores
        /// exactly the current children, so nothing changes. Returns at once while lockDelegate is
        /// raised.
        /// </summary>
        public void IsCheckedGeneralState()
        {
            if ( false == this.lockDelegate )
            {
                this.SaveIsCheckedGeneralState();

                // Example: with PairingWizard and Loadsettings checked and the rest not, both
                // tests fail, so the parent becomes null and lockGeneral holds 0x01 | 0x10 = 0x11.
                if (   true == this.IsCheckedPairingWizard
                    && true == this.IsCheckedChannelPlanAdviser
                    && true == this.IsCheckedGroupControlSettings
                    && true == this.IsCheckedDanteAudioMonitoring
                    && true == this.IsCheckedSpectrumAnalyzer
                    && true == this.IsCheckedLoadsettings )
                {
                    this.IsCheckedGeneral = true;
                }
                else if (   false == this.IsCheckedPairingWizard
                         && false == this.IsCheckedChannelPlanAdviser
                         && false == this.IsCheckedGroupControlSettings
                         && false == this.IsCheckedDanteAudioMonitoring
                         && false == this.IsCheckedSpectrumAnalyzer
                         && false == this.IsCheckedLoadsettings )
                {
                    this.IsCheckedGeneral = false;
                }
                else
                {
                    this.IsCheckedGeneral = null;
                }
            }
        }

        /// <summary>
        /// One bit per General child, shifted from 0x01, giving bits 0 to 5 in declaration order.
        /// </summary>
        private static readonly int MASK_GENERAL_BASE = 0x01;
        private static readonly int MASK_GENERAL_PairingWizard = MASK_GENERAL_BASE;
        private static readonly int MASK_GENERAL_ChannelPlanAdviser = MASK_GENERAL_BASE << 1;
        private static readonly int MASK_GENERAL_GroupControlSettings = MASK_GENERAL_BASE << 2;
        private static readonly int MASK_GENERAL_SpectrumAnalyzer = MASK_GENERAL_BASE << 3;
        private static readonly int MASK_GENERAL_Loadsettings = MASK_GENERAL_BASE << 4;
        private static readonly int MASK_GENERAL_DanteAudioMonitoring = MASK_GENERAL_BASE << 5;
        /// <summary>
        /// All six General bits, 0x3F (63). RecoverIsCheckedGeneralState compares the saved mask
        /// against this value.
        /// </summary>
        private static readonly int MASK_GENERAL_ALL = 
            MASK_GENERAL_PairingWizard
            | MASK_GENERAL_ChannelPlanAdviser
            | MASK_GENERAL_GroupControlSettings
            | MASK_GENERAL_SpectrumAnalyzer
            | MASK_GENERAL_Loadsettings
            | MASK_GENERAL_DanteAudioMonitoring;

        /// <summary>
        /// Rebuilds lockGeneral from zero, so unchecked children leave their bits clear. For
        /// example, only ChannelPlanAdviser and SpectrumAnalyzer checked gives 0x02 | 0x08 = 0x0A.
        /// </summary>
        public void SaveIsCheckedGeneralState()
        {
            int newLockState = 0;

            if ( true == this.IsCheckedPairingWizard )          newLockState |= MASK_GENERAL_PairingWizard;
            if ( true == this.IsCheckedChannelPlanAdviser )     newLockState |= MASK_GENERAL_ChannelPlanAdviser;
            if ( true == this.IsCheckedGroupControlSettings )   newLockState |= MASK_GENERAL_GroupControlSettings;
            if ( true == this.IsCheckedSpectrumAnalyzer )       newLockState |= MASK_GENERAL_SpectrumAnalyzer;
            if ( true == this.IsCheckedLoadsettings )           newLockState |= MASK_GENERAL_Loadsettings;
            if ( true == this.IsCheckedDanteAudioMonitoring )   newLockState |= MASK_GENERAL_DanteAudioMonitoring;

            this.lockGeneral = newLockState;
        }

        /// <summary>
        /// Called when the General parent becomes null. It restores each child from the saved bits;
        /// for example, 0x0A sets ChannelPlanAdviser and SpectrumAnalyzer true and the other four
        /// false.
        /// </summary>
        public void RecoverIsCheckedGeneralState()
        {
            int lockState = this.lockGeneral;

            // A full mask (0x3F) would restore every child checked while the parent reads null. So
            // the parent is set to false instead, which unchecks all six children through the
            // false branch of its setter; the return then skips the per-child restore.
            if ( MASK_GENERAL_ALL == lockState )
            {
                this.IsCheckedGeneral = false;
                return;
            }

            // Each assignment goes through the child setter, so a changed child recomputes the
            // parent, and the parent setter's equality guard stops the cycle once the value
            // settles.
            this.IsCheckedPairingWizard        = ( lockState & MASK_GENERAL_PairingWizard       ) != 0 ? true : false;
            this.IsCheckedChannelPlanAdviser   = ( lockState & MASK_GENERAL_ChannelPlanAdviser  ) != 0 ? true : false;
            this.IsCheckedGroupControlSettings = ( lockState & MASK_GENERAL_GroupControlSettings) != 0 ? true : false;
            this.IsCheckedSpectrumAnalyzer     = ( lockState & MASK_GENERAL_SpectrumAnalyzer    ) != 0 ? true : false;
            this.IsCheckedLoadsettings         = ( lockState & MASK_GENERAL_Loadsettings        ) != 0 ? true : false;
            this.IsCheckedDanteAudioMonitoring = ( lockState & MASK_GENERAL_DanteAudioMonitoring) != 0 ? true : false;
        }

        #endregion General Checkbox


        #region PB Checkbox

        /// <summary>
        /// Three-state parent for the eleven PB children, with the same true, false and null rule
        /// as the other groups.
        /// </summary>
        private bool? isCheckedPB = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool? IsCheckedPB
        {
            get
            {
                return this.isCheckedPB;
            }
            set
            {
                // Guard against re-entry from child recomputation that assigns an unchanged value.
                if ( isCheckedPB != value )
                {
                    this.isCheckedPB = value;

                    // Reads the field just stored. true or false is pushed to every PB child under
                    // lockDelegate, so no child recomputes the parent during the push.
                    if ( true == isCheckedPB )
                    {
                        this.lockDelegate = true;
                        this.SettingPBIsCheckedValue(true);
                    }
                    else if ( false == isCheckedPB )
                    {
                        this.lockDelegate = true;
                        this.SettingPBIsCheckedValue(false);
                    }
                    else
                    {
                        // Null restores the PB children from lockPB, with child recomputation
                        // still active.
                        this.RecoverIsCheckedPBState();
                    }
                    // Cleared on every path so later PB child clicks recompute the parent again.
                    this.lockDelegate = false;

                    this.RaisePropertyChanged("IsCheckedPB");
                    // A PB change can matter on its own: when the other five parents are false, PB
                    // decides whether OK is enabled.
                    UpdateSettingLockOKEnabled();
                }
            }

        }

        /// <summary>
        /// PB child, bit 0x001 of lockPB.
        /// </summary>
        private bool isCheckedBaseUnitType = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedBaseUnitType
        {
            get
            {
                return this.isCheckedBaseUnitType;
            }
            set
            {
                if ( isCheckedBaseUnitType != value )
                {
                    this.isCheckedBaseUnitType = value;
                    this.RaisePropertyChanged("IsCheckedBaseUnitType");
                    // Recomputes the PB parent unless a parent-driven push is in progress.
                    this.IsCheckedPBState();
                }
            }
        }

        /// <summary>
        /// PB child, bit 0x002 of lockPB.
        /// </summary>
        private bool isCheckedPBName = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedPBName
        {
            get
            {
                return this.isCheckedPBName;
            }
            set
            {
                if ( isCheckedPBName != value )
                {
                    this.isCheckedPBName = value;
                    this.RaisePropertyChanged("IsCheckedPBName");
                    this.IsCheckedPBState();
                }
            }

        }

        /// <summary>
        /// PB child, bit 0x004 of lockPB.
        /// </summary>
        private bool isCheckedPBANTATTa = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedPBANTATTa
        {
            get
            {
                return this.isCheckedPBANTATTa;
            }
            set
            {
                if ( isCheckedPBANTATTa != value )
                {
                    this.isCheckedPBANTATTa = value;
                    this.RaisePropertyChanged("IsCheckedPBANTATTa");
                    this.IsCheckedPBState();
                }
            }

        }

        /// <summary>
        /// PB child, bit 0x008 of lockPB.
        /// </summary>
        private bool isCheckedPBANTATTb = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedPBANTATTb
        {
            get
            {
                return this.isCheckedPBANTATTb;
            }
            set
            {
                if ( isCheckedPBANTATTb != value )
                {
                    this.isCheckedPBANTATTb = value;
                    this.RaisePropertyChanged("IsCheckedPBANTATTb");
                    this.IsCheckedPBState();
                }
            }

        }

        /// <summary>
        /// PB child, bit 0x010 of lockPB.
        /// </summary>
        private bool isCheckedPBANTDCOutput = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedPBANTDCOutput
        {
            get
            {
                return this.isCheckedPBANTDCOutput;
            }
            set
            {
                if ( isCheckedPBANTDCOutput != value )
                {
                    this.isCheckedPBANTDCOutput = value;
                    this.RaisePropertyChanged("IsCheckedPBANTDCOutput");
                    this.IsCheckedPBState();
                }
            }

        }

        /// <summary>
        /// PB child, bit 0x020 of lockPB.
        /// </summary>
        private bool isCheckedAnalogOUTLevel = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedAnalogOUTLevel
        {
            get
            {
                return this.isCheckedAnalogOUTLevel;
            }
            set
            {
                if ( isCheckedAnalogOUTLevel != value )
                {
                    this.isCheckedAnalogOUTLevel = value;
                    this.RaisePropertyChanged("IsCheckedAnalogOUTLevel");
                    this.IsCheckedPBState();
                }
            }

        }

        /// <summary>
        /// PB child, bit 0x040 of lockPB.
        /// </summary>
        private bool isCheckedAesEbuLevel = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedAesEbuLevel
        {
            get
            {
                return this.isCheckedAesEbuLevel;
            }
            set
            {
                if ( isCheckedAesEbuLevel != value )
                {
                    this.isCheckedAesEbuLevel = value;
                    this.RaisePropertyChanged("IsCheckedAesEbuLevel");
                    this.IsCheckedPBState();
                }
            }

        }

        /// <summary>
        /// PB child, bit 0x080 of lockPB.
        /// </summary>
        private bool isCheckedPBSyncSource = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedPBSyncSource
        {
            get
            {
                return this.isCheckedPBSyncSource;
            }
            set
            {
                if ( isCheckedPBSyncSource != value )
                {
                    this.isCheckedPBSyncSource = value;
                    this.RaisePropertyChanged("IsCheckedPBSyncSource");
                    this.IsCheckedPBState();
                }
            }

        }

        /// <summary>
        /// PB child, bit 0x100 of lockPB.
        /// </summary>
        private bool isCheckedPhonesOutput = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedPhonesOutput
        {
            get
            {
                return this.isCheckedPhonesOutput;
            }
            set
            {
                if ( isCheckedPhonesOutput != value )
                {
                    this.isCheckedPhonesOutput = value;
                    this.RaisePropertyChanged("IsCheckedPhonesOutput");
                    this.IsCheckedPBState();
                }
            }

        }

        /// <summary>
        /// PB child, bit 0x200 of lockPB.
        /// </summary>
        private bool isCheckedPBAlertFunction = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedPBAlertFunction
        {
            get
            {
                return this.isCheckedPBAlertFunction;
            }
            set
            {
                if ( isCheckedPBAlertFunction != value )
                {
                    this.isCheckedPBAlertFunction = value;
                    this.RaisePropertyChanged("IsCheckedPBAlertFunction");
                    this.IsCheckedPBState();
                }
            }

        }

        /// <summary>
        /// PB child, bit 0x400 of lockPB, the highest PB bit.
        /// </summary>
        private bool isCheckedPBQLAlertSENS = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedPBQLAlertSENS
        {
            get
            {
                return this.isCheckedPBQLAlertSENS;
            }
            set
            {
                if ( isCheckedPBQLAlertSENS != value )
                {
                    this.isCheckedPBQLAlertSENS = value;
                    this.RaisePropertyChanged("IsCheckedPBQLAlertSENS");
                    this.IsCheckedPBState();
                }
            }
        }
        
        /// <summary>
        /// Saves the PB children into lockPB first, then sets the parent to true if all eleven are
        /// checked, false if none are, and null otherwise. Saving before setting null makes the
        /// resulting Recover call restore the current children unchanged. It does nothing while
        /// lockDelegate is raised.
        /// </summary>
        public void IsCheckedPBState()
        {
            if ( false == this.lockDelegate )
            {
                this.SaveIsCheckedPBState();

                // Example: all checked except PhonesOutput fails the all-true test and the
                // all-false test, so the parent becomes null and lockPB is 0x7FF without bit
                // 0x100, which is 0x6FF.
                if (   true == this.IsCheckedBaseUnitType
                    && true == this.IsCheckedPBName
                    && true == this.IsCheckedPBANTATTa
                    && true == this.IsCheckedPBANTATTb
                    && true == this.IsCheckedPBANTDCOutput
                    && true == this.IsCheckedAnalogOUTLevel
                    && true == this.IsCheckedAesEbuLevel
                    && true == this.IsCheckedPBSyncSource
                    && true == this.IsCheckedPhonesOutput
                    && true == this.IsCheckedPBAlertFunction
                    && true == this.IsCheckedPBQLAlertSENS )
                {
                    this.IsCheckedPB = true;
                }
                else if 
                  (    false == this.IsCheckedBaseUnitType
                    && false == this.IsCheckedPBName
                    && false == this.IsCheckedPBANTATTa
                    && false == this.IsCheckedPBANTATTb
                    && false == this.IsCheckedPBANTDCOutput
                    && false == this.IsCheckedAnalogOUTLevel
                    && false == this.IsCheckedAesEbuLevel
                    && false == this.IsCheckedPBSyncSource
                    && false == this.IsCheckedPhonesOutput
                    && false == this.IsCheckedPBAlertFunction
                    && false == this.IsCheckedPBQLAlertSENS )
                {
                    this.IsCheckedPB = false;
                }
                else
                {
                    this.IsCheckedPB = null;
                }
            }
        }

        /// <summary>
        /// One bit per PB child, shifted from 0x01, giving bits 0 to 10 in declaration order.
        /// </summary>
        private static readonly int MASK_PB_BASE = 0x01;
        private static readonly int MASK_PB_BaseUnitType = MASK_PB_BASE;
        private static readonly int MASK_PB_PBName = MASK_PB_BASE << 1;
        private static readonly int MASK_PB_PBANTATTa = MASK_PB_BASE << 2;
        private static readonly int MASK_PB_PBANTATTb = MASK_PB_BASE << 3;
        private static readonly int MASK_PB_PBANTDCOutput = MASK_PB_BASE << 4;
        private static readonly int MASK_PB_AnalogOUTLevel = MASK_PB_BASE << 5;
        private static readonly int MASK_PB_AesEbuLevel = MASK_PB_BASE << 6;
        private static readonly int MASK_PB_PBSyncSource = MASK_PB_BASE << 7;
        private static readonly int MASK_PB_PhonesOutput = MASK_PB_BASE << 8;
        private static readonly int MASK_PB_PBAlertFunction = MASK_PB_BASE << 9;
        private static readonly int MASK_PB_PBQLAlertSENS = MASK_PB_BASE << 10;
        /// <summary>
        /// All eleven PB bits, 0x7FF (2047). A saved mask equal to this makes
        /// RecoverIsCheckedPBState clear the group instead of restoring it.
        /// </summary>
        private static readonly int MASK_PB_ALL = 
            MASK_PB_BaseUnitType
            | MASK_PB_PBName
            | MASK_PB_PBANTATTa
            | MASK_PB_PBANTATTb
            | MASK_PB_PBANTDCOutput
            | MASK_PB_AnalogOUTLevel
            | MASK_PB_AesEbuLevel
            | MASK_PB_PBSyncSource
            | MASK_PB_PhonesOutput
            | MASK_PB_PBAlertFunction
            | MASK_PB_PBQLAlertSENS;

        /// <summary>
        /// Rebuilds lockPB from zero on each call. Each checked child adds its bit, so the mask
        /// always reflects the checkboxes at the moment of the call.
        /// </summary>
        public void SaveIsCheckedPBState()
        {
            int newLockState = 0;

            if ( true == this.IsCheckedBaseUnitType )   newLockState |= MASK_PB_BaseUnitType;
            if ( true == this.IsCheckedPBName )         newLockState |= MASK_PB_PBName;
            if ( true == this.IsCheckedPBANTATTa )      newLockState |= MASK_PB_PBANTATTa;
            if ( true == this.IsCheckedPBANTATTb )      newLockState |= MASK_PB_PBANTATTb;
            if ( true == this.IsCheckedPBANTDCOutput )  newLockState |= MASK_PB_PBANTDCOutput;
            if ( true == this.IsCheckedAnalogOUTLevel ) newLockState |= MASK_PB_AnalogOUTLevel;
            if ( true == this.IsCheckedAesEbuLevel )    newLockState |= MASK_PB_AesEbuLevel;
            if ( true == this.IsCheckedPBSyncSource )   newLockState |= MASK_PB_PBSyncSource;
            if ( true == this.IsCheckedPhonesOutput )   newLockState |= MASK_PB_PhonesOutput;
            if ( true == this.IsCheckedPBAlertFunction) newLockState |= MASK_PB_PBAlertFunction;
            if ( true == this.IsCheckedPBQLAlertSENS )  newLockState |= MASK_PB_PBQLAlertSENS;

            this.lockPB = newLockState;
        }

        /// <summary>
        /// Called when the PB parent becomes null, to put the children back to the last saved mixed
        /// selection.
        /// </summary>
        public void RecoverIsCheckedPBState()
        {
            int lockState = this.lockPB;

            // A full mask would restore all eleven children checked under a null parent, so the
            // parent goes false instead, unchecking every PB child, and the per-child restore is
            // skipped.
            if ( MASK_PB_ALL == lockState )
            {
                this.IsCheckedPB = false;
                return;
            }

            // Each child setter fires only on a real change, and each such change recomputes the
            // parent, which the parent's equality guard keeps from looping.
            this.IsCheckedBaseUnitType   = ( MASK_PB_BaseUnitType   & lockState ) != 0 ? true : false;
            this.IsCheckedPBName         = ( MASK_PB_PBName         & lockState ) != 0 ? true : false;
            this.IsCheckedPBANTATTa      = ( MASK_PB_PBANTATTa      & lockState ) != 0 ? true : false;
            this.IsCheckedPBANTATTb      = ( MASK_PB_PBANTATTb      & lockState ) != 0 ? true : false;
            this.IsCheckedPBANTDCOutput  = ( MASK_PB_PBANTDCOutput  & lockState ) != 0 ? true : false;
            this.IsCheckedAnalogOUTLevel = ( MASK_PB_AnalogOUTLevel & lockState ) != 0 ? true : false;
            this.IsCheckedAesEbuLevel    = ( MASK_PB_AesEbuLevel    & lockState ) != 0 ? true : false;
            this.IsCheckedPBSyncSource   = ( MASK_PB_PBSyncSource   & lockState ) != 0 ? true : false;
            this.IsCheckedPhonesOutput   = ( MASK_PB_PhonesOutput   & lockState ) != 0 ? true : false;
            this.IsCheckedPBAlertFunction= ( MASK_PB_PBAlertFunction& lockState ) != 0 ? true : false;
            this.IsCheckedPBQLAlertSENS  = ( MASK_PB_PBQLAlertSENS  & lockState ) != 0 ? true : false;
        }

        #endregion PB Checkbox


        #region Utility Checkbox
        
        /// <summary>
        /// Three-state parent for the nineteen Utility children.
        /// </summary>
        private bool? isCheckedUtility = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool? IsCheckedUtility
        {
            get
            {
                return this.isCheckedUtility;
            }
            set
            {
                // Equality guard that stops re-entry when a child recomputation assigns the same
                // value.
                if ( isCheckedUtility != value )
                {
                    this.isCheckedUtility = value;

                    // true or false is pushed to every Utility child while lockDelegate keeps the
                    // children from recomputing this parent.
                    if ( true == isCheckedUtility )
                    {
                        this.lockDelegate = true;
                        this.SettingUtilityIsCheckedValue(true);
                    }
                    else if ( false == isCheckedUtility )
                    {
                        this.lockDelegate = true;
                        this.SettingUtilityIsCheckedValue(false);
                    }
                    else
                    {
                        // Null restores the Utility children from lockUtility; those changes still
                        // recompute the parent.
                        this.RecoverIsCheckedUtilityState();
                    }
                    // Cleared on every path so later Utility child clicks recompute the parent
                    // again.
                    this.lockDelegate = false;

                    this.RaisePropertyChanged("IsCheckedUtility");
                    // Re-checks OK enablement after the Utility parent changes.
                    UpdateSettingLockOKEnabled();
                }
            }
        }

        /// <summary>
        /// Utility child, bit 0x1 of lockUtility.
        /// </summary>
        private bool isCheckedReceiverType = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedReceiverType
        {
            get
            {
                return this.isCheckedReceiverType;
            }
            set
            {
                if ( isCheckedReceiverType != value )
                {
                    this.isCheckedReceiverType = value;
                    this.RaisePropertyChanged("IsCheckedReceiverType");
                    // Recomputes the Utility parent unless a parent-driven push is in progress.
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x2 of lockUtility.
        /// </summary>
        private bool isCheckedReceiverModel = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedReceiverModel
        {
            get
            {
                return this.isCheckedReceiverModel;
            }
            set
            {
                if ( isCheckedReceiverModel != value )
                {
                    this.isCheckedReceiverModel = value;
                    this.RaisePropertyChanged("IsCheckedReceiverModel");
                    this.IsCheckedUtilityState();
                }
            }
        }

        /// <summary>
        /// Utility child, bit 0x4 of lockUtility.
        /// </summary>
        private bool isCheckedReceiverName = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedReceiverName
        {
            get
            {
                return this.isCheckedReceiverName;
            }
            set
            {
                if ( isCheckedReceiverName != value )
                {
                    this.isCheckedReceiverName = value;
                    this.RaisePropertyChanged("IsCheckedReceiverName");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x10 of lockUtility; bit 0x08 belongs to no Utility item.
        /// </summary>
        private bool isCheckedDanteID = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedDanteID
        {
            get
            {
                return this.isCheckedDanteID;
            }
            set
            {
                if ( isCheckedDanteID != value )
                {
                    this.isCheckedDanteID = value;
                    this.RaisePropertyChanged("IsCheckedDanteID");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x20 of lockUtility.
        /// </summary>
        private bool isCheckedBandBlock = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedBandBlock
        {
            get
            {
                return this.isCheckedBandBlock;
            }
            set
            {
                if ( isCheckedBandBlock != value )
                {
                    this.isCheckedBandBlock = value;
                    this.RaisePropertyChanged("IsCheckedBandBlock");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x40 of lockUtility.
        /// </summary>
        private bool isCheckedUtilityBand = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedUtilityBand
        {
            get
            {
                return this.isCheckedUtilityBand;
            }
            set
            {
                if ( isCheckedUtilityBand != value )
                {
                    this.isCheckedUtilityBand = value;
                    this.RaisePropertyChanged("IsCheckedUtilityBand");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x80 of lockUtility.
        /// </summary>
        private bool isCheckedRxANTATTa = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedRxANTATTa
        {
            get
            {
                return this.isCheckedRxANTATTa;
            }
            set
            {
                if ( isCheckedRxANTATTa != value )
                {
                    this.isCheckedRxANTATTa = value;
                    this.RaisePropertyChanged("IsCheckedRxANTATTa");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x100 of lockUtility.
        /// </summary>
        private bool isCheckedRxANTATTb = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedRxANTATTb
        {
            get
            {
                return this.isCheckedRxANTATTb;
            }
            set
            {
                if ( isCheckedRxANTATTb != value )
                {
                    this.isCheckedRxANTATTb = value;
                    this.RaisePropertyChanged("IsCheckedRxANTATTb");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x200 of lockUtility.
        /// </summary>
        private bool isCheckedRxANTATTc = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedRxANTATTc
        {
            get
            {
                return this.isCheckedRxANTATTc;
            }
            set
            {
                if ( isCheckedRxANTATTc != value )
                {
                    this.isCheckedRxANTATTc = value;
                    this.RaisePropertyChanged("IsCheckedRxANTATTc");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x400 of lockUtility.
        /// </summary>
        private bool isCheckedRxANTATTd = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedRxANTATTd
        {
            get
            {
                return this.isCheckedRxANTATTd;
            }
            set
            {
                if ( isCheckedRxANTATTd != value )
                {
                    this.isCheckedRxANTATTd = value;
                    this.RaisePropertyChanged("IsCheckedRxANTATTd");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x800 of lockUtility.
        /// </summary>
        private bool isCheckedRxANTDCOutput = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedRxANTDCOutput
        {
            get
            {
                return this.isCheckedRxANTDCOutput;
            }
            set
            {
                if ( isCheckedRxANTDCOutput != value )
                {
                    this.isCheckedRxANTDCOutput = value;
                    this.RaisePropertyChanged("IsCheckedRxANTDCOutput");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x1000 of lockUtility.
        /// </summary>
        private bool isCheckedDiversity = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedDiversity
        {
            get
            {
                return this.isCheckedDiversity;
            }
            set
            {
                if ( isCheckedDiversity != value )
                {
                    this.isCheckedDiversity = value;
                    this.RaisePropertyChanged("IsCheckedDiversity");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x2000 of lockUtility.
        /// </summary>
        private bool isCheckedMonitorMode = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedMonitorMode
        {
            get
            {
                return this.isCheckedMonitorMode;
            }
            set
            {
                if ( isCheckedMonitorMode != value )
                {
                    this.isCheckedMonitorMode = value;
                    this.RaisePropertyChanged("IsCheckedMonitorMode");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x4000 of lockUtility.
        /// </summary>
        private bool isCheckedRxSyncSource = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedRxSyncSource
        {
            get
            {
                return this.isCheckedRxSyncSource;
            }
            set
            {
                if ( isCheckedRxSyncSource != value )
                {
                    this.isCheckedRxSyncSource = value;
                    this.RaisePropertyChanged("IsCheckedRxSyncSource");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x8000 of lockUtility.
        /// </summary>
        private bool isCheckedDelayAdjust = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedDelayAdjust
        {
            get
            {
                return this.isCheckedDelayAdjust;
            }
            set
            {
                if ( isCheckedDelayAdjust != value )
                {
                    this.isCheckedDelayAdjust = value;
                    this.RaisePropertyChanged("IsCheckedDelayAdjust");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x10000 of lockUtility.
        /// </summary>
        private bool isCheckedSuboutSelect = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedSuboutSelect
        {
            get
            {
                return this.isCheckedSuboutSelect;
            }
            set
            {
                if ( isCheckedSuboutSelect != value )
                {
                    this.isCheckedSuboutSelect = value;
                    this.RaisePropertyChanged("IsCheckedSuboutSelect");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x20000 of lockUtility.
        /// </summary>
        private bool isCheckedRxAlertfunction = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedRxAlertfunction
        {
            get
            {
                return this.isCheckedRxAlertfunction;
            }
            set
            {
                if ( isCheckedRxAlertfunction != value )
                {
                    this.isCheckedRxAlertfunction = value;
                    this.RaisePropertyChanged("IsCheckedRxAlertfunction");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x40000 of lockUtility.
        /// </summary>
        private bool isCheckedRxQLAlertSENS = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedRxQLAlertSENS
        {
            get
            {
                return this.isCheckedRxQLAlertSENS;
            }
            set
            {
                if ( isCheckedRxQLAlertSENS != value )
                {
                    this.isCheckedRxQLAlertSENS = value;
                    this.RaisePropertyChanged("IsCheckedRxQLAlertSENS");
                    this.IsCheckedUtilityState();
                }
            }

        }

        /// <summary>
        /// Utility child, bit 0x80000 of lockUtility, the highest Utility bit.
        /// </summary>
        private bool isCheckedRxLock = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedRxLock
        {
            get
            {
                return this.isCheckedRxLock;
            }
            set
            {
                if ( isCheckedRxLock != value )
                {
                    this.isCheckedRxLock = value;
                    this.RaisePropertyChanged("IsCheckedRxLock");
                    this.IsCheckedUtilityState();
                }
            }

        }
        
        /// <summary>
        /// Saves the nineteen Utility children into lockUtility, then sets the parent to true if
        /// all are checked, false if none are, and null for any mix. The save comes first so the
        /// Recover call triggered by null restores the same selection and changes nothing. It is
        /// skipped while lockDelegate is raised.
        /// </summary>
        public void IsCheckedUtilityState()
        {
            if ( false == this.lockDelegate )
            {
                this.SaveIsCheckedUtilityState();

                // Example: only RxLock unchecked fails both tests, so the parent becomes null and
                // lockUtility is 0xFFFF7 without 0x80000, which is 0x7FFF7.
                if (   true == this.IsCheckedReceiverType
                    && true == this.IsCheckedReceiverModel
                    && true == this.IsCheckedReceiverName
                    && true == this.IsCheckedDanteID
                    && true == this.IsCheckedBandBlock
                    && true == this.IsCheckedUtilityBand
                    && true == this.IsCheckedRxANTATTa
                    && true == this.IsCheckedRxANTATTb
                    && true == this.IsCheckedRxANTATTc
                    && true == this.IsCheckedRxANTATTd
                    && true == this.IsCheckedRxANTDCOutput
                    && true == this.IsCheckedDiversity
                    && true == this.IsCheckedMonitorMode
                    && true == this.IsCheckedRxSyncSource
                    && true == this.IsCheckedDelayAdjust
                    && true == this.IsCheckedSuboutSelect
                    && true == this.IsCheckedRxAlertfunction
                    && true == this.IsCheckedRxQLAlertSENS
                    && true == this.IsCheckedRxLock )
                {
                    this.IsCheckedUtility = true;
                }
                else if (   false == this.IsCheckedReceiverType 
                         && false == this.IsCheckedReceiverModel
                         && false == this.IsCheckedReceiverName
                         && false == this.IsCheckedDanteID
                         && false == this.IsCheckedBandBlock
                         && false == this.IsCheckedUtilityBand
                         && false == this.IsCheckedRxANTATTa
                         && false == this.IsCheckedRxANTATTb
                         && false == this.IsCheckedRxANTATTc
                         && false == this.IsCheckedRxANTATTd
                         && false == this.IsCheckedRxANTDCOutput
                         && false == this.IsCheckedDiversity
                         && false == this.IsCheckedMonitorMode
                         && false == this.IsCheckedRxSyncSource
                         && false == this.IsCheckedDelayAdjust
                         && false == this.IsCheckedSuboutSelect
                         && false == this.IsCheckedRxAlertfunction
                         && false == this.IsCheckedRxQLAlertSENS
                         && false == this.IsCheckedRxLock )
                {
                    this.IsCheckedUtility = false;
                }
                else
                {
                    this.IsCheckedUtility = null;
                }
            }
        }

        /// <summary>
        /// Utility bits skip position 3: ReceiverName uses shift 2 and DanteID shift 4, so from
        /// DanteID on, each bit sits one position above the item's place in the list.
        /// </summary>
        private static readonly int MASK_UTILITY_BASE = 0x01;
        private static readonly int MASK_UTILITY_ReceiverType = MASK_UTILITY_BASE;
        private static readonly int MASK_UTILITY_ReceiverModel = MASK_UTILITY_BASE << 1;
        private static readonly int MASK_UTILITY_ReceiverName = MASK_UTILITY_BASE << 2;
        private static readonly int MASK_UTILITY_DanteID = MASK_UTILITY_BASE << 4;
        private static readonly int MASK_UTILITY_BandBlock = MASK_UTILITY_BASE << 5;
        private static readonly int MASK_UTILITY_UtilityBand = MASK_UTILITY_BASE << 6;
        private static readonly int MASK_UTILITY_RxANTATTa = MASK_UTILITY_BASE << 7;
        private static readonly int MASK_UTILITY_RxANTATTb = MASK_UTILITY_BASE << 8;
        private static readonly int MASK_UTILITY_RxANTATTc = MASK_UTILITY_BASE << 9;
        private static readonly int MASK_UTILITY_RxANTATTd = MASK_UTILITY_BASE << 10;
        private static readonly int MASK_UTILITY_RxANTDCOutput = MASK_UTILITY_BASE << 11;
        /// <summary> Mask value for DIVERSITY </summary>
        private static readonly int MASK_UTILITY_Diversity = MASK_UTILITY_BASE << 12;
        /// <summary> Mask value for MONITOR MODE </summary>
        private static readonly int MASK_UTILITY_MonitorMode = MASK_UTILITY_BASE << 13;
        /// <summary> Mask value for RX SYNC SOURCE </summary>
        private static readonly int MASK_UTILITY_RxSyncSource = MASK_UTILITY_BASE << 14;
        /// <summary> Mask value for DELAY ADJUST </summary>
        private static readonly int MASK_UTILITY_DelayAdjust = MASK_UTILITY_BASE << 15;
        /// <summary> Mask value for SUBOUT SELECT </summary>
        private static readonly int MASK_UTILITY_SuboutSelect = MASK_UTILITY_BASE << 16;
        /// <summary> Mask value for RX ALERT FUNCTION </summary>
        private static readonly int MASK_UTILITY_RxAlertfunction = MASK_UTILITY_BASE << 17;
        /// <summary> Mask value for RX QL ALERT SENS </summary>
        private static readonly int MASK_UTILITY_RxQLAlertSENS = MASK_UTILITY_BASE << 18;
        /// <summary> Mask value for RX LOCK </summary>
        private static readonly int MASK_UTILITY_RxLock = MASK_UTILITY_BASE << 19;
        /// <summary>
        /// All nineteen Utility bits, bits 0 to 2 and 4 to 19, which is 0xFFFF7 (1048567); bit 3 is
        /// clear.
        /// </summary>
        private static readonly int MASK_UTILITY_ALL = 
            MASK_UTILITY_ReceiverType
            | MASK_UTILITY_ReceiverModel
            | MASK_UTILITY_ReceiverName 
            | MASK_UTILITY_DanteID
            | MASK_UTILITY_BandBlock
            | MASK_UTILITY_UtilityBand
            | MASK_UTILITY_RxANTATTa
            | MASK_UTILITY_RxANTATTb
            | MASK_UTILITY_RxANTATTc
            | MASK_UTILITY_RxANTATTd
            | MASK_UTILITY_RxANTDCOutput
            | MASK_UTILITY_Diversity
            | MASK_UTILITY_MonitorMode
            | MASK_UTILITY_RxSyncSource
            | MASK_UTILITY_DelayAdjust
            | MASK_UTILITY_SuboutSelect
            | MASK_UTILITY_RxAlertfunction
            | MASK_UTILITY_RxQLAlertSENS
            | MASK_UTILITY_RxLock;

        /// <summary>
        /// Rebuilds lockUtility from zero. A checked child sets its bit and an unchecked child
        /// leaves it clear, so an all-unchecked group saves 0.
        /// </summary>
        public void SaveIsCheckedUtilityState()
        {
            int newLockState = 0;

            if ( true == this.IsCheckedReceiverType )   newLockState |= MASK_UTILITY_ReceiverType;
            if ( true == this.IsCheckedReceiverModel )  newLockState |= MASK_UTILITY_ReceiverModel;
            if ( true == this.IsCheckedReceiverName )   newLockState |= MASK_UTILITY_ReceiverName;
            if ( true == this.IsCheckedDanteID )        newLockState |= MASK_UTILITY_DanteID;
            if ( true == this.IsCheckedBandBlock )      newLockState |= MASK_UTILITY_BandBlock;
            if ( true == this.IsCheckedUtilityBand )    newLockState |= MASK_UTILITY_UtilityBand;
            if ( true == this.IsCheckedRxANTATTa )      newLockState |= MASK_UTILITY_RxANTATTa;
            if ( true == this.IsCheckedRxANTATTb )      newLockState |= MASK_UTILITY_RxANTATTb;
            if ( true == this.IsCheckedRxANTATTc )      newLockState |= MASK_UTILITY_RxANTATTc;
            if ( true == this.IsCheckedRxANTATTd )      newLockState |= MASK_UTILITY_RxANTATTd;
            if ( true == this.IsCheckedRxANTDCOutput )  newLockState |= MASK_UTILITY_RxANTDCOutput;
            if ( true == this.IsCheckedDiversity )      newLockState |= MASK_UTILITY_Diversity;
            if ( true == this.IsCheckedMonitorMode )    newLockState |= MASK_UTILITY_MonitorMode;
            if ( true == this.IsCheckedRxSyncSource )   newLockState |= MASK_UTILITY_RxSyncSource;
            if ( true == this.IsCheckedDelayAdjust )    newLockState |= MASK_UTILITY_DelayAdjust;
            if ( true == this.IsCheckedSuboutSelect )   newLockState |= MASK_UTILITY_SuboutSelect;
            if ( true == this.IsCheckedRxAlertfunction) newLockState |= MASK_UTILITY_RxAlertfunction;
            if ( true == this.IsCheckedRxQLAlertSENS )  newLockState |= MASK_UTILITY_RxQLAlertSENS;
            if ( true == this.IsCheckedRxLock )         newLockState |= MASK_UTILITY_RxLock;

            this.lockUtility = newLockState;
        }

        /// <summary>
        /// Called when the Utility parent becomes null, to put the children back to the last saved
        /// selection.
        /// </summary>
        public void RecoverIsCheckedUtilityState()
        {
            int lockState = this.lockUtility;

            // A full mask would leave all nineteen children checked under a null parent, so the
            // parent is set false instead, unchecking them all, and the restore is skipped.
            if ( MASK_UTILITY_ALL == lockState )
            {
                this.IsCheckedUtility = false;
                return;
            }

            // The restore order follows the mask order. Each changed child recomputes the parent,
            // and the parent's equality guard stops repeated assignments of the same value.
            this.IsCheckedReceiverType   = ( MASK_UTILITY_ReceiverType  & lockState ) != 0 ? true : false;
            this.IsCheckedReceiverModel  = ( MASK_UTILITY_ReceiverModel & lockState ) != 0 ? true : false;
            this.IsCheckedReceiverName   = ( MASK_UTILITY_ReceiverName  & lockState ) != 0 ? true : false;
            this.IsCheckedDanteID        = ( MASK_UTILITY_DanteID       & lockState ) != 0 ? true : false;
            this.IsCheckedBandBlock      = ( MASK_UTILITY_BandBlock     & lockState ) != 0 ? true : false;
            this.IsCheckedUtilityBand    = ( MASK_UTILITY_UtilityBand   & lockState ) != 0 ? true : false;
            this.IsCheckedRxANTATTa      = ( MASK_UTILITY_RxANTATTa     & lockState ) != 0 ? true : false;
            this.IsCheckedRxANTATTb      = ( MASK_UTILITY_RxANTATTb     & lockState ) != 0 ? true : false;
            this.IsCheckedRxANTATTc      = ( MASK_UTILITY_RxANTATTc     & lockState ) != 0 ? true : false;
            this.IsCheckedRxANTATTd      = ( MASK_UTILITY_RxANTATTd     & lockState ) != 0 ? true : false;
            this.IsCheckedRxANTDCOutput  = ( MASK_UTILITY_RxANTDCOutput & lockState ) != 0 ? true : false;
            this.IsCheckedDiversity      = ( MASK_UTILITY_Diversity     & lockState ) != 0 ? true : false;
            this.IsCheckedMonitorMode    = ( MASK_UTILITY_MonitorMode   & lockState ) != 0 ? true : false;
            this.IsCheckedRxSyncSource   = ( MASK_UTILITY_RxSyncSource  & lockState ) != 0 ? true : false;
            this.IsCheckedDelayAdjust    = ( MASK_UTILITY_DelayAdjust   & lockState ) != 0 ? true : false;
            this.IsCheckedSuboutSelect   = ( MASK_UTILITY_SuboutSelect  & lockState ) != 0 ? true : false;
            this.IsCheckedRxAlertfunction= ( MASK_UTILITY_RxAlertfunction&lockState ) != 0 ? true : false;
            this.IsCheckedRxQLAlertSENS  = ( MASK_UTILITY_RxQLAlertSENS & lockState ) != 0 ? true : false;
            this.IsCheckedRxLock         = ( MASK_UTILITY_RxLock        & lockState ) != 0 ? true : false;
        }

        #endregion Utility Checkbox


        #region Receiver Checkbox
        
        /// <summary>
        /// Three-state parent for the thirteen Receiver children.
        /// </summary>
        private bool? isCheckedReceiver = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool? IsCheckedReceiver
        {
            get
            {
                return this.isCheckedReceiver;
            }
            set
            {
                // Equality guard that ends re-entry from child recomputation.
                if ( isCheckedReceiver != value )
                {
                    this.isCheckedReceiver = value;

                    // true or false is pushed to every Receiver child with lockDelegate raised, so
                    // the parent keeps the chosen value.
                    if ( true == isCheckedReceiver )
                    {
                        this.lockDelegate = true;
                        this.SettingReceiverIsCheckedValue(true);
                    }
                    else if ( false == isCheckedReceiver )
                    {
                        this.lockDelegate = true;
                        this.SettingReceiverIsCheckedValue(false);
                    }
                    else
                    {
                        // Null restores the Receiver children from lockReceiver with recomputation
                        // still active.
                        this.RecoverIsCheckedReceiverState();
                    }
                    // Cleared on every path so later Receiver child clicks recompute the parent
                    // again.
                    this.lockDelegate = false;

                    this.RaisePropertyChanged("IsCheckedReceiver");
                    // Re-checks OK enablement after the Receiver parent changes.
                    UpdateSettingLockOKEnabled();
                }
            }

        }

        /// <summary>
        /// Receiver child, bit 0x1 of lockReceiver; its model property is IsLockedBandReceiver.
        /// </summary>
        private bool isCheckedReceiverBand = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedReceiverBand
        {
            get
            {
                return this.isCheckedReceiverBand;
            }
            set
            {
                if ( isCheckedReceiverBand != value )
                {
                    this.isCheckedReceiverBand = value;
                    this.RaisePropertyChanged("IsCheckedReceiverBand");
                    // Recomputes the Receiver parent unless a parent-driven push is in progress.
                    this.IsCheckedReceiverState();
                }
            }

        }

        /// <summary>
        /// Receiver child, bit 0x2 of lockReceiver.
        /// </summary>
        private bool isCheckedGP_CH = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedGP_CH
        {
            get
            {
                return this.isCheckedGP_CH;
            }
            set
            {
                if ( isCheckedGP_CH != value )
                {
                    this.isCheckedGP_CH = value;
                    this.RaisePropertyChanged("IsCheckedGP_CH");
                    this.IsCheckedReceiverState();
                }
            }

        }

        /// <summary>
        /// Receiver child, bit 0x4 of lockReceiver.
        /// </summary>
        private bool isCheckedActiveChannelScan = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedActiveChannelScan
        {
            get
            {
                return this.isCheckedActiveChannelScan;
            }
            set
            {
                if ( isCheckedActiveChannelScan != value )
                {
                    this.isCheckedActiveChannelScan = value;
                    this.RaisePropertyChanged("IsCheckedActiveChannelScan");
                    this.IsCheckedReceiverState();
                }
            }

        }

        /// <summary>
        /// Receiver child, bit 0x8 of lockReceiver.
        /// </summary>
        private bool isCheckedClearChannelScan = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedClearChannelScan
        {
            get
            {
                return this.isCheckedClearChannelScan;
            }
            set
            {
                if ( isCheckedClearChannelScan != value )
                {
                    this.isCheckedClearChannelScan = value;
                    this.RaisePropertyChanged("IsCheckedClearChannelScan");
                    this.IsCheckedReceiverState();
                }
            }

        }

        /// <summary>
        /// Receiver child, bit 0x10 of lockReceiver.
        /// </summary>
        private bool isCheckedEncryption = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedEncryption
        {
            get
            {
                return this.isCheckedEncryption;
            }
            set
            {
                if ( isCheckedEncryption != value )
                {
                    this.isCheckedEncryption = value;
                    this.RaisePropertyChanged("IsCheckedEncryption");
                    this.IsCheckedReceiverState();
                }
            }

        }

        /// <summary>
        /// Receiver child, bit 0x20 of lockReceiver.
        /// </summary>
        private bool isCheckedCodecmode = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedCodecmode
        {
            get
            {
                return this.isCheckedCodecmode;
            }
            set
            {
                if ( isCheckedCodecmode != value )
                {
                    this.isCheckedCodecmode = value;
                    this.RaisePropertyChanged("IsCheckedCodecmode");
                    this.IsCheckedReceiverState();
                }
            }

        }

        /// <summary>
        /// Receiver child, bit 0x40 of lockReceiver.
        /// </summary>
        private bool isCheckedBALOutLevel = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedBALOutLevel
        {
            get
            {
                return this.isCheckedBALOutLevel;
            }
            set
            {
                if ( isCheckedBALOutLevel != value )
                {
                    this.isCheckedBALOutLevel = value;
                    this.RaisePropertyChanged("IsCheckedBALOutLevel");
                    this.IsCheckedReceiverState();
                }
            }

        }

        /// <summary>
        /// Receiver child, bit 0x80 of lockReceiver.
        /// </summary>
        private bool isCheckedMainOutLevel = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedMainOutLevel
        {
            get
            {
                return this.isCheckedMainOutLevel;
            }
            set
            {
                if ( isCheckedMainOutLevel != value )
                {
                    this.isCheckedMainOutLevel = value;
                    this.RaisePropertyChanged("IsCheckedMainOutLevel");
                    this.IsCheckedReceiverState();
                }
            }

        }

        /// <summary>
        /// Receiver child, bit 0x100 of lockReceiver.
        /// </summary>
        private bool isCheckedUNBALOutATT = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedUNBALOutATT
        {
            get
            {
                return this.isCheckedUNBALOutATT;
            }
            set
            {
                if ( isCheckedUNBALOutATT != value )
                {
                    this.isCheckedUNBALOutATT = value;
                    this.RaisePropertyChanged("IsCheckedUNBALOutATT");
                    this.IsCheckedReceiverState();
                }
            }

        }

        /// <summary>
        /// Receiver child, bit 0x200 of lockReceiver.
        /// </summary>
        private bool isCheckedGroundLift = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedGroundLift
        {
            get
            {
                return this.isCheckedGroundLift;
            }
            set
            {
                if ( isCheckedGroundLift != value )
                {
                    this.isCheckedGroundLift = value;
                    this.RaisePropertyChanged("IsCheckedGroundLift");
                    this.IsCheckedReceiverState();
                }
            }

        }

        /// <summary>
        /// Receiver child, bit 0x400 of lockReceiver.
        /// </summary>
        private bool isCheckedAFOutput = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedAFOutput
        {
            get
            {
                return this.isCheckedAFOutput;
            }
            set
            {
                if ( isCheckedAFOutput != value )
                {
                    this.isCheckedAFOutput = value;
                    this.RaisePropertyChanged("IsCheckedAFOutput");
                    this.IsCheckedReceiverState();
                }
            }

        }

        /// <summary>
        /// Receiver child, bit 0x800 of lockReceiver.
        /// </summary>
        private bool isCheckedSearchTX = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedSearchTX
        {
            get
            {
                return this.isCheckedSearchTX;
            }
            set
            {
                if ( isCheckedSearchTX != value )
                {
                    this.isCheckedSearchTX = value;
                    this.RaisePropertyChanged("IsCheckedSearchTX");
                    this.IsCheckedReceiverState();
                }
            }

        }

        /// <summary>
        /// Receiver child, bit 0x1000 of lockReceiver, backed by _isCheckedChannelLabel, which
        /// starts false rather than true.
        /// </summary>
        public bool IsCheckedChannelLabel
        {
            get
            {
                return this._isCheckedChannelLabel;
            }
            set
            {
                if ( this._isCheckedChannelLabel != value )
                {
                    this._isCheckedChannelLabel = value;
                    this.RaisePropertyChanged("IsCheckedChannelLabel");
                    // Recomputes the Receiver parent unless a parent-driven push is in progress.
                    this.IsCheckedReceiverState();
                }
            }

        }

        /// <summary>
        /// Saves the thirteen Receiver children into lockReceiver, then sets the parent to true if
        /// all are checked, false if none are, and null otherwise. The save first lets the null
        /// branch's Recover call restore the current children unchanged. It does nothing while
        /// lockDelegate is raised.
        /// </summary>
        public void IsCheckedReceiverState()
        {
            if ( false == this.lockDelegate )
            {
                this.SaveIsCheckedReceiverState();

                // Example: every other child checked but ChannelLabel still at its false start
                // fails both tests, giving a null parent and a saved mask of 0x0FFF.
                if ( true == this.IsCheckedReceiverBand
                    && true == this.IsCheckedGP_CH
                    && true == this.IsCheckedActiveChannelScan
                    && true == this.IsCheckedClearChannelScan
                    && true == this.IsCheckedEncryption
                    && true == this.IsCheckedCodecmode
                    && true == this.IsCheckedBALOutLevel
                    && true == this.IsCheckedMainOutLevel
                    && true == this.IsCheckedUNBALOutATT
                    && true == this.IsCheckedGroundLift
                    && true == this.IsCheckedAFOutput
                    && true == this.IsCheckedSearchTX
                    && true == this.IsCheckedChannelLabel )
                {
                    this.IsCheckedReceiver = true;
                }
                else if ( false == this.IsCheckedReceiverBand 
                         && false == this.IsCheckedGP_CH
                         && false == this.IsCheckedActiveChannelScan
                         && false == this.IsCheckedClearChannelScan
                         && false == this.IsCheckedEncryption
                         && false == this.IsCheckedCodecmode
                         && false == this.IsCheckedBALOutLevel
                         && false == this.IsCheckedMainOutLevel
                         && false == this.IsCheckedUNBALOutATT
                         && false == this.IsCheckedGroundLift
                         && false == this.IsCheckedAFOutput
                         && false == this.IsCheckedSearchTX
                         && false == this.IsCheckedChannelLabel )
                {
                    this.IsCheckedReceiver = false;
                }
                else
                {
                    this.IsCheckedReceiver = null;
                }
            }
        }

        /// <summary>
        /// One bit per Receiver child, shifted from 0x01, giving bits 0 to 12 in declaration order.
        /// </summary>
        private static readonly int MASK_RECEIVER_BASE = 0x01;
        private static readonly int MASK_RECEIVER_BandReceiver = MASK_RECEIVER_BASE;
        private static readonly int MASK_RECEIVER_GP_CH = MASK_RECEIVER_BASE << 1;
        private static readonly int MASK_RECEIVER_ActiveChannelScan = MASK_RECEIVER_BASE << 2;
        private static readonly int MASK_RECEIVER_ClearChannelScan = MASK_RECEIVER_BASE << 3;
        private static readonly int MASK_RECEIVER_Encryption = MASK_RECEIVER_BASE << 4;
        private static readonly int MASK_RECEIVER_Codecmode = MASK_RECEIVER_BASE << 5;
        private static readonly int MASK_RECEIVER_BALOutLevel = MASK_RECEIVER_BASE << 6;
        private static readonly int MASK_RECEIVER_MainOutLevel = MASK_RECEIVER_BASE << 7;
        private static readonly int MASK_RECEIVER_UNBALOutATT = MASK_RECEIVER_BASE << 8;
        private static readonly int MASK_RECEIVER_GroundLift = MASK_RECEIVER_BASE << 9;
        private static readonly int MASK_RECEIVER_AFOutput = MASK_RECEIVER_BASE << 10;
        private static readonly int MASK_RECEIVER_SearchTX = MASK_RECEIVER_BASE << 11;
        private static readonly int MASK_RECEIVER_ChannelLabel = MASK_RECEIVER_BASE << 12;
        /// <summary>
        /// All thirteen Receiver bits, 0x1FFF (8191), the value that makes
        /// RecoverIsCheckedReceiverState clear the group.
        /// </summary>
        private static readonly int MASK_RECEIVER_ALL = 
            MASK_RECEIVER_BandReceiver
            | MASK_RECEIVER_GP_CH
            | MASK_RECEIVER_ActiveChannelScan
            | MASK_RECEIVER_ClearChannelScan
            | MASK_RECEIVER_Encryption
            | MASK_RECEIVER_Codecmode
            | MASK_RECEIVER_BALOutLevel
            | MASK_RECEIVER_MainOutLevel
            | MASK_RECEIVER_UNBALOutATT
            | MASK_RECEIVER_GroundLift
            | MASK_RECEIVER_AFOutput
            | MASK_RECEIVER_SearchTX
            | MASK_RECEIVER_ChannelLabel;

        /// <summary>
        /// Rebuilds lockReceiver from zero with one bit for each checked Receiver child.
        /// </summary>
        public void SaveIsCheckedReceiverState()
        {
            int newLockState = 0;

            if ( true == this.IsCheckedReceiverBand )      newLockState |= MASK_RECEIVER_BandReceiver;
            if ( true == this.IsCheckedGP_CH )             newLockState |= MASK_RECEIVER_GP_CH;
            if ( true == this.IsCheckedActiveChannelScan ) newLockState |= MASK_RECEIVER_ActiveChannelScan;
            if ( true == this.IsCheckedClearChannelScan )  newLockState |= MASK_RECEIVER_ClearChannelScan;
            if ( true == this.IsCheckedEncryption )        newLockState |= MASK_RECEIVER_Encryption;
            if ( true == this.IsCheckedCodecmode )         newLockState |= MASK_RECEIVER_Codecmode;
            if ( true == this.IsCheckedBALOutLevel )       newLockState |= MASK_RECEIVER_BALOutLevel;
            if ( true == this.IsCheckedMainOutLevel )      newLockState |= MASK_RECEIVER_MainOutLevel;
            if ( true == this.IsCheckedUNBALOutATT )       newLockState |= MASK_RECEIVER_UNBALOutATT;
            if ( true == this.IsCheckedGroundLift )        newLockState |= MASK_RECEIVER_GroundLift;
            if ( true == this.IsCheckedAFOutput )          newLockState |= MASK_RECEIVER_AFOutput;
            if ( true == this.IsCheckedSearchTX )          newLockState |= MASK_RECEIVER_SearchTX;
            if ( true == this.IsCheckedChannelLabel )      newLockState |= MASK_RECEIVER_ChannelLabel;

            this.lockReceiver = newLockState;
        }

        /// <summary>
        /// Called when the Receiver parent becomes null, to restore the last saved Receiver
        /// selection.
        /// </summary>
        public void RecoverIsCheckedReceiverState()
        {
            int lockState = this.lockReceiver;

            // A full mask would leave all children checked under a null parent, so the parent is
            // set false, which unchecks all thirteen, and the restore is skipped.
            if ( MASK_RECEIVER_ALL == lockState )
            {
                this.IsCheckedReceiver = false;
                return;
            }

            // Each changed child recomputes the parent as it is restored; the parent's equality
            // guard stops the cycle once the value is stable.
            this.IsCheckedReceiverBand      = ( MASK_RECEIVER_BandReceiver      & lockState ) != 0 ? true : false;
            this.IsCheckedGP_CH             = ( MASK_RECEIVER_GP_CH             & lockState ) != 0 ? true : false;
            this.IsCheckedActiveChannelScan = ( MASK_RECEIVER_ActiveChannelScan & lockState ) != 0 ? true : false;
            this.IsCheckedClearChannelScan  = ( MASK_RECEIVER_ClearChannelScan  & lockState ) != 0 ? true : false;
            this.IsCheckedEncryption        = ( MASK_RECEIVER_Encryption        & lockState ) != 0 ? true : false;
            this.IsCheckedCodecmode         = ( MASK_RECEIVER_Codecmode         & lockState ) != 0 ? true : false;
            this.IsCheckedBALOutLevel       = ( MASK_RECEIVER_BALOutLevel       & lockState ) != 0 ? true : false;
            this.IsCheckedMainOutLevel      = ( MASK_RECEIVER_MainOutLevel      & lockState ) != 0 ? true : false;
            this.IsCheckedUNBALOutATT       = ( MASK_RECEIVER_UNBALOutATT       & lockState ) != 0 ? true : false;
            this.IsCheckedGroundLift        = ( MASK_RECEIVER_GroundLift        & lockState ) != 0 ? true : false;
            this.IsCheckedAFOutput          = ( MASK_RECEIVER_AFOutput          & lockState ) != 0 ? true : false;
            this.IsCheckedSearchTX          = ( MASK_RECEIVER_SearchTX          & lockState ) != 0 ? true : false;
            this.IsCheckedChannelLabel      = ( MASK_RECEIVER_ChannelLabel      & lockState ) != 0 ? true : false;
        }

        #endregion Receiver Checkbox


        #region Transmitter Checkbox
        
        /// <summary>
        /// Three-state parent for the twelve Transmitter children.
        /// </summary>
        private bool? isCheckedTransmitter = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool? IsCheckedTransmitter
        {
            get
            {
                return this.isCheckedTransmitter;
            }
            set
            {
                // Equality guard that ends re-entry from child recomputation.
                if ( isCheckedTransmitter != value )
                {
                    this.isCheckedTransmitter = value;

                    // true or false is pushed to every Transmitter child while lockDelegate keeps
                    // them from recomputing this parent.
                    if ( true == isCheckedTransmitter )
                    {
                        this.lockDelegate = true;
                        this.SettingTransmitterIsCheckedValue(true);
                    }
                    else if ( false == isCheckedTransmitter )
                    {
                        this.lockDelegate = true;
                        this.SettingTransmitterIsCheckedValue(false);
                    }
                    else
                    {
                        // Null restores the Transmitter children from lockTransmitter with
                        // recomputation still active.
                        this.RecoverIsCheckedTransmitterState();
                    }
                    // Cleared on every path so later Transmitter child clicks recompute the parent
                    // again.
                    this.lockDelegate = false;

                    this.RaisePropertyChanged("IsCheckedTransmitter");
                    // Re-checks OK enablement after the Transmitter parent changes.
                    UpdateSettingLockOKEnabled();
                }
            }

        }

        /// <summary>
        /// Transmitter child, bit 0x1 of lockTransmitter.
        /// </summary>
        private bool isCheckedTransmitterType = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedTransmitterType
        {
            get
            {
                return this.isCheckedTransmitterType;
            }
            set
            {
                if ( isCheckedTransmitterType != value )
                {
                    this.isCheckedTransmitterType = value;
                    this.RaisePropertyChanged("IsCheckedTransmitterType");
                    // Recomputes the Transmitter parent unless a parent-driven push is in
                    // progress.
                    this.IsCheckedTransmitterState();
                }
            }

        }

        /// <summary>
        /// Transmitter child, bit 0x2 of lockTransmitter.
        /// </summary>
        private bool isCheckedTransmitterName = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedTransmitterName
        {
            get
            {
                return this.isCheckedTransmitterName;
            }
            set
            {
                if ( isCheckedTransmitterName != value )
                {
                    this.isCheckedTransmitterName = value;
                    this.RaisePropertyChanged("IsCheckedTransmitterName");
                    this.IsCheckedTransmitterState();
                }
            }

        }

        /// <summary>
        /// Transmitter child, bit 0x4 of lockTransmitter.
        /// </summary>
        private bool isCheckedPowerSave = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedPowerSave
        {
            get
            {
                return this.isCheckedPowerSave;
            }
            set
            {
                if ( isCheckedPowerSave != value )
                {
                    this.isCheckedPowerSave = value;
                    this.RaisePropertyChanged("IsCheckedPowerSave");
                    this.IsCheckedTransmitterState();
                }
            }

        }

        /// <summary>
        /// Transmitter child, bit 0x8 of lockTransmitter.
        /// </summary>
        private bool isCheckedRFPower = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedRFPower
        {
            get
            {
                return this.isCheckedRFPower;
            }
            set
            {
                if ( isCheckedRFPower != value )
                {
                    this.isCheckedRFPower = value;
                    this.RaisePropertyChanged("IsCheckedRFPower");
                    this.IsCheckedTransmitterState();
                }
            }

        }

        /// <summary>
        /// Transmitter child, bit 0x10 of lockTransmitter.
        /// </summary>
        private bool isCheckedInputLevel = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedInputLevel
        {
            get
            {
                return this.isCheckedInputLevel;
            }
            set
            {
                if ( isCheckedInputLevel != value )
                {
                    this.isCheckedInputLevel = value;
                    this.RaisePropertyChanged("IsCheckedInputLevel");
                    this.IsCheckedTransmitterState();
                }
            }

        }

        /// <summary>
        /// Gets SettingNameATT
        /// </summary>
        public IStringSource SettingNameATT { get; }

        /// <summary>
        /// Transmitter child, bit 0x20 of lockTransmitter; its label comes from SettingNameATT.
        /// </summary>
        private bool isCheckedATT = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedATT
        {
            get
            {
                return this.isCheckedATT;
            }
            set
            {
                if ( isCheckedATT != value )
                {
                    this.isCheckedATT = value;
                    this.RaisePropertyChanged("IsCheckedATT");
                    this.IsCheckedTransmitterState();
                }
            }

        }

        /// <summary>
        /// Transmitter child, bit 0x40 of lockTransmitter.
        /// </summary>
        private bool isCheckedLCF = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedLCF
        {
            get
            {
                return this.isCheckedLCF;
            }
            set
            {
                if ( isCheckedLCF != value )
                {
                    this.isCheckedLCF = value;
                    this.RaisePropertyChanged("IsCheckedLCF");
                    this.IsCheckedTransmitterState();
                }
            }

        }

        /// <summary>
        /// Transmitter child, bit 0x80 of lockTransmitter.
        /// </summary>
        private bool isChecked48V = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsChecked48V
        {
            get
            {
                return this.isChecked48V;
            }
            set
            {
                if ( isChecked48V != value )
                {
                    this.isChecked48V = value;
                    this.RaisePropertyChanged("IsChecked48V");
                    this.IsCheckedTransmitterState();
                }
            }

        }

        /// <summary>
        /// Transmitter child, bit 0x100 of lockTransmitter.
        /// </summary>
        private bool isCheckedBatteryRemain = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedBatteryRemain
        {
            get
            {
                return this.isCheckedBatteryRemain;
            }
            set
            {
                if ( isCheckedBatteryRemain != value )
                {
                    this.isCheckedBatteryRemain = value;
                    this.RaisePropertyChanged("IsCheckedBatteryRemain");
                    this.IsCheckedTransmitterState();
                }
            }

        }

        /// <summary>
        /// Transmitter child, bit 0x200 of lockTransmitter.
        /// </summary>
        private bool isCheckedTime = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedTime
        {
            get
            {
                return this.isCheckedTime;
            }
            set
            {
                if ( isCheckedTime != value )
                {
                    this.isCheckedTime = value;
                    this.RaisePropertyChanged("IsCheckedTime");
                    this.IsCheckedTransmitterState();
                }
            }

        }

        /// <summary>
        /// Transmitter child, bit 0x400 of lockTransmitter.
        /// </summary>
        private bool isCheckedInternalSG = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedInternalSG
        {
            get
            {
                return this.isCheckedInternalSG;
            }
            set
            {
                if ( isCheckedInternalSG != value )
                {
                    this.isCheckedInternalSG = value;
                    this.RaisePropertyChanged("IsCheckedInternalSG");
                    this.IsCheckedTransmitterState();
                }
            }

        }

        /// <summary>
        /// Transmitter child, bit 0x800 of lockTransmitter, the highest Transmitter bit.
        /// </summary>
        private bool isCheckedTXLock = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedTXLock
        {
            get
            {
                return this.isCheckedTXLock;
            }
            set
            {
                if ( isCheckedTXLock != value )
                {
                    this.isCheckedTXLock = value;
                    this.RaisePropertyChanged("IsCheckedTXLock");
                    this.IsCheckedTransmitterState();
                }
            }

        }

        /// <summary>
        /// Saves the twelve Transmitter children into lockTransmitter, then sets the parent to true
        /// if all are checked, false if none are, and null for any mix. The save comes first so the
        /// null branch's Recover call restores the same selection. It is skipped while lockDelegate
        /// is raised.
        /// </summary>
        public void IsCheckedTransmitterState()
        {
            if ( false == this.lockDelegate )
            {
                this.SaveIsCheckedTransmitterState();

                // Example: only TransmitterType and TXLock checked fails both tests, so the parent
                // becomes null and the saved mask is 0x001 | 0x800 = 0x801.
                if ( true == this.IsCheckedTransmitterType
                    && true == this.IsCheckedTransmitterName
                    && true == this.IsCheckedPowerSave
                    && true == this.IsCheckedRFPower
                    && true == this.IsCheckedInputLevel
                    && true == this.IsCheckedATT
                    && true == this.IsCheckedLCF
                    && true == this.IsChecked48V
                    && true == this.IsCheckedBatteryRemain
                    && true == this.IsCheckedTime
                    && true == this.IsCheckedInternalSG
                    && true == this.IsCheckedTXLock )
                {
                    this.IsCheckedTransmitter = true;
                }
                else if ( false == this.IsCheckedTransmitterType 
                         && false == this.IsCheckedTransmitterName
                         && false == this.IsCheckedPowerSave
                         && false == this.IsCheckedRFPower
                         && false == this.IsCheckedInputLevel
                         && false == this.IsCheckedATT
                         && false == this.IsCheckedLCF
                         && false == this.IsChecked48V
                         && false == this.IsCheckedBatteryRemain
                         && false == this.IsCheckedTime
                         && false == this.IsCheckedInternalSG
                         && false == this.IsCheckedTXLock )
                {
                    this.IsCheckedTransmitter = false;
                }
                else
                {
                    this.IsCheckedTransmitter = null;
                }
            }
        }

        /// <summary>
        /// One bit per Transmitter child, shifted from 0x01, giving bits 0 to 11 in declaration
        /// order.
        /// </summary>
        private static readonly int MASK_TRANSMITTER_BASE = 0x01;
        private static readonly int MASK_TRANSMITTER_TransmitterType = MASK_TRANSMITTER_BASE;
        private static readonly int MASK_TRANSMITTER_TransmitterName = MASK_TRANSMITTER_BASE << 1;
        private static readonly int MASK_TRANSMITTER_PowerSave = MASK_TRANSMITTER_BASE << 2;
        private static readonly int MASK_TRANSMITTER_RFPower = MASK_TRANSMITTER_BASE << 3;
        private static readonly int MASK_TRANSMITTER_InputLevel = MASK_TRANSMITTER_BASE << 4;
        private static readonly int MASK_TRANSMITTER_ATT = MASK_TRANSMITTER_BASE << 5;
        private static readonly int MASK_TRANSMITTER_LCF = MASK_TRANSMITTER_BASE << 6;
        private static readonly int MASK_TRANSMITTER_48V = MASK_TRANSMITTER_BASE << 7;
        private static readonly int MASK_TRANSMITTER_BatteryRemain = MASK_TRANSMITTER_BASE << 8;
        private static readonly int MASK_TRANSMITTER_Time = MASK_TRANSMITTER_BASE << 9;
        private static readonly int MASK_TRANSMITTER_InternalSG = MASK_TRANSMITTER_BASE << 10;
        private static readonly int MASK_TRANSMITTER_TXLock = MASK_TRANSMITTER_BASE << 11;
        /// <summary>
        /// All twelve Transmitter bits, 0xFFF (4095), the value that makes
        /// RecoverIsCheckedTransmitterState clear the group.
        /// </summary>
        private static readonly int MASK_TRANSMITTER_ALL = 
            MASK_TRANSMITTER_TransmitterType
            | MASK_TRANSMITTER_TransmitterName
            | MASK_TRANSMITTER_PowerSave
            | MASK_TRANSMITTER_RFPower
            | MASK_TRANSMITTER_InputLevel
            | MASK_TRANSMITTER_ATT
            | MASK_TRANSMITTER_LCF
            | MASK_TRANSMITTER_48V
            | MASK_TRANSMITTER_BatteryRemain
            | MASK_TRANSMITTER_Time
            | MASK_TRANSMITTER_InternalSG
            | MASK_TRANSMITTER_TXLock;

        /// <summary>
        /// Builds lockTransmitter with the MASK_RECEIVER constants BandReceiver through SearchTX.
        /// These occupy bits 0 to 11 in the same order as MASK_TRANSMITTER_TransmitterType through
        /// MASK_TRANSMITTER_TXLock, so RecoverIsCheckedTransmitterState decodes the result with the
        /// transmitter masks bit for bit.
        /// </summary>
        public void SaveIsCheckedTransmitterState()
        {
            int newLockState = 0;

            if ( true == this.IsCheckedTransmitterType )    newLockState |= MASK_RECEIVER_BandReceiver;
            if ( true == this.IsCheckedTransmitterName )    newLockState |= MASK_RECEIVER_GP_CH;
            if ( true == this.IsCheckedPowerSave )          newLockState |= MASK_RECEIVER_ActiveChannelScan;
            if ( true == this.IsCheckedRFPower )            newLockState |= MASK_RECEIVER_ClearChannelScan;
            if ( true == this.IsCheckedInputLevel )         newLockState |= MASK_RECEIVER_Encryption;
            if ( true == this.IsCheckedATT )                newLockState |= MASK_RECEIVER_Codecmode;
            if ( true == this.IsCheckedLCF )                newLockState |= MASK_RECEIVER_BALOutLevel;
            if ( true == this.IsChecked48V )                newLockState |= MASK_RECEIVER_MainOutLevel;
            if ( true == this.IsCheckedBatteryRemain )      newLockState |= MASK_RECEIVER_UNBALOutATT;
            if ( true == this.IsCheckedTime )               newLockState |= MASK_RECEIVER_GroundLift;
            if ( true == this.IsCheckedInternalSG )         newLockState |= MASK_RECEIVER_AFOutput;
            if ( true == this.IsCheckedTXLock )             newLockState |= MASK_RECEIVER_SearchTX;

            this.lockTransmitter = newLockState;
        }

        /// <summary>
        /// Called when the Transmitter parent becomes null, to restore the last saved Transmitter
        /// selection.
        /// </summary>
        public void RecoverIsCheckedTransmitterState()
        {
            int lockState = this.lockTransmitter;

            // A full mask would leave all twelve children checked under a null parent, so the
            // parent is set false, unchecking them all, and the restore is skipped.
            if ( MASK_TRANSMITTER_ALL == lockState )
            {
                this.IsCheckedTransmitter = false;
                return;
            }

            // Each changed child recomputes the parent as it is restored; the parent's equality
            // guard stops the cycle once the value is stable.
            this.IsCheckedTransmitterType   = ( MASK_TRANSMITTER_TransmitterType    & lockState ) != 0 ? true : false;
            this.IsCheckedTransmitterName   = ( MASK_TRANSMITTER_TransmitterName    & lockState ) != 0 ? true : false;
            this.IsCheckedPowerSave         = ( MASK_TRANSMITTER_PowerSave          & lockState ) != 0 ? true : false;
            this.IsCheckedRFPower           = ( MASK_TRANSMITTER_RFPower            & lockState ) != 0 ? true : false;
            this.IsCheckedInputLevel        = ( MASK_TRANSMITTER_InputLevel         & lockState ) != 0 ? true : false;
            this.IsCheckedATT               = ( MASK_TRANSMITTER_ATT                & lockState ) != 0 ? true : false;
            this.IsCheckedLCF               = ( MASK_TRANSMITTER_LCF                & lockState ) != 0 ? true : false;
            this.IsChecked48V               = ( MASK_TRANSMITTER_48V                & lockState ) != 0 ? true : false;
            this.IsCheckedBatteryRemain     = ( MASK_TRANSMITTER_BatteryRemain      & lockState ) != 0 ? true : false;
            this.IsCheckedTime              = ( MASK_TRANSMITTER_Time               & lockState ) != 0 ? true : false;
            this.IsCheckedInternalSG        = ( MASK_TRANSMITTER_InternalSG         & lockState ) != 0 ? true : false;
            this.IsCheckedTXLock            = ( MASK_TRANSMITTER_TXLock             & lockState ) != 0 ? true : false;
        }

        #endregion Transmitter Checkbox


        #region Remote Checkbox
        
        /// <summary>
        /// Three-state parent for the two Remote children.
        /// </summary>
        private bool? isCheckedRemote = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool? IsCheckedRemote
        {
            get
            {
                return this.isCheckedRemote;
            }
            set
            {
                // Equality guard that ends re-entry from child recomputation.
                if ( isCheckedRemote != value )
                {
                    this.isCheckedRemote = value;

                    // true or false is pushed to both Remote children while lockDelegate keeps
                    // them from recomputing this parent.
                    if ( true == isCheckedRemote )
                    {
                        this.lockDelegate = true;
                        this.SettingRemoteIsCheckedValue(true);
                    }
                    else if ( false == isCheckedRemote )
                    {
                        this.lockDelegate = true;
                        this.SettingRemoteIsCheckedValue(false);
                    }
                    else
                    {
                        // Null restores both Remote children from lockRemote with recomputation
                        // still active.
                        this.RecoverIsCheckedRemoteState();
                    }
                    // Cleared on every path so later Remote child clicks recompute the parent
                    // again.
                    this.lockDelegate = false;

                    this.RaisePropertyChanged("IsCheckedRemote");
                    // Re-checks OK enablement after the Remote parent changes.
                    UpdateSettingLockOKEnabled();
                }
            }

        }

        /// <summary>
        /// Remote child, bit 0x1 of lockRemote.
        /// </summary>
        private bool isCheckedRFRemote = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedRFRemote
        {
            get
            {
                return this.isCheckedRFRemote;
            }
            set
            {
                if ( isCheckedRFRemote != value )
                {
                    this.isCheckedRFRemote = value;
                    this.RaisePropertyChanged("IsCheckedRFRemote");
                    // Recomputes the Remote parent unless a parent-driven push is in progress.
                    this.IsCheckedRemoteState();
                }
            }

        }

        /// <summary>
        /// Remote child, bit 0x2 of lockRemote.
        /// </summary>
        private bool isCheckedPairing = true;

        /// <summary>
        /// Gets or sets checked state.
        /// </summary>
        public bool IsCheckedPairing
        {
            get
            {
                return this.isCheckedPairing;
            }
            set
            {
                if ( isCheckedPairing != value )
                {
                    this.isCheckedPairing = value;
                    this.RaisePropertyChanged("IsCheckedPairing");
                    this.IsCheckedRemoteState();
                }
            }

        }

        /// <summary>
        /// Saves both Remote children into lockRemote, then sets the parent to true if both are
        /// checked, false if neither is, and null if exactly one is. It does nothing while
        /// lockDelegate is raised.
        /// </summary>
        public void IsCheckedRemoteState()
        {
            if ( false == this.lockDelegate )
            {
                this.SaveIsCheckedRemoteState();

                if ( true == this.IsCheckedRFRemote
                    && true == this.IsCheckedPairing )
                {
                    this.IsCheckedRemote = true;
                }
                else if ( false == this.IsCheckedRFRemote 
                         && false == this.IsCheckedPairing )
                {
                    this.IsCheckedRemote = false;
                }
                else
                {
                    this.IsCheckedRemote = null;
                }
            }
        }

        /// <summary>
        /// Two Remote bits: RFRemote 0x1 and Pairing 0x2.
        /// </summary>
        private static readonly int MASK_REMOTE_BASE = 0x01;
        private static readonly int MASK_REMOTE_RFRemote = MASK_REMOTE_BASE;
        private static readonly int MASK_REMOTE_Pairing = MASK_REMOTE_BASE << 1;
        /// <summary>
        /// Both Remote bits, 0x3. A saved mixed state can only be 0x1 or 0x2.
        /// </summary>
        private static readonly int MASK_REMOTE_ALL = 
            MASK_REMOTE_RFRemote
            | MASK_REMOTE_Pairing;

        /// <summary>
        /// Rebuilds lockRemote from zero with one bit per checked Remote child.
        /// </summary>
        public void SaveIsCheckedRemoteState()
        {
            int newLockState = 0;

            if ( true == this.IsCheckedRFRemote )   newLockState |= MASK_REMOTE_RFRemote;
            if ( true == this.IsCheckedPairing )    newLockState |= MASK_REMOTE_Pairing;

            this.lockRemote = newLockState;
        }

        /// <summary>
        /// Called when the Remote parent becomes null. It restores RFRemote and Pairing from the
        /// saved bits; for example, 0x2 leaves only Pairing checked.
        /// </summary>
        public void RecoverIsCheckedRemoteState()
        {
            int lockState = this.lockRemote;

            // A full mask 0x3 would leave both checked under a null parent, so the parent is set
            // false, which unchecks both, and the restore is skipped.
            if ( MASK_REMOTE_ALL == lockState )
            {
                this.IsCheckedRemote = false;
                return;
            }

            this.IsCheckedRFRemote          = ( MASK_REMOTE_RFRemote & lockState ) != 0 ? true : false;
            this.IsCheckedPairing           = ( MASK_REMOTE_Pairing  & lockState ) != 0 ? true : false;
        }

        #endregion Remote Checkbox


        #region RadioButton

        /// <summary>
        /// Enable radio button. Turning it on shows the lock configuration and applies the expanded
        /// heights; turning it off collapses everything to 150.
        /// </summary>
        public bool IsCheckedSettingLockEnable
        {
            get
            {
                return this.isCheckedSettingLockEnable;
            }
            set
            {
                if ( isCheckedSettingLockEnable != value )
                {
                    this.isCheckedSettingLockEnable = value;

                    // Expanded layout: maximums 772 and base height 650. ViewBaseMinHeight is
                    // written twice in a row, and the later value is the one kept.
                    if ( isCheckedSettingLockEnable == true )
                    {
                        this.VisibilityLockConfiguration = Visibility.Visible;
                        this.ViewMaxHeight = VIEW_MAX_HEIGHT;
                        this.ViewBaseHeight = VIEW_ENABLE_HEIHG;
                        this.ViewBaseMaxHeight = VIEW_MAX_HEIGHT;
                        this.ViewBaseMinHeight = VIEW_ENABLE_HEIHG;
                        this.ViewBaseMinHeight = VIEW_MIN_HEIGHT;
                    }
                    else
                    {
                        this.VisibilityLockConfiguration = Visibility.Collapsed;
                        this.ViewMaxHeight = VIEW_MIN_HEIGHT;
                        this.ViewBaseHeight = VIEW_MIN_HEIGHT;
                        this.ViewBaseMaxHeight = VIEW_MIN_HEIGHT;
                        this.ViewBaseMinHeight = VIEW_MIN_HEIGHT;
                    }

                    // The visibility notification is raised again here, on top of the one its own
                    // setter raised when the value changed.
                    this.RaisePropertyChanged("IsCheckedSettingLockEnable");
                    this.RaisePropertyChanged("VisibilityLockConfiguration");
                    // Only this radio setter, not the disable one, re-checks OK enablement,
                    // because only locking enabled can block OK.
                    UpdateSettingLockOKEnabled();
                }
            }
        }

        /// <summary>
        /// Starts true, so the dialog opens in the unlocked, collapsed state until InitDisplay
        /// reads IsLocked.
        /// </summary>
        private bool isCheckedSettingLockDisable = true;

        /// <summary>
        /// Opposite radio button. Its setter applies the same two layouts with the roles swapped
        /// and raises the same notifications, but it does not re-check OK enablement.
        /// </summary>
        public bool IsCheckedSettingLockDisable
        {
            get
            {
                return this.isCheckedSettingLockDisable;
            }
            set
            {
                if ( isCheckedSettingLockDisable != value )
                {
                    this.isCheckedSettingLockDisable = value;

                    if ( isCheckedSettingLockDisable == true )
                    {
                        this.VisibilityLockConfiguration = Visibility.Collapsed;
                        this.ViewMaxHeight = VIEW_MIN_HEIGHT;
                        this.ViewBaseHeight = VIEW_MIN_HEIGHT;
                        this.ViewBaseMaxHeight = VIEW_MIN_HEIGHT;
                        this.ViewBaseMinHeight = VIEW_MIN_HEIGHT;
                    }
                    else
                    {
                        this.VisibilityLockConfiguration = Visibility.Visible;
                        this.ViewMaxHeight = VIEW_MAX_HEIGHT;
                        this.ViewBaseHeight = VIEW_ENABLE_HEIHG;
                        this.ViewBaseMaxHeight = VIEW_MAX_HEIGHT;
                        this.ViewBaseMinHeight = VIEW_ENABLE_HEIHG;
                        this.ViewBaseMinHeight = VIEW_MIN_HEIGHT;
                    }

                    this.RaisePropertyChanged("IsCheckedSettingLockDisable");
                    this.RaisePropertyChanged("VisibilityLockConfiguration");
                }
            }
        }

        /// <summary>
        /// These public backing fields start at the collapsed height of 150. Unlike the checkbox
        /// setters, these height setters raise a notification on every assignment, even when the
        /// value is unchanged.
        /// </summary>
        public int _viewMaxHeight = VIEW_MIN_HEIGHT;
        public int ViewMaxHeight
        {
            get
            {
                return this._viewMaxHeight;
            }
            set
            {
                this._viewMaxHeight = value;
                this.RaisePropertyChanged("ViewMaxHeight");
            }
        }

        /// <summary>
        /// Base height: 650 when locking is on, 150 otherwise.
        /// </summary>
        public int _viewBaseHeight = VIEW_MIN_HEIGHT;
        public int ViewBaseHeight
        {
            get
            {
                return this._viewBaseHeight;
            }
            set
            {
                this._viewBaseHeight = value;
                this.RaisePropertyChanged("ViewBaseHeight");
            }
        }

        /// <summary>
        /// Base maximum height: 772 when locking is on, 150 otherwise.
        /// </summary>
        public int _viewBaseMaxHeight = VIEW_MIN_HEIGHT;
        public int ViewBaseMaxHeight
        {
            get
            {
                return this._viewBaseMaxHeight;
            }
            set
            {
                this._viewBaseMaxHeight = value;
                this.RaisePropertyChanged("ViewBaseMaxHeight");
            }
        }

        /// <summary>
        /// Base minimum height: ends at 150 in both layouts.
        /// </summary>
        public int _viewBaseMinHeight = VIEW_MIN_HEIGHT;
        public int ViewBaseMinHeight
        {
            get
            {
                return this._viewBaseMinHeight;
            }
            set
            {
                this._viewBaseMinHeight = value;
                this.RaisePropertyChanged("ViewBaseMinHeight");
            }
        }

        /// <summary>
        /// Shows or hides the per-item lock configuration area. It follows the radio buttons and
        /// the state set in InitDisplay.
        /// </summary>
        public Visibility VisibilityLockConfiguration
        {
            get
            {
                return this.visibilityLockConfiguration;
            }
            set
            {
                if ( this.visibilityLockConfiguration != value )
                {
                    this.visibilityLockConfiguration = value;
                    this.RaisePropertyChanged("VisibilityLockConfiguration");
                }
            }
        }
        
        /// <summary>
        /// Shows the PB region only when _supportsPB is true; InitDisplay sets it once.
        /// </summary>
        public Visibility VisibilityRegionSetting
        {
            get
            {
                return this.visibilityRegionSetting;
            }
            set
            {
                if ( this.visibilityRegionSetting != value )
                {
                    this.visibilityRegionSetting = value;
                    this.RaisePropertyChanged("VisibilityRegionSetting");
                }
            }
        }

        #endregion RadioButton


        #region SendSettingLock

        /// <summary>
        /// Created lazily once and then cached, so UpdateSettingLockOKEnabled can call
        /// RaiseCanExecuteChanged on the same instance the view received.
        /// </summary>
        private RelayCommand _settingLockOK = null;

        /// <summary>
        /// Cached result of CheckSettingLockOKEnabled, which the command's CanExecute returns
        /// without recomputing.
        /// </summary>
        private bool _settingLockOKEnabled = false;

        /// <summary>
        /// Command to save lock settings.
        /// </summary>
        /// <returns>command</returns>
        public RelayCommand SettingLockOK
        {
            get
            {
                // The first get creates the command; every later get returns that same instance.
                if ( this._settingLockOK == null )
                {
                    this._settingLockOK = new RelayCommand(
                        () =>
                        {
                            LogOP.Info( "@OPERATION SettingLock/OK" );
                            this.ExecSettingLockOK();
                        },
                        () =>
                        {
                            return this._settingLockOKEnabled;
                        }
                        );
                }

                return this._settingLockOK;
            }
        }

        /// <summary>
        /// OK is blocked only when locking is enabled and all five non-PB parents are fully false;
        /// then it depends on PB. Example: locking on, those five false, PB supported, and one PB
        /// child checked makes PB null, so OK is enabled. Without PB support, the same selection
        /// disables OK. A null parent counts as not false, so any partial selection in a non-PB
        /// group enables OK.
        /// </summary>
        private bool CheckSettingLockOKEnabled()
        {
            if (this.isCheckedSettingLockEnable)
            {
                if (this.isCheckedGeneral == false && this.isCheckedUtility == false && this.isCheckedReceiver == false && this.isCheckedTransmitter == false && this.isCheckedRemote == false)
                {
                    // With PB unsupported this returns false, even though the PB children may
                    // still hold values loaded from the model.
                    return _supportsPB && this.isCheckedPB != false;
                }
            }
            // With locking disabled, OK is always allowed, because saving just clears the lock.
            return true;
        }

        /// <summary>
        /// Recomputes the enablement and raises CanExecuteChanged only when the value flips. The
        /// null-conditional call covers the time before the command has been requested.
        /// </summary>
        private void UpdateSettingLockOKEnabled()
        {
            bool newSettingLockOKEnabled = CheckSettingLockOKEnabled();
            if (_settingLockOKEnabled != newSettingLockOKEnabled)
            {
                _settingLockOKEnabled = newSettingLockOKEnabled;
                _settingLockOK?.RaiseCanExecuteChanged();
            }
        }


        /// <summary>
        /// Command to cancel lock settings.
        /// </summary>
        /// <returns>command</returns>
        public ICommand SettingLockCANCEL
        {
            // Builds a new, always-executable command on each get. Its action only logs the
            // operation and calls ExecSettingLockCANCEL; nothing on this path writes to the model.
            get
            {
                return new RelayCommand(
                    () =>
                    {
                        LogOP.Info( "@OPERATION SettingLock/CANCEL" );
                        this.ExecSettingLockCANCEL();
                    },
                    () =>
                    {
                        return true;
                    }
                    );
            }
        }

        /// <summary>
        /// Save settings.
        /// </summary>
        public void ExecSettingLockOK()
        {
            // The radio state is read once and reused for both the branch and the value written to
            // the model.
            bool _isCheckedSettingLock = this.IsCheckedSettingLockEnable;

            // Unlocking path: the lock flag is written and stored through PutDwlNc, and the
            // per-item flags are not copied to the model.
            if ( false == _isCheckedSettingLock )
            {
                this.iSettingLock.IsLocked = _isCheckedSettingLock;
                this.iSettingLock.PutDwlNc();

                // The settings window is closed after the model has been stored.
                Messenger.Default.Send( new CloseSettingLockWindowMessage(), CloseSettingLockWindowMessage.Token );
            }
            else
            {
                // Locking path: the settings window is closed first, and the password window is
                // then opened through the messenger.
                Messenger.Default.Send( new CloseSettingLockWindowMessage(), CloseSettingLockWindowMessage.Token );

                var messageInputLockPassword = new OpenLockPasswordWindowMessage();
                // Result is read right after Send returns. MVVM Light's default messenger calls
                // registered recipients during Send, so a recipient must fill in Result before
                // returning.
                Messenger.Default.Send( messageInputLockPassword, OpenLockPasswordWindowMessage.Token );
                if ( CommonUserAction.OK == messageInputLockPassword.Result )
                {
                    // The lock flag and the per-item flags are both set before PutDwlNc, so a
                    // single store carries the complete state.
                    this.iSettingLock.IsLocked = _isCheckedSettingLock;

                    // Copies every child checkbox into the model and raises the model's committed
                    // event before the store.
                    this.SaveComboBoxState();

                    this.iSettingLock.PutDwlNc();
                }
                else
                {
                    // Any result other than OK reloads the model with GetDwlNc; the view model's
                    // selections were never copied to the model on this path.
                    this.iSettingLock.GetDwlNc();
                }
            }
        }

        private void ExecSettingLockCANCEL()
        {
        }

        /// <summary>
        /// Save combobox state.
        /// </summary>
        public void SaveComboBoxState()
        {
            // Copies each child checkbox into its matching IsLocked* model property. The parent
            // values and the lock masks are not written; they are derived again from these flags
            // when the dialog next loads.
            this.iSettingLock.IsLockedPairingWizard          = this.IsCheckedPairingWizard;
            this.iSettingLock.IsLockedChannelPlanAdviser     = this.IsCheckedChannelPlanAdviser;
            this.iSettingLock.IsLockedGroupControlSettings   = this.IsCheckedGroupControlSettings;
            this.iSettingLock.IsLockedSpectrumAnalyzer       = this.IsCheckedSpectrumAnalyzer;
            this.iSettingLock.IsLockedLoadsettings           = this.IsCheckedLoadsettings;
            this.iSettingLock.IsLockedDanteAudioMonitoring   = this.IsCheckedDanteAudioMonitoring;

            this.iSettingLock.IsLockedBaseUnitType           = this.IsCheckedBaseUnitType;
            this.iSettingLock.IsLockedPBName                 = this.IsCheckedPBName;
            this.iSettingLock.IsLockedPBANTATTa              = this.IsCheckedPBANTATTa;
            this.iSettingLock.IsLockedPBANTATTb              = this.IsCheckedPBANTATTb;
            this.iSettingLock.IsLockedPBANTDCOutput          = this.IsCheckedPBANTDCOutput;
            this.iSettingLock.IsLockedAnalogOUTLevel         = this.IsCheckedAnalogOUTLevel;
            this.iSettingLock.IsLockedAesEbuLevel            = this.IsCheckedAesEbuLevel;
            this.iSettingLock.IsLockedPBSyncSource           = this.IsCheckedPBSyncSource;
            this.iSettingLock.IsLockedPhonesOutput           = this.IsCheckedPhonesOutput;
            this.iSettingLock.IsLockedPBAlertFunction        = this.IsCheckedPBAlertFunction;
            this.iSettingLock.IsLockedPBQLAlertSENS          = this.IsCheckedPBQLAlertSENS;

            this.iSettingLock.IsLockedReceiverType           = this.IsCheckedReceiverType;
            this.iSettingLock.IsLockedReceiverModel          = this.IsCheckedReceiverModel;
            this.iSettingLock.IsLockedReceiverName           = this.IsCheckedReceiverName;
            this.iSettingLock.IsLockedDanteID                = this.IsCheckedDanteID;
            this.iSettingLock.IsLockedBandBlock              = this.IsCheckedBandBlock;
            this.iSettingLock.IsLockedUtilityBand            = this.IsCheckedUtilityBand;
            this.iSettingLock.IsLockedRxANTATTa              = this.IsCheckedRxANTATTa;
            this.iSettingLock.IsLockedRxANTATTb              = this.IsCheckedRxANTATTb;
            this.iSettingLock.IsLockedRxANTATTc              = this.IsCheckedRxANTATTc;
            this.iSettingLock.IsLockedRxANTATTd              = this.IsCheckedRxANTATTd;
            this.iSettingLock.IsLockedRxANTDCOutput          = this.IsCheckedRxANTDCOutput;
            this.iSettingLock.IsLockedDiversity              = this.IsCheckedDiversity;
            this.iSettingLock.IsLockedMonitorMode            = this.IsCheckedMonitorMode;
            this.iSettingLock.IsLockedRxSyncSource           = this.IsCheckedRxSyncSource;
            this.iSettingLock.IsLockedDelayAdjust            = this.IsCheckedDelayAdjust;
            this.iSettingLock.IsLockedSuboutSelect           = this.IsCheckedSuboutSelect;
            this.iSettingLock.IsLockedRxAlertfunction        = this.IsCheckedRxAlertfunction;
            this.iSettingLock.IsLockedRxQLAlertSENS          = this.IsCheckedRxQLAlertSENS;
            this.iSettingLock.IsLockedRxLock                 = this.IsCheckedRxLock;

            // IsCheckedReceiverBand is stored in IsLockedBandReceiver, the same pairing
            // InitDisplay uses when loading.
            this.iSettingLock.IsLockedBandReceiver           = this.IsCheckedReceiverBand;
            this.iSettingLock.IsLockedGP_CH                  = this.IsCheckedGP_CH;
            this.iSettingLock.IsLockedActiveChannelScan      = this.IsCheckedActiveChannelScan;
            this.iSettingLock.IsLockedClearChannelScan       = this.IsCheckedClearChannelScan;
            this.iSettingLock.IsLockedEncryption             = this.IsCheckedEncryption;
            this.iSettingLock.IsLockedCodecmode              = this.IsCheckedCodecmode;
            this.iSettingLock.IsLockedBALOutLevel            = this.IsCheckedBALOutLevel;
            this.iSettingLock.IsLockedMainOutLevel           = this.IsCheckedMainOutLevel;
            this.iSettingLock.IsLockedUNBALOutATT            = this.IsCheckedUNBALOutATT;
            this.iSettingLock.IsLockedGroundLift             = this.IsCheckedGroundLift;
            this.iSettingLock.IsLockedAFOutput               = this.IsCheckedAFOutput;
            this.iSettingLock.IsLockedSearchTX               = this.IsCheckedSearchTX;
            this.iSettingLock.IsLockedChannelLabel           = this.IsCheckedChannelLabel;

            this.iSettingLock.IsLockedTransmitterType        = this.IsCheckedTransmitterType;
            this.iSettingLock.IsLockedTransmitterName        = this.IsCheckedTransmitterName;
            this.iSettingLock.IsLockedPowerSave              = this.IsCheckedPowerSave;
            this.iSettingLock.IsLockedRFPower                = this.IsCheckedRFPower;
            this.iSettingLock.IsLockedInputLevel             = this.IsCheckedInputLevel;
            this.iSettingLock.IsLockedATT                    = this.IsCheckedATT;
            this.iSettingLock.IsLockedLCF                    = this.IsCheckedLCF;
            this.iSettingLock.IsLocked48V                    = this.IsChecked48V;
            this.iSettingLock.IsLockedBatteryRemain          = this.IsCheckedBatteryRemain;
            this.iSettingLock.IsLockedTime                   = this.IsCheckedTime;
            this.iSettingLock.IsLockedInternalSG             = this.IsCheckedInternalSG;
            this.iSettingLock.IsLockedTXLock                 = this.IsCheckedTXLock;

            this.iSettingLock.IsLockedRFRemote               = this.IsCheckedRFRemote;
            this.iSettingLock.IsLockedPairing                = this.IsCheckedPairing;

            // Raised after all assignments so listeners see a complete set. PutDwlNc runs only
            // after this method returns.
            this.iSettingLock.RaiseCommitted();
        }
        
        #endregion SendSettingLock


        #region Sendevent

        /// <summary>
        /// Assigns one value to every General child. When called from the parent setter,
        /// lockDelegate is raised, so the children do not recompute the parent; when called from
        /// LockAllSettings or UnlockAllSettings it is not raised, so the parent follows the
        /// children.
        /// </summary>
        public void SettingGeneralIsCheckedValue( bool value )
        {
            this.IsCheckedPairingWizard = value;
            this.IsCheckedChannelPlanAdviser = value;
            this.IsCheckedGroupControlSettings = value;
            this.IsCheckedSpectrumAnalyzer = value;
            this.IsCheckedLoadsettings = value;
            this.IsCheckedDanteAudioMonitoring = value;
        }

        /// <summary>
        /// Assigns one value to all eleven PB children, under the same lockDelegate rule as the
        /// General version.
        /// </summary>
        public void SettingPBIsCheckedValue( bool value )
        {
            this.IsCheckedBaseUnitType = value;
            this.IsCheckedPBName = value;
            this.IsCheckedPBANTATTa = value;
            this.IsCheckedPBANTATTb = value;
            this.IsCheckedPBANTDCOutput = value;
            this.IsCheckedAnalogOUTLevel = value;
            this.IsCheckedAesEbuLevel = value;
            this.IsCheckedPBSyncSource = value;
            this.IsCheckedPhonesOutput = value;
            this.IsCheckedPBAlertFunction = value;
            this.IsCheckedPBQLAlertSENS = value;
        }

        /// <summary>
        /// Assigns one value to all nineteen Utility children; each child setter fires only on a
        /// real change.
        /// </summary>
        public void SettingUtilityIsCheckedValue( bool value )
        {
            this.IsCheckedReceiverType = value;
            this.IsCheckedReceiverModel = value;
            this.IsCheckedReceiverName = value;
            this.IsCheckedDanteID = value;
            this.IsCheckedBandBlock = value;
            this.IsCheckedUtilityBand = value;
            this.IsCheckedRxANTATTa = value;
            this.IsCheckedRxANTATTb = value;
            this.IsCheckedRxANTATTc = value;
            this.IsCheckedRxANTATTd = value;
            this.IsCheckedRxANTDCOutput = value;
            this.IsCheckedDiversity = value;
            this.IsCheckedMonitorMode = value;
            this.IsCheckedRxSyncSource = value;
            this.IsCheckedDelayAdjust = value;
            this.IsCheckedSuboutSelect = value;
            this.IsCheckedRxAlertfunction = value;
            this.IsCheckedRxQLAlertSENS = value;
            this.IsCheckedRxLock = value;
        }

        /// <summary>
        /// Assigns one value to all thirteen Receiver children, ChannelLabel included.
        /// </summary>
        public void SettingReceiverIsCheckedValue( bool value )
        {
            this.IsCheckedReceiverBand = value;
            this.IsCheckedGP_CH = value;
            this.IsCheckedActiveChannelScan = value;
            this.IsCheckedClearChannelScan = value;
            this.IsCheckedEncryption = value;
            this.IsCheckedCodecmode = value;
            this.IsCheckedBALOutLevel = value;
            this.IsCheckedMainOutLevel = value;
            this.IsCheckedUNBALOutATT = value;
            this.IsCheckedGroundLift = value;
            this.IsCheckedAFOutput = value;
            this.IsCheckedSearchTX = value;
            this.IsCheckedChannelLabel = value;
        }

        /// <summary>
        /// Assigns one value to all twelve Transmitter children.
        /// </summary>
        public void SettingTransmitterIsCheckedValue( bool value )
        {
            this.IsCheckedTransmitterType = value;
            this.IsCheckedTransmitterName = value;
            this.IsCheckedPowerSave = value;
            this.IsCheckedRFPower = value;
            this.IsCheckedInputLevel = value;
            this.IsCheckedATT = value;
            this.IsCheckedLCF = value;
            this.IsChecked48V = value;
            this.IsCheckedBatteryRemain = value;
            this.IsCheckedTime = value;
            this.IsCheckedInternalSG = value;
            this.IsCheckedTXLock = value;
        }

        /// <summary>
        /// Assigns one value to both Remote children.
        /// </summary>
        public void SettingRemoteIsCheckedValue( bool value )
        {
            this.IsCheckedRFRemote = value;
            this.IsCheckedPairing = value;
        }
        #endregion Sendevent
    }
}
