/*
 * Holds per-channel metadata as settable properties, mixing enum types with raw bytes, strings and
 * numeric values.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IReceiverChannelMetadata
    {
        InputLevelStatus InputLevelStatus { get; set; }
        byte AudioPeak { get; set; }
        /// <summary>
        /// The same BatteryAlerm, BatteryStatus and BatteryVoltage names also appear in
        /// IReceiverChannelRmStatus, so renaming one set affects code that reads both.
        /// </summary>
        bool BatteryAlerm { get; set; }
        bool IsPowerSourceExternal { get; set; }
        byte BatteryStatus { get; set; }
        /// <summary>
        /// Voltage is kept as a string, so it must be parsed before it can be used in arithmetic.
        /// </summary>
        string BatteryVoltage { get; set; }
        ushort Lcf { get; set; }
        /// <summary>
        /// Hour and minutes are stored as two separate bytes rather than as one time value.
        /// </summary>
        byte TimeHour { get; set; }
        byte TimeMinutes { get; set; }
        int AttStatus { get; set; }
        OtherRemoteSetting OtherRemoteSetting { get; set; }
        /// <summary>
        /// Stores a version byte for OtherRemoteSetting as a separate property.
        /// </summary>
        byte OtherRemoteSettingFlgVersion { get; set; }
        InternalSG InternalSG { get; set; }
        bool PowerSWLock { get; set; }
        PowerSWState PowerSWState { get; set; }
        TransmitterType TransmitterType { get; set; }
        byte BatteryAlarmTime { get; set; }
        PhantomStatus PhantomStatus { get; set; }
        EncryptionMode EncryptionMode { get; set; }
        SamplingFrequency SamplingFrequency { get; set; }
        /// <summary>
        /// DelaySamples is a float, while IReceiverChannelStatus keeps a separate DelaySampleInfo.
        /// </summary>
        float DelaySamples { get; set; }
        BatteryDisplayMode BatteryDisplayMode { get; set; }
        RXSearch RXSearch { get; set; }
        SettingLock SettingLock { get; set; }
        string TransmitterName { get; set; }
        string FirmwareVersion { get; set; }
        string CodecVersion { get; set; }
        /// <summary>
        /// RFPowerMode and RFPowerValue have the same types as the rfPower and rfPowerValue
        /// arguments of TX_RF_POWER, and RFPowerInfo is kept separately.
        /// </summary>
        RFPower RFPowerMode { get; set; }
        UInt16 RFPowerValue { get; set; }
        RFPowerInfo RFPowerInfo { get; set; }
        PowerSave PowerSave { get; set; }
        bool MetaSync { get; set; }
    }
}
