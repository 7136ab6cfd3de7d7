using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Setting lock state: a whole-device lock, group lock levels and one flag per function.
    /// </summary>
    public interface ISettingLockSetting
    {
        /// <summary>
        /// Transfers the lock settings to and from the device.
        /// </summary>
        void PutDwlNc();
        void GetDwlNc();

        #region From SettingLockSettings

        #region Device Lock
        /// <summary>
        /// This device lock state
        /// </summary>
        bool IsLocked { get; set; }
        #endregion Device Lock

        #region Function Lock
        #region Group Lock Settings
        /// <summary>
        /// Lock state of group: 'General'
        /// </summary>
        int LockGeneral { get; set; }

        /// <summary>
        /// Lock group of group: 'PB'
        /// </summary>
        int LockPB { get; set; }

        /// <summary>
        /// Lock state of group: 'Utility'
        /// </summary>
        int LockUtility { get; set; }

        /// <summary>
        /// Lock group of group: '白(頭)' 
        /// </summary>
        int LockReceiver { get; set; }

        /// <summary>
        /// Lock state of group: 'Transmitter'
        /// </summary>
        int LockTransmitter { get; set; }

        /// <summary>
        /// Lock state of group: 'Remote'
        /// </summary>
        int LockRemote { get; set; }
        #endregion Group Lock

        #region From each lock setting

        #region Pairing Wizard

        /// <summary>
        /// Getting/Setting 'Pairing Wizard'
        /// </summary>
        bool IsLockedPairingWizard { get; set; }

        /// <summary>
        /// Getting/Setting 'ChannelPlanAdviser'
        /// </summary>
        bool IsLockedChannelPlanAdviser { get; set; }

        /// <summary>
        /// Getting/Setting 'Group Control Settings'
        /// </summary>
        bool IsLockedGroupControlSettings { get; set; }

        /// <summary>
        /// Getting/Setting 'Spectrum Analyzer'
        /// </summary>
        bool IsLockedSpectrumAnalyzer { get; set; }

        /// <summary>
        /// Getting/Setting 'Loadsettings'
        /// </summary>
        bool IsLockedLoadsettings { get; set; }

        /// <summary>
        /// Getting/Setting 'DanteAudioMonitoring'
        /// </summary>
        bool IsLockedDanteAudioMonitoring { get; set; }
        #endregion Pairing Wizard

        #region PB

        /// <summary>
        /// Getting/Setting 'BaseUnitType'
        /// </summary>
        bool IsLockedBaseUnitType { get; set; }

        /// <summary>
        /// Getting/Setting 'BaseUnit Name'
        /// </summary>
        bool IsLockedPBName { get; set; }

        /// <summary>
        /// Getting/Setting 'ANT/ATT - A'
        /// </summary>
        bool IsLockedPBANTATTa { get; set; }

        /// <summary>
        /// Getting/Setting 'ANT/ATT - B'
        /// </summary>
        bool IsLockedPBANTATTb { get; set; }

        /// <summary>
        /// Getting/Setting 'ANT/DC Output'
        /// </summary>
        bool IsLockedPBANTDCOutput { get; set; }

        /// <summary>
        /// Getting/Setting 'AnalogOUT Level'
        /// </summary>
        bool IsLockedAnalogOUTLevel { get; set; }

        /// <summary>
        /// Getting/Setting 'AESEBU Level'
        /// </summary>
        bool IsLockedAesEbuLevel { get; set; }

        /// <summary>
        /// Getting/Setting 'Sync Source'
        /// </summary>
        bool IsLockedPBSyncSource { get; set; }

        /// <summary>
        /// Getting/Setting 'Phones Output'
        /// </summary>
        bool IsLockedPhonesOutput { get; set; }

        /// <summary>
        /// Getting/Setting 'Alert function'
        /// </summary>
        bool IsLockedPBAlertFunction { get; set; }

        /// <summary>
        /// Getting/Setting 'Q.L. Alert SENS'
        /// </summary>
        bool IsLockedPBQLAlertSENS { get; set; }
        #endregion PB

        #region Utility

        /// <summary>
        /// Getting/Setting 'Receiver Type'
        /// </summary>
        bool IsLockedReceiverType { get; set; }

        /// <summary>
        /// Getting/Setting 'ReceiverModel'
        /// </summary>
        bool IsLockedReceiverModel { get; set; }

        /// <summary>
        /// Getting/Setting 'Receiver Name'
        /// </summary>
        bool IsLockedReceiverName { get; set; }

        /// <summary>
        /// Getting/Setting 'Dante ID'
        /// </summary>
        bool IsLockedDanteID { get; set; }

        /// <summary>
        /// Getting/Setting 'Band Block'
        /// </summary>
        bool IsLockedBandBlock { get; set; }

        /// <summary>
        /// Getting/Setting 'Utility Band'
        /// </summary>
        bool IsLockedUtilityBand { get; set; }

        /// <summary>
        /// Getting/Setting 'ANT/ATT - A'
        /// </summary>
        bool IsLockedRxANTATTa { get; set; }

        /// <summary>
        /// Getting/Setting 'ANT/ATT - B'
        /// </summary>
        bool IsLockedRxANTATTb { get; set; }

        /// <summary>
        /// Getting/Setting 'ANT/ATT - C'
        /// </summary>
        bool IsLockedRxANTATTc { get; set; }

        /// <summary>
        /// Getting/Setting 'ANT/ATT - D'
        /// </summary>
        bool IsLockedRxANTATTd { get; set; }

        /// <summary>
        /// Getting/Setting 'ANT/ATT - DC Output'
        /// </summary>
        bool IsLockedRxANTDCOutput { get; set; }

        /// <summary>
        /// Getting/Setting 'Diversity'
        /// </summary>
        bool IsLockedDiversity { get; set; }

        /// <summary>
        /// Getting/Setting 'MonitorMode'
        /// </summary>
        bool IsLockedMonitorMode { get; set; }

        /// <summary>
        /// Getting/Setting 'Sync Source'
        /// </summary>
        bool IsLockedRxSyncSource { get; set; }

        /// <summary>
        /// Getting/Setting 'Delay Adjust'
        /// </summary>
        bool IsLockedDelayAdjust { get; set; }

        /// <summary>
        /// Getting/Setting 'SubOUT select'
        /// </summary>
        bool IsLockedSuboutSelect { get; set; }

        /// <summary>
        /// Getting/Setting 'Alert function'
        /// </summary>
        bool IsLockedRxAlertfunction { get; set; }

        /// <summary>
        /// Getting/Setting 'Q.L. Alert SENS'
        /// </summary>
        bool IsLockedRxQLAlertSENS { get; set; }

        /// <summary>
        /// Getting/Setting 'Receiver Lock '
        /// </summary>
        bool IsLockedRxLock { get; set; }
        #endregion Utility

        #region Receiver

        /// <summary>
        /// Getting/Setting 'Band Setting'
        /// </summary>
        bool IsLockedBandReceiver { get; set; }       

        /// <summary>
        /// Getting/Setting 'GP/CH'
        /// </summary>
        bool IsLockedGP_CH { get; set; }

        /// <summary>
        /// Getting/Setting 'Active Channel Scan'
        /// </summary>
        bool IsLockedActiveChannelScan { get; set; }

        /// <summary>
        /// Getting/Setting 'Clear Channel Scan'
        /// </summary>
        bool IsLockedClearChannelScan { get; set; }

        /// <summary>
        /// Getting/Setting 'Encryption'
        /// </summary>
        bool IsLockedEncryption { get; set; }            

        /// <summary>
        /// Getting/Setting 'CODEC mode'
        /// </summary>
        bool IsLockedCodecmode { get; set; }                          

        /// <summary>
        /// Getting/Setting 'BAL OUT Level'
        /// </summary>
        bool IsLockedBALOutLevel { get; set; }                   

        /// <summary>
        /// Getting/Setting 'Main OUT Level'
        /// </summary>
        bool IsLockedMainOutLevel { get; set; }            

        /// <summary>
        /// Getting/Setting 'UNBAL OUT ATT'
        /// </summary>
        bool IsLockedUNBALOutATT { get; set; }

        /// <summary>
        /// Getting/Setting 'Ground Lift'
        /// </summary>
        bool IsLockedGroundLift { get; set; }                    

        /// <summary>
        /// Getting/Setting 'AF Output'
        /// </summary>
        bool IsLockedAFOutput { get; set; }                      

        /// <summary>
        /// Getting/Setting 'Search TX'
        /// </summary>
        bool IsLockedSearchTX { get; set; }

        #endregion Receiver

        #region Channel

        /// <summary>
        /// Getting/Setting 'Channel Label'
        /// </summary>
        bool IsLockedChannelLabel { get; set; }

        #endregion Channel

        #region Transmitter

        /// <summary>
        /// Getting/Setting 'TransmitterType'
        /// </summary>
        bool IsLockedTransmitterType { get; set; }

        /// <summary>
        /// Getting/Setting 'TransmitterName'
        /// </summary>
        bool IsLockedTransmitterName { get; set; }

        /// <summary>
        /// Getting/Setting 'PowerSave'
        /// </summary>
        bool IsLockedPowerSave { get; set; }

        /// <summary>
        /// Getting/Setting 'RF Power'
        /// </summary>
        bool IsLockedRFPower { get; set; }

        /// <summary>
        /// Getting/Setting 'Input Level'
        /// </summary>
        bool IsLockedInputLevel { get; set; }

        /// <summary>
        /// Getting/Setting 'ATT'
        /// </summary>
        bool IsLockedATT { get; set; }

        /// <summary>
        /// Getting/Setting 'LCF'
        /// </summary>
        bool IsLockedLCF { get; set; }

        /// <summary>
        /// Getting/Setting '48V'
        /// </summary>
        bool IsLocked48V { get; set; }

        /// <summary>
        /// Getting/Setting 'Battery Remain'
        /// </summary>
        bool IsLockedBatteryRemain { get; set; }

        /// <summary>
        /// Getting/Setting 'Time'
        /// </summary>
        bool IsLockedTime { get; set; }

        /// <summary>
        /// Getting/Setting 'Internal SG'
        /// </summary>
        bool IsLockedInternalSG { get; set; }

        /// <summary>
        /// Getting/Setting 'Lock'
        /// </summary>
        bool IsLockedTXLock { get; set; }

        /// <summary>
        /// Getting/Setting 'RF Remote'
        /// </summary>
        bool IsLockedRFRemote { get; set; }

        /// <summary>
        /// Getting/Setting 'Pairing'
        /// </summary>
        bool IsLockedPairing { get; set; }
        #endregion Transmitter

        #endregion Setting each lock

        #endregion Function Lock

        #region Events
        /// <summary>
        /// This event is firec when this class committed.
        /// </summary>
        event EventHandler Committed;
        #endregion Events

        #region Methods
        /// <summary>
        /// Fire Committed event.
        /// </summary>
        void RaiseCommitted();

        #endregion Methods


        #endregion From SettingLockSettings
    }
}
