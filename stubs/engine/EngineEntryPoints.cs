// Stand-in for the native device engine: the Proxy_ entry points WirelessStudioEngine calls, each
// carried out by the simulated engine of the proxy (SimulatedEngine*.cs). Settings change the
// device's state, and the change shows in its next status.
using System;
using System.Collections.Generic;
using GalsaVo;
using E = SimulatedEngine;
using P = CWirelessStudioEngineProxy;

internal partial class Module1
{
    // ---- engine and devices ----
    internal static unsafe bool Proxy_Initialize(P* self, TypeOfLocation eLocation, string strDeviceConfigFolder, PollingConfig pollingConfig) => Sim(self).Initialize(eLocation, strDeviceConfigFolder, pollingConfig);
    internal static unsafe bool Proxy_OnLine(P* self, bool bStartMonitoring) => Sim(self).OnLine(bStartMonitoring);
    internal static unsafe bool Proxy_OffLine(P* self) => Sim(self).OffLine();
    internal static unsafe bool Proxy_DetectDevice(P* self, DeviceFinderParam findParam) => Sim(self).DetectDevice(findParam);
    internal static unsafe bool Proxy_RegisterDevice(P* self, uint unDeviceHandle) => Sim(self).RegisterDevice(unDeviceHandle);
    internal static unsafe bool Proxy_RegisterDevice(P* self, TypeOfDevice eDeviceType, TypeOfModel eModelType, string strIpAddress) => Sim(self).RegisterDevice(eDeviceType, eModelType, strIpAddress);
    internal static unsafe bool Proxy_UnregisterDevice(P* self, uint unDeviceHandle) => Sim(self).UnregisterDevice(unDeviceHandle);
    internal static unsafe WseDevice Proxy_GetDevice(P* self, uint unDeviceHandle) => Sim(self).GetDevice(unDeviceHandle);
    internal static unsafe DeviceUpdateInfomation Proxy_GetDeviceUpdateInfo(P* self, uint unDeviceHandle) => Sim(self).GetDeviceUpdateInfo(unDeviceHandle);
    internal static unsafe bool Proxy_StartMonitor(P* self, uint unDeviceHandle) => Sim(self).StartMonitor(unDeviceHandle);
    internal static unsafe bool Proxy_EndMonitor(P* self, uint unDeviceHandle) => Sim(self).EndMonitor(unDeviceHandle);
    internal static unsafe bool Proxy_ChangeModel(P* self, uint unDeviceHandle, TypeOfModel eModelType) => Sim(self).ChangeModel(unDeviceHandle, eModelType);
    internal static unsafe bool Proxy_ChangeIpAddress(P* self, uint unDeviceHandle, string strIpAddress) => Sim(self).ChangeIpAddress(unDeviceHandle, strIpAddress);
    internal static unsafe bool Proxy_TryToReconnect(P* self, uint unDeviceHandle) => Sim(self).TryToReconnect(unDeviceHandle);
    internal static unsafe bool Proxy_Disconnect(P* self, uint unDeviceHandle) => Sim(self).Disconnect(unDeviceHandle);
    internal static unsafe bool Proxy_ExecutePolling(P* self, uint unDeviceHandle) => Sim(self).ExecutePolling(unDeviceHandle);
    internal static unsafe bool Proxy_device_SetConnectionConfig(P* self, uint unDeviceHandle, int nTimeout, int nRetry) => Sim(self).SetConnectionConfig(unDeviceHandle, nTimeout, nRetry);
    internal static unsafe bool Proxy_device_ClearConnectionConfig(P* self, uint unDeviceHandle) => Sim(self).SetConnectionConfig(unDeviceHandle, -1, -1);
    internal static unsafe bool Proxy_SetLocalIPAddress(P* self, string strLocalIPAddress) => Sim(self).SetLocalIPAddress(strLocalIPAddress);
    internal static unsafe bool Proxy_SetReceiveChannelFrequency(P* self, uint unHandleOfDWR, TypeOfChannel eChannel, double dFrequencyAsMHz) =>
        dFrequencyAsMHz > 0 && Sim(self).ChangeChannel(unHandleOfDWR, eChannel, E.MaskRx, "FREQUENCY", (int)(dFrequencyAsMHz * 1000), (s, c) => c.FrequencyMHz = dFrequencyAsMHz);

    // ---- portable base unit ----
    internal static unsafe bool Proxy_SetReceiverToPB(P* self, uint unHandleOfPB, MountedReceiverList listReceiver) => Sim(self).SetReceiverToPB(unHandleOfPB, listReceiver);
    internal static unsafe bool Proxy_pb_RemoveReceiverAt(P* self, uint unHandleOfPB, int nIndexOfReceiver) => Sim(self).RemoveReceiverAt(unHandleOfPB, nIndexOfReceiver);
    internal static unsafe PBSlotInfo[] Proxy_get_pb_RECEIVER_IP_ADDRESS(P* self, uint unDeviceHandle) => Sim(self).GetReceiverAddresses(unDeviceHandle);
    internal static unsafe bool Proxy_pb_UpdateReceiverInfo(P* self, uint unDeviceHandle) => Sim(self).UpdateReceiverInfo(unDeviceHandle);
    internal static unsafe bool Proxy_pb_ANT_ATT(P* self, uint unDeviceHandle, TypeOfAntAtt a, TypeOfAntAtt b) =>
        Sim(self).Change<WseDevicePB>(unDeviceHandle, E.MaskCommon, "pb/ANT_ATT", (int)a << 8 | (int)b, (pb, d) => { pb.CommonStatus.ANT_ATT_a = (byte)a; pb.CommonStatus.ANT_ATT_b = (byte)b; });
    internal static unsafe bool Proxy_pb_ANT_DC_OUTPUT(P* self, uint unDeviceHandle, TypeOfAntDcOut eTypeOfAntDcOut) =>
        Sim(self).Change<WseDevicePB>(unDeviceHandle, E.MaskCommon, "pb/ANT_DC_OUT", eTypeOfAntDcOut, (pb, d) => pb.CommonStatus.ANT_DC_OUT = eTypeOfAntDcOut);
    internal static unsafe bool Proxy_pb_ANALOG_OUTPUT_LEVEL(P* self, uint unDeviceHandle, TypeOfAnalogOutputLevel eTypeOfAnalogOutputLevel) =>
        Sim(self).Change<WseDevicePB>(unDeviceHandle, E.MaskCommon, "pb/AnalogOutputLevel", eTypeOfAnalogOutputLevel, (pb, d) => pb.CommonStatus.AnalogOutputLevel = eTypeOfAnalogOutputLevel);
    internal static unsafe bool Proxy_pb_AES_EBU_LVL_MIC(P* self, uint unDeviceHandle, TypeOfModeAESEBU eTypeOfModeAESEBU) =>
        Sim(self).Change<WseDevicePB>(unDeviceHandle, E.MaskCommon, "pb/AES_EBU_LVL", eTypeOfModeAESEBU, (pb, d) => pb.CommonStatus.AES_EBU_LVL = eTypeOfModeAESEBU);
    internal static unsafe bool Proxy_pb_WORD_SYNC_SOURCE(P* self, uint unDeviceHandle, TypeOfWordSyncSource eTypeOfWordSyncSource) =>
        Sim(self).Change<WseDevicePB>(unDeviceHandle, E.MaskCommon, "pb/WordSyncSetting", eTypeOfWordSyncSource, (pb, d) =>
        {
            pb.CommonStatus.WordSyncSetting = eTypeOfWordSyncSource;
            pb.CommonStatus.IsWordSyncLock = eTypeOfWordSyncSource != TypeOfWordSyncSource.EXTERNAL;
        });
    internal static unsafe bool Proxy_pb_HP_MONITOR_MODE(P* self, uint unDeviceHandle, TypeOfHpMonitorMode eTypeOfHpMonitorMode) =>
        Sim(self).Change<WseDevicePB>(unDeviceHandle, E.MaskCommon, "pb/HpMonitorMode", eTypeOfHpMonitorMode, (pb, d) => pb.CommonStatus.HpMonitorMode = eTypeOfHpMonitorMode);
    internal static unsafe bool Proxy_pb_PB_NAME(P* self, uint unDeviceHandle, string strName) =>
        strName != null && Sim(self).Change<WseDevicePB>(unDeviceHandle, E.MaskCommon, "pb/PB_NAME", strName, (pb, d) => pb.CommonStatus.PB_NAME = strName);
    internal static unsafe bool Proxy_pb_ALERT_FUNCTION_SETTING(P* self, uint unDeviceHandle, AlertFunctionSetting afs) =>
        afs != null && Sim(self).Change<WseDevicePB>(unDeviceHandle, E.MaskCommon, "pb/ALERT_FUNCTION_SETTING", 0, (pb, d) => pb.CommonStatus.ALERT_FUNCTION_SETTING = FieldSerializer.Clone(afs));
    internal static unsafe bool Proxy_pb_SELECT_MONITOR(P* self, uint unDeviceHandle, byte btHpMonitorSettings) =>
        Sim(self).Change<WseDevicePB>(unDeviceHandle, E.MaskCommon, "pb/HP_MONITOR_SETTING", btHpMonitorSettings, (pb, d) => pb.CommonStatus.HP_MONITOR_SETTING = btHpMonitorSettings);
    internal static unsafe bool Proxy_pb_QL_SENSITIVITY(P* self, uint unDeviceHandle, TypeOfQL_Sensitivity eTypeOfQL_Sensitivity) =>
        Sim(self).Change<WseDevicePB>(unDeviceHandle, E.MaskCommon, "pb/QL_Sensitivity", eTypeOfQL_Sensitivity, (pb, d) => pb.CommonStatus.QL_Sensitivity = eTypeOfQL_Sensitivity);

    // ---- battery charger ----
    internal static unsafe bool Proxy_bc_CHARGE_MODE(P* self, uint unDeviceHandle, TypeOfBCChargeMode eTypeOfBCChargeMode) =>
        Sim(self).Change<WseDeviceBC>(unDeviceHandle, E.MaskCommon, "bc/CHARGE_MODE", eTypeOfBCChargeMode, (bc, d) => bc.CommonStatus.CHARGE_MODE = eTypeOfBCChargeMode);
    internal static unsafe bool Proxy_bc_IDENTIFICATION(P* self, uint unDeviceHandle, TypeOfChannel eChannel, bool bBlinkOn) =>
        Sim(self).Change<WseDeviceBC>(unDeviceHandle, E.MaskCommon, "bc/BLINK_STATUS/" + eChannel, bBlinkOn ? 1 : 0, (bc, d) =>
        {
            if (eChannel != TypeOfChannel.CH_2) bc.StatusSlot1.BLINK_STATUS = bBlinkOn;
            if (eChannel != TypeOfChannel.CH_1) bc.StatusSlot2.BLINK_STATUS = bBlinkOn;
        });

    // ---- receiver-wide settings ----
    internal static unsafe bool Proxy_dwr_DESTINATION(P* self, uint unDeviceHandle, TypeOfDestination eTypeOfDestination) =>
        Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskBasic, "DESTINATION", eTypeOfDestination, (r, d) => r.Destination = eTypeOfDestination);
    internal static unsafe bool Proxy_dwr_BAND_SELECT(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfBandCode eTypeOfBandCode, ref bool rAck) =>
        rAck = Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon | E.ChannelMask(eChannel, E.MaskRx), "BAND_SELECT/" + eChannel, eTypeOfBandCode, (r, d) =>
        {
            if (eChannel == TypeOfChannel.CH_Unspecified) r.CommonStatus.BandCode = eTypeOfBandCode;
            if (eChannel != TypeOfChannel.CH_2) r.StatusChannel1.RxStatus.BandCode = eTypeOfBandCode;
            if (eChannel != TypeOfChannel.CH_1) r.StatusChannel2.RxStatus.BandCode = eTypeOfBandCode;
        });
    internal static unsafe bool Proxy_dwr_ANT_ATT(P* self, uint unDeviceHandle, TypeOfAntAtt a, TypeOfAntAtt b) =>
        Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "ANT_ATT", (int)a << 8 | (int)b, (r, d) => { r.CommonStatus.ANT_ATT_a = (byte)a; r.CommonStatus.ANT_ATT_b = (byte)b; });
    internal static unsafe bool Proxy_dwr_ANT_ATT_V2(P* self, uint unDeviceHandle, byte btANT_ATT_a, byte btANT_ATT_b, byte btANT_ATT_c, byte btANT_ATT_d) =>
        Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "ANT_ATT_V2", btANT_ATT_a << 24 | btANT_ATT_b << 16 | btANT_ATT_c << 8 | btANT_ATT_d, (r, d) =>
        {
            r.CommonStatus.ANT_ATT_a = btANT_ATT_a; r.CommonStatus.ANT_ATT_b = btANT_ATT_b;
            r.CommonStatus.ANT_ATT_c = btANT_ATT_c; r.CommonStatus.ANT_ATT_d = btANT_ATT_d;
        });
    internal static unsafe bool Proxy_dwr_ANT_DC_OUTPUT(P* self, uint unDeviceHandle, TypeOfAntDcOut eTypeOfAntDcOut) =>
        Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "ANT_DC_OUT", eTypeOfAntDcOut, (r, d) => r.CommonStatus.ANT_DC_OUT = eTypeOfAntDcOut);
    internal static unsafe bool Proxy_dwr_WORD_SYNC_SOURCE(P* self, uint unDeviceHandle, TypeOfWordSyncSource eTypeOfWordSyncSource) =>
        Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "WordSyncSetting", eTypeOfWordSyncSource, (r, d) =>
        {
            r.CommonStatus.WordSyncSetting = eTypeOfWordSyncSource;
            // No word clock is connected to the simulated receivers.
            r.CommonStatus.IsWordSyncLock = eTypeOfWordSyncSource != TypeOfWordSyncSource.EXTERNAL;
            r.CommonStatus.COMMON_ALERT = (byte)(r.CommonStatus.IsWordSyncLock ? 0 : 1);
        });
    internal static unsafe bool Proxy_dwr_RECEIVER_NAME(P* self, uint unDeviceHandle, string strName) =>
        strName != null && Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "RECEIVER_NAME", strName, (r, d) => r.CommonStatus.RECEIVER_NAME = strName);
    internal static unsafe bool Proxy_dwr_DELAY_ADJUST(P* self, uint unDeviceHandle, bool bON) =>
        Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "IsDelayAdjust", bON ? 1 : 0, (r, d) => r.CommonStatus.IsDelayAdjust = bON);
    internal static unsafe bool Proxy_dwr_ALERT_FUNCTION_SETTING(P* self, uint unDeviceHandle, AlertFunctionSetting afs) =>
        afs != null && Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "ALERT_FUNCTION_SETTING", 0, (r, d) => r.CommonStatus.ALERT_FUNCTION_SETTING = FieldSerializer.Clone(afs));
    internal static unsafe bool Proxy_dwr_BAND_BLOCK_SELECT(P* self, uint unDeviceHandle, TypeOfBandBlockCode eTypeOfBandBlockCode, ref bool rAck) =>
        rAck = Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "BandBlockCode", eTypeOfBandBlockCode, (r, d) => r.CommonStatus.BandBlockCode = eTypeOfBandBlockCode);
    internal static unsafe bool Proxy_dwr_QL_SENSITIVITY(P* self, uint unDeviceHandle, TypeOfQL_Sensitivity eTypeOfQL_Sensitivity) =>
        Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "QL_Sensitivity", eTypeOfQL_Sensitivity, (r, d) => r.CommonStatus.QL_Sensitivity = eTypeOfQL_Sensitivity);
    internal static unsafe bool Proxy_dwr_DANTE_ID(P* self, uint unDeviceHandle, string strID) =>
        strID != null && Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "DANTE_ID", strID, (r, d) => r.CommonStatus.DANTE_ID = strID);
    internal static unsafe bool Proxy_dwr_DIVERSITY_SETTING(P* self, uint unDeviceHandle, TypeOfDiversitySetting eSetting, ref bool rAck) =>
        rAck = Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "DIVERSITY_SETTING", eSetting, (r, d) => r.CommonStatus.DIVERSITY_SETTING = eSetting);
    internal static unsafe bool Proxy_dwr_MONITORING_MODE(P* self, uint unDeviceHandle, TypeOfMonitoringMode eMode) =>
        Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "MONITORING_MODE", eMode, (r, d) => r.CommonStatus.MONITORING_MODE = eMode);
    internal static unsafe bool Proxy_dwr_SUBOUT_SELECT(P* self, uint unDeviceHandle, TypeOfSuboutSelect eSelect) =>
        Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "SUBOUT_SELECT", eSelect, (r, d) => r.CommonStatus.SUBOUT_SELECT = eSelect);
    internal static unsafe bool Proxy_dwr_OUTPUT_SWAP(P* self, uint unDeviceHandle, TypeOfOutputSwap eSwap) =>
        Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "OUTPUT_SWAP", eSwap, (r, d) =>
        {
            r.CommonStatus.OUTPUT_SWAP = eSwap;
            r.CommonStatus.OUTPUT_SWAP_STATE = eSwap == TypeOfOutputSwap.ON ? TypeOfOutputSwapState.SWAP : TypeOfOutputSwapState.NOT_SWAP;
        });
    internal static unsafe bool Proxy_dwr_RX_SETTING_LOCK(P* self, uint unDeviceHandle, TypeOfSettingLock eLock) =>
        Sim(self).Change<WseDeviceDWR>(unDeviceHandle, E.MaskCommon, "RX_SETTING_LOCK", eLock, (r, d) => r.CommonStatus.RX_SETTING_LOCK = eLock);

    // ---- receiver channel settings ----
    internal static unsafe bool Proxy_dwr_GP_CH(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfBandCode eTypeOfBandCode, byte btGP, ushort wCH, ref bool rAck) =>
        rAck = eChannel != TypeOfChannel.CH_Unspecified && Sim(self).ChangeChannel(unDeviceHandle, eChannel, E.MaskRx, "GP_CH", btGP << 16 | wCH, (s, c) =>
        {
            s.RxStatus.BandCode = eTypeOfBandCode;
            s.RxStatus.GP = btGP;
            s.RxStatus.CH = wCH;
        });
    internal static unsafe bool Proxy_dwr_ENCRYPTION(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfEncryptionMode eTypeOfEncryptionMode) =>
        Sim(self).ChangeChannel(unDeviceHandle, eChannel, E.MaskRx, "ENCRYPTION", eTypeOfEncryptionMode, (s, c) => s.RxStatus.EncryptionMode = eTypeOfEncryptionMode);
    internal static unsafe bool Proxy_dwr_PASSWORD(P* self, uint unDeviceHandle, TypeOfChannel eChannel, string strPassword) =>
        strPassword != null && Sim(self).ChangeChannel(unDeviceHandle, eChannel, E.MaskRx, "PASSWORD", strPassword, (s, c) => s.RxStatus.PASSWORD = strPassword);
    internal static unsafe bool Proxy_dwr_SECURE_KEY(P* self, uint unDeviceHandle, TypeOfChannel eChannel, byte[] btSecureKey) =>
        btSecureKey != null && btSecureKey.Length > 0 && Sim(self).ChangeChannel(unDeviceHandle, eChannel, E.MaskRx, "SECURE_KEY", btSecureKey.Length, (s, c) => c.SecureKey = (byte[])btSecureKey.Clone());
    internal static unsafe bool Proxy_dwr_SECURE_KEY_USE_RF_REMOTE(P* self, uint unDeviceHandle, TypeOfChannel eChannel, bool bAES256, bool bCancel) =>
        Sim(self).SecureKeyUseRFRemote(unDeviceHandle, eChannel, bAES256, bCancel);
    internal static unsafe bool Proxy_dwr_ANALOG_OUTPUT_LEVEL(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfAnalogOutputLevel eTypeOfAnalogOutputLevel) =>
        Sim(self).ChangeChannel(unDeviceHandle, eChannel, E.MaskRx, "BalOutLevel", eTypeOfAnalogOutputLevel, (s, c) => s.RxStatus.BalOutLevel = (TypeOfBalOutLevel)eTypeOfAnalogOutputLevel);
    internal static unsafe bool Proxy_dwr_UNBAL_OUT_ATT(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfUnbalOutAtt eTypeUnbalOutAtt) =>
        Sim(self).ChangeChannel(unDeviceHandle, eChannel, E.MaskRx, "UnbalOutAtt", eTypeUnbalOutAtt, (s, c) => s.RxStatus.UnbalOutAtt = eTypeUnbalOutAtt);
    internal static unsafe bool Proxy_dwr_GROUND_LIFT(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfGroundLift eTypeGroundLift) =>
        Sim(self).ChangeChannel(unDeviceHandle, eChannel, E.MaskRx, "GroundLift", eTypeGroundLift, (s, c) => s.RxStatus.GroundLift = eTypeGroundLift);
    internal static unsafe bool Proxy_dwr_CODEC_MODE(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfCodecMode eTypeCodecMode) =>
        Sim(self).ChangeChannel(unDeviceHandle, eChannel, E.MaskRx, "CodecMode", eTypeCodecMode, (s, c) => s.RxStatus.CodecMode = eTypeCodecMode);
    internal static unsafe bool Proxy_dwr_AF_OUTPUT(P* self, uint unDeviceHandle, TypeOfChannel eChannel, byte btDigitalOutAndAnalogOut) =>
        Sim(self).ChangeChannel(unDeviceHandle, eChannel, E.MaskRx, "AF_OUTPUT_Setting", btDigitalOutAndAnalogOut, (s, c) => s.RxStatus.AF_OUTPUT_Setting = btDigitalOutAndAnalogOut);
    internal static unsafe bool Proxy_dwr_MAIN_OUT_LEVEL(P* self, uint unDeviceHandle, TypeOfChannel eChanne, byte btLevel) =>
        Sim(self).ChangeChannel(unDeviceHandle, eChanne, E.MaskRx, "MAIN_OUT_LEVEL", btLevel, (s, c) => s.RxStatus.MAIN_OUT_LEVEL = btLevel);
    internal static unsafe bool Proxy_dwr_CHANNEL_LABEL(P* self, uint unDeviceHandle, TypeOfChannel eChannel, string strLabel) =>
        strLabel != null && Sim(self).ChangeChannel(unDeviceHandle, eChannel, E.MaskRx, "CHANNEL_LABEL", strLabel, (s, c) => s.RxStatus.CHANNEL_LABEL = strLabel);
    internal static unsafe bool Proxy_dwr_RF_REMOTE(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfRmSetting eTypeOfRmSetting) => Sim(self).SetRFRemote(unDeviceHandle, eChannel, eTypeOfRmSetting);

    // ---- channel scans ----
    internal static unsafe bool Proxy_dwr_CHANNEL_SCAN_CLEAR_SCAN(P* self, uint unDeviceHandle, TypeOfChannel eChannel, byte btRepeatCount, byte btBand, byte btGP) =>
        Sim(self).StartScan(unDeviceHandle, eChannel, TypeOfScanMode.CLEAR_SCAN, btRepeatCount, btBand, btGP, 0, 0);
    internal static unsafe ChannelScanResult Proxy_dwr_CHANNEL_SCAN_CLEAR_SCAN_GetResult(P* self, uint unDeviceHandle, TypeOfChannel eChannel) => Sim(self).ScanResult(unDeviceHandle, eChannel, TypeOfScanMode.CLEAR_SCAN);
    internal static unsafe bool Proxy_dwr_CHANNEL_SCAN_ACTIVE_SCAN(P* self, uint unDeviceHandle, TypeOfChannel eChannel, byte btRepeatCount, byte btBand, byte btGP) =>
        Sim(self).StartScan(unDeviceHandle, eChannel, TypeOfScanMode.ACTIVE_SCAN, btRepeatCount, btBand, btGP, 0, 0);
    internal static unsafe ChannelScanResult Proxy_dwr_CHANNEL_SCAN_ACTIVE_SCAN_GetResult(P* self, uint unDeviceHandle, TypeOfChannel eChannel) => Sim(self).ScanResult(unDeviceHandle, eChannel, TypeOfScanMode.ACTIVE_SCAN);
    internal static unsafe bool Proxy_dwr_CHANNEL_SCAN_SPECTRUM_SCAN(P* self, uint unDeviceHandle, TypeOfChannel eChannel, byte btRepeatCount, byte btBand, byte btGP, ushort wStartCH, ushort wEndCH) =>
        Sim(self).StartScan(unDeviceHandle, eChannel, TypeOfScanMode.SPECTRUM_SCAN, btRepeatCount, btBand, btGP, wStartCH, wEndCH);
    internal static unsafe ChannelScanResult Proxy_dwr_CHANNEL_SCAN_SPECTRUM_SCAN_GetResult(P* self, uint unDeviceHandle, TypeOfChannel eChannel) => Sim(self).ScanResult(unDeviceHandle, eChannel, TypeOfScanMode.SPECTRUM_SCAN);
    internal static unsafe bool Proxy_dwr_CHANNEL_SCAN_SCAN_STOP(P* self, uint unDeviceHandle, TypeOfChannel eChannel, byte btBand, byte btGP) => Sim(self).StopScan(unDeviceHandle, eChannel);

    // ---- transmitter, through the RF remote ----
    internal static unsafe SecureKeyStat Proxy_dwr_get_SECURE_KEY_STATUS(P* self, uint unDeviceHandle, TypeOfChannel eChannel) =>
        Sim(self).Query(unDeviceHandle, eChannel, (d, i) => FieldSerializer.Clone(d.Channels[i].SecureKeyStatus));
    internal static unsafe string[] Proxy_dwr_get_PAIRING_LIST(P* self, uint unDeviceHandle, TypeOfChannel eChannel) => Sim(self).PairingList(unDeviceHandle, eChannel);
    internal static unsafe DwtInformation Proxy_dwr_get_DWT_INFORMATION(P* self, uint unDeviceHandle, TypeOfChannel eChannel) => Sim(self).GetDwtInformation(unDeviceHandle, eChannel);
    internal static unsafe GPCHtoTX Proxy_dwr_get_GP_CH_TO_TX_STATUS(P* self, uint unDeviceHandle, TypeOfChannel eChannel) =>
        Sim(self).Query(unDeviceHandle, eChannel, (d, i) => FieldSerializer.Clone(d.Channels[i].GpChToTx));
    internal static unsafe DWTCommandStatus Proxy_dwr_get_CODEC_MODE_TO_TX_STATUS(P* self, uint unDeviceHandle, TypeOfChannel eChannel) =>
        Sim(self).Query(unDeviceHandle, eChannel, (d, i) => FieldSerializer.Clone(d.Channels[i].CodecModeToTx));
    internal static unsafe DWTCommandStatus Proxy_dwr_get_STATUS_FOR_SEARCH_TX(P* self, uint unDeviceHandle, TypeOfChannel eChannel) =>
        Sim(self).Query(unDeviceHandle, eChannel, (d, i) => FieldSerializer.Clone(d.Channels[i].SearchTx));
    internal static unsafe TypeOfTxLock Proxy_dwr_get_TX_LOCK(P* self, uint unDeviceHandle, TypeOfChannel eChannel) => Sim(self).GetTxLock(unDeviceHandle, eChannel);
    internal static unsafe bool Proxy_dwr_DWT_INFORMATION(P* self, uint unDeviceHandle, TypeOfChannel eChannel, DwtInformation dwtInformation) =>
        dwtInformation != null && Sim(self).ChangeChannel(unDeviceHandle, eChannel, E.MaskMeta, "DWT_INFORMATION", dwtInformation.BAND_CODE, (s, c) => c.Dwt = FieldSerializer.Clone(dwtInformation));
    internal static unsafe bool Proxy_dwr_PAIRING_SELECT(P* self, uint unDeviceHandle, TypeOfChannel eChannel, byte btParingListIndex, string strTxName) =>
        eChannel != TypeOfChannel.CH_Unspecified && Sim(self).PairingSelect(unDeviceHandle, eChannel, btParingListIndex, strTxName);
    internal static unsafe bool Proxy_dwr_PAIRING_COMPLE(P* self, uint unDeviceHandle, TypeOfChannel eChannel) => Sim(self).SetRFRemote(unDeviceHandle, eChannel, TypeOfRmSetting.ON);
    internal static unsafe bool Proxy_dwr_SEND_GP_CH_TO_TX(P* self, uint unDeviceHandle, TypeOfChannel eChannel, ref bool rAck) =>
        Sim(self).SendToTransmitter(unDeviceHandle, eChannel, "SEND_GP_CH_TO_TX", c => c.GpChToTx, ref rAck);
    internal static unsafe bool Proxy_dwr_SEND_CODEC_MODE_TO_TX(P* self, uint unDeviceHandle, TypeOfChannel eChannel)
    {
        bool ack = false;
        return Sim(self).SendToTransmitter(unDeviceHandle, eChannel, "SEND_CODEC_MODE_TO_TX", c => c.CodecModeToTx, ref ack);
    }
    internal static unsafe bool Proxy_dwr_SEARCH_TX(P* self, uint unDeviceHandle, TypeOfChannel eChannel)
    {
        bool ack = false;
        return Sim(self).SendToTransmitter(unDeviceHandle, eChannel, "SEARCH_TX", c => c.SearchTx, ref ack);
    }
    internal static unsafe bool Proxy_dwr_SEND_RF_FREQ_TO_RM_CPU(P* self, uint unDeviceHandle, TypeOfChannel eChannel) =>
        eChannel != TypeOfChannel.CH_Unspecified && Sim(self).ChangeChannel(unDeviceHandle, eChannel, E.MaskRm, "SEND_RF_FREQ_TO_RM_CPU", 1, (s, c) => { });
    internal static unsafe bool Proxy_dwr_TX_NAME(P* self, uint unDeviceHandle, TypeOfChannel eChannel, string strName) =>
        strName != null && Sim(self).SetTransmitter(unDeviceHandle, eChannel, "TX_NAME", strName, (m, c) => m.TransmitterName = strName);
    internal static unsafe bool Proxy_dwr_TX_TYPE(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfTransmitter eTypeOfTransmitter) =>
        Sim(self).SetTransmitter(unDeviceHandle, eChannel, "TransmitterType", eTypeOfTransmitter, (m, c) => { m.TransmitterType = eTypeOfTransmitter; c.Dwt = null; });
    internal static unsafe bool Proxy_dwr_TX_POWER_SAVE(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfPowerSave eTypeOfPowerSave) =>
        Sim(self).SetTransmitter(unDeviceHandle, eChannel, "PowerSave", eTypeOfPowerSave, (m, c) => m.PowerSave = eTypeOfPowerSave);
    internal static unsafe bool Proxy_dwr_TX_RF_POWER(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfRfPower eTypeOfRfPower, ushort wPowerAsMW) =>
        Sim(self).SetTransmitter(unDeviceHandle, eChannel, "RF_POWER", wPowerAsMW, (m, c) => { m.RF_POWER_mode = eTypeOfRfPower; m.RF_POWER_value = wPowerAsMW; });
    internal static unsafe bool Proxy_dwr_TX_INPUT_LEVEL(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfInputLevelStatus eTypeOfInputLevelStatus, bool bAudioPeak, sbyte chATT) =>
        Sim(self).SetTransmitter(unDeviceHandle, eChannel, "INPUT_LEVEL", eTypeOfInputLevelStatus, (m, c) => { m.InputLevelStatus = eTypeOfInputLevelStatus; m.IsAudioPeak = bAudioPeak; m.ATT_Status = chATT; });
    internal static unsafe bool Proxy_dwr_TX_MIC_LINE_SEL(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfInputLevelStatus eTypeOfInputLevelStatus) =>
        Sim(self).SetTransmitter(unDeviceHandle, eChannel, "InputLevelStatus", eTypeOfInputLevelStatus, (m, c) => m.InputLevelStatus = eTypeOfInputLevelStatus);
    internal static unsafe bool Proxy_dwr_TX_LCF(P* self, uint unDeviceHandle, TypeOfChannel eChannel, ushort wActualLCF) =>
        Sim(self).SetTransmitter(unDeviceHandle, eChannel, "LCF", wActualLCF, (m, c) => m.LCF = wActualLCF);
    internal static unsafe bool Proxy_dwr_TX_48V(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfPhantomStatus eTypeOfPhantomStatus) =>
        Sim(self).SetTransmitter(unDeviceHandle, eChannel, "PhantomStatus", eTypeOfPhantomStatus, (m, c) => m.PhantomStatus = eTypeOfPhantomStatus);
    internal static unsafe bool Proxy_dwr_TX_ATT(P* self, uint unDeviceHandle, TypeOfChannel eChannel, sbyte chATT) =>
        Sim(self).SetTransmitter(unDeviceHandle, eChannel, "ATT_Status", chATT, (m, c) => m.ATT_Status = chATT);
    internal static unsafe bool Proxy_dwr_TX_BATTERY_TIME_RESET(P* self, uint unDeviceHandle, TypeOfChannel eChannel) =>
        Sim(self).SetTransmitter(unDeviceHandle, eChannel, "BATTERY_TIME_RESET", 0, (m, c) => { m.Time_hour = 0; m.Time_minutes = 0; });
    internal static unsafe bool Proxy_dwr_TX_INTERNAL_SG(P* self, uint unDeviceHandle, TypeOfChannel eChannel, bool bInternalSG) =>
        Sim(self).SetTransmitter(unDeviceHandle, eChannel, "INTERNAL_SG", bInternalSG ? 1 : 0, (m, c) => c.InternalSG = bInternalSG);
    internal static unsafe bool Proxy_dwr_TX_POWER_SW_LOCK(P* self, uint unDeviceHandle, TypeOfChannel eChannel, bool bPowerSwLock) =>
        Sim(self).SetTransmitter(unDeviceHandle, eChannel, "POWER_SW_LOCK", bPowerSwLock ? 1 : 0, (m, c) =>
        {
            c.PowerSwLock = bPowerSwLock;
            bool setting = c.TxLock == TypeOfTxLock.SETTING || c.TxLock == TypeOfTxLock.PWRplusSET;
            c.TxLock = bPowerSwLock ? (setting ? TypeOfTxLock.PWRplusSET : TypeOfTxLock.POWER) : (setting ? TypeOfTxLock.SETTING : TypeOfTxLock.UNLOCK);
        });
    internal static unsafe bool Proxy_dwr_TX_BATTERY_DISPLAY(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfBatteryDisplayMode eMode) =>
        Sim(self).SetTransmitter(unDeviceHandle, eChannel, "BATTERY_DISPLAY", eMode, (m, c) => c.BatteryDisplay = eMode);
    internal static unsafe bool Proxy_dwr_TX_LOCK(P* self, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfTxLock eTxLock) => Sim(self).SetTxLock(unDeviceHandle, eChannel, eTxLock);

    // ---- RF status recorder ----
    internal static unsafe bool Proxy_gr_StartDWRStatusRecorder(P* self) => Sim(self).SetRecording(true);
    internal static unsafe bool Proxy_gr_StopDWRStatusRecorder(P* self) => Sim(self).SetRecording(false);
    internal static unsafe SRDFormatData Proxy_gr_GetDWRStatusLog(P* self, uint unDeviceHandle, TypeOfChannel eChannel, ValueType timeFrom, uint unDurationSec) => Sim(self).GetStatusLog(unDeviceHandle, eChannel, timeFrom, unDurationSec);
    internal static unsafe SRDFormatData Proxy_gr_GetDWRStatusLog(P* self, uint unDeviceHandle, TypeOfChannel eChannel, bool bClear) => Sim(self).GetStatusLog(unDeviceHandle, eChannel, bClear);
    /// <summary>A status log is read at once, so there is never one to cancel.</summary>
    internal static unsafe bool Proxy_gr_CancelDWRStatusLog(P* self) => true;
    internal static unsafe bool Proxy_gr_ClearDWRStatusLog(P* self, uint unDeviceHandle) => Sim(self).ClearStatusLog(unDeviceHandle);
    internal static unsafe bool Proxy_gr_ClearDWRStatusLog(P* self) => Sim(self).ClearStatusLog(null);
    internal static unsafe bool Proxy_gr_AddAlert(P* self, uint unDeviceHandle, TypeOfChannel eChannel, SRDAlert alert) =>
        alert != null && Sim(self).ChangeAlerts(unDeviceHandle, eChannel, list => { list.Add(FieldSerializer.Clone(alert)); return true; });
    internal static unsafe bool Proxy_gr_RemoveAlert(P* self, uint unDeviceHandle, TypeOfChannel eChannel, int index, int count) =>
        Sim(self).ChangeAlerts(unDeviceHandle, eChannel, list =>
        {
            if (index < 0 || count < 0 || index + count > list.Count)
                return false;
            list.RemoveRange(index, count);
            return true;
        });
    internal static unsafe bool Proxy_gr_SetAlert(P* self, uint unDeviceHandle, TypeOfChannel eChannel, List<SRDAlert> listAlert) =>
        listAlert != null && Sim(self).ChangeAlerts(unDeviceHandle, eChannel, list => { list.Clear(); list.AddRange(FieldSerializer.Clone(listAlert)); return true; });
    internal static unsafe bool Proxy_gr_SetMark(P* self, bool bMarkAll, uint unDeviceHandle, TypeOfChannel eChannel, List<SRDMark> listMark) => Sim(self).SetMarks(bMarkAll, unDeviceHandle, eChannel, listMark);
    internal static unsafe bool Proxy_gr_SetAutoSaveSetting(P* self, SRDSaveSetting setting) => Sim(self).SetAutoSaveSetting(setting);
    internal static unsafe bool Proxy_gr_SuspendAutoSave(P* self) => Sim(self).SuspendAutoSave(true);
    internal static unsafe bool Proxy_gr_ResumeAutoSave(P* self) => Sim(self).SuspendAutoSave(false);
    internal static unsafe bool Proxy_gr_SaveAsSRDFile(P* self, string strFolderPath) => Sim(self).SaveAsSRDFile(strFolderPath);
    internal static unsafe SRDFormatData Proxy_gr_LoadSRDFile(P* self, string strFilePath) => Sim(self).LoadSRDFile(strFilePath);
    internal static unsafe bool Proxy_gr_SaveSRDFile(P* self, string strFilePath, SRDFormatData srdFormatData) => Sim(self).SaveSRDFile(strFilePath, srdFormatData);

    // ---- message log ----
    internal static unsafe bool Proxy_AddMessageLog(P* self, MessageLogItem item) => Sim(self).AddMessageLog(item);
    internal static unsafe bool Proxy_InitializeMessageLog(P* self, string strLogFolder, string strLogTitle) => Sim(self).InitializeMessageLog(strLogFolder, strLogTitle);
    internal static unsafe bool Proxy_ChangeMessageLogOutputFolder(P* self, string strNewFolder) => Sim(self).ChangeMessageLogFolder(strNewFolder);

    // ---- device-config files ----
    internal static unsafe bool Proxy_FindDeviceConfigValueAsInt(P* self, string strConfigFileName, string strTagName, ref int rnValue) => Sim(self).FindConfigInt(strConfigFileName, strTagName, ref rnValue);
    internal static unsafe int[] Proxy_FindDeviceConfigValueAsIntArrray(P* self, string strConfigFileName, string strTagName) => Sim(self).FindConfigInts(strConfigFileName, strTagName);
    internal static unsafe string Proxy_FindDeviceConfigValueAsString(P* self, string strConfigFileName, string strTagName) => Sim(self).FindConfigValue(strConfigFileName, strTagName);
    internal static unsafe string[] Proxy_FindDeviceConfigValueAsStringArray(P* self, string strConfigFileName, string strTagName) => Sim(self).FindConfigValues(strConfigFileName, strTagName);

    // ---- files ----
    internal static unsafe DWL2MiscData Proxy_LoadFromDWL2File(P* self, string strFilePath) => Sim(self).LoadFromDWL2File(strFilePath);
    internal static unsafe bool Proxy_SaveAsDWL2File(P* self, DWL2MiscData miscData, string strFilePath) => Sim(self).SaveAsDWL2File(miscData, strFilePath);
    internal static unsafe DWLVersion Proxy_GetDWLVersionFromFile(P* self, string strFilePath) => E.GetDWLVersion(strFilePath);
    internal static unsafe bool Proxy_CheckUnknownTransmitterTypesExist(P* self, string strFilePath) => E.CheckUnknownTransmitterTypes(strFilePath);
    internal static unsafe SDWR Proxy_LoadSingleDWRSetting(P* self, string strFilePath) => E.Load<SDWR>(strFilePath, "SDWR");
    internal static unsafe bool Proxy_SaveSingleDWRSetting(P* self, string strFilePath, SDWR setting) => E.Save(strFilePath, "SDWR", setting);
    internal static unsafe SDWT Proxy_LoadSingleDWTSetting(P* self, string strFilePath) => E.Load<SDWT>(strFilePath, "SDWT");
    internal static unsafe bool Proxy_SaveSingleDWTSetting(P* self, string strFilePath, SDWT setting) => E.Save(strFilePath, "SDWT", setting);
    internal static unsafe SPB Proxy_LoadSinglePBSetting(P* self, string strFilePath) => E.Load<SPB>(strFilePath, "SPB");
    internal static unsafe bool Proxy_SaveSinglePBSetting(P* self, string strFilePath, SPB setting) => E.Save(strFilePath, "SPB", setting);
    internal static unsafe CPAFormatData Proxy_LoadCPAFile(P* self, string strFilePath) => E.Load<CPAFormatData>(strFilePath, "CPA");
    internal static unsafe bool Proxy_SaveCPAFile(P* self, CPAFormatData cpaFormatData, string strFilePath) => E.Save(strFilePath, "CPA", cpaFormatData);
    internal static unsafe SCDATFormatData Proxy_LoadSCDATFile(P* self, string strFilePath) => E.Load<SCDATFormatData>(strFilePath, "SCDAT");
    internal static unsafe bool Proxy_SaveSCDATFile(P* self, SCDATFormatData scdatFormatData, string strFilePath) => E.Save(strFilePath, "SCDAT", scdatFormatData);
}
