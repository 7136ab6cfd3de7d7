/*
 * Copies a receiver's status, as reported by the engine's WseDeviceDWR object, into the model's
 * IReceiverStatus tree. UpdateReceiverStatus is the entry point: it checks both arguments, updates
 * the root object and destination code, then fills common status, per-channel Rx, Rm and metadata,
 * alert flags, and finally delay samples. Model channels 0 and 1 pair with engine StatusChannel1
 * and StatusChannel2. Every helper returns without change when any argument is null, so a channel
 * the model lacks is skipped. Most values are copied directly or through TypeConverter.FromEngine,
 * and coded bytes are decoded only when their coder accepts them.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;
using GalsaVo;
using System;

namespace Sony.WirelessStudio.Models.Utilities {
    internal static class ReceiverStatusUtility {
        /// <summary>
        /// Unlike the helpers, which silently skip nulls, the entry point throws
        /// ArgumentNullException for a missing argument. The channel helpers read Alive from this
        /// same receiverStatus object after receiverStatus.Update has run on it.
        /// </summary>
        public static void UpdateReceiverStatus(this IReceiverStatus receiverStatus, WseDeviceDWR coreReceiver) {
            if (null == receiverStatus) { throw new ArgumentNullException("receiverStatus"); }
            if (null == coreReceiver) { throw new ArgumentNullException("coreReceiver"); }

            receiverStatus.Update(coreReceiver);
            receiverStatus.DestinationCode = TypeConverter.FromEngine(coreReceiver.Destination);
            UpdateCommonStatus(receiverStatus.CommonStatus, coreReceiver.CommonStatus);
            // ChannelStatusAt may return null; ?. then passes null to the helper, which returns
            // without touching anything, while the engine side is read through StatusChannel1 and
            // StatusChannel2 directly.
            UpdateRxStatus(receiverStatus.ChannelStatusAt(0)?.RxStatus, coreReceiver.StatusChannel1.RxStatus, receiverStatus);
            UpdateRxStatus(receiverStatus.ChannelStatusAt(1)?.RxStatus, coreReceiver.StatusChannel2.RxStatus, receiverStatus);
            UpdateRmStatus(receiverStatus.ChannelStatusAt(0)?.RmStatus, coreReceiver.StatusChannel1.RmStatus);
            UpdateRmStatus(receiverStatus.ChannelStatusAt(1)?.RmStatus, coreReceiver.StatusChannel2.RmStatus);
            UpdateMetadata(receiverStatus.ChannelStatusAt(0)?.Metadata, coreReceiver.StatusChannel1.MetaData, receiverStatus);
            UpdateMetadata(receiverStatus.ChannelStatusAt(1)?.Metadata, coreReceiver.StatusChannel2.MetaData, receiverStatus);
            // Device-wide alerts come from the common status; per-channel alerts come from each
            // channel's Rx status, not from its metadata.
            UpdateAlertStatus(receiverStatus.AlertStatus, coreReceiver.CommonStatus);
            UpdateChannelAlertStatus(receiverStatus.ChannelStatusAt(0)?.AlertStatus, coreReceiver.StatusChannel1.RxStatus);
            UpdateChannelAlertStatus(receiverStatus.ChannelStatusAt(1)?.AlertStatus, coreReceiver.StatusChannel2.RxStatus);
            // Delay samples are updated last, from the whole engine receiver object.
            DelaySampleUtility.UpdateDelaySamples(receiverStatus, coreReceiver);
        }

        /// <summary>
        /// Copies receiver-wide settings and network addresses. Because it is public, callers can
        /// refresh common status on its own, and it does nothing if either side is null.
        /// </summary>
        public static void UpdateCommonStatus(IReceiverCommonStatus commonStatus, DWRCommonStatus coreCommonStatus) {
            if ((null == commonStatus) || (null == coreCommonStatus)) { return; }

            commonStatus.CommonAlert = coreCommonStatus.COMMON_ALERT;
            commonStatus.CommonError = coreCommonStatus.COMMON_ERROR;
            commonStatus.WordSync = TypeConverter.FromEngine(coreCommonStatus.WordSyncSetting);
            // There are only two outcomes: a locked word sync maps to Lock, and anything else maps
            // to Unlock.
            commonStatus.WordSyncStatus = coreCommonStatus.IsWordSyncLock ? WordSyncStatus.Lock : WordSyncStatus.Unlock;
            byte inputAtt = coreCommonStatus.ANT_ATT_a;
            // Raw attenuation bytes the coder cannot decode map to Unknown instead of
            // throwing.
            commonStatus.AntAttA = AntAttCoder.CanDecode(inputAtt) ? AntAttCoder.Decode(inputAtt) : AntAtt.Unknown;
            byte outputAtt = coreCommonStatus.ANT_ATT_b;
            commonStatus.AntAttB = AntAttCoder.CanDecode(outputAtt) ? AntAttCoder.Decode(outputAtt) : AntAtt.Unknown;
            commonStatus.AntDCOut = TypeConverter.FromEngine(coreCommonStatus.ANT_DC_OUT);
            commonStatus.BandCode = TypeConverter.FromEngine(coreCommonStatus.BandCode);
            commonStatus.DelayAdjust = coreCommonStatus.IsDelayAdjust;
            commonStatus.ReceiverName = coreCommonStatus.RECEIVER_NAME;
            commonStatus.AlertFunctionSetting = TypeConverter.FromEngine(coreCommonStatus.ALERT_FUNCTION_SETTING);
            commonStatus.MaskedCommonAlert = coreCommonStatus.MASKED_COMMON_ALERT;
            commonStatus.BandBlockCode = TypeConverter.FromEngine(coreCommonStatus.BandBlockCode);
            commonStatus.PowerSWState = coreCommonStatus.POWER_SW_STATE;
            commonStatus.IsPowerSwCH1 = coreCommonStatus.IsPowerSwCH1;
            commonStatus.IsPowerSwCH2 = coreCommonStatus.IsPowerSwCH2;
            commonStatus.QLSensitivity = TypeConverter.FromEngine(coreCommonStatus.QL_Sensitivity);
            commonStatus.DanteID = coreCommonStatus.DANTE_ID;
            // The same ANT_ATT_a and ANT_ATT_b bytes decoded above are also stored raw here, next
            // to the c and d bytes, which get no decoded form.
            commonStatus.AntAttV2_a = coreCommonStatus.ANT_ATT_a;
            commonStatus.AntAttV2_b = coreCommonStatus.ANT_ATT_b;
            commonStatus.AntAttV2_c = coreCommonStatus.ANT_ATT_c;
            commonStatus.AntAttV2_d = coreCommonStatus.ANT_ATT_d;
            commonStatus.DiversitySetting = TypeConverter.FromEngine(coreCommonStatus.DIVERSITY_SETTING);
            commonStatus.MonitoringMode = TypeConverter.FromEngine(coreCommonStatus.MONITORING_MODE);
            commonStatus.SuboutSelect = TypeConverter.FromEngine(coreCommonStatus.SUBOUT_SELECT);
            commonStatus.OutputSwap = TypeConverter.FromEngine(coreCommonStatus.OUTPUT_SWAP);
            commonStatus.RXSettingLock = TypeConverter.FromEngine(coreCommonStatus.RX_SETTING_LOCK);
            commonStatus.NetworkMode = TypeConverter.FromEngine(coreCommonStatus.NETWORK_MODE);
            commonStatus.RXIPMode = TypeConverter.FromEngine(coreCommonStatus.RX_IP_MODE);
            commonStatus.RXIPAddress = coreCommonStatus.RX_IP_ADDRESS.GetIPAddressOrNull();
            commonStatus.RXSubnetMask = coreCommonStatus.RX_SUBNETMASK.GetIPAddressOrNull();
            commonStatus.DanteIPMode = TypeConverter.FromEngine(coreCommonStatus.DANTE_IP_MODE);
            commonStatus.DanteIPAddress = coreCommonStatus.DANTE_IP_ADDRESS.GetIPAddressOrNull();
            commonStatus.DanteSubnetMask = coreCommonStatus.DANTE_SUBNETMASK.GetIPAddressOrNull();
            commonStatus.RedundantIPMode = TypeConverter.FromEngine(coreCommonStatus.REDUNDANT_IP_MODE);
            commonStatus.RedundantIPAddress = coreCommonStatus.REDUNDANT_IP_ADDRESS.GetIPAddressOrNull();
            commonStatus.RedundantSubnetMask = coreCommonStatus.REDUNDANT_SUBNETMASK.GetIPAddressOrNull();
            commonStatus.AutoFreqChangeSetting = TypeConverter.FromEngine(coreCommonStatus.AUTO_FREQ_CHANGE_SETTING);
            commonStatus.DanteIDMode = TypeConverter.FromEngine(coreCommonStatus.DANTE_ID_MODE);
            commonStatus.OutputSwapState = TypeConverter.FromEngine(coreCommonStatus.OUTPUT_SWAP_STATE);
        }

        /// <summary>
        /// Copies one channel's reception state. receiverStatus is needed only for its Alive flag,
        /// and the method returns early if it, the model side or the engine side is null.
        /// </summary>
        public static void UpdateRxStatus(IReceiverChannelRxStatus rxStatus, DWRRxStatus coreRxStatus, IReceiverStatus receiverStatus) {
            if ((null == rxStatus) || (null == coreRxStatus) || (null == receiverStatus)) { return; }

            // Alert flags combine with |=: both low and over set gives Low | Over, and neither
            // gives None, so the stored value is rebuilt on each call rather than merged with the
            // old one.
            var alert = RFAlert.None;
            if (coreRxStatus.Has_RF_LEVEL_LowAlert) { alert |= RFAlert.Low; }
            if (coreRxStatus.Has_RF_LEVEL_OverAlert) { alert |= RFAlert.Over; }
            rxStatus.RFAlert = alert;
            // These fields take the unmasked engine flags; UpdateChannelAlertStatus uses the
            // masked variants for the alert list.
            rxStatus.QLLow = coreRxStatus.Has_QL_LowAlert;
            rxStatus.AFPeakAlert = coreRxStatus.Has_AF_PEAK_Alert;
            rxStatus.EncryptionUnmatch = coreRxStatus.HasEncryptionUnmatchAlert;
            rxStatus.CodecModeUnmatch = coreRxStatus.HasCodecModeUnmatchAlert;
            rxStatus.RXAlert = coreRxStatus.RX_ALERT;
            rxStatus.RXError = coreRxStatus.RX_ERROR;
            rxStatus.ScanMode = TypeConverter.FromEngine(coreRxStatus.ScanMode);
            // DIVERSITY_SEL is cast to byte for the coder, and a value the coder rejects becomes
            // DiversitySel.NoFunction, unlike the Unknown fallback used for antenna attenuation
            // and AF output.
            rxStatus.DiversitySel = DiversitySelCoder.CanDecode((byte)coreRxStatus.DIVERSITY_SEL) ? DiversitySelCoder.Decode((byte)coreRxStatus.DIVERSITY_SEL) : DiversitySel.NoFunction;
            rxStatus.RssiA = coreRxStatus.RSSI_a;
            rxStatus.RssiB = coreRxStatus.RSSI_b;
            rxStatus.RssiC = coreRxStatus.RSSI_c;
            rxStatus.RssiD = coreRxStatus.RSSI_d;
            rxStatus.QL = coreRxStatus.QL;
            // When the receiver is not alive, the previous AFLevel is kept instead of the engine's
            // value, so the model holds the last live reading.
            if (receiverStatus.Alive) { rxStatus.AFLevel = coreRxStatus.AF_LEVEL; }
            rxStatus.GP = coreRxStatus.GP;
            rxStatus.CH = coreRxStatus.CH;
            rxStatus.EncryptionMode = TypeConverter.FromEngine(coreRxStatus.EncryptionMode);
            rxStatus.Password = coreRxStatus.PASSWORD;
            rxStatus.AnalogOutputLevel = TypeConverter.FromEngine(coreRxStatus.BalOutLevel);
            rxStatus.AFPeakLevel = coreRxStatus.AF_PEAK_LEVEL;
            rxStatus.RssiDiverMaxHold = coreRxStatus.RSSI_DIVER_MAX_HOLD;
            rxStatus.RssiDiverMinHold = coreRxStatus.RSSI_DIVER_MIN_HOLD;
            rxStatus.RssiAMaxHold = coreRxStatus.RSSI_a_MAX_HOLD;
            rxStatus.RssiAMinHold = coreRxStatus.RSSI_a_MIN_HOLD;
            rxStatus.RssiBMaxHold = coreRxStatus.RSSI_b_MAX_HOLD;
            rxStatus.RssiBMinHold = coreRxStatus.RSSI_b_MIN_HOLD;
            rxStatus.RssiCMaxHold = coreRxStatus.RSSI_c_MAX_HOLD;
            rxStatus.RssiCMinHold = coreRxStatus.RSSI_c_MIN_HOLD;
            rxStatus.RssiDMaxHold = coreRxStatus.RSSI_d_MAX_HOLD;
            rxStatus.RssiDMinHold = coreRxStatus.RSSI_d_MIN_HOLD;
            rxStatus.RmuIPAddress = coreRxStatus.RMU_IP_ADDRESS;
            rxStatus.UnbalOutAtt = TypeConverter.FromEngine(coreRxStatus.UnbalOutAtt);
            rxStatus.GroundLift = TypeConverter.FromEngine(coreRxStatus.GroundLift);
            rxStatus.MaskedRXAlert = coreRxStatus.MASKED_RX_ALERT;
            rxStatus.CodecMode = TypeConverter.FromEngine(coreRxStatus.CodecMode);
            rxStatus.BandCode = TypeConverter.FromEngine(coreRxStatus.BandCode);
            // The raw AF output byte is kept in AFOutputSetting, while AFOutput gets its decoded
            // form, or AFOutput.Unknown when the coder cannot decode it.
            var output = coreRxStatus.AF_OUTPUT_Setting;
            rxStatus.AFOutputSetting = output;
            rxStatus.AFOutput = AFOutputCoder.CanDecode(output) ? AFOutputCoder.Decode(output) : AFOutput.Unknown;
            rxStatus.Output1Level = Output1LevelCoder.Decode(coreRxStatus.MAIN_OUT_LEVEL);
            rxStatus.AutoFreqChangeStatus = TypeConverter.FromEngine(coreRxStatus.AUTO_FREQ_CHANGE_STATUS);
            rxStatus.ChannelLabel = coreRxStatus.CHANNEL_LABEL;
        }

        /// <summary>
        /// Copies the remote-link status for one channel field by field; nothing is derived or
        /// decoded here.
        /// </summary>
        public static void UpdateRmStatus(IReceiverChannelRmStatus rmStatus, DWRRmStatus coreRmStatus) {
            if ((null == rmStatus) || (null == coreRmStatus)) { return; }

            rmStatus.LinkMode = TypeConverter.FromEngine(coreRmStatus.LinkMode);
            rmStatus.IsLink = coreRmStatus.IsLink;
            rmStatus.LQI = coreRmStatus.LQI;
            rmStatus.Setting = TypeConverter.FromEngine(coreRmStatus.Setting);
            rmStatus.Version = coreRmStatus.VERSION;
            rmStatus.IsSleepDispEnabled = coreRmStatus.IsSleepDispEnabled;
            rmStatus.TXName = coreRmStatus.TX_NAME;
            rmStatus.BatteryStatus = coreRmStatus.BatteryStatus;
            rmStatus.BatteryAlerm = coreRmStatus.IsBatteryAlerm;
            rmStatus.BatteryVoltage = coreRmStatus.Battery_Voltage;
            rmStatus.PairingTXVersion = coreRmStatus.PARING_TX_VERSION;
            rmStatus.LinkRmuVersion = coreRmStatus.LINK_RMU_VERSION;
        }

        /// <summary>
        /// Copies transmitter-side metadata for one channel. Like UpdateRxStatus it consults
        /// receiverStatus.Alive, but here only for the transmitter name.
        /// </summary>
        public static void UpdateMetadata(IReceiverChannelMetadata metadata, DWRMetaData coreMetadata, IReceiverStatus receiverStatus) {
            if ((null == metadata) || (null == coreMetadata) || (null == receiverStatus)) { return; }

            metadata.InputLevelStatus = TypeConverter.FromEngine(coreMetadata.InputLevelStatus);
            metadata.BatteryAlerm = coreMetadata.IsBatteryAlerm;
            metadata.IsPowerSourceExternal = coreMetadata.IsPowerSourceExternal;
            metadata.BatteryStatus = coreMetadata.BatteryStatus;
            metadata.Lcf = coreMetadata.LCF;
            metadata.TimeHour = coreMetadata.Time_hour;
            metadata.TimeMinutes = coreMetadata.Time_minutes;
            metadata.AttStatus = coreMetadata.ATT_Status;
            // A new OtherRemoteSetting is built from the engine value on every call, rather than
            // the existing object being updated.
            metadata.OtherRemoteSetting = new OtherRemoteSetting(coreMetadata.OtherRemoteSettings);
            metadata.TransmitterType = TypeConverter.FromEngine(coreMetadata.TransmitterType);
            metadata.BatteryAlarmTime = coreMetadata.BatteryAlarmTime;
            metadata.PhantomStatus = TypeConverter.FromEngine(coreMetadata.PhantomStatus);
            metadata.EncryptionMode = TypeConverter.FromEngine(coreMetadata.EncryptionMode);
            metadata.SamplingFrequency = TypeConverter.FromEngine(coreMetadata.SamplingFrequency);
            // The second settings value is split into three separate model properties by extension
            // methods on it.
            metadata.BatteryDisplayMode = coreMetadata.OtherRemoteSettings2.GetBatteryDisplayMode();
            metadata.RXSearch = coreMetadata.OtherRemoteSettings2.GetRXSearch();
            metadata.SettingLock = coreMetadata.OtherRemoteSettings2.GetSettingLock();

            UpdateMetadataTransmitterName(metadata, coreMetadata, receiverStatus);

            metadata.FirmwareVersion = coreMetadata.FirmwareVersion;
            metadata.CodecVersion = coreMetadata.CODEC_Verion;
            var rfPowerMode = TypeConverter.FromEngine(coreMetadata.RF_POWER_mode);
            var rfPowerValue = coreMetadata.RF_POWER_value;
            // Mode and value are stored together as one RFPowerInfo, which is rebuilt on each
            // update.
            metadata.RFPowerInfo = new RFPowerInfo(rfPowerMode, rfPowerValue);
            metadata.PowerSave = TypeConverter.FromEngine(coreMetadata.PowerSave);
            metadata.MetaSync = coreMetadata.IsMetaSync;
        }

        /// <summary>
        /// Sets each device-wide alert type from one engine flag. It is private and is called only
        /// from UpdateReceiverStatus, after the common status copy.
        /// </summary>
        private static void UpdateAlertStatus(IDeviceAlertStatus alertStatus, DWRCommonStatus coreCommonStatus) {
            if ((null == alertStatus) || (null == coreCommonStatus)) { return; }
            alertStatus.Update(DeviceAlertType.WordSyncLost, coreCommonStatus.HasWordSyncMaskedAlert);
            alertStatus.Update(DeviceAlertType.FANOutOfOrder, coreCommonStatus.HasFanError);
            alertStatus.Update(DeviceAlertType.HeadphoneLeftOverload, coreCommonStatus.Has_HP_L_OvercurrentError);
            alertStatus.Update(DeviceAlertType.HeadphoneRightOverload, coreCommonStatus.Has_HP_R_OvercurrentError);
            // Both-overload is derived: it is true only when the left and right overcurrent errors
            // are both set, so left true and right false gives false.
            alertStatus.Update(DeviceAlertType.HeadphoneBothOverload, coreCommonStatus.Has_HP_L_OvercurrentError && coreCommonStatus.Has_HP_R_OvercurrentError);
            alertStatus.Update(DeviceAlertType.AntDCOutOvercurrent, coreCommonStatus.Has_ANT_OvercurrentError);
            alertStatus.Update(DeviceAlertType.CpuEeprom, coreCommonStatus.Has_CPU_EEPROM_Error);
            alertStatus.Update(DeviceAlertType.RFEeprom, coreCommonStatus.Has_RF_EEPROM_Error);
            alertStatus.Update(DeviceAlertType.RFEeprom, coreCommonStatus.Has_RF_EEPROM_Error);
        }

        /// <summary>
        /// Per-channel alerts use the masked variants of the engine flags, whereas UpdateRxStatus
        /// copies the unmasked low, over and QL flags into the Rx status.
        /// </summary>
        private static void UpdateChannelAlertStatus(IDeviceAlertStatus alertStatus, DWRRxStatus coreRxStatus) {
            if ((null == alertStatus) || (null == coreRxStatus)) { return; }
            alertStatus.Update(DeviceAlertType.TransmitterBatteryLow, (coreRxStatus.RX_ERROR & 128) == 128);
            alertStatus.Update(DeviceAlertType.TransmitterBatteryLow, coreRxStatus.Has_BATT_LEVEL_LowMaskedAlert);
            alertStatus.Update(DeviceAlertType.EncryptionUnmatch, coreRxStatus.HasEncryptionUnmatchMaskedAlert);
            alertStatus.Update(DeviceAlertType.CodecModeUnmatch, coreRxStatus.HasCodecModeUnmatchMaskedAlert);
            alertStatus.Update(DeviceAlertType.RFLow, coreRxStatus.Has_RF_LEVEL_LowMaskedAlert);
            alertStatus.Update(DeviceAlertType.RFOver, coreRxStatus.Has_RF_LEVEL_OverMaskedAlert);
            alertStatus.Update(DeviceAlertType.QLLow, coreRxStatus.Has_QL_LowMaskedAlert);
            alertStatus.Update(DeviceAlertType.AFPeak, coreRxStatus.Has_AF_PEAK_MaskedAlert);
        }

        private static void UpdateMetadataTransmitterName(IReceiverChannelMetadata metadata, DWRMetaData coreMetadata, IReceiverStatus receiverStatus) {
            bool isReceiverAlive = receiverStatus.Alive;
            bool isTransmitterDisabled = string.Empty == coreMetadata.TransmitterName;
            // The name is copied when the receiver is alive or the engine name is non-empty, so
            // only a dead receiver reporting an empty name keeps the old one. Example: Alive false
            // with "" keeps the previous name, and Alive false with "A" copies "A". A null name is
            // not equal to string.Empty, so it is copied.
            bool useNextTransmitterName = isReceiverAlive || !isTransmitterDisabled;
            if (useNextTransmitterName) { metadata.TransmitterName = coreMetadata.TransmitterName; }
        }
    }
}
