namespace Sony.WirelessStudio.ViewModels.Utilities
{
    using System.Collections.Generic;
    using Sony.WirelessStudio.ModelInterfaces;

    #region Namespace Directives

    using System;

    #endregion

    /// <summary>
    /// Defines a service to monitor the state of all <see cref="HardwareSwitchPropertyIDs.SettingLock" />.
    /// </summary>
    public interface ISettingLock
    {
        /// <summary>
        /// Gets a value whether <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool Locked { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Setting Pairing Wizard when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockPairingWizard { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Setting Channel Plan Adviser when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockChannelPlanAdviser { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Setting Group Control Setting when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockGroupControlSettings { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Setting Spectrum Analyzer when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockSpectrumAnalyzer { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Setting Load settings when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockLoadsettings { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Setting Dante Audio Monitoring when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockDanteAudioMonitoring { get; }

        // Property List Columns
        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Base Unit Type when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockBaseUnitType { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting PB Name when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockPBName { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting PB ANT ATT A when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockPBANTATTa { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting PB ANT ATT B when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockPBANTATTb { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting PB ANT DC Output when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockPBANTDCOutput { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Analog OUT Level when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockAnalogOUTLevel { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting AES EBU Level when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockAesEbuLevel { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting PB Sync Source when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockPBSyncSource { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Phones Output when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockPhonesOutput { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting PB Alert function when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockPBAlertFunction { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting PB QL Alert SENS when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockPBQLAlertSENS { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List receiver type when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockReceiverType { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Receiver Model when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockReceiverModel { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Receiver Name when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockReceiverName { get; }

        /// <summary>
        /// Gets a value to presented whether is
        /// approved in the lock of the Property List Setting Dante ID when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockDanteID { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Band Block when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockBandBlock { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Utility band when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockUtilityBand { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting RX ANT ATT A when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockRxANTATTa { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting RX ANT ATT B when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockRxANTATTb { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting RX ANT ATT C when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockRxANTATTc { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting RX ANT ATT D when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockRxANTATTd { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting RX ANT DC Output when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockRxANTDCOutput { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Diversity when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockDiversity { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Monitor Mode when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockMonitorMode { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting RX Sync Source when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockRxSyncSource { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Delay adjust when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockDelayAdjust { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Subout select when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockSuboutSelect { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting RX Alert function when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockRxAlertfunction { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting QL Alert SENS when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockRxQLAlertSENS { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting RX Lock when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockRxLock { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Band Receiver when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockBandReceiver { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting GP-CH when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockGP_CH { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Active Channel Scan when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockActiveChannelScan { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Clear Channel Scan when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockClearChannelScan { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Encryption when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockEncryption { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Codec mode when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockCodecmode { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting BAL Output Level when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockBALOutLevel { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Main Output Level when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockMainOutLevel { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting UNBAL Output ATT when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockUNBALOutATT { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Ground Lift when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockGroundLift { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting AF Output when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockAFOutput { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Search TX when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockSearchTX { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Channel Label when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockChannelLabel { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Transmitter type when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockTransmitterType { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Transmitter name when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockTransmitterName { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Power save when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockPowerSave { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Pairing when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockPairing { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting RF Power when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockRFPower { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Input Level when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockInputLevel { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting ATT when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockATT { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting LCF when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockLCF { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting 48V when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLock48V { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting Battery remaining indicator when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockBatteryRemain { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting timer when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockTime { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting internal SG when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockInternalSG { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting TX Lock when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockTXLock { get; }

        /// <summary>
        /// Gets a value to presented whether is 
        /// approved in the lock of the Property List Setting RF Remote when <see cref="HardwareSwitchPropertyIDs.SettingLock" /> is enabled.
        /// </summary>
        bool CheckedSettingLockRFRemote { get; }
    }
}
