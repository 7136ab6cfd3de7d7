/*
 * Implements the receiver command interface as a thin layer over an engine. Each command reads the
 * device handle exposed by the base class and forwards it, with the caller's arguments, to the
 * engine method of the matching name. Members are implemented explicitly, so they can be reached
 * only through an IReceiverCommand reference and not through a ReceiverCommand variable. Most
 * setters return the engine's bool unchanged. The band, band block, diversity and group/channel
 * setters instead pass a sync-word flag by reference and hand the engine result and that flag to
 * ToResult, which builds a Result<IError>. No argument is checked here: channel indexes, strings,
 * enums and raw bytes go straight to the engine.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Declares no fields of its own. Every call depends only on the engine and the handle that
    /// DeviceCommandBase supplies at the moment of the call.
    /// </summary>
    internal class ReceiverCommand : DeviceCommandBase, IReceiverCommand
    {
        /// <summary>
        /// Passes the engine to DeviceCommandBase; this class stores no separate reference to it.
        /// </summary>
        public ReceiverCommand(IEngine engine) : base(engine) { }

        SecureKeyStatusInfo? IReceiverCommand.get_SECURE_KEY_STATUS(int channelIndex)
        {
            // The handle is read again on every call rather than cached in a field, so each
            // command uses whatever handle the base class exposes at that moment.
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The engine's nullable result is returned unchanged, so a null from the engine
            // reaches the caller as null.
            return Engine.dwr_get_SECURE_KEY_STATUS(coreDeviceHandle, channelIndex);
        }

        string[] IReceiverCommand.get_PAIRING_LIST(int channelIndex)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // No copy or null check is made here; the caller receives the array exactly as the
            // engine returned it.
            return Engine.dwr_get_PAIRING_LIST(coreDeviceHandle, channelIndex);
        }

        DwtInformation IReceiverCommand.get_DWT_INFORMATION(int channelIndex)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_get_DWT_INFORMATION(coreDeviceHandle, channelIndex);
        }

        GpChToTXStatusInfo? IReceiverCommand.get_GP_CH_TO_TX_STATUS(int channelIndex)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The nullable status is passed through as is, so callers must handle a null result
            // themselves.
            return Engine.dwr_get_GP_CH_TO_TX_STATUS(coreDeviceHandle, channelIndex);
        }

        CodecModeToTXStatusInfo? IReceiverCommand.get_CODEC_MODE_TO_TX_STATUS(int channelIndex)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // Same pass-through as the other status getters: a null from the engine is not
            // replaced with a default value.
            return Engine.dwr_get_CODEC_MODE_TO_TX_STATUS(coreDeviceHandle, channelIndex);
        }

        bool IReceiverCommand.DESTINATION(DestinationCode destination)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // This is a receiver-wide setting, so unlike the per-channel commands it takes no
            // channel index.
            return Engine.dwr_DESTINATION(coreDeviceHandle, destination);
        }

        Result<IError> IReceiverCommand.BAND_SELECT(BandCode bandCode)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // Starts false and is passed by reference so the engine can set it. ToResult then
            // receives both the engine's return value and this flag, so the Result<IError> the
            // caller gets depends on both of them.
            bool isSyncWord = false;
            var result = Engine.dwr_BAND_SELECT(coreDeviceHandle, bandCode, ref isSyncWord);
            // The conversion to Result<IError> happens in the inherited ToResult; this method adds
            // no logic of its own.
            return ToResult(result, isSyncWord);
        }

        Result<IError> IReceiverCommand.BAND_SELECT(int channelIndex, BandCode bandCode)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            bool isSyncWord = false;
            var result = Engine.dwr_BAND_SELECT(coreDeviceHandle, channelIndex, bandCode, ref isSyncWord);
            return ToResult(result, isSyncWord);
        }

        /// <summary>
        /// Takes one attenuation value for each of branches A and B. ANT_ATT_V2 below is a separate
        /// engine command that takes four raw byte values for branches A to D.
        /// </summary>
        bool IReceiverCommand.ANT_ATT(AntAtt antAttA, AntAtt antAttB)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_ANT_ATT(coreDeviceHandle, antAttA, antAttB);
        }

        bool IReceiverCommand.ANT_DC_OUTPUT(AntDCOut antDCOut)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_ANT_DC_OUTPUT(coreDeviceHandle, antDCOut);
        }

        bool IReceiverCommand.WORD_SYNC_SOURCE(WordSync wordSync)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_WORD_SYNC_SOURCE(coreDeviceHandle, wordSync);
        }

        bool IReceiverCommand.RECEIVER_NAME(string receiverName)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The name string is forwarded as given; length, characters and null are not checked
            // here.
            return Engine.dwr_RECEIVER_NAME(coreDeviceHandle, receiverName);
        }

        bool IReceiverCommand.DELAY_ADJUST(bool on)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_DELAY_ADJUST(coreDeviceHandle, on);
        }

        bool IReceiverCommand.ALERT_FUNCTION_SETTING(AlertFunctionSetting alertFunctionSetting)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_ALERT_FUNCTION_SETTING(coreDeviceHandle, alertFunctionSetting);
        }

        Result<IError> IReceiverCommand.BAND_BLOCK_SELECT(BandBlockCode bandBlockCode)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // Same sync-word handling as BAND_SELECT: the flag starts false, the engine may set
            // it, and both values go to ToResult.
            bool isSyncWord = false;
            var result = Engine.dwr_BAND_BLOCK_SELECT(coreDeviceHandle, bandBlockCode, ref isSyncWord);
            return ToResult(result, isSyncWord);
        }

        bool IReceiverCommand.QL_SENSITIVITY(QLSensitivity qlSensitivity)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_QL_SENSITIVITY(coreDeviceHandle, qlSensitivity);
        }

        bool IReceiverCommand.DANTE_ID(string danteID)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The ID string is forwarded unchanged and not checked here.
            return Engine.dwr_DANTE_ID(coreDeviceHandle, danteID);
        }

        /// <summary>
        /// The branch values are raw bytes (0 to 255), and no range beyond the type's own is
        /// enforced here.
        /// </summary>
        bool IReceiverCommand.ANT_ATT_V2(byte branchAValue, byte branchBValue, byte branchCValue, byte branchDValue)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_ANT_ATT_V2(coreDeviceHandle, branchAValue, branchBValue, branchCValue, branchDValue);
        }

        Result<IError> IReceiverCommand.DIVERSITY_SETTING(DiversitySetting diversitySetting)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // Diversity changes use the same ref flag and ToResult pattern as the band setters, so
            // the caller gets a Result<IError> instead of a bare bool.
            bool isSyncWord = false;
            var result = Engine.dwr_DIVERSITY_SETTING(coreDeviceHandle, diversitySetting, ref isSyncWord);
            return ToResult(result, isSyncWord);
        }

        bool IReceiverCommand.MONITORING_MODE(MonitoringMode monitoringMode)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_MONITORING_MODE(coreDeviceHandle, monitoringMode);
        }

        bool IReceiverCommand.SUBOUT_SELECT(SuboutSelect suboutSelect)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_SUBOUT_SELECT(coreDeviceHandle, suboutSelect);
        }

        bool IReceiverCommand.OUTPUT_SWAP(OutputSwap outputSwap)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_OUTPUT_SWAP(coreDeviceHandle, outputSwap);
        }

        bool IReceiverCommand.RX_SETTING_LOCK(RXSettingLock rxSettingLock)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_RX_SETTING_LOCK(coreDeviceHandle, rxSettingLock);
        }

        Result<IError> IReceiverCommand.GP_CH(int channelIndex, BandCode bandCode, byte gp, ushort ch)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The flag must be initialised before it is passed by ref; false is the value ToResult
            // sees if the engine leaves it untouched.
            bool isSyncWord = false;
            var result = Engine.dwr_GP_CH(coreDeviceHandle, channelIndex, bandCode, gp, ch, ref isSyncWord);
            return ToResult(result, isSyncWord);
        }

        bool IReceiverCommand.ENCRYPTION(int channelIndex, EncryptionMode encryptionMode)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The encryption mode applies only to the channel given by channelIndex.
            return Engine.dwr_ENCRYPTION(coreDeviceHandle, channelIndex, encryptionMode);
        }

        bool IReceiverCommand.PASSWORD(int channelIndex, string password)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The password string is forwarded as given; no length or null check is made here.
            return Engine.dwr_PASSWORD(coreDeviceHandle, channelIndex, password);
        }

        /// <summary>
        /// Which engine call runs depends only on the command. DirectSet is the only case that
        /// sends the secureKey bytes; the three RF-remote cases ignore secureKey, so it may be null
        /// for them. UseRFRemote and RFRemoteCancel share one engine method and differ only in
        /// its cancel flag (false, then true). UseRFRemoteAes256 calls a separate AES256 method with
        /// the flag false. Keep these mappings when renaming or adding enum members, since the names
        /// alone do not show them.
        /// </summary>
        bool IReceiverCommand.SECURE_KEY(int channelIndex, SecureKeyCommand command, byte[] secureKey)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            switch (command)
            {
                case SecureKeyCommand.DirectSet:
                    return Engine.dwr_SECURE_KEY(coreDeviceHandle, channelIndex, secureKey);

                case SecureKeyCommand.UseRFRemote:
                    return Engine.dwr_SECURE_KEY_USE_RF_REMOTE(coreDeviceHandle, channelIndex, false);

                case SecureKeyCommand.RFRemoteCancel:
                    return Engine.dwr_SECURE_KEY_USE_RF_REMOTE(coreDeviceHandle, channelIndex, true);

                case SecureKeyCommand.UseRFRemoteAes256:
                    return Engine.dwr_SECURE_KEY_USE_RF_REMOTE_AES256(coreDeviceHandle, channelIndex, false);
            }

            // Reached only for a command value that matches none of the four cases, such as an
            // undefined value cast to the enum. No engine call is made in that case and false is
            // returned.
            return false;
        }

        bool IReceiverCommand.ANALOG_OUTPUT_LEVEL(int channelIndex, AnalogOutputLevel analogOutputLevel)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_ANALOG_OUTPUT_LEVEL(coreDeviceHandle, channelIndex, analogOutputLevel);
        }

        bool IReceiverCommand.CHANNEL_SCAN_CLEAR_SCAN(int channelIndex, byte repeatCount, BandCode band, byte gp)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The bool only reports the engine's answer to the start request. Scan data is read
            // through the separate CHANNEL_SCAN_CLEAR_SCAN_GetResult member, which takes only the
            // channel index.
            return Engine.dwr_CHANNEL_SCAN_CLEAR_SCAN(coreDeviceHandle, channelIndex, repeatCount, band, gp);
        }

        object IReceiverCommand.CHANNEL_SCAN_CLEAR_SCAN_GetResult(int channelIndex)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The result is typed as object, so callers must cast it and must know which concrete
            // type the engine produces for this kind of scan.
            return Engine.dwr_CHANNEL_SCAN_CLEAR_SCAN_GetResult(coreDeviceHandle, channelIndex);
        }

        bool IReceiverCommand.CHANNEL_SCAN_ACTIVE_SCAN(int channelIndex, byte repeatCount, BandCode band, byte gp)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // Takes the same arguments as the clear scan but calls a different engine method. Its
            // data is read through CHANNEL_SCAN_ACTIVE_SCAN_GetResult.
            return Engine.dwr_CHANNEL_SCAN_ACTIVE_SCAN(coreDeviceHandle, channelIndex, repeatCount, band, gp);
        }

        object IReceiverCommand.CHANNEL_SCAN_ACTIVE_SCAN_GetResult(int channelIndex)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // Returned as object, like the other scan results, so callers must cast it themselves.
            return Engine.dwr_CHANNEL_SCAN_ACTIVE_SCAN_GetResult(coreDeviceHandle, channelIndex);
        }

        bool IReceiverCommand.CHANNEL_SCAN_SPECTRUM_SCAN(int channelIndex, byte repeatCount, BandCode band, byte gp, ushort startCh, ushort endCh)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // startCh and endCh bound the scanned channel range. Nothing here checks that startCh
            // is not greater than endCh.
            return Engine.dwr_CHANNEL_SCAN_SPECTRUM_SCAN(coreDeviceHandle, channelIndex, repeatCount, band, gp, startCh, endCh);
        }

        object IReceiverCommand.CHANNEL_SCAN_SPECTRUM_SCAN_GetResult(int channelIndex)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // Returned as object; callers must cast it to whatever type the engine uses for
            // spectrum data.
            return Engine.dwr_CHANNEL_SCAN_SPECTRUM_SCAN_GetResult(coreDeviceHandle, channelIndex);
        }

        bool IReceiverCommand.CHANNEL_SCAN_SCAN_STOP(int channelIndex, BandCode band, byte gp)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The stop request takes band and group but no repeat count. The engine receives just
            // enough to identify the scan being stopped.
            return Engine.dwr_CHANNEL_SCAN_SCAN_STOP(coreDeviceHandle, channelIndex, band, gp);
        }

        bool IReceiverCommand.UNBAL_OUT_ATT(int channelIndex, UnbalOutAtt unbalOutAtt)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_UNBAL_OUT_ATT(coreDeviceHandle, channelIndex, unbalOutAtt);
        }

        bool IReceiverCommand.GROUND_LIFT(int channelIndex, GroundLift groundLift)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The setting applies only to the channel given by channelIndex.
            return Engine.dwr_GROUND_LIFT(coreDeviceHandle, channelIndex, groundLift);
        }

        bool IReceiverCommand.CODEC_MODE(int channelIndex, CodecMode codecMode)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The codec mode is set on the receiver channel here. SEND_CODEC_MODE_TO_TX is the
            // separate command that takes only a channel index.
            return Engine.dwr_CODEC_MODE(coreDeviceHandle, channelIndex, codecMode);
        }

        bool IReceiverCommand.AF_OUTPUT(int channelIndex, AFOutput afOutput)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_AF_OUTPUT(coreDeviceHandle, channelIndex, afOutput);
        }

        bool IReceiverCommand.OUTPUT1_LEVEL(int channelIndex, Output1Level output1Level)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_OUTPUT1_LEVEL(coreDeviceHandle, channelIndex, output1Level);
        }

        bool IReceiverCommand.RF_REMOTE(int channelIndex, RMSetting rmSetting)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_RF_REMOTE(coreDeviceHandle, channelIndex, rmSetting);
        }

        bool IReceiverCommand.PAIRING_SELECT(int channelIndex, byte paringListIndex, string txName)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The index and name are forwarded together unchanged. Nothing here checks the index
            // against the list that get_PAIRING_LIST returns.
            return Engine.dwr_PAIRING_SELECT(coreDeviceHandle, channelIndex, paringListIndex, txName);
        }

        bool IReceiverCommand.TX_POWER_SAVE(int channelIndex, PowerSave powerSave)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_TX_POWER_SAVE(coreDeviceHandle, channelIndex, powerSave);
        }

        bool IReceiverCommand.TX_RF_POWER(int channelIndex, RFPower rfPower, ushort rfPowerValue)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // Both the enum and the numeric power value are forwarded, so callers must supply
            // rfPowerValue even when the enum alone seems to describe the setting.
            return Engine.dwr_TX_RF_POWER(coreDeviceHandle, channelIndex, rfPower, rfPowerValue);
        }

        bool IReceiverCommand.TX_LCF(int channelIndex, ushort lcf)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The lcf value is a raw ushort passed through with no range check.
            return Engine.dwr_TX_LCF(coreDeviceHandle, channelIndex, lcf);
        }

        bool IReceiverCommand.TX_48V(int channelIndex, PhantomStatus phantomStatus)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_TX_48V(coreDeviceHandle, channelIndex, phantomStatus);
        }

        bool IReceiverCommand.TX_ATT(int channelIndex, sbyte att)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // att is signed, so values from -128 to 127 reach the engine unchanged.
            return Engine.dwr_TX_ATT(coreDeviceHandle, channelIndex, att);
        }

        bool IReceiverCommand.SEND_GP_CH_TO_TX(int channelIndex, ref bool ack)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // ack is passed by reference straight to the engine, which writes it. This differs
            // from the SEND_CODEC_MODE_TO_TX overload below, which sets ack itself.
            return Engine.dwr_SEND_GP_CH_TO_TX(coreDeviceHandle, channelIndex, ref ack);
        }

        bool IReceiverCommand.SEND_RF_FREQ_TO_RM_CPU(int channelIndex)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // Takes only the channel index; all other data for the send is chosen by the engine.
            return Engine.dwr_SEND_RF_FREQ_TO_RM_CPU(coreDeviceHandle, channelIndex);
        }

        bool IReceiverCommand.TX_NAME(int channelIndex, string transmitterName)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The transmitter name string is forwarded as given and not checked here.
            return Engine.dwr_TX_NAME(coreDeviceHandle, channelIndex, transmitterName);
        }

        bool IReceiverCommand.TX_MIC_LINE_SEL(int channelIndex, InputLevelStatus inputLevelStatus)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_TX_MIC_LINE_SEL(coreDeviceHandle, channelIndex, inputLevelStatus);
        }

        bool IReceiverCommand.TX_BATTERY_TIME_RESET(int channelIndex)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // Triggers a reset on the engine side; the only outcome visible here is the bool.
            return Engine.dwr_TX_BATTERY_TIME_RESET(coreDeviceHandle, channelIndex);
        }

        bool IReceiverCommand.SEND_CODEC_MODE_TO_TX(int channelIndex)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // Overload without an acknowledgement. It calls the same engine method as the ack
            // overload below.
            return Engine.dwr_SEND_CODEC_MODE_TO_TX(coreDeviceHandle, channelIndex);
        }

        bool IReceiverCommand.SEND_CODEC_MODE_TO_TX(int channelIndex, ref bool ack)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The engine method has no acknowledgement output, so the call's own return value is
            // used for both outputs.
            bool result = Engine.dwr_SEND_CODEC_MODE_TO_TX(coreDeviceHandle, channelIndex);
            // ack always equals the returned bool. For example, if the engine returns false, ack
            // is also false; nothing separates a failed send from an unacknowledged one.
            ack = result;
            return result;
        }

        bool IReceiverCommand.TX_INTERNAL_SG(int channelIndex, InternalSG internalSG)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_TX_INTERNAL_SG(coreDeviceHandle, channelIndex, internalSG);
        }

        bool IReceiverCommand.TX_POWER_SW_LOCK(int channelIndex, bool powerSWLock)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The lock flag is a plain bool, unlike TX_LOCK below, which takes a TXLock enum.
            return Engine.dwr_TX_POWER_SW_LOCK(coreDeviceHandle, channelIndex, powerSWLock);
        }

        bool IReceiverCommand.SEARCH_TX(int channelIndex)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // Takes only the channel index. GET_STATUS_FOR_SEARCH_TX is the separate getter that
            // returns the search status.
            return Engine.dwr_SEARCH_TX(coreDeviceHandle, channelIndex);
        }

        bool IReceiverCommand.TX_BATTERY_DISPLAY(int channelIndex, BatteryDisplayMode batteryDisplayMode)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_TX_BATTERY_DISPLAY(coreDeviceHandle, channelIndex, batteryDisplayMode);
        }

        bool IReceiverCommand.TX_LOCK(int channelIndex, TXLock txLock)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            return Engine.dwr_TX_LOCK(coreDeviceHandle, channelIndex, txLock);
        }

        bool IReceiverCommand.CHANNEL_LABEL(int channelIndex, string label)
        {
            // Same behaviour as the other commands; the handle is simply read inline instead of
            // through a local variable.
            return Engine.dwr_CHANNEL_LABEL(this.CoreDeviceHandle, channelIndex, label);
        }

        bool IReceiverCommand.TX_TYPE(int channelIndex, TransmitterType transmitterType)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The transmitter type is forwarded per channel without validation.
            return Engine.dwr_TX_TYPE(coreDeviceHandle, channelIndex, transmitterType);
        }

        SearchTXStatusInfo? IReceiverCommand.GET_STATUS_FOR_SEARCH_TX(int channelIndex)
        {
            var coreDeviceHandle = this.CoreDeviceHandle;
            // The nullable status is returned exactly as the engine gives it, so a null reaches
            // the caller unchanged.
            return Engine.dwr_GET_STATUS_FOR_SEARCH_TX(coreDeviceHandle, channelIndex);
        }
    }
}
