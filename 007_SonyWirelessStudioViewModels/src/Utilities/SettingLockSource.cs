/*
 * Holds the observable state of a settings lock: one Locked flag that starts false and 63
 * CheckedSettingLock flags that all start true. Every property uses the same pattern. The setter
 * compares the new value with the stored one, stores it, and then raises PropertyChanged under
 * that property's own name, so assigning an unchanged value fires nothing. No property reads or
 * writes another, so changing Locked leaves every Checked flag as it was. There is no bulk reset:
 * each flag must be assigned on its own, and each change raises its own event.
 */
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    public class SettingLockSource : ObservableObject, ISettingLock
    {
        /// <summary>
        /// Starts false, so a new instance is unlocked until Locked is set to true.
        /// </summary>
        private bool locked;

        public bool Locked
        {
            get { return this.locked; }
            set
            {
                // Equality guard: assigning true twice in a row raises PropertyChanged only once,
                // so listeners do not react to writes that change nothing.
                if (this.locked != value)
                {
                    // The field is written before the event is raised, so a handler that reads
                    // Locked during its callback sees the new value.
                    this.locked = value;
                    // nameof ties the event name to the property name, so renaming the property
                    // also updates what name-filtering listeners receive.
                    this.RaisePropertyChanged(nameof(this.Locked));
                }
            }
        }

        /// <summary>
        /// Like every Checked flag in this class, this one starts true, so a new instance reports
        /// the PairingWizard item as checked without any setup.
        /// </summary>
        private bool checkedSettingLockPairingWizard = true;
        public bool CheckedSettingLockPairingWizard
        {
            get { return this.checkedSettingLockPairingWizard; }
            set
            {
                // The guard lets only a real change through. For example, assigning false and then
                // false again raises one event, not two.
                if (this.checkedSettingLockPairingWizard != value)
                {
                    this.checkedSettingLockPairingWizard = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockPairingWizard));
                }
            }
        }

        /// <summary>
        /// Starts true. A change raises an event only for CheckedSettingLockChannelPlanAdviser,
        /// never for Locked or any other flag.
        /// </summary>
        private bool checkedSettingLockChannelPlanAdviser = true;
        public bool CheckedSettingLockChannelPlanAdviser
        {
            get { return this.checkedSettingLockChannelPlanAdviser; }
            set
            {
                if (this.checkedSettingLockChannelPlanAdviser != value)
                {
                    this.checkedSettingLockChannelPlanAdviser = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockChannelPlanAdviser));
                }
            }
        }

        /// <summary>
        /// Starts true, so assigning true to a new instance stores nothing new and raises no event.
        /// </summary>
        private bool checkedSettingLockGroupControlSettings = true;
        public bool CheckedSettingLockGroupControlSettings
        {
            get { return this.checkedSettingLockGroupControlSettings; }
            set
            {
                if (this.checkedSettingLockGroupControlSettings != value)
                {
                    this.checkedSettingLockGroupControlSettings = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockGroupControlSettings));
                }
            }
        }

        /// <summary>
        /// Independent of Locked: setting Locked to true leaves this flag at whatever value it last
        /// held.
        /// </summary>
        private bool checkedSettingLockSpectrumAnalyzer = true;
        public bool CheckedSettingLockSpectrumAnalyzer
        {
            get { return this.checkedSettingLockSpectrumAnalyzer; }
            set
            {
                if (this.checkedSettingLockSpectrumAnalyzer != value)
                {
                    this.checkedSettingLockSpectrumAnalyzer = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockSpectrumAnalyzer));
                }
            }
        }

        /// <summary>
        /// The name uses a lowercase "settings", and the event carries exactly that spelling, so
        /// listeners that match by name must use it too.
        /// </summary>
        private bool checkedSettingLockLoadsettings = true;
        public bool CheckedSettingLockLoadsettings
        {
            get { return this.checkedSettingLockLoadsettings; }
            set
            {
                if (this.checkedSettingLockLoadsettings != value)
                {
                    this.checkedSettingLockLoadsettings = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockLoadsettings));
                }
            }
        }

        /// <summary>
        /// Starts true. Its event fires only after the field has changed, so a handler reads the
        /// updated value.
        /// </summary>
        private bool checkedSettingLockDanteAudioMonitoring = true;
        public bool CheckedSettingLockDanteAudioMonitoring
        {
            get { return this.checkedSettingLockDanteAudioMonitoring; }
            set
            {
                if (this.checkedSettingLockDanteAudioMonitoring != value)
                {
                    this.checkedSettingLockDanteAudioMonitoring = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockDanteAudioMonitoring));
                }
            }
        }

        /// <summary>
        /// Starts true and keeps its value for the life of the instance unless it is assigned.
        /// </summary>
        private bool checkedSettingLockBaseUnitType = true;
        public bool CheckedSettingLockBaseUnitType
        {
            get { return this.checkedSettingLockBaseUnitType; }
            set
            {
                if (this.checkedSettingLockBaseUnitType != value)
                {
                    this.checkedSettingLockBaseUnitType = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockBaseUnitType));
                }
            }
        }

        /// <summary>
        /// First of the flags with a PB prefix. They share no logic, and each one is stored and
        /// notified on its own.
        /// </summary>
        private bool checkedSettingLockPBName = true;
        public bool CheckedSettingLockPBName
        {
            get { return this.checkedSettingLockPBName; }
            set
            {
                if (this.checkedSettingLockPBName != value)
                {
                    this.checkedSettingLockPBName = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockPBName));
                }
            }
        }

        /// <summary>
        /// PBANTATTa and PBANTATTb are separate flags. Changing a raises an event for a only and
        /// leaves b untouched.
        /// </summary>
        private bool checkedSettingLockPBANTATTa = true;
        public bool CheckedSettingLockPBANTATTa
        {
            get { return this.checkedSettingLockPBANTATTa; }
            set
            {
                if (this.checkedSettingLockPBANTATTa != value)
                {
                    this.checkedSettingLockPBANTATTa = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockPBANTATTa));
                }
            }
        }

        /// <summary>
        /// Has its own field and event. For example, setting only this flag to false leaves a true
        /// and b false.
        /// </summary>
        private bool checkedSettingLockPBANTATTb = true;
        public bool CheckedSettingLockPBANTATTb
        {
            get { return this.checkedSettingLockPBANTATTb; }
            set
            {
                if (this.checkedSettingLockPBANTATTb != value)
                {
                    this.checkedSettingLockPBANTATTb = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockPBANTATTb));
                }
            }
        }

        /// <summary>
        /// Starts true. Setting it to false fires one PropertyChanged named
        /// CheckedSettingLockPBANTDCOutput.
        /// </summary>
        private bool checkedSettingLockPBANTDCOutput = true;
        public bool CheckedSettingLockPBANTDCOutput
        {
            get { return this.checkedSettingLockPBANTDCOutput; }
            set
            {
                if (this.checkedSettingLockPBANTDCOutput != value)
                {
                    this.checkedSettingLockPBANTDCOutput = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockPBANTDCOutput));
                }
            }
        }

        /// <summary>
        /// The name has a capitalised OUT, and nameof carries that exact casing into the event.
        /// </summary>
        private bool checkedSettingLockAnalogOUTLevel = true;
        public bool CheckedSettingLockAnalogOUTLevel
        {
            get { return this.checkedSettingLockAnalogOUTLevel; }
            set
            {
                if (this.checkedSettingLockAnalogOUTLevel != value)
                {
                    this.checkedSettingLockAnalogOUTLevel = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockAnalogOUTLevel));
                }
            }
        }

        /// <summary>
        /// The comparison is between plain bools, so only a real toggle raises an event.
        /// </summary>
        private bool checkedSettingLockAesEbuLevel = true;
        public bool CheckedSettingLockAesEbuLevel
        {
            get { return this.checkedSettingLockAesEbuLevel; }
            set
            {
                if (this.checkedSettingLockAesEbuLevel != value)
                {
                    this.checkedSettingLockAesEbuLevel = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockAesEbuLevel));
                }
            }
        }

        /// <summary>
        /// This PB sync source flag is separate from CheckedSettingLockRxSyncSource further down.
        /// Assigning one never raises an event for the other.
        /// </summary>
        private bool checkedSettingLockPBSyncSource = true;
        public bool CheckedSettingLockPBSyncSource
        {
            get { return this.checkedSettingLockPBSyncSource; }
            set
            {
                if (this.checkedSettingLockPBSyncSource != value)
                {
                    this.checkedSettingLockPBSyncSource = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockPBSyncSource));
                }
            }
        }

        /// <summary>
        /// Starts true and has no link to Locked or to the other output-related flags.
        /// </summary>
        private bool checkedSettingLockPhonesOutput = true;
        public bool CheckedSettingLockPhonesOutput
        {
            get { return this.checkedSettingLockPhonesOutput; }
            set
            {
                if (this.checkedSettingLockPhonesOutput != value)
                {
                    this.checkedSettingLockPhonesOutput = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockPhonesOutput));
                }
            }
        }

        /// <summary>
        /// Spelled with a capital F, unlike CheckedSettingLockRxAlertfunction below, so name-based
        /// listeners must not assume the two share a casing.
        /// </summary>
        private bool checkedSettingLockPBAlertFunction = true;
        public bool CheckedSettingLockPBAlertFunction
        {
            get { return this.checkedSettingLockPBAlertFunction; }
            set
            {
                if (this.checkedSettingLockPBAlertFunction != value)
                {
                    this.checkedSettingLockPBAlertFunction = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockPBAlertFunction));
                }
            }
        }

        /// <summary>
        /// PBQLAlertSENS and RxQLAlertSENS are separate flags, each raising events under its own
        /// name.
        /// </summary>
        private bool checkedSettingLockPBQLAlertSENS = true;
        public bool CheckedSettingLockPBQLAlertSENS
        {
            get { return this.checkedSettingLockPBQLAlertSENS; }
            set
            {
                if (this.checkedSettingLockPBQLAlertSENS != value)
                {
                    this.checkedSettingLockPBQLAlertSENS = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockPBQLAlertSENS));
                }
            }
        }

        /// <summary>
        /// ReceiverType, ReceiverModel and ReceiverName are three independent flags, and changing
        /// one raises exactly one event.
        /// </summary>
        private bool checkedSettingLockReceiverType = true;
        public bool CheckedSettingLockReceiverType
        {
            get { return this.checkedSettingLockReceiverType; }
            set
            {
                if (this.checkedSettingLockReceiverType != value)
                {
                    this.checkedSettingLockReceiverType = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockReceiverType));
                }
            }
        }

        /// <summary>
        /// Starts true. An unchanged assignment raises no event.
        /// </summary>
        private bool checkedSettingLockReceiverModel = true;
        public bool CheckedSettingLockReceiverModel
        {
            get { return this.checkedSettingLockReceiverModel; }
            set
            {
                if (this.checkedSettingLockReceiverModel != value)
                {
                    this.checkedSettingLockReceiverModel = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockReceiverModel));
                }
            }
        }

        /// <summary>
        /// Starts true. Only its own event is raised when it changes.
        /// </summary>
        private bool checkedSettingLockReceiverName = true;
        public bool CheckedSettingLockReceiverName
        {
            get { return this.checkedSettingLockReceiverName; }
            set
            {
                if (this.checkedSettingLockReceiverName != value)
                {
                    this.checkedSettingLockReceiverName = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockReceiverName));
                }
            }
        }

        /// <summary>
        /// Independent of CheckedSettingLockDanteAudioMonitoring, even though both names contain
        /// Dante.
        /// </summary>
        private bool checkedSettingLockDanteID = true;
        public bool CheckedSettingLockDanteID
        {
            get { return this.checkedSettingLockDanteID; }
            set
            {
                if (this.checkedSettingLockDanteID != value)
                {
                    this.checkedSettingLockDanteID = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockDanteID));
                }
            }
        }

        /// <summary>
        /// Starts true. Changing it and then changing it back raises two events in total.
        /// </summary>
        private bool checkedSettingLockBandBlock = true;
        public bool CheckedSettingLockBandBlock
        {
            get { return this.checkedSettingLockBandBlock; }
            set
            {
                if (this.checkedSettingLockBandBlock != value)
                {
                    this.checkedSettingLockBandBlock = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockBandBlock));
                }
            }
        }

        /// <summary>
        /// Independent of BandBlock and BandReceiver. Each has its own storage.
        /// </summary>
        private bool checkedSettingLockUtilityBand = true;
        public bool CheckedSettingLockUtilityBand
        {
            get { return this.checkedSettingLockUtilityBand; }
            set
            {
                if (this.checkedSettingLockUtilityBand != value)
                {
                    this.checkedSettingLockUtilityBand = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockUtilityBand));
                }
            }
        }

        /// <summary>
        /// First of four Rx ANTATT flags, a to d. Each has its own field, its own event and a
        /// default of true, and none is derived from another.
        /// </summary>
        private bool checkedSettingLockRxANTATTa = true;
        public bool CheckedSettingLockRxANTATTa
        {
            get { return this.checkedSettingLockRxANTATTa; }
            set
            {
                if (this.checkedSettingLockRxANTATTa != value)
                {
                    this.checkedSettingLockRxANTATTa = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockRxANTATTa));
                }
            }
        }

        /// <summary>
        /// For example, setting b and d to false leaves a and c true and raises exactly two events.
        /// </summary>
        private bool checkedSettingLockRxANTATTb = true;
        public bool CheckedSettingLockRxANTATTb
        {
            get { return this.checkedSettingLockRxANTATTb; }
            set
            {
                if (this.checkedSettingLockRxANTATTb != value)
                {
                    this.checkedSettingLockRxANTATTb = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockRxANTATTb));
                }
            }
        }

        /// <summary>
        /// Behaves exactly like its three siblings and is stored separately.
        /// </summary>
        private bool checkedSettingLockRxANTATTc = true;
        public bool CheckedSettingLockRxANTATTc
        {
            get { return this.checkedSettingLockRxANTATTc; }
            set
            {
                if (this.checkedSettingLockRxANTATTc != value)
                {
                    this.checkedSettingLockRxANTATTc = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockRxANTATTc));
                }
            }
        }

        /// <summary>
        /// Last of the four. It is also separate from the two PB-prefixed ANTATT flags above.
        /// </summary>
        private bool checkedSettingLockRxANTATTd = true;
        public bool CheckedSettingLockRxANTATTd
        {
            get { return this.checkedSettingLockRxANTATTd; }
            set
            {
                if (this.checkedSettingLockRxANTATTd != value)
                {
                    this.checkedSettingLockRxANTATTd = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockRxANTATTd));
                }
            }
        }

        /// <summary>
        /// Its name parallels CheckedSettingLockPBANTDCOutput, but it has its own field and its own
        /// event.
        /// </summary>
        private bool checkedSettingLockRxANTDCOutput = true;
        public bool CheckedSettingLockRxANTDCOutput
        {
            get { return this.checkedSettingLockRxANTDCOutput; }
            set
            {
                if (this.checkedSettingLockRxANTDCOutput != value)
                {
                    this.checkedSettingLockRxANTDCOutput = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockRxANTDCOutput));
                }
            }
        }

        /// <summary>
        /// Starts true. Only a real change raises an event.
        /// </summary>
        private bool checkedSettingLockDiversity = true;
        public bool CheckedSettingLockDiversity
        {
            get { return this.checkedSettingLockDiversity; }
            set
            {
                if (this.checkedSettingLockDiversity != value)
                {
                    this.checkedSettingLockDiversity = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockDiversity));
                }
            }
        }

        /// <summary>
        /// Starts true. An unchanged write stores nothing new and raises nothing.
        /// </summary>
        private bool checkedSettingLockMonitorMode = true;
        public bool CheckedSettingLockMonitorMode
        {
            get { return this.checkedSettingLockMonitorMode; }
            set
            {
                if (this.checkedSettingLockMonitorMode != value)
                {
                    this.checkedSettingLockMonitorMode = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockMonitorMode));
                }
            }
        }

        /// <summary>
        /// Separate from the PB sync source flag, so assigning either one never raises an event for
        /// the other.
        /// </summary>
        private bool checkedSettingLockRxSyncSource = true;
        public bool CheckedSettingLockRxSyncSource
        {
            get { return this.checkedSettingLockRxSyncSource; }
            set
            {
                if (this.checkedSettingLockRxSyncSource != value)
                {
                    this.checkedSettingLockRxSyncSource = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockRxSyncSource));
                }
            }
        }

        /// <summary>
        /// Starts true. A write that changes nothing raises no event.
        /// </summary>
        private bool checkedSettingLockDelayAdjust = true;
        public bool CheckedSettingLockDelayAdjust
        {
            get { return this.checkedSettingLockDelayAdjust; }
            set
            {
                if (this.checkedSettingLockDelayAdjust != value)
                {
                    this.checkedSettingLockDelayAdjust = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockDelayAdjust));
                }
            }
        }

        /// <summary>
        /// The name is spelled "Subout" with a lowercase o, and the event name follows that
        /// spelling.
        /// </summary>
        private bool checkedSettingLockSuboutSelect = true;
        public bool CheckedSettingLockSuboutSelect
        {
            get { return this.checkedSettingLockSuboutSelect; }
            set
            {
                if (this.checkedSettingLockSuboutSelect != value)
                {
                    this.checkedSettingLockSuboutSelect = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockSuboutSelect));
                }
            }
        }

        /// <summary>
        /// "function" is lowercase here, so the event name is exactly
        /// CheckedSettingLockRxAlertfunction.
        /// </summary>
        private bool checkedSettingLockRxAlertfunction = true;
        public bool CheckedSettingLockRxAlertfunction
        {
            get { return this.checkedSettingLockRxAlertfunction; }
            set
            {
                if (this.checkedSettingLockRxAlertfunction != value)
                {
                    this.checkedSettingLockRxAlertfunction = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockRxAlertfunction));
                }
            }
        }

        /// <summary>
        /// Same pattern as the PB-prefixed QL flag above, but with separate storage.
        /// </summary>
        private bool checkedSettingLockRxQLAlertSENS = true;
        public bool CheckedSettingLockRxQLAlertSENS
        {
            get { return this.checkedSettingLockRxQLAlertSENS; }
            set
            {
                if (this.checkedSettingLockRxQLAlertSENS != value)
                {
                    this.checkedSettingLockRxQLAlertSENS = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockRxQLAlertSENS));
                }
            }
        }

        /// <summary>
        /// RxLock and TXLock are separate flags, and the master Locked property reads neither of
        /// them.
        /// </summary>
        private bool checkedSettingLockRxLock = true;
        public bool CheckedSettingLockRxLock
        {
            get { return this.checkedSettingLockRxLock; }
            set
            {
                if (this.checkedSettingLockRxLock != value)
                {
                    this.checkedSettingLockRxLock = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockRxLock));
                }
            }
        }

        /// <summary>
        /// Starts true and is independent of BandBlock and UtilityBand.
        /// </summary>
        private bool checkedSettingLockBandReceiver = true;
        public bool CheckedSettingLockBandReceiver
        {
            get { return this.checkedSettingLockBandReceiver; }
            set
            {
                if (this.checkedSettingLockBandReceiver != value)
                {
                    this.checkedSettingLockBandReceiver = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockBandReceiver));
                }
            }
        }

        /// <summary>
        /// The underscore in GP_CH is part of the property name, so it also appears in the event
        /// name.
        /// </summary>
        private bool checkedSettingLockGP_CH = true;
        public bool CheckedSettingLockGP_CH
        {
            get { return this.checkedSettingLockGP_CH; }
            set
            {
                if (this.checkedSettingLockGP_CH != value)
                {
                    this.checkedSettingLockGP_CH = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockGP_CH));
                }
            }
        }

        /// <summary>
        /// ActiveChannelScan and ClearChannelScan are separate flags that can hold different
        /// values.
        /// </summary>
        private bool checkedSettingLockActiveChannelScan = true;
        public bool CheckedSettingLockActiveChannelScan
        {
            get { return this.checkedSettingLockActiveChannelScan; }
            set
            {
                if (this.checkedSettingLockActiveChannelScan != value)
                {
                    this.checkedSettingLockActiveChannelScan = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockActiveChannelScan));
                }
            }
        }

        /// <summary>
        /// Starts true. Only a real toggle raises an event.
        /// </summary>
        private bool checkedSettingLockClearChannelScan = true;
        public bool CheckedSettingLockClearChannelScan
        {
            get { return this.checkedSettingLockClearChannelScan; }
            set
            {
                if (this.checkedSettingLockClearChannelScan != value)
                {
                    this.checkedSettingLockClearChannelScan = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockClearChannelScan));
                }
            }
        }

        /// <summary>
        /// Starts true and has no link to Locked.
        /// </summary>
        private bool checkedSettingLockEncryption = true;
        public bool CheckedSettingLockEncryption
        {
            get { return this.checkedSettingLockEncryption; }
            set
            {
                if (this.checkedSettingLockEncryption != value)
                {
                    this.checkedSettingLockEncryption = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockEncryption));
                }
            }
        }

        /// <summary>
        /// The lowercase "mode" in the name carries over into the event name.
        /// </summary>
        private bool checkedSettingLockCodecmode = true;
        public bool CheckedSettingLockCodecmode
        {
            get { return this.checkedSettingLockCodecmode; }
            set
            {
                if (this.checkedSettingLockCodecmode != value)
                {
                    this.checkedSettingLockCodecmode = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockCodecmode));
                }
            }
        }

        /// <summary>
        /// BALOutLevel, MainOutLevel and UNBALOutATT are three unrelated flags despite their
        /// similar names.
        /// </summary>
        private bool checkedSettingLockBALOutLevel = true;
        public bool CheckedSettingLockBALOutLevel
        {
            get { return this.checkedSettingLockBALOutLevel; }
            set
            {
                if (this.checkedSettingLockBALOutLevel != value)
                {
                    this.checkedSettingLockBALOutLevel = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockBALOutLevel));
                }
            }
        }

        /// <summary>
        /// Starts true. It raises events only for itself.
        /// </summary>
        private bool checkedSettingLockMainOutLevel = true;
        public bool CheckedSettingLockMainOutLevel
        {
            get { return this.checkedSettingLockMainOutLevel; }
            set
            {
                if (this.checkedSettingLockMainOutLevel != value)
                {
                    this.checkedSettingLockMainOutLevel = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockMainOutLevel));
                }
            }
        }

        /// <summary>
        /// This ATT-suffixed flag is separate from the plain CheckedSettingLockATT further down.
        /// </summary>
        private bool checkedSettingLockUNBALOutATT = true;
        public bool CheckedSettingLockUNBALOutATT
        {
            get { return this.checkedSettingLockUNBALOutATT; }
            set
            {
                if (this.checkedSettingLockUNBALOutATT != value)
                {
                    this.checkedSettingLockUNBALOutATT = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockUNBALOutATT));
                }
            }
        }

        /// <summary>
        /// Starts true. An unchanged write raises nothing.
        /// </summary>
        private bool checkedSettingLockGroundLift = true;
        public bool CheckedSettingLockGroundLift
        {
            get { return this.checkedSettingLockGroundLift; }
            set
            {
                if (this.checkedSettingLockGroundLift != value)
                {
                    this.checkedSettingLockGroundLift = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockGroundLift));
                }
            }
        }

        /// <summary>
        /// Starts true. Its event follows the store.
        /// </summary>
        private bool checkedSettingLockAFOutput = true;
        public bool CheckedSettingLockAFOutput
        {
            get { return this.checkedSettingLockAFOutput; }
            set
            {
                if (this.checkedSettingLockAFOutput != value)
                {
                    this.checkedSettingLockAFOutput = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockAFOutput));
                }
            }
        }

        /// <summary>
        /// Starts true. Only a change from true to false or from false to true raises an event.
        /// </summary>
        private bool checkedSettingLockSearchTX = true;
        public bool CheckedSettingLockSearchTX
        {
            get { return this.checkedSettingLockSearchTX; }
            set
            {
                if (this.checkedSettingLockSearchTX != value)
                {
                    this.checkedSettingLockSearchTX = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockSearchTX));
                }
            }
        }

        /// <summary>
        /// Unlike the other flags, this backing field has a leading underscore. A rename must
        /// update the getter, the comparison and the assignment together.
        /// </summary>
        private bool _checkedSettingLockChannelLabel = true;
        public bool CheckedSettingLockChannelLabel
        {
            get { return this._checkedSettingLockChannelLabel; }
            set
            {
                if (this._checkedSettingLockChannelLabel != value)
                {
                    this._checkedSettingLockChannelLabel = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockChannelLabel));
                }
            }
        }

        /// <summary>
        /// TransmitterType and TransmitterName follow the same pattern as the Receiver flags above
        /// but share no state with them.
        /// </summary>
        private bool checkedSettingLockTransmitterType = true;
        public bool CheckedSettingLockTransmitterType
        {
            get { return this.checkedSettingLockTransmitterType; }
            set
            {
                if (this.checkedSettingLockTransmitterType != value)
                {
                    this.checkedSettingLockTransmitterType = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockTransmitterType));
                }
            }
        }

        /// <summary>
        /// Starts true. It is independent of TransmitterType.
        /// </summary>
        private bool checkedSettingLockTransmitterName = true;
        public bool CheckedSettingLockTransmitterName
        {
            get { return this.checkedSettingLockTransmitterName; }
            set
            {
                if (this.checkedSettingLockTransmitterName != value)
                {
                    this.checkedSettingLockTransmitterName = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockTransmitterName));
                }
            }
        }

        /// <summary>
        /// Starts true. Only its own event is raised.
        /// </summary>
        private bool checkedSettingLockPowerSave = true;
        public bool CheckedSettingLockPowerSave
        {
            get { return this.checkedSettingLockPowerSave; }
            set
            {
                if (this.checkedSettingLockPowerSave != value)
                {
                    this.checkedSettingLockPowerSave = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockPowerSave));
                }
            }
        }

        /// <summary>
        /// RFPower and RFRemote are separate flags, each with its own event.
        /// </summary>
        private bool checkedSettingLockRFPower = true;
        public bool CheckedSettingLockRFPower
        {
            get { return this.checkedSettingLockRFPower; }
            set
            {
                if (this.checkedSettingLockRFPower != value)
                {
                    this.checkedSettingLockRFPower = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockRFPower));
                }
            }
        }

        /// <summary>
        /// Starts true. A write that changes nothing raises no event.
        /// </summary>
        private bool checkedSettingLockInputLevel = true;
        public bool CheckedSettingLockInputLevel
        {
            get { return this.checkedSettingLockInputLevel; }
            set
            {
                if (this.checkedSettingLockInputLevel != value)
                {
                    this.checkedSettingLockInputLevel = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockInputLevel));
                }
            }
        }

        /// <summary>
        /// The plain ATT flag, separate from the antenna ATT flags and the UNBAL ATT flag.
        /// </summary>
        private bool checkedSettingLockATT = true;
        public bool CheckedSettingLockATT
        {
            get { return this.checkedSettingLockATT; }
            set
            {
                if (this.checkedSettingLockATT != value)
                {
                    this.checkedSettingLockATT = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockATT));
                }
            }
        }

        /// <summary>
        /// Starts true. Only a real toggle raises an event.
        /// </summary>
        private bool checkedSettingLockLCF = true;
        public bool CheckedSettingLockLCF
        {
            get { return this.checkedSettingLockLCF; }
            set
            {
                if (this.checkedSettingLockLCF != value)
                {
                    this.checkedSettingLockLCF = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockLCF));
                }
            }
        }

        /// <summary>
        /// The name has a digit right after the prefix. nameof still yields the string
        /// "CheckedSettingLock48V".
        /// </summary>
        private bool checkedSettingLock48V = true;
        public bool CheckedSettingLock48V
        {
            get { return this.checkedSettingLock48V; }
            set
            {
                if (this.checkedSettingLock48V != value)
                {
                    this.checkedSettingLock48V = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLock48V));
                }
            }
        }

        /// <summary>
        /// Starts true. Its event is raised only after a real change.
        /// </summary>
        private bool checkedSettingLockBatteryRemain = true;
        public bool CheckedSettingLockBatteryRemain
        {
            get { return this.checkedSettingLockBatteryRemain; }
            set
            {
                if (this.checkedSettingLockBatteryRemain != value)
                {
                    this.checkedSettingLockBatteryRemain = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockBatteryRemain));
                }
            }
        }

        /// <summary>
        /// Starts true. It has no link to Locked.
        /// </summary>
        private bool checkedSettingLockTime = true;
        public bool CheckedSettingLockTime
        {
            get { return this.checkedSettingLockTime; }
            set
            {
                if (this.checkedSettingLockTime != value)
                {
                    this.checkedSettingLockTime = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockTime));
                }
            }
        }

        /// <summary>
        /// Starts true. The event name follows the uppercase SG.
        /// </summary>
        private bool checkedSettingLockInternalSG = true;
        public bool CheckedSettingLockInternalSG
        {
            get { return this.checkedSettingLockInternalSG; }
            set
            {
                if (this.checkedSettingLockInternalSG != value)
                {
                    this.checkedSettingLockInternalSG = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockInternalSG));
                }
            }
        }

        /// <summary>
        /// TX is in uppercase, and the event name keeps that casing.
        /// </summary>
        private bool checkedSettingLockTXLock = true;
        public bool CheckedSettingLockTXLock
        {
            get { return this.checkedSettingLockTXLock; }
            set
            {
                if (this.checkedSettingLockTXLock != value)
                {
                    this.checkedSettingLockTXLock = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockTXLock));
                }
            }
        }

        /// <summary>
        /// Starts true and is independent of RFPower.
        /// </summary>
        private bool checkedSettingLockRFRemote = true;
        public bool CheckedSettingLockRFRemote
        {
            get { return this.checkedSettingLockRFRemote; }
            set
            {
                if (this.checkedSettingLockRFRemote != value)
                {
                    this.checkedSettingLockRFRemote = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockRFRemote));
                }
            }
        }

        /// <summary>
        /// Pairing is separate from PairingWizard at the top, so setting one never raises an event
        /// for the other.
        /// </summary>
        private bool checkedSettingLockPairing = true;
        public bool CheckedSettingLockPairing
        {
            get { return this.checkedSettingLockPairing; }
            set
            {
                // Like every setter in this class, it stores the value and raises the event only
                // when the value actually changes.
                if (this.checkedSettingLockPairing != value)
                {
                    this.checkedSettingLockPairing = value;
                    this.RaisePropertyChanged(nameof(this.CheckedSettingLockPairing));
                }
            }
        }

    }
}
