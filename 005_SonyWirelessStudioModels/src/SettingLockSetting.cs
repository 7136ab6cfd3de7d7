/*
 * Converts lock settings between per-item boolean flags and packed integer words held on the
 * General part of an IDwlNc object. GetDwlNc reads a master lock word and six group words
 * (General, PB, Utility, Receiver, Transmitter, Remote), stores each group word in its LockX
 * property, then decodes every flag from that group's bit masks. PutDwlNc works the other way: it
 * rebuilds each word from the current flags, assigns all seven values and then calls Save. Each
 * group numbers its bits from 1, so the same numeric value names different items in different
 * words. Every property raises PropertyChanged only when its value actually changes. Until
 * GetDwlNc runs, the flags keep their field defaults, and nearly all of those are true.
 */
using System;

using System.Windows;
using System.ServiceProcess;

using GalaSoft.MvvmLight;
using log4net;
using System.Threading;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Derives from ObservableObject, which supplies the RaisePropertyChanged used by every setter,
    /// and implements ISettingLockSetting so callers can work through that interface.
    /// </summary>
    public class SettingLockSetting : ObservableObject, ISettingLockSetting
    {
        /// <summary>
        /// Each group of masks starts from its own base of 1 and shifts left once per item. A mask
        /// is only meaningful against its own group's word: MASK_GENERAL_PairingWizard and
        /// MASK_PB_BaseUnitType are both 1.
        /// </summary>
        private static readonly int MASK_GENERAL_BASE = 0x0001;
        private static readonly int MASK_GENERAL_PairingWizard = MASK_GENERAL_BASE;
        private static readonly int MASK_GENERAL_ChannelPlanAdviser = MASK_GENERAL_BASE << 1;
        private static readonly int MASK_GENERAL_GroupControlSettings = MASK_GENERAL_BASE << 2;
        private static readonly int MASK_GENERAL_SpectrumAnalyzer = MASK_GENERAL_BASE << 3;
        private static readonly int MASK_GENERAL_Loadsettings = MASK_GENERAL_BASE << 4;
        /// <summary>
        /// Highest General bit, 1 &lt;&lt; 5 = 32. With all six General flags set, the word is
        /// 1+2+4+8+16+32 = 63.
        /// </summary>
        private static readonly int MASK_GENERAL_DanteAudioMonitoring = MASK_GENERAL_BASE << 5;

        /// <summary>
        /// PB masks cover bits 0 to 10. With every PB flag set, the word is 0x7FF = 2047.
        /// </summary>
        private static readonly int MASK_PB_BASE = 0x0001;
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
        /// <summary>
        /// Bit 10 is 1 &lt;&lt; 10 = 1024.
        /// </summary>
        private static readonly int MASK_PB_PBQLAlertSENS = MASK_PB_BASE << 10;

        /// <summary>
        /// Utility masks cover bits 0 to 19, which is the widest group here. It still fits easily
        /// in a 32-bit int.
        /// </summary>
        private static readonly int MASK_UTILITY_BASE = 0x0001;
        private static readonly int MASK_UTILITY_ReceiverType = MASK_UTILITY_BASE;
        private static readonly int MASK_UTILITY_ReceiverModel = MASK_UTILITY_BASE << 1;
        private static readonly int MASK_UTILITY_ReceiverName = MASK_UTILITY_BASE << 2;
        /// <summary>
        /// Bit 3 (value 8) has a mask but no IsLocked flag. GetDwlNc clears it from LockUtility,
        /// and PutDwlNc has no line that sets it.
        /// </summary>
        private static readonly int MASK_UTILITY_DanteIDMode = MASK_UTILITY_BASE << 3;
        private static readonly int MASK_UTILITY_DanteID = MASK_UTILITY_BASE << 4;
        private static readonly int MASK_UTILITY_BandBlock = MASK_UTILITY_BASE << 5;
        private static readonly int MASK_UTILITY_UtilityBand = MASK_UTILITY_BASE << 6;
        private static readonly int MASK_UTILITY_RxANTATTa = MASK_UTILITY_BASE << 7;
        private static readonly int MASK_UTILITY_RxANTATTb = MASK_UTILITY_BASE << 8;
        private static readonly int MASK_UTILITY_RxANTATTc = MASK_UTILITY_BASE << 9;
        private static readonly int MASK_UTILITY_RxANTATTd = MASK_UTILITY_BASE << 10;
        private static readonly int MASK_UTILITY_RxANTDCOutput = MASK_UTILITY_BASE << 11;
        private static readonly int MASK_UTILITY_Diversity = MASK_UTILITY_BASE << 12;
        private static readonly int MASK_UTILITY_MonitorMode = MASK_UTILITY_BASE << 13;
        private static readonly int MASK_UTILITY_RxSyncSource = MASK_UTILITY_BASE << 14;
        private static readonly int MASK_UTILITY_DelayAdjust = MASK_UTILITY_BASE << 15;
        private static readonly int MASK_UTILITY_SuboutSelect = MASK_UTILITY_BASE << 16;
        private static readonly int MASK_UTILITY_RxAlertfunction = MASK_UTILITY_BASE << 17;
        private static readonly int MASK_UTILITY_RxQLAlertSENS = MASK_UTILITY_BASE << 18;
        /// <summary>
        /// Bit 19 is 1 &lt;&lt; 19 = 524288, which is the top Utility bit.
        /// </summary>
        private static readonly int MASK_UTILITY_RxLock = MASK_UTILITY_BASE << 19;

        /// <summary>
        /// Receiver masks cover bits 0 to 12. The last one, ChannelLabel, is backed by an int field
        /// instead of a bool.
        /// </summary>
        private static readonly int MASK_RECEIVER_BASE = 0x0001;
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
        /// <summary>
        /// Bit 12 is 4096. This is the only Receiver bit whose flag starts false on a new instance.
        /// </summary>
        private static readonly int MASK_RECEIVER_ChannelLabel = MASK_RECEIVER_BASE << 12;

        /// <summary>
        /// Transmitter masks cover bits 0 to 11. With every Transmitter flag set, the word is 0xFFF
        /// = 4095.
        /// </summary>
        private static readonly int MASK_TRANSMITTER_BASE = 0x0001;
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
        /// <summary>
        /// Bit 11 is 2048, which is the top Transmitter bit.
        /// </summary>
        private static readonly int MASK_TRANSMITTER_TXLock = MASK_TRANSMITTER_BASE << 11;

        /// <summary>
        /// Remote has two bits, RFRemote = 1 and Pairing = 2, so the word is at most 3 when built
        /// by PutDwlNc.
        /// </summary>
        private static readonly int MASK_REMOTE_BASE = 0x0001;
        private static readonly int MASK_REMOTE_RFRemote = MASK_REMOTE_BASE;
        private static readonly int MASK_REMOTE_Pairing = MASK_REMOTE_BASE << 1;

        /// <summary>
        /// Each field holds the word PutDwlNc last built for its group, assigned right before it is
        /// copied to dwlNc.General. GetDwlNc does not touch these fields.
        /// </summary>
        private int intLock_General;
        private int intLock_PB;
        private int intLock_Utility;
        private int intLock_Receiver;
        private int intLock_Transmitter;
        private int intLock_Remote;

        ///////////////////////////////////////////

        private IDwlNc dwlNc;

        ///////////////////////////////////////////

        private bool isLocked = false;

        /// <summary>
        /// Backing fields for the LockX properties. Only GetDwlNc assigns them, holding the raw
        /// words it read, and they start at 0.
        /// </summary>
        private int lockGeneral = 0;
        private int lockPB = 0;
        private int lockUtility = 0;
        private int lockReceiver = 0;
        private int lockTransmitter = 0;
        private int lockRemote = 0;

        /// <summary>
        /// The General flags start true, so a new instance reports all six General items as locked
        /// until GetDwlNc overwrites them.
        /// </summary>
        private bool isLockedPairingWizard = true;
        private bool isLockedChannelPlanAdviser = true;
        private bool isLockedGroupControlSettings = true;
        private bool isLockedSpectrumAnalyzer = true;
        private bool isLockedLoadsettings = true;
        private bool isLockedDanteAudioMonitoring = true;

        /// <summary>
        /// The PB flags also start true. A PutDwlNc before any GetDwlNc therefore writes 2047 to
        /// Lock_PB.
        /// </summary>
        private bool isLockedBaseUnitType = true;
        private bool isLockedPBName = true;
        private bool isLockedPBANTATTa = true;
        private bool isLockedPBANTATTb = true;
        private bool isLockedPBANTDCOutput = true;
        private bool isLockedAnalogOUTLevel = true;
        private bool isLockedAesEbuLevel = true;
        private bool isLockedPBSyncSource = true;
        private bool isLockedPhonesOutput = true;
        private bool isLockedPBAlertFunction = true;
        private bool isLockedPBQLAlertSENS = true;

        /// <summary>
        /// The Utility flags start true. Before any read, PutDwlNc writes every bit 0 to 19 except
        /// bit 3: 1048575 - 8 = 1048567.
        /// </summary>
        private bool isLockedReceiverType = true;
        private bool isLockedReceiverModel = true;
        private bool isLockedReceiverName = true;
        private bool isLockedDanteID = true;
        private bool isLockedBandBlock = true;
        private bool isLockedUtilityBand = true;
        private bool isLockedRxANTATTa = true;
        private bool isLockedRxANTATTb = true;
        private bool isLockedRxANTATTc = true;
        private bool isLockedRxANTATTd = true;
        private bool isLockedRxANTDCOutput = true;
        private bool isLockedDiversity = true;
        private bool isLockedMonitorMode = true;
        private bool isLockedRxSyncSource = true;
        private bool isLockedDelayAdjust = true;
        private bool isLockedSuboutSelect = true;
        private bool isLockedRxAlertfunction = true;
        private bool isLockedRxQLAlertSENS = true;
        private bool isLockedRxLock = true;

        /// <summary>
        /// The Receiver bool flags start true. Together with the ChannelLabel field below, PutDwlNc
        /// on a new instance writes 4095 to Lock_Receiver.
        /// </summary>
        private bool isLockedBandReceiver = true;
        private bool isLockedGP_CH = true;
        private bool isLockedActiveChannelScan = true;
        private bool isLockedClearChannelScan = true;
        private bool isLockedEncryption = true;
        private bool isLockedCodecmode = true;
        private bool isLockedBALOutLevel = true;
        private bool isLockedMainOutLevel = true;
        private bool isLockedUNBALOutATT = true;
        private bool isLockedGroundLift = true;
        private bool isLockedAFOutput = true;
        private bool isLockedSearchTX = true;
        /// <summary>
        /// An int instead of a bool so that the IsLockedChannelLabel accessors can use Interlocked
        /// operations on it. It holds 0 for false and 1 for true, and starts at 0 (false), unlike
        /// the neighbouring flags.
        /// </summary>
        private int _isLockedChannelLabel = 0;

        /// <summary>
        /// The Transmitter flags start true, giving 4095 from PutDwlNc before any read.
        /// </summary>
        private bool isLockedTransmitterType = true;
        private bool isLockedTransmitterName = true;
        private bool isLockedPowerSave = true;
        private bool isLockedRFPower = true;
        private bool isLockedInputLevel = true;
        private bool isLockedATT = true;
        private bool isLockedLCF = true;
        private bool isLocked48V = true;
        private bool isLockedBatteryRemain = true;
        private bool isLockedTime = true;
        private bool isLockedInternalSG = true;
        private bool isLockedTXLock = true;

        /// <summary>
        /// The Remote flags start true, giving 3 from PutDwlNc before any read.
        /// </summary>
        private bool isLockedRFRemote = true;
        private bool isLockedPairing = true;

        /////////////////////////////////////////////////////

        public SettingLockSetting(IDwlNc iDwlNc)
        {
            // Only stores the reference. Both GetDwlNc and PutDwlNc dereference dwlNc.General
            // without checks, so a null argument, or a null General, makes them throw
            // NullReferenceException.
            this.dwlNc = iDwlNc;
        }

        /// <summary>
        /// Builds each group word by OR-ing in the mask of every flag that is true, starting from
        /// 0. It reads the flags through their property getters, so each read takes the instance
        /// monitor separately. The LockX properties are neither read nor updated here, so after
        /// this call they still hold the words from the last GetDwlNc.
        /// </summary>
        public void PutDwlNc()
        {
            int tmpLockGeneral = 0;
            // The master word is either 1 or 0, depending only on IsLocked. Any other bits that
            // General.Lock held before are written back as 0.
            if (this.IsLocked) tmpLockGeneral |= 0x0001;
            this.dwlNc.General.Lock = tmpLockGeneral;

            // One accumulator is reused for every group, so it must be reset to 0 before each
            // group starts. Without the reset, the master bit or the previous group's bits would
            // be carried into the next word.
            tmpLockGeneral = 0;
            if (this.IsLockedPairingWizard) tmpLockGeneral |= MASK_GENERAL_PairingWizard;
            if (this.IsLockedChannelPlanAdviser) tmpLockGeneral |= MASK_GENERAL_ChannelPlanAdviser;
            if (this.IsLockedGroupControlSettings) tmpLockGeneral |= MASK_GENERAL_GroupControlSettings;
            if (this.IsLockedSpectrumAnalyzer) tmpLockGeneral |= MASK_GENERAL_SpectrumAnalyzer;
            if (this.IsLockedLoadsettings) tmpLockGeneral |= MASK_GENERAL_Loadsettings;
            if (this.IsLockedDanteAudioMonitoring) tmpLockGeneral |= MASK_GENERAL_DanteAudioMonitoring;
            // The built word goes into intLock_General first, and from there to
            // General.Lock_General. Example: with only SpectrumAnalyzer and Loadsettings true, the
            // word is 8 | 16 = 24.
            this.intLock_General = tmpLockGeneral;
            this.dwlNc.General.Lock_General = this.intLock_General;

            // PB example: if only BaseUnitType and PBSyncSource are true, the word is 1 | 128 =
            // 129.
            tmpLockGeneral = 0;
            if (this.IsLockedBaseUnitType) tmpLockGeneral |= MASK_PB_BaseUnitType;
            if (this.IsLockedPBName) tmpLockGeneral |= MASK_PB_PBName;
            if (this.IsLockedPBANTATTa) tmpLockGeneral |= MASK_PB_PBANTATTa;
            if (this.IsLockedPBANTATTb) tmpLockGeneral |= MASK_PB_PBANTATTb;
            if (this.IsLockedPBANTDCOutput) tmpLockGeneral |= MASK_PB_PBANTDCOutput;
            if (this.IsLockedAnalogOUTLevel) tmpLockGeneral |= MASK_PB_AnalogOUTLevel;
            if (this.IsLockedAesEbuLevel) tmpLockGeneral |= MASK_PB_AesEbuLevel;
            if (this.IsLockedPBSyncSource) tmpLockGeneral |= MASK_PB_PBSyncSource;
            if (this.IsLockedPhonesOutput) tmpLockGeneral |= MASK_PB_PhonesOutput;
            if (this.IsLockedPBAlertFunction) tmpLockGeneral |= MASK_PB_PBAlertFunction;
            if (this.IsLockedPBQLAlertSENS) tmpLockGeneral |= MASK_PB_PBQLAlertSENS;
            this.intLock_PB = tmpLockGeneral;
            this.dwlNc.General.Lock_PB = this.intLock_PB;

            // There is no line here for MASK_UTILITY_DanteIDMode, so bit 3 is never set in the
            // Utility word written by this method. Example: only ReceiverName and RxLock true
            // gives 4 | 524288 = 524292.
            tmpLockGeneral = 0;
            if (this.IsLockedReceiverType) tmpLockGeneral |= MASK_UTILITY_ReceiverType;
            if (this.IsLockedReceiverModel) tmpLockGeneral |= MASK_UTILITY_ReceiverModel;
            if (this.IsLockedReceiverName) tmpLockGeneral |= MASK_UTILITY_ReceiverName;
            if (this.IsLockedDanteID) tmpLockGeneral |= MASK_UTILITY_DanteID;
            if (this.IsLockedBandBlock) tmpLockGeneral |= MASK_UTILITY_BandBlock;
            if (this.IsLockedUtilityBand) tmpLockGeneral |= MASK_UTILITY_UtilityBand;
            if (this.IsLockedRxANTATTa) tmpLockGeneral |= MASK_UTILITY_RxANTATTa;
            if (this.IsLockedRxANTATTb) tmpLockGeneral |= MASK_UTILITY_RxANTATTb;
            if (this.IsLockedRxANTATTc) tmpLockGeneral |= MASK_UTILITY_RxANTATTc;
            if (this.IsLockedRxANTATTd) tmpLockGeneral |= MASK_UTILITY_RxANTATTd;
            if (this.IsLockedRxANTDCOutput) tmpLockGeneral |= MASK_UTILITY_RxANTDCOutput;
            if (this.IsLockedDiversity) tmpLockGeneral |= MASK_UTILITY_Diversity;
            if (this.IsLockedMonitorMode) tmpLockGeneral |= MASK_UTILITY_MonitorMode;
            if (this.IsLockedRxSyncSource) tmpLockGeneral |= MASK_UTILITY_RxSyncSource;
            if (this.IsLockedDelayAdjust) tmpLockGeneral |= MASK_UTILITY_DelayAdjust;
            if (this.IsLockedSuboutSelect) tmpLockGeneral |= MASK_UTILITY_SuboutSelect;
            if (this.IsLockedRxAlertfunction) tmpLockGeneral |= MASK_UTILITY_RxAlertfunction;
            if (this.IsLockedRxQLAlertSENS) tmpLockGeneral |= MASK_UTILITY_RxQLAlertSENS;
            if (this.IsLockedRxLock) tmpLockGeneral |= MASK_UTILITY_RxLock;
            this.intLock_Utility = tmpLockGeneral;
            this.dwlNc.General.Lock_Utility = this.intLock_Utility;

            // IsLockedChannelLabel is read through its Interlocked getter, not under the monitor,
            // but it contributes bit 12 (4096) the same way the bool flags contribute theirs.
            tmpLockGeneral = 0;
            if (this.IsLockedBandReceiver) tmpLockGeneral |= MASK_RECEIVER_BandReceiver;
            if (this.IsLockedGP_CH) tmpLockGeneral |= MASK_RECEIVER_GP_CH;
            if (this.IsLockedActiveChannelScan) tmpLockGeneral |= MASK_RECEIVER_ActiveChannelScan;
            if (this.IsLockedClearChannelScan) tmpLockGeneral |= MASK_RECEIVER_ClearChannelScan;
            if (this.IsLockedEncryption) tmpLockGeneral |= MASK_RECEIVER_Encryption;
            if (this.IsLockedCodecmode) tmpLockGeneral |= MASK_RECEIVER_Codecmode;
            if (this.IsLockedBALOutLevel) tmpLockGeneral |= MASK_RECEIVER_BALOutLevel;
            if (this.IsLockedMainOutLevel) tmpLockGeneral |= MASK_RECEIVER_MainOutLevel;
            if (this.IsLockedUNBALOutATT) tmpLockGeneral |= MASK_RECEIVER_UNBALOutATT;
            if (this.IsLockedGroundLift) tmpLockGeneral |= MASK_RECEIVER_GroundLift;
            if (this.IsLockedAFOutput) tmpLockGeneral |= MASK_RECEIVER_AFOutput;
            if (this.IsLockedSearchTX) tmpLockGeneral |= MASK_RECEIVER_SearchTX;
            if (this.IsLockedChannelLabel) tmpLockGeneral |= MASK_RECEIVER_ChannelLabel;
            this.intLock_Receiver = tmpLockGeneral;
            this.dwlNc.General.Lock_Receiver = this.intLock_Receiver;

            // Transmitter example: with only RFPower and 48V true, the word is 8 | 128 = 136.
            tmpLockGeneral = 0;
            if (this.IsLockedTransmitterType) tmpLockGeneral |= MASK_TRANSMITTER_TransmitterType;
            if (this.IsLockedTransmitterName) tmpLockGeneral |= MASK_TRANSMITTER_TransmitterName;
            if (this.IsLockedPowerSave) tmpLockGeneral |= MASK_TRANSMITTER_PowerSave;
            if (this.IsLockedRFPower) tmpLockGeneral |= MASK_TRANSMITTER_RFPower;
            if (this.IsLockedInputLevel) tmpLockGeneral |= MASK_TRANSMITTER_InputLevel;
            if (this.IsLockedATT) tmpLockGeneral |= MASK_TRANSMITTER_ATT;
            if (this.IsLockedLCF) tmpLockGeneral |= MASK_TRANSMITTER_LCF;
            if (this.IsLocked48V) tmpLockGeneral |= MASK_TRANSMITTER_48V;
            if (this.IsLockedBatteryRemain) tmpLockGeneral |= MASK_TRANSMITTER_BatteryRemain;
            if (this.IsLockedTime) tmpLockGeneral |= MASK_TRANSMITTER_Time;
            if (this.IsLockedInternalSG) tmpLockGeneral |= MASK_TRANSMITTER_InternalSG;
            if (this.IsLockedTXLock) tmpLockGeneral |= MASK_TRANSMITTER_TXLock;
            this.intLock_Transmitter = tmpLockGeneral;
            this.dwlNc.General.Lock_Transmitter = this.intLock_Transmitter;

            // Remote example: Pairing alone gives 2, and both flags together give 3.
            tmpLockGeneral = 0;
            if (this.IsLockedRFRemote) tmpLockGeneral |= MASK_REMOTE_RFRemote;
            if (this.IsLockedPairing) tmpLockGeneral |= MASK_REMOTE_Pairing;
            this.intLock_Remote = tmpLockGeneral;
            this.dwlNc.General.Lock_Remote = this.intLock_Remote;

            // Save is called once, after all seven values on General have been assigned in this
            // pass.
            this.dwlNc.Save();
        }

        /// <summary>
        /// Decodes from whatever values dwlNc.General currently holds; it does not load or refresh
        /// them first. It assigns each LockX property before decoding that group's flags, because
        /// the flags are derived from the property's getter. Setting a property to the value it
        /// already holds raises nothing, so repeated calls with unchanged data produce no
        /// notifications.
        /// </summary>
        public void GetDwlNc()
        {
            // Only bit 0 of the master word is tested. For example, Lock = 3 gives IsLocked true
            // and Lock = 2 gives false.
            if ((this.dwlNc.General.Lock & 0x0001) == 0x0001)
            {
                this.IsLocked = true;
            }
            else this.IsLocked = false;

            // Bits outside the six General masks stay in LockGeneral but have no flag. For
            // example, 0x47 (71) makes PairingWizard, ChannelPlanAdviser and GroupControlSettings
            // true and ignores bit 6, and a later PutDwlNc would write 7.
            this.LockGeneral = this.dwlNc.General.Lock_General;
            this.IsLockedPairingWizard = (this.LockGeneral & MASK_GENERAL_PairingWizard) != 0;
            this.IsLockedChannelPlanAdviser = (this.LockGeneral & MASK_GENERAL_ChannelPlanAdviser) != 0;
            this.IsLockedGroupControlSettings = (this.LockGeneral & MASK_GENERAL_GroupControlSettings) != 0;
            this.IsLockedSpectrumAnalyzer = (this.LockGeneral & MASK_GENERAL_SpectrumAnalyzer) != 0;
            this.IsLockedLoadsettings = (this.LockGeneral & MASK_GENERAL_Loadsettings) != 0;
            this.IsLockedDanteAudioMonitoring = (this.LockGeneral & MASK_GENERAL_DanteAudioMonitoring) != 0;

            // PB example: Lock_PB = 0x0301 (769) sets BaseUnitType (1), PhonesOutput (256) and
            // PBAlertFunction (512) to true; the other eight PB flags become false.
            this.LockPB = this.dwlNc.General.Lock_PB;
            this.IsLockedBaseUnitType = (this.LockPB & MASK_PB_BaseUnitType) != 0;
            this.IsLockedPBName = (this.LockPB & MASK_PB_PBName) != 0;
            this.IsLockedPBANTATTa = (this.LockPB & MASK_PB_PBANTATTa) != 0;
            this.IsLockedPBANTATTb = (this.LockPB & MASK_PB_PBANTATTb) != 0;
            this.IsLockedPBANTDCOutput = (this.LockPB & MASK_PB_PBANTDCOutput) != 0;
            this.IsLockedAnalogOUTLevel = (this.LockPB & MASK_PB_AnalogOUTLevel) != 0;
            this.IsLockedAesEbuLevel = (this.LockPB & MASK_PB_AesEbuLevel) != 0;
            this.IsLockedPBSyncSource = (this.LockPB & MASK_PB_PBSyncSource) != 0;
            this.IsLockedPhonesOutput = (this.LockPB & MASK_PB_PhonesOutput) != 0;
            this.IsLockedPBAlertFunction = (this.LockPB & MASK_PB_PBAlertFunction) != 0;
            this.IsLockedPBQLAlertSENS = (this.LockPB & MASK_PB_PBQLAlertSENS) != 0;

            this.LockUtility = this.dwlNc.General.Lock_Utility;
            // Bit 3 (value 8) is removed after the raw word is stored, so LockUtility never keeps
            // it: a raw 15 ends up as 7. When bit 3 was set, LockUtility changes twice in a row
            // and raises two notifications, first for the raw value and then for the masked one.
            this.LockUtility &= ~MASK_UTILITY_DanteIDMode;
            this.IsLockedReceiverType = (this.LockUtility & MASK_UTILITY_ReceiverType) != 0;
            this.IsLockedReceiverModel = (this.LockUtility & MASK_UTILITY_ReceiverModel) != 0;
            this.IsLockedReceiverName = (this.LockUtility & MASK_UTILITY_ReceiverName) != 0;
            this.IsLockedDanteID = (this.LockUtility & MASK_UTILITY_DanteID) != 0;
            this.IsLockedBandBlock = (this.LockUtility & MASK_UTILITY_BandBlock) != 0;
            this.IsLockedUtilityBand = (this.LockUtility & MASK_UTILITY_UtilityBand) != 0;
            this.IsLockedRxANTATTa = (this.LockUtility & MASK_UTILITY_RxANTATTa) != 0;
            this.IsLockedRxANTATTb = (this.LockUtility & MASK_UTILITY_RxANTATTb) != 0;
            this.IsLockedRxANTATTc = (this.LockUtility & MASK_UTILITY_RxANTATTc) != 0;
            this.IsLockedRxANTATTd = (this.LockUtility & MASK_UTILITY_RxANTATTd) != 0;
            this.IsLockedRxANTDCOutput = (this.LockUtility & MASK_UTILITY_RxANTDCOutput) != 0;
            this.IsLockedDiversity = (this.LockUtility & MASK_UTILITY_Diversity) != 0;
            this.IsLockedMonitorMode = (this.LockUtility & MASK_UTILITY_MonitorMode) != 0;
            this.IsLockedRxSyncSource = (this.LockUtility & MASK_UTILITY_RxSyncSource) != 0;
            this.IsLockedDelayAdjust = (this.LockUtility & MASK_UTILITY_DelayAdjust) != 0;
            this.IsLockedSuboutSelect = (this.LockUtility & MASK_UTILITY_SuboutSelect) != 0;
            this.IsLockedRxAlertfunction = (this.LockUtility & MASK_UTILITY_RxAlertfunction) != 0;
            this.IsLockedRxQLAlertSENS = (this.LockUtility & MASK_UTILITY_RxQLAlertSENS) != 0;
            this.IsLockedRxLock = (this.LockUtility & MASK_UTILITY_RxLock) != 0;

            // Receiver example: Lock_Receiver = 4096 leaves every Receiver flag false except
            // ChannelLabel.
            this.LockReceiver = this.dwlNc.General.Lock_Receiver;
            this.IsLockedBandReceiver = (this.LockReceiver & MASK_RECEIVER_BandReceiver) != 0;
            this.IsLockedGP_CH = (this.LockReceiver & MASK_RECEIVER_GP_CH) != 0;
            this.IsLockedActiveChannelScan = (this.LockReceiver & MASK_RECEIVER_ActiveChannelScan) != 0;
            this.IsLockedClearChannelScan = (this.LockReceiver & MASK_RECEIVER_ClearChannelScan) != 0;
            this.IsLockedEncryption = (this.LockReceiver & MASK_RECEIVER_Encryption) != 0;
            this.IsLockedCodecmode = (this.LockReceiver & MASK_RECEIVER_Codecmode) != 0;
            this.IsLockedBALOutLevel = (this.LockReceiver & MASK_RECEIVER_BALOutLevel) != 0;
            this.IsLockedMainOutLevel = (this.LockReceiver & MASK_RECEIVER_MainOutLevel) != 0;
            this.IsLockedUNBALOutATT = (this.LockReceiver & MASK_RECEIVER_UNBALOutATT) != 0;
            this.IsLockedGroundLift = (this.LockReceiver & MASK_RECEIVER_GroundLift) != 0;
            this.IsLockedAFOutput = (this.LockReceiver & MASK_RECEIVER_AFOutput) != 0;
            this.IsLockedSearchTX = (this.LockReceiver & MASK_RECEIVER_SearchTX) != 0;
            // Assigns through the Interlocked-based setter, unlike the other flags in this method.
            this.IsLockedChannelLabel = (this.LockReceiver & MASK_RECEIVER_ChannelLabel) != 0;

            // Transmitter example: Lock_Transmitter = 2049 sets TransmitterType (1) and TXLock
            // (2048) true.
            this.LockTransmitter = this.dwlNc.General.Lock_Transmitter;
            this.IsLockedTransmitterType = (this.LockTransmitter & MASK_TRANSMITTER_TransmitterType) != 0;
            this.IsLockedTransmitterName = (this.LockTransmitter & MASK_TRANSMITTER_TransmitterName) != 0;
            this.IsLockedPowerSave = (this.LockTransmitter & MASK_TRANSMITTER_PowerSave) != 0;
            this.IsLockedRFPower = (this.LockTransmitter & MASK_TRANSMITTER_RFPower) != 0;
            this.IsLockedInputLevel = (this.LockTransmitter & MASK_TRANSMITTER_InputLevel) != 0;
            this.IsLockedATT = (this.LockTransmitter & MASK_TRANSMITTER_ATT) != 0;
            this.IsLockedLCF = (this.LockTransmitter & MASK_TRANSMITTER_LCF) != 0;
            this.IsLocked48V = (this.LockTransmitter & MASK_TRANSMITTER_48V) != 0;
            this.IsLockedBatteryRemain = (this.LockTransmitter & MASK_TRANSMITTER_BatteryRemain) != 0;
            this.IsLockedTime = (this.LockTransmitter & MASK_TRANSMITTER_Time) != 0;
            this.IsLockedInternalSG = (this.LockTransmitter & MASK_TRANSMITTER_InternalSG) != 0;
            this.IsLockedTXLock = (this.LockTransmitter & MASK_TRANSMITTER_TXLock) != 0;
            
            // Remote example: with Lock_Remote = 7, LockRemote keeps 7 and both flags become true.
            // The extra bit 2 has no flag, so a later PutDwlNc writes 3.
            this.LockRemote = this.dwlNc.General.Lock_Remote;
            this.IsLockedRFRemote = (this.LockRemote & MASK_REMOTE_RFRemote) != 0;
            this.IsLockedPairing = (this.LockRemote & MASK_REMOTE_Pairing) != 0;
        }

        /////////////////////////////////////////////////////
        #region プロパティ

        public bool IsLocked
        {
            // Every property of this form takes the monitor on this instance for both get and set,
            // which serializes access between threads. The setter compares first and stores and
            // raises PropertyChanged only on a real change. PropertyChanged handlers therefore run
            // while the monitor is still held.
            get { lock (this) { return this.isLocked; } }
            set
            {
                lock (this)
                {
                    if (this.isLocked != value)
                    {
                        this.isLocked = value;
                        this.RaisePropertyChanged("IsLocked");
                    }
                }
            }
        }

        /// <summary>
        /// Holds the raw Lock_General word from the last GetDwlNc. Changing it does not update the
        /// six General flags; they are recomputed only inside GetDwlNc.
        /// </summary>
        public int LockGeneral
        {
            get { lock (this) { return this.lockGeneral; } }
            set
            {
                lock (this)
                {
                    if (this.lockGeneral != value)
                    {
                        this.lockGeneral = value;
                        this.RaisePropertyChanged("LockGeneral");
                    }
                }
            }
        }

        /// <summary>
        /// Holds the raw Lock_PB word from the last GetDwlNc. Values written here are not sent back
        /// by PutDwlNc, which rebuilds the word from the flags.
        /// </summary>
        public int LockPB
        {
            get { lock (this) { return this.lockPB; } }
            set
            {
                lock (this)
                {
                    if (this.lockPB != value)
                    {
                        this.lockPB = value;
                        this.RaisePropertyChanged("LockPB");
                    }
                }
            }
        }

        /// <summary>
        /// Holds the Utility word from the last GetDwlNc with bit 3 already cleared, so it differs
        /// from the raw value whenever that bit was set.
        /// </summary>
        public int LockUtility
        {
            get { lock (this) { return this.lockUtility; } }
            set
            {
                lock (this)
                {
                    if (this.lockUtility != value)
                    {
                        this.lockUtility = value;
                        this.RaisePropertyChanged("LockUtility");
                    }
                }
            }
        }

        /// <summary>
        /// Holds the raw Lock_Receiver word from the last GetDwlNc, including any bits above 12
        /// that have no flag.
        /// </summary>
        public int LockReceiver
        {
            get { lock (this) { return this.lockReceiver; } }
            set
            {
                lock (this)
                {
                    if (this.lockReceiver != value)
                    {
                        this.lockReceiver = value;
                        this.RaisePropertyChanged("LockReceiver");
                    }
                }
            }
        }

        /// <summary>
        /// Holds the raw Lock_Transmitter word from the last GetDwlNc. It starts at 0 even though
        /// every Transmitter flag starts true.
        /// </summary>
        public int LockTransmitter
        {
            get { lock (this) { return this.lockTransmitter; } }
            set
            {
                lock (this)
                {
                    if (this.lockTransmitter != value)
                    {
                        this.lockTransmitter = value;
                        this.RaisePropertyChanged("LockTransmitter");
                    }
                }
            }
        }

        /// <summary>
        /// Holds the raw Lock_Remote word from the last GetDwlNc. Like the other LockX properties,
        /// it is set here only by GetDwlNc.
        /// </summary>
        public int LockRemote
        {
            get { lock (this) { return this.lockRemote; } }
            set
            {
                lock (this)
                {
                    if (this.lockRemote != value)
                    {
                        this.lockRemote = value;
                        this.RaisePropertyChanged("LockRemote");
                    }
                }
            }
        }

        /////////////////////////////////////////////////////

        public bool IsLockedPairingWizard
        {
            // Maps to bit 0 (value 1) of Lock_General. For example, a Lock_General of 1, 3 or 63
            // makes it true.
            get { lock (this) { return this.isLockedPairingWizard; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedPairingWizard != value)
                    {
                        this.isLockedPairingWizard = value;
                        this.RaisePropertyChanged("IsLockedPairingWizard");
                    }
                }
            }
        }

        public bool IsLockedChannelPlanAdviser
        {
            // Maps to bit 1 (value 2) of Lock_General. For example, Lock_General = 2 makes it true
            // and leaves PairingWizard false.
            get { lock (this) { return this.isLockedChannelPlanAdviser; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedChannelPlanAdviser != value)
                    {
                        this.isLockedChannelPlanAdviser = value;
                        this.RaisePropertyChanged("IsLockedChannelPlanAdviser");
                    }
                }
            }
        }

        public bool IsLockedGroupControlSettings
        {
            // Maps to bit 2 (value 4) of Lock_General. Setting it true adds 4 to the word that
            // PutDwlNc writes.
            get { lock (this) { return this.isLockedGroupControlSettings; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedGroupControlSettings != value)
                    {
                        this.isLockedGroupControlSettings = value;
                        this.RaisePropertyChanged("IsLockedGroupControlSettings");
                    }
                }
            }
        }

        public bool IsLockedSpectrumAnalyzer
        {
            // Maps to bit 3 (value 8) of Lock_General. For example, Lock_General = 12 makes this
            // flag and GroupControlSettings true.
            get { lock (this) { return this.isLockedSpectrumAnalyzer; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedSpectrumAnalyzer != value)
                    {
                        this.isLockedSpectrumAnalyzer = value;
                        this.RaisePropertyChanged("IsLockedSpectrumAnalyzer");
                    }
                }
            }
        }

        public bool IsLockedLoadsettings
        {
            // Maps to bit 4 (value 16) of Lock_General. It starts true, like every General flag.
            get { lock (this) { return this.isLockedLoadsettings; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedLoadsettings != value)
                    {
                        this.isLockedLoadsettings = value;
                        this.RaisePropertyChanged("IsLockedLoadsettings");
                    }
                }
            }
        }

        public bool IsLockedDanteAudioMonitoring
        {
            // Maps to bit 5 (value 32), the top General bit. For example, Lock_General = 32 makes
            // it the only true General flag.
            get { lock (this) { return this.isLockedDanteAudioMonitoring; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedDanteAudioMonitoring != value)
                    {
                        this.isLockedDanteAudioMonitoring = value;
                        this.RaisePropertyChanged("IsLockedDanteAudioMonitoring");
                    }
                }
            }
        }

        /////////////////////////////////////////////////////

        public bool IsLockedBaseUnitType
        {
            // Maps to bit 0 (value 1) of Lock_PB. For example, odd PB words make it true and even
            // ones make it false.
            get { lock (this) { return this.isLockedBaseUnitType; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedBaseUnitType != value)
                    {
                        this.isLockedBaseUnitType = value;
                        this.RaisePropertyChanged("IsLockedBaseUnitType");
                    }
                }
            }
        }

        public bool IsLockedPBName
        {
            // Maps to bit 1 (value 2) of Lock_PB. Setting it true adds 2 to the PB word from
            // PutDwlNc.
            get { lock (this) { return this.isLockedPBName; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedPBName != value)
                    {
                        this.isLockedPBName = value;
                        this.RaisePropertyChanged("IsLockedPBName");
                    }
                }
            }
        }

        public bool IsLockedPBANTATTa
        {
            // Maps to bit 2 (value 4) of Lock_PB. Its partner IsLockedPBANTATTb is the next bit
            // up.
            get { lock (this) { return this.isLockedPBANTATTa; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedPBANTATTa != value)
                    {
                        this.isLockedPBANTATTa = value;
                        this.RaisePropertyChanged("IsLockedPBANTATTa");
                    }
                }
            }
        }

        public bool IsLockedPBANTATTb
        {
            // Maps to bit 3 (value 8) of Lock_PB. For example, Lock_PB = 12 makes both the a and b
            // flags true.
            get { lock (this) { return this.isLockedPBANTATTb; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedPBANTATTb != value)
                    {
                        this.isLockedPBANTATTb = value;
                        this.RaisePropertyChanged("IsLockedPBANTATTb");
                    }
                }
            }
        }

        public bool IsLockedPBANTDCOutput
        {
            // Maps to bit 4 (value 16) of Lock_PB. It is cleared when that bit is 0, even if
            // higher bits are set.
            get { lock (this) { return this.isLockedPBANTDCOutput; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedPBANTDCOutput != value)
                    {
                        this.isLockedPBANTDCOutput = value;
                        this.RaisePropertyChanged("IsLockedPBANTDCOutput");
                    }
                }
            }
        }

        public bool IsLockedAnalogOUTLevel
        {
            // Maps to bit 5 (value 32) of Lock_PB. It starts true, like every PB flag.
            get { lock (this) { return this.isLockedAnalogOUTLevel; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedAnalogOUTLevel != value)
                    {
                        this.isLockedAnalogOUTLevel = value;
                        this.RaisePropertyChanged("IsLockedAnalogOUTLevel");
                    }
                }
            }
        }

        public bool IsLockedAesEbuLevel
        {
            // Maps to bit 6 (value 64) of Lock_PB. For example, Lock_PB = 64 makes it the only
            // true PB flag.
            get { lock (this) { return this.isLockedAesEbuLevel; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedAesEbuLevel != value)
                    {
                        this.isLockedAesEbuLevel = value;
                        this.RaisePropertyChanged("IsLockedAesEbuLevel");
                    }
                }
            }
        }

        public bool IsLockedPBSyncSource
        {
            // Maps to bit 7 (value 128) of Lock_PB, as in the 129 example built by PutDwlNc.
            get { lock (this) { return this.isLockedPBSyncSource; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedPBSyncSource != value)
                    {
                        this.isLockedPBSyncSource = value;
                        this.RaisePropertyChanged("IsLockedPBSyncSource");
                    }
                }
            }
        }

        public bool IsLockedPhonesOutput
        {
            // Maps to bit 8 (value 256) of Lock_PB. Setting it true adds 256 to the PB word.
            get { lock (this) { return this.isLockedPhonesOutput; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedPhonesOutput != value)
                    {
                        this.isLockedPhonesOutput = value;
                        this.RaisePropertyChanged("IsLockedPhonesOutput");
                    }
                }
            }
        }

        public bool IsLockedPBAlertFunction
        {
            // Maps to bit 9 (value 512) of Lock_PB. For example, Lock_PB = 768 makes both this
            // flag and PhonesOutput true.
            get { lock (this) { return this.isLockedPBAlertFunction; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedPBAlertFunction != value)
                    {
                        this.isLockedPBAlertFunction = value;
                        this.RaisePropertyChanged("IsLockedPBAlertFunction");
                    }
                }
            }
        }

        public bool IsLockedPBQLAlertSENS
        {
            // Maps to bit 10 (value 1024), the top PB bit. PB words of 2048 or more set no further
            // flags here.
            get { lock (this) { return this.isLockedPBQLAlertSENS; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedPBQLAlertSENS != value)
                    {
                        this.isLockedPBQLAlertSENS = value;
                        this.RaisePropertyChanged("IsLockedPBQLAlertSENS");
                    }
                }
            }
        }

        /////////////////////////////////////////////////////

        public bool IsLockedReceiverType
        {
            // Maps to bit 0 (value 1) of Lock_Utility, and is read after bit 3 has been cleared.
            get { lock (this) { return this.isLockedReceiverType; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedReceiverType != value)
                    {
                        this.isLockedReceiverType = value;
                        this.RaisePropertyChanged("IsLockedReceiverType");
                    }
                }
            }
        }

        public bool IsLockedReceiverModel
        {
            // Maps to bit 1 (value 2) of Lock_Utility. For example, Lock_Utility = 3 makes this
            // flag and ReceiverType true.
            get { lock (this) { return this.isLockedReceiverModel; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedReceiverModel != value)
                    {
                        this.isLockedReceiverModel = value;
                        this.RaisePropertyChanged("IsLockedReceiverModel");
                    }
                }
            }
        }

        public bool IsLockedReceiverName
        {
            // Maps to bit 2 (value 4) of Lock_Utility. It starts true, like every Utility flag.
            get { lock (this) { return this.isLockedReceiverName; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedReceiverName != value)
                    {
                        this.isLockedReceiverName = value;
                        this.RaisePropertyChanged("IsLockedReceiverName");
                    }
                }
            }
        }

        public bool IsLockedDanteID
        {
            // Maps to bit 4 (value 16) of Lock_Utility, not bit 3, because bit 3 belongs to
            // MASK_UTILITY_DanteIDMode, which has no flag.
            get { lock (this) { return this.isLockedDanteID; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedDanteID != value)
                    {
                        this.isLockedDanteID = value;
                        this.RaisePropertyChanged("IsLockedDanteID");
                    }
                }
            }
        }

        public bool IsLockedBandBlock
        {
            // Maps to bit 5 (value 32) of Lock_Utility. Setting it true adds 32 to the Utility
            // word from PutDwlNc.
            get { lock (this) { return this.isLockedBandBlock; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedBandBlock != value)
                    {
                        this.isLockedBandBlock = value;
                        this.RaisePropertyChanged("IsLockedBandBlock");
                    }
                }
            }
        }

        public bool IsLockedUtilityBand
        {
            // Maps to bit 6 (value 64) of Lock_Utility. For example, Lock_Utility = 96 makes this
            // flag and BandBlock true.
            get { lock (this) { return this.isLockedUtilityBand; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedUtilityBand != value)
                    {
                        this.isLockedUtilityBand = value;
                        this.RaisePropertyChanged("IsLockedUtilityBand");
                    }
                }
            }
        }

        public bool IsLockedRxANTATTa
        {
            // Maps to bit 7 (value 128) of Lock_Utility. It is the first of four adjacent bits a
            // to d.
            get { lock (this) { return this.isLockedRxANTATTa; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedRxANTATTa != value)
                    {
                        this.isLockedRxANTATTa = value;
                        this.RaisePropertyChanged("IsLockedRxANTATTa");
                    }
                }
            }
        }

        public bool IsLockedRxANTATTb
        {
            // Maps to bit 8 (value 256) of Lock_Utility.
            get { lock (this) { return this.isLockedRxANTATTb; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedRxANTATTb != value)
                    {
                        this.isLockedRxANTATTb = value;
                        this.RaisePropertyChanged("IsLockedRxANTATTb");
                    }
                }
            }
        }

        public bool IsLockedRxANTATTc
        {
            // Maps to bit 9 (value 512) of Lock_Utility.
            get { lock (this) { return this.isLockedRxANTATTc; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedRxANTATTc != value)
                    {
                        this.isLockedRxANTATTc = value;
                        this.RaisePropertyChanged("IsLockedRxANTATTc");
                    }
                }
            }
        }

        public bool IsLockedRxANTATTd
        {
            // Maps to bit 10 (value 1024) of Lock_Utility. With all four a to d flags set, they
            // contribute 128+256+512+1024 = 1920.
            get { lock (this) { return this.isLockedRxANTATTd; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedRxANTATTd != value)
                    {
                        this.isLockedRxANTATTd = value;
                        this.RaisePropertyChanged("IsLockedRxANTATTd");
                    }
                }
            }
        }

        public bool IsLockedRxANTDCOutput
        {
            // Maps to bit 11 (value 2048) of Lock_Utility.
            get { lock (this) { return this.isLockedRxANTDCOutput; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedRxANTDCOutput != value)
                    {
                        this.isLockedRxANTDCOutput = value;
                        this.RaisePropertyChanged("IsLockedRxANTDCOutput");
                    }
                }
            }
        }

        public bool IsLockedDiversity
        {
            // Maps to bit 12 (value 4096) of Lock_Utility. It starts true, like every Utility
            // flag.
            get { lock (this) { return this.isLockedDiversity; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedDiversity != value)
                    {
                        this.isLockedDiversity = value;
                        this.RaisePropertyChanged("IsLockedDiversity");
                    }
                }
            }
        }

        public bool IsLockedMonitorMode
        {
            // Maps to bit 13 (value 8192) of Lock_Utility.
            get { lock (this) { return this.isLockedMonitorMode; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedMonitorMode != value)
                    {
                        this.isLockedMonitorMode = value;
                        this.RaisePropertyChanged("IsLockedMonitorMode");
                    }
                }
            }
        }

        public bool IsLockedRxSyncSource
        {
            // Maps to bit 14 (value 16384) of Lock_Utility. Setting it true adds 16384 to the
            // Utility word from PutDwlNc.
            get { lock (this) { return this.isLockedRxSyncSource; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedRxSyncSource != value)
                    {
                        this.isLockedRxSyncSource = value;
                        this.RaisePropertyChanged("IsLockedRxSyncSource");
                    }
                }
            }
        }

        public bool IsLockedDelayAdjust
        {
            // Maps to bit 15 (value 32768) of Lock_Utility. For example, Lock_Utility = 32768
            // makes it the only true Utility flag.
            get { lock (this) { return this.isLockedDelayAdjust; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedDelayAdjust != value)
                    {
                        this.isLockedDelayAdjust = value;
                        this.RaisePropertyChanged("IsLockedDelayAdjust");
                    }
                }
            }
        }

        public bool IsLockedSuboutSelect
        {
            // Maps to bit 16 (value 65536) of Lock_Utility.
            get { lock (this) { return this.isLockedSuboutSelect; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedSuboutSelect != value)
                    {
                        this.isLockedSuboutSelect = value;
                        this.RaisePropertyChanged("IsLockedSuboutSelect");
                    }
                }
            }
        }

        public bool IsLockedRxAlertfunction
        {
            // Maps to bit 17 (value 131072) of Lock_Utility.
            get { lock (this) { return this.isLockedRxAlertfunction; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedRxAlertfunction != value)
                    {
                        this.isLockedRxAlertfunction = value;
                        this.RaisePropertyChanged("IsLockedRxAlertfunction");
                    }
                }
            }
        }

        public bool IsLockedRxQLAlertSENS
        {
            // Maps to bit 18 (value 262144) of Lock_Utility.
            get { lock (this) { return this.isLockedRxQLAlertSENS; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedRxQLAlertSENS != value)
                    {
                        this.isLockedRxQLAlertSENS = value;
                        this.RaisePropertyChanged("IsLockedRxQLAlertSENS");
                    }
                }
            }
        }

        public bool IsLockedRxLock
        {
            // Maps to bit 19 (value 524288), the top Utility bit. Utility words with higher bits
            // set produce no further flags.
            get { lock (this) { return this.isLockedRxLock; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedRxLock != value)
                    {
                        this.isLockedRxLock = value;
                        this.RaisePropertyChanged("IsLockedRxLock");
                    }
                }
            }
        }

        /////////////////////////////////////////////////////

        public bool IsLockedBandReceiver
        {
            // Maps to bit 0 (value 1) of Lock_Receiver. For example, odd Receiver words make it
            // true.
            get { lock (this) { return this.isLockedBandReceiver; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedBandReceiver != value)
                    {
                        this.isLockedBandReceiver = value;
                        this.RaisePropertyChanged("IsLockedBandReceiver");
                    }
                }
            }
        }

        public bool IsLockedGP_CH
        {
            // Maps to bit 1 (value 2) of Lock_Receiver. Setting it true adds 2 to the Receiver
            // word from PutDwlNc.
            get { lock (this) { return this.isLockedGP_CH; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedGP_CH != value)
                    {
                        this.isLockedGP_CH = value;
                        this.RaisePropertyChanged("IsLockedGP_CH");
                    }
                }
            }
        }

        public bool IsLockedActiveChannelScan
        {
            // Maps to bit 2 (value 4) of Lock_Receiver. Its neighbour ClearChannelScan is the next
            // bit up.
            get { lock (this) { return this.isLockedActiveChannelScan; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedActiveChannelScan != value)
                    {
                        this.isLockedActiveChannelScan = value;
                        this.RaisePropertyChanged("IsLockedActiveChannelScan");
                    }
                }
            }
        }

        public bool IsLockedClearChannelScan
        {
            // Maps to bit 3 (value 8) of Lock_Receiver. For example, Lock_Receiver = 12 makes both
            // scan flags true.
            get { lock (this) { return this.isLockedClearChannelScan; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedClearChannelScan != value)
                    {
                        this.isLockedClearChannelScan = value;
                        this.RaisePropertyChanged("IsLockedClearChannelScan");
                    }
                }
            }
        }

        public bool IsLockedEncryption
        {
            // Maps to bit 4 (value 16) of Lock_Receiver. It starts true, like the other Receiver
            // bool flags.
            get { lock (this) { return this.isLockedEncryption; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedEncryption != value)
                    {
                        this.isLockedEncryption = value;
                        this.RaisePropertyChanged("IsLockedEncryption");
                    }
                }
            }
        }

        public bool IsLockedCodecmode
        {
            // Maps to bit 5 (value 32) of Lock_Receiver.
            get { lock (this) { return this.isLockedCodecmode; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedCodecmode != value)
                    {
                        this.isLockedCodecmode = value;
                        this.RaisePropertyChanged("IsLockedCodecmode");
                    }
                }
            }
        }

        public bool IsLockedBALOutLevel
        {
            // Maps to bit 6 (value 64) of Lock_Receiver. For example, Lock_Receiver = 192 makes
            // this flag and MainOutLevel true.
            get { lock (this) { return this.isLockedBALOutLevel; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedBALOutLevel != value)
                    {
                        this.isLockedBALOutLevel = value;
                        this.RaisePropertyChanged("IsLockedBALOutLevel");
                    }
                }
            }
        }

        public bool IsLockedMainOutLevel
        {
            // Maps to bit 7 (value 128) of Lock_Receiver.
            get { lock (this) { return this.isLockedMainOutLevel; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedMainOutLevel != value)
                    {
                        this.isLockedMainOutLevel = value;
                        this.RaisePropertyChanged("IsLockedMainOutLevel");
                    }
                }
            }
        }

        public bool IsLockedUNBALOutATT
        {
            // Maps to bit 8 (value 256) of Lock_Receiver.
            get { lock (this) { return this.isLockedUNBALOutATT; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedUNBALOutATT != value)
                    {
                        this.isLockedUNBALOutATT = value;
                        this.RaisePropertyChanged("IsLockedUNBALOutATT");
                    }
                }
            }
        }

        public bool IsLockedGroundLift
        {
            // Maps to bit 9 (value 512) of Lock_Receiver. Setting it true adds 512 to the Receiver
            // word.
            get { lock (this) { return this.isLockedGroundLift; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedGroundLift != value)
                    {
                        this.isLockedGroundLift = value;
                        this.RaisePropertyChanged("IsLockedGroundLift");
                    }
                }
            }
        }

        public bool IsLockedAFOutput
        {
            // Maps to bit 10 (value 1024) of Lock_Receiver.
            get { lock (this) { return this.isLockedAFOutput; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedAFOutput != value)
                    {
                        this.isLockedAFOutput = value;
                        this.RaisePropertyChanged("IsLockedAFOutput");
                    }
                }
            }
        }

        public bool IsLockedSearchTX
        {
            // Maps to bit 11 (value 2048) of Lock_Receiver. It is the last Receiver flag that uses
            // the instance monitor.
            get { lock (this) { return this.isLockedSearchTX; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedSearchTX != value)
                    {
                        this.isLockedSearchTX = value;
                        this.RaisePropertyChanged("IsLockedSearchTX");
                    }
                }
            }
        }

        /// <summary>
        /// Maps to bit 12 (value 4096) of Lock_Receiver. It uses Interlocked operations on an int
        /// in place of the monitor, so its accesses are not serialized with the other properties.
        /// </summary>
        public bool IsLockedChannelLabel
        {
            // A CompareExchange of 0 with 0 changes nothing and returns the current value
            // atomically. Any nonzero value reads as true.
            get { return (Interlocked.CompareExchange(ref this._isLockedChannelLabel, 0, 0) == 0) ? false : true; }
            set
            {
                int tmpValue = value ? 1 : 0;
                // Stores 1 or 0 when the field still equals the value just read as the comparand,
                // and raises the change notification when the returned old value differs from the
                // new one. Example: field 0, set true, returns 0, so it stores 1 and raises.
                // Setting true again returns 1, so nothing is raised.
                if (Interlocked.CompareExchange(ref this._isLockedChannelLabel, tmpValue, this._isLockedChannelLabel) != tmpValue)
                {
                    this.RaisePropertyChanged("IsLockedChannelLabel");
                }
            }
        }

        /////////////////////////////////////////////////////

        public bool IsLockedTransmitterType
        {
            // Maps to bit 0 (value 1) of Lock_Transmitter. For example, odd Transmitter words make
            // it true.
            get { lock (this) { return this.isLockedTransmitterType; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedTransmitterType != value)
                    {
                        this.isLockedTransmitterType = value;
                        this.RaisePropertyChanged("IsLockedTransmitterType");
                    }
                }
            }
        }

        public bool IsLockedTransmitterName
        {
            // Maps to bit 1 (value 2) of Lock_Transmitter. Setting it true adds 2 to the
            // Transmitter word from PutDwlNc.
            get { lock (this) { return this.isLockedTransmitterName; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedTransmitterName != value)
                    {
                        this.isLockedTransmitterName = value;
                        this.RaisePropertyChanged("IsLockedTransmitterName");
                    }
                }
            }
        }

        public bool IsLockedPowerSave
        {
            // Maps to bit 2 (value 4) of Lock_Transmitter. It starts true, like every Transmitter
            // flag.
            get { lock (this) { return this.isLockedPowerSave; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedPowerSave != value)
                    {
                        this.isLockedPowerSave = value;
                        this.RaisePropertyChanged("IsLockedPowerSave");
                    }
                }
            }
        }

        public bool IsLockedRFPower
        {
            // Maps to bit 3 (value 8) of Lock_Transmitter, as in the 136 example built by
            // PutDwlNc.
            get { lock (this) { return this.isLockedRFPower; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedRFPower != value)
                    {
                        this.isLockedRFPower = value;
                        this.RaisePropertyChanged("IsLockedRFPower");
                    }
                }
            }
        }

        public bool IsLockedInputLevel
        {
            // Maps to bit 4 (value 16) of Lock_Transmitter.
            get { lock (this) { return this.isLockedInputLevel; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedInputLevel != value)
                    {
                        this.isLockedInputLevel = value;
                        this.RaisePropertyChanged("IsLockedInputLevel");
                    }
                }
            }
        }

        public bool IsLockedATT
        {
            // Maps to bit 5 (value 32) of Lock_Transmitter. For example, Lock_Transmitter = 48
            // makes this flag and InputLevel true.
            get { lock (this) { return this.isLockedATT; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedATT != value)
                    {
                        this.isLockedATT = value;
                        this.RaisePropertyChanged("IsLockedATT");
                    }
                }
            }
        }

        public bool IsLockedLCF
        {
            // Maps to bit 6 (value 64) of Lock_Transmitter.
            get { lock (this) { return this.isLockedLCF; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedLCF != value)
                    {
                        this.isLockedLCF = value;
                        this.RaisePropertyChanged("IsLockedLCF");
                    }
                }
            }
        }

        public bool IsLocked48V
        {
            // Maps to bit 7 (value 128) of Lock_Transmitter.
            get { lock (this) { return this.isLocked48V; } }
            set
            {
                lock (this)
                {
                    if (this.isLocked48V != value)
                    {
                        this.isLocked48V = value;
                        this.RaisePropertyChanged("IsLocked48V");
                    }
                }
            }
        }

        public bool IsLockedBatteryRemain
        {
            // Maps to bit 8 (value 256) of Lock_Transmitter. Setting it true adds 256 to the
            // Transmitter word.
            get { lock (this) { return this.isLockedBatteryRemain; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedBatteryRemain != value)
                    {
                        this.isLockedBatteryRemain = value;
                        this.RaisePropertyChanged("IsLockedBatteryRemain");
                    }
                }
            }
        }

        public bool IsLockedTime
        {
            // Maps to bit 9 (value 512) of Lock_Transmitter.
            get { lock (this) { return this.isLockedTime; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedTime != value)
                    {
                        this.isLockedTime = value;
                        this.RaisePropertyChanged("IsLockedTime");
                    }
                }
            }
        }

        public bool IsLockedInternalSG
        {
            // Maps to bit 10 (value 1024) of Lock_Transmitter. For example, Lock_Transmitter =
            // 1024 makes it the only true Transmitter flag.
            get { lock (this) { return this.isLockedInternalSG; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedInternalSG != value)
                    {
                        this.isLockedInternalSG = value;
                        this.RaisePropertyChanged("IsLockedInternalSG");
                    }
                }
            }
        }

        public bool IsLockedTXLock
        {
            // Maps to bit 11 (value 2048), the top Transmitter bit. Transmitter words of 4096 or
            // more set no further flags here.
            get { lock (this) { return this.isLockedTXLock; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedTXLock != value)
                    {
                        this.isLockedTXLock = value;
                        this.RaisePropertyChanged("IsLockedTXLock");
                    }
                }
            }
        }

        /////////////////////////////////////////////////////

        public bool IsLockedRFRemote
        {
            // Maps to bit 0 (value 1) of Lock_Remote. For example, Lock_Remote = 1 or 3 makes it
            // true.
            get { lock (this) { return this.isLockedRFRemote; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedRFRemote != value)
                    {
                        this.isLockedRFRemote = value;
                        this.RaisePropertyChanged("IsLockedRFRemote");
                    }
                }
            }
        }

        public bool IsLockedPairing
        {
            // Maps to bit 1 (value 2) of Lock_Remote. For example, Lock_Remote = 2 makes it true
            // and leaves RFRemote false.
            get { lock (this) { return this.isLockedPairing; } }
            set
            {
                lock (this)
                {
                    if (this.isLockedPairing != value)
                    {
                        this.isLockedPairing = value;
                        this.RaisePropertyChanged("IsLockedPairing");
                    }
                }
            }
        }
        /////////////////////////////////////////////////////
        #endregion

        public event EventHandler Committed;

        /// <summary>
        /// Raises Committed with empty arguments. The null-conditional call does nothing when there
        /// are no subscribers. No member of this class calls it, so raising the event is left to
        /// whatever code holds the instance.
        /// </summary>
        public void RaiseCommitted()
        {
            Committed?.Invoke(this, EventArgs.Empty);
        }
   }
}
