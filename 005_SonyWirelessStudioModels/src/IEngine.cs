/*
 * Declares the engine surface that the models drive: lifecycle and logging, device detection and
 * registration, per-model property getters and setters, channel scans, file load and save, and RF
 * chart recording. Devices are addressed by a UInt32 handle, and most commands report only a bool.
 * Several results come back typed as object, so callers have to cast them to concrete engine
 * types.
 */
namespace Sony.WirelessStudio.Models
{
    using System;
    using System.Collections.Generic;

    using log4net;

    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Fundamental;
    using System.IO;


    public interface IEngine
    {
        ////////////////////////////////////////////////////////////
        #region Delegates, events

        event System.EventHandler<System.EventArgs> DetectDeviceBegin;
        /// <summary>
        /// Progress member of the DetectDevice Begin, Progress and End trio; the SaveSRDFile events
        /// below repeat the same shape.
        /// </summary>
        event System.EventHandler<Sony.WirelessStudio.Models.EngineProgressEventArgs> DetectDeviceProgress;
        event System.EventHandler<System.EventArgs> DetectDeviceEnd;
        /// <summary>
        /// LoadedDevice has only Begin and End, with no progress event.
        /// </summary>
        event System.EventHandler<System.EventArgs> LoadedDeviceBegin;
        event System.EventHandler<System.EventArgs> LoadedDeviceEnd; 

        event System.EventHandler<EngineDeviceRegistrationEventArgs> DeviceDetected;
        event System.EventHandler<EngineDeviceRegistrationEventArgs> DeviceRegistered;
        event System.EventHandler<EngineDeviceRegistrationEventArgs> DeviceUnregistered;
        /// <summary>
        /// Uses plain EventArgs, so unlike the single-device events around it, it carries no
        /// per-device data.
        /// </summary>
        event System.EventHandler<EventArgs> DeviceUnregisteredAll;
        /// <summary>
        /// Updates come in two sizes, almost-all and small, and each has its own args type.
        /// </summary>
        event System.EventHandler<EngineDeviceUpdatedAlmostAllEventArgs> DeviceUpdatedAlmostAll;
        event System.EventHandler<EngineBasicDeviceEventArgs> DeviceUpdatedSmall;
        event System.EventHandler<EngineDeviceDeadOrAliveEventArgs> DeviceDeadOrAlive;
        event System.EventHandler<System.EventArgs> SaveSRDFileBegin;
        event System.EventHandler<EngineProgressEventArgs> SaveSRDFileProgress;
        event System.EventHandler<System.EventArgs> SaveSRDFileEnd;

        event System.EventHandler<EngineBasicDeviceEventArgs> DeviceFirstPolling;

        
        #endregion

        ////////////////////////////////////////////////////////////
        #region Common

        bool Initialize(Location location, string deviceConfigFolder);

        /// <summary>
        /// 初期化処理
        /// PBのポーリングを、通常よりも高頻度で行うのを指定可能とした
        /// </summary>
        /// <param name="pollingConfig">結線監視用のポーリングの通信パラメータ(strcut polling_config)</param>
        bool Initialize(Location location, string deviceConfigFolder, object pollingConfig);
        /// <summary>
        /// Counterpart of both Initialize overloads.
        /// </summary>
        bool Uninitialize();
        /// <summary>
        /// Pairs with EndLogger; logLevel is a raw Int32, and the signature enforces no range on
        /// it.
        /// </summary>
        bool StartLogger(string logFilePath, Int32 logLevel);
        void EndLogger();
        
        #endregion

        ////////////////////////////////////////////////////////////
        #region Device

        bool DetectDevice(object deviceFinderParam);
        /// <summary>
        /// Returned as object, so the caller must cast to the concrete device type.
        /// </summary>
        object GetDevice(UInt32 handle);

        /// <summary>
        /// Registers a device that is already known by its handle.
        /// </summary>
        bool RegisterDevice(UInt32 handle);
        /// <summary>
        /// Registers from type, model and IP address; only a bool comes back, with no handle.
        /// </summary>
        bool RegisterDevice(DeviceType deviceType, DeviceModel deviceModel, string ipAddress);

        bool UnregisterDevice(UInt32 handle);
        bool TryToReconnect(UInt32 handle);
        bool Disconnect(UInt32 handle);

        /// <summary>
        /// Online takes a flag that also covers starting monitoring; Offline takes no arguments.
        /// </summary>
        bool Online(bool startMonitoring);
        bool Offline();

        /// <summary>
        /// Per-device monitoring, paired with EndMonitor on the same handle.
        /// </summary>
        bool StartMonitor(UInt32 deviceHandle);
        bool EndMonitor(UInt32 deviceHandle);

        bool ChangeIPAddress(UInt32 handle, string ipAddress);
        bool ChangeModel(UInt32 handle, DeviceModel deviceModel);

        bool ExecutePolling(UInt32 handle);

        #region PB
        /// <summary>
        /// 指定されたスロットIDにある受信機に、ブループリントの情報を反映させる
        /// </summary>
        /// <param name="handle">PBのデバイスハンドル</param>
        /// <param name="receiverBlueprints">反映させる受信機情報</param>
        bool SetReceiverToPB(UInt32 handle, IEnumerable<IDeviceBlueprint> receiverBlueprints);
        /// <summary>
        /// Same target as the blueprint overload above, but fed with MountedReceiverInfo instead.
        /// </summary>
        bool SetReceiverToPB(UInt32 handle, IEnumerable<MountedReceiverInfo> receiverInfos);
        /// <summary>
        /// Takes the PB handle plus an int slot index.
        /// </summary>
        bool pb_RemoveReceiverAt(UInt32 handle, int slotIndex);
        #endregion

        /// <summary>
        /// Frequency is given in MHz as a double, for one channel index.
        /// </summary>
        bool SetReceiveChannelFrequency(UInt32 handle, Int32 channelIndex, double frequencyAsMHz);

        /// <summary>
        /// Timeout and retry are raw Int32 values with no range stated in the signature.
        /// </summary>
        bool device_SetConnectionConfig(UInt32 handle, Int32 timeout, Int32 retry);
        bool device_ClearConnectionConfig(UInt32 handle);

        bool SetLocalIPAddress(string localIPAddress);

        #endregion

        ////////////////////////////////////////////////////////////
        #region Device Data
        bool FindDeviceConfigValueAsInt(string configFileName, string tagName, ref int outValue);
        /// <summary>
        /// The int lookup fills a ref argument and returns a bool, while the array and string
        /// lookups return their value directly.
        /// </summary>
        int[] FindDeviceConfigValueAsIntArrray(string configFileName, string tagName);
        string FindDeviceConfigValueAsString(string configFileName, string tagName);
        string[] FindDeviceConfigValueAsStringArray(string configFileName, string tagName);
        #endregion

        ////////////////////////////////////////////////////////////
        #region Properties

        #region 情報取得

        #region Device Receiver

        SecureKeyStatusInfo? dwr_get_SECURE_KEY_STATUS(uint handle, Int32 channelIndex);
        /// <summary>
        /// Pairing entries come back as plain strings.
        /// </summary>
        string[] dwr_get_PAIRING_LIST(uint handle, Int32 channelIndex);
        DwtInformation dwr_get_DWT_INFORMATION(uint handle, Int32 channelIndex);

        /// <summary>
        /// Nullable return, so callers must handle an absent value.
        /// </summary>
        Nullable<GpChToTXStatusInfo> dwr_get_GP_CH_TO_TX_STATUS(uint handle, Int32 channelIndex);
        Nullable<CodecModeToTXStatusInfo> dwr_get_CODEC_MODE_TO_TX_STATUS(uint handle, Int32 channelIndex);

        #endregion
        #endregion

        #region 設定
        #region Device Receiver

        bool dwr_DESTINATION(uint handle, DestinationCode destination);
        /// <summary>
        /// Device-wide band select; the overload below adds a channel index, and both return the
        /// acknowledgement through ref ack, apart from the bool result.
        /// </summary>
        bool dwr_BAND_SELECT(uint handle, BandCode bandCode, ref bool ack);
        bool dwr_BAND_SELECT(uint handle, Int32 channelIndex, BandCode bandCode, ref bool ack);
        bool dwr_ANT_ATT(uint handle, AntAtt antAttA, AntAtt antAttB);
        bool dwr_ANT_DC_OUTPUT(uint handle, AntDCOut antDCOut);
        bool dwr_WORD_SYNC_SOURCE(uint handle, WordSync wordSync);
        bool dwr_RECEIVER_NAME(uint handle, string receiverName);
        bool dwr_DELAY_ADJUST(uint handle, bool on);
        bool dwr_ALERT_FUNCTION_SETTING(uint handle, AlertFunctionSetting alertFunctionSetting);
        bool dwr_BAND_BLOCK_SELECT(uint handle, BandBlockCode bandBlockCode, ref bool ack);
        bool dwr_QL_SENSITIVITY(uint handle, QLSensitivity qlSensitivity);
        bool dwr_DANTE_ID(uint handle, string danteID);
        /// <summary>
        /// Takes four raw byte branch values, where dwr_ANT_ATT takes two AntAtt enums.
        /// </summary>
        bool dwr_ANT_ATT_V2(uint handle, byte branchAValue, byte branchBValue, byte branchCValue, byte branchDValue);
        bool dwr_DIVERSITY_SETTING(uint handle, DiversitySetting diversitySetting, ref bool ack);
        bool dwr_MONITORING_MODE(uint handle, MonitoringMode monitoringMode);
        bool dwr_SUBOUT_SELECT(uint handle, SuboutSelect suboutSelect);
        bool dwr_OUTPUT_SWAP(uint handle, OutputSwap outputSwap);
        bool dwr_RX_SETTING_LOCK(uint handle, RXSettingLock rxSettingLock);
        /// <summary>
        /// Group and channel are set together with the band, and ack again comes back by ref.
        /// </summary>
        bool dwr_GP_CH(uint handle, Int32 channelIndex, BandCode bandCode, byte gp, ushort ch, ref bool ack);
        bool dwr_ENCRYPTION(uint handle, Int32 channelIndex, EncryptionMode encryptionMode);
        bool dwr_PASSWORD(uint handle, Int32 channelIndex, string password);
        /// <summary>
        /// The key is passed as raw bytes, and the signature does not express its length.
        /// </summary>
        bool dwr_SECURE_KEY(uint handle, Int32 channelIndex, byte[] secureKey);
        /// <summary>
        /// The cancel flag is the only option; the AES256 variant below takes the same arguments.
        /// </summary>
        bool dwr_SECURE_KEY_USE_RF_REMOTE(uint handle, Int32 channelIndex, bool cancel);
        bool dwr_SECURE_KEY_USE_RF_REMOTE_AES256(uint handle, Int32 channelIndex, bool cancel);
        bool dwr_ANALOG_OUTPUT_LEVEL(uint handle, Int32 channelIndex, AnalogOutputLevel analogOutputLevel);

        #region Channel Scan

        /// <summary>
        /// Each scan kind is started with one call, and its result is collected with the matching
        /// GetResult call, typed as object.
        /// </summary>
        bool dwr_CHANNEL_SCAN_CLEAR_SCAN(uint handle, Int32 channelIndex, byte repeatCount, BandCode band, byte gp);
        object /* WirelessStudioEngine::DWR::channel_scan_clear_scan_result^ */ dwr_CHANNEL_SCAN_CLEAR_SCAN_GetResult(uint handle, Int32 channelIndex);

        bool dwr_CHANNEL_SCAN_ACTIVE_SCAN(uint handle, Int32 channelIndex, byte repeatCount, BandCode band, byte gp);
        object /* WirelessStudioEngine::DWR::channel_scan_active_scan_result^ */ dwr_CHANNEL_SCAN_ACTIVE_SCAN_GetResult(uint handle, Int32 channelIndex);

        /// <summary>
        /// The spectrum scan also bounds the channel range with startCh and endCh.
        /// </summary>
        bool dwr_CHANNEL_SCAN_SPECTRUM_SCAN(uint handle, Int32 channelIndex, byte repeatCount, BandCode band, byte gp, ushort startCh, ushort endCh);
        object /* WirelessStudioEngine::DWR::channel_scan_spectrum_scan_result^ */ dwr_CHANNEL_SCAN_SPECTRUM_SCAN_GetResult(uint handle, Int32 channelIndex);

        /// <summary>
        /// Stopping needs band and gp but no repeat count.
        /// </summary>
        bool dwr_CHANNEL_SCAN_SCAN_STOP(uint handle, Int32 channelIndex, BandCode band, byte gp);
        #endregion

        bool dwr_UNBAL_OUT_ATT(uint handle, Int32 channelIndex, UnbalOutAtt unbalOutAtt);
        bool dwr_GROUND_LIFT(uint handle, Int32 channelIndex, GroundLift groundLift);
        bool dwr_CODEC_MODE(uint handle, Int32 channelIndex, CodecMode codecMode);
        bool dwr_AF_OUTPUT(uint handle, Int32 channelIndex, AFOutput afOutput);
        bool dwr_OUTPUT1_LEVEL(uint handle, Int32 channelIndex, Output1Level output1Level);
        bool dwr_RF_REMOTE(uint handle, Int32 channelIndex, RMSetting rmSetting);
        bool dwr_DWT_INFORMATION(uint handle, Int32 channelIndex, DwtInformation dwtInformation);
        /// <summary>
        /// Selects a pairing entry by byte index and gives it a transmitter name.
        /// </summary>
        bool dwr_PAIRING_SELECT(uint handle, Int32 channelIndex, byte paringListIndex, string txName);
        bool dwr_TX_POWER_SAVE(uint handle, Int32 channelIndex, PowerSave powerSave);
        /// <summary>
        /// Takes both the RFPower enum and a ushort power value.
        /// </summary>
        bool dwr_TX_RF_POWER(uint handle, Int32 channelIndex, RFPower rfPower, ushort rfPowerValue);
        bool dwr_TX_LCF(uint handle, Int32 channelIndex, ushort lcf);
        bool dwr_TX_48V(uint handle, Int32 channelIndex, PhantomStatus phantomStatus);
        /// <summary>
        /// Attenuation is a signed byte, so negative values fit.
        /// </summary>
        bool dwr_TX_ATT(uint handle, Int32 channelIndex, sbyte att);
        /// <summary>
        /// The acknowledgement comes back through ref ack.
        /// </summary>
        bool dwr_SEND_GP_CH_TO_TX(uint handle, Int32 channelIndex, ref bool ack);
        bool dwr_SEND_RF_FREQ_TO_RM_CPU(uint handle, Int32 channelIndex);
        bool dwr_TX_NAME(uint handle, Int32 channelIndex, string transmitterName);
        bool dwr_TX_MIC_LINE_SEL(uint handle, Int32 channelIndex, InputLevelStatus inputLevelStatus);
        bool dwr_TX_BATTERY_TIME_RESET(uint handle, Int32 channelIndex);
        bool dwr_TX_INTERNAL_SG(uint handle, Int32 channelIndex, InternalSG internalSG);
        bool dwr_TX_POWER_SW_LOCK(uint handle, Int32 channelIndex, bool powerSWLock);
        bool dwr_SEND_CODEC_MODE_TO_TX(uint handle, Int32 channelIndex);
        bool dwr_SEARCH_TX(uint handle, Int32 channelIndex);
        bool dwr_TX_BATTERY_DISPLAY(uint handle, Int32 channelIndex, BatteryDisplayMode batteryDisplayMode);
        bool dwr_TX_LOCK(uint handle, Int32 channelIndex, TXLock txLock);
        bool dwr_CHANNEL_LABEL(uint handle, Int32 channelIndex, string label);
        bool dwr_TX_TYPE(uint handle, Int32 channelIndex, TransmitterType transmitterType);

        Nullable<SearchTXStatusInfo> dwr_GET_STATUS_FOR_SEARCH_TX(uint handle, Int32 channelIndex);


        #endregion

        #region Device Portable Base Unit

        /// <summary>
        /// Slot information comes back as a PBSlotInfo array instead of a bool.
        /// </summary>
        PBSlotInfo[] get_pb_RECEIVER_IP_ADDRESS(uint handle);
        
        bool pb_UpdateReceiverInfo(uint handle);

        /// <summary>
        /// Two AntAtt branches, the PB counterpart of dwr_ANT_ATT.
        /// </summary>
        bool pb_ANT_ATT(uint handle, AntAtt a, AntAtt b);
        bool pb_ANT_DC_OUTPUT(uint handle, AntDCOut antDCOut);
        bool pb_ANALOG_OUTPUT_LEVEL(uint handle, AnalogOutputLevel analogOutputLevel);
        bool pb_AES_EBU_LVL_MIC(uint handle, AesEbuLvl aesEbuLvl);
        bool pb_WORD_SYNC_SOURCE(uint handle, WordSync wordSync);
        bool pb_HP_MONITOR_MODE(uint handle, HPMonitorMode hpMonitorMode);
        bool pb_PB_NAME(uint handle, string pbName);
        bool pb_ALERT_FUNCTION_SETTING(uint handle, AlertFunctionSetting alertFunctionSetting);
        /// <summary>
        /// Monitor settings are passed as one raw byte.
        /// </summary>
        bool pb_SELECT_MONITOR(uint handle, byte hpMonitorSettings);
        bool pb_QL_SENSITIVITY(uint handle, QLSensitivity qlSensitivity);

        #endregion

        #region Device Battery Charger

        bool bc_CHARGE_MODE(uint handle, BCChargeMode bcChargeMode);
        /// <summary>
        /// Per-channel call with a bool for blinking on or off.
        /// </summary>
        bool bc_IDENTIFICATION(uint handle, Int32 channelIndex, bool blinkOn);

        #endregion

        #endregion

        #endregion

        #region File
        /// <summary>
        /// DWL2 data crosses this boundary as object in both directions.
        /// </summary>
        object LoadFromDWL2File(string filePath);
        bool SaveAsDWL2File(object miscData, string filePath);
        
        /// <summary>
        /// The version also comes back as object.
        /// </summary>
        object GetDWLVersionFromFile(string filePath);
        bool CheckUnknownTransmitterTypesExist(string dwl2FilePath);
        
        /// <summary>
        /// Single-device setting files for DWR, DWT and PB follow the same pattern: load returns
        /// object, save takes object.
        /// </summary>
        object LoadSingleDWRSetting(string sdwrFilePath);
        bool SaveSingleDWRSetting(string sdwrFilePath, object settingDWR);
        
        object LoadSingleDWTSetting(string sdwtFilePath);
        bool SaveSingleDWTSetting(string sdwtFilePath, object settingDWT);
        
        object LoadSinglePBSetting(string spbFilePath);
        bool SaveSinglePBSetting(string spbFilePath, object settingPB);

        bool InitializeMessageLog(string parentFolder, string messageLogOutputFolder, string messageLogFileName);
        /// <summary>
        /// Each call takes a time, a device name, a channel string and several message lines.
        /// </summary>
        bool AddMessageLog(DateTime logTime, string deviceName, string channel, string[] messages);

        string CurrentMessageLogOutputFolder { get; set; }

        #endregion

        #region RF Chart //analyze機Only
        bool gr_StartDWRStatusRecorder();
        bool gr_StopDWRStatusRecorder();
        /// <summary>
        /// The overload below reads a window instead, starting at timeFrom and lasting durationSec
        /// seconds.
        /// </summary>
        object gr_GetDWRStatusLog(UInt32 deviceHandle, int channelIndex, bool clear);
        object gr_GetDWRStatusLog(UInt32 deviceHandle, int channelIndex, DateTime timeFrom, UInt32 durationSec);
        bool gr_CancelDWRStatusLog();
        bool gr_ClearDWRStatusLog();
        /// <summary>
        /// Clear overload limited to one device handle.
        /// </summary>
        bool gr_ClearDWRStatusLog(UInt32 deviceHandle);
        bool gr_AddAlert(UInt32 deviceHandle, int channelIndex, object alert);
        /// <summary>
        /// Removal is addressed by a starting index and a count.
        /// </summary>
        bool gr_RemoveAlert(UInt32 deviceHandle, int channelIndex, int index, int count);
        bool gr_SetAlert(UInt32 deviceHandle, int channelIndex, object[] alerts);
        /// <summary>
        /// A markAll flag plus a per-channel address, with untyped mark objects.
        /// </summary>
        bool gr_SetMark(bool markAll, UInt32 deviceHandle, int channelIndex, object[] marks);
        bool gr_SaveAsSRDFile(string folderPath);
        bool gr_SetAutoSaveSetting(object setting);
        /// <summary>
        /// Suspend and resume form a pair around auto-save.
        /// </summary>
        bool gr_SuspendAutoSave();
        bool gr_ResumeAutoSave();
        /// <summary>
        /// SRD files load to object and save from object.
        /// </summary>
        object gr_LoadSRDFile(string filePath);
        bool gr_SaveSRDFile(string filePath, object outputData);
        #endregion

        #region 読込・保存・変換（Sony Pro Audio Device Auto Switcher(xml)形式）//BoxControlMode専用
        /// <summary>
        /// CPA and SCDAT files both load to object and save from object.
        /// </summary>
        object LoadCPAFile(string filePath);
        bool SaveCPAFile(object cpaFormatData, string filePath);
        #endregion
        #region 読込・保存・変換（Sony Pro Audio Device Connect Data-File形式）//BoxControlMode専用
        object LoadSCDATFile(string filePath);
        bool SaveSCDATFile(object scdatFormatData, string filePath);
        #endregion

    }
}
