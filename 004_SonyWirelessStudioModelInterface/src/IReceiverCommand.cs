using System;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// A command object for a receiver.
    /// </summary>
    public interface IReceiverCommand : IDeviceCommand
    {
        /// <summary>
        /// Returns secure key status.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        SecureKeyStatusInfo? get_SECURE_KEY_STATUS(Int32 channelIndex);
        /// <summary>
        /// Returns pairing list.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        String[] get_PAIRING_LIST(Int32 channelIndex);

        /// <summary>
        /// Returns DWT information.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        DwtInformation get_DWT_INFORMATION(Int32 channelIndex);

        /// <summary>
        /// Returns GP/CH to TXStatus.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        GpChToTXStatusInfo? get_GP_CH_TO_TX_STATUS(Int32 channelIndex);

        /// <summary>
        /// Returns Codec mode to TXStatus.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        CodecModeToTXStatusInfo? get_CODEC_MODE_TO_TX_STATUS(Int32 channelIndex);

        /// <summary>
        /// Configure RMU with the specified destination code.
        /// </summary>
        /// <param name="destination">Destination Code</param>
        /// <returns>Success of Failure</returns>
        Boolean DESTINATION(DestinationCode destination);

        /// <summary>
        /// Configure this RXU with the specified BandCode.
        /// </summary>
        /// <param name="bandCode"></param>
        /// <returns></returns>
        Result<IError> BAND_SELECT(BandCode bandCode);

        /// <summary>
        /// Configure the specified channel with the specified BandCode.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="bandCode"></param>
        /// <returns></returns>
        Result<IError> BAND_SELECT(Int32 channelIndex, BandCode bandCode);

        /// <summary>
        /// Configure ANT_ATT with the specified RxANT1, RxANT2.
        /// </summary>
        /// <param name="antAttA"></param>
        /// <param name="antAttB"></param>
        /// <returns></returns>
        Boolean ANT_ATT(AntAtt antAttA, AntAtt antAttB);

        /// <summary>
        /// Configures ANT_DC_OUTPUT with the specified AntDCOut.
        /// </summary>
        /// <param name="antDCOut"></param>
        /// <returns></returns>
        Boolean ANT_DC_OUTPUT(AntDCOut antDCOut);

        /// <summary>
        /// Configures WORD_SYNC_SOURCE with the specified WordSync
        /// </summary>
        /// <param name="wordSync"></param>
        /// <returns></returns>
        Boolean WORD_SYNC_SOURCE(WordSync wordSync);

        /// <summary>
        /// Configures RECEIVER_NAME with the specified value
        /// </summary>
        /// <param name="receiverName"></param>
        /// <returns></returns>
        Boolean RECEIVER_NAME(String receiverName);

        /// <summary>
        /// Configures DELAY_ADJUST with the specified value
        /// </summary>
        /// <param name="on"></param>
        /// <returns></returns>
        Boolean DELAY_ADJUST(Boolean on);

        /// <summary>
        /// Configures ALERT_FUNCTION_SETTING with the specified value
        /// </summary>
        /// <param name="alertFunctionSetting"></param>
        /// <returns></returns>
        Boolean ALERT_FUNCTION_SETTING(AlertFunctionSetting alertFunctionSetting);

        /// <summary>
        /// Configures BAND_BLOCK_SELECT with the specified value.
        /// </summary>
        /// <param name="bandBlockCode"></param>
        Result<IError> BAND_BLOCK_SELECT(BandBlockCode bandBlockCode);

        /// <summary>
        /// Configures QL_SENSITIVITY with the specified value.
        /// </summary>
        /// <param name="qlSensitivity"></param>
        /// <returns></returns>
        Boolean QL_SENSITIVITY(QLSensitivity qlSensitivity);

        /// <summary>
        /// Configure DANTE ID with the specified value.
        /// </summary>
        /// <param name="danteID">DanteID Value</param>
        /// <returns>Success or Failure</returns>
        Boolean DANTE_ID(string danteID);

        /// <summary>
        /// Configures ANT_ATT_v2 with the specified A CH,B CH,C CH and D CH.
        /// </summary>
        /// <param name="branchAValue"></param>
        /// <param name="branchBValue"></param>
        /// <param name="branchCValue"></param>
        /// <param name="branchDValue"></param>
        /// 
        /// <returns></returns>
        Boolean ANT_ATT_V2(byte branchAValue, byte branchBValue,byte branchCValue, byte branchDValue);

        /// <summary>
        /// Configures DIVERSITY_SETTING with the specified value
        /// </summary>
        /// <param name="diversitySetting">diversity setting value</param>
        Result<IError> DIVERSITY_SETTING(DiversitySetting diversitySetting);

        /// <summary>
        /// Configures MONITORING_MODE with specified monitoringMode
        /// </summary>
        /// <param name="monitoringMode">monitoringMode value</param>
        Boolean MONITORING_MODE(MonitoringMode monitoringMode);

        /// <summary>
        /// Configures SUBOUT_SELECT with specified value
        /// </summary>
        /// <param name="suboutSelect">suboutSelect value</param>
        Boolean SUBOUT_SELECT(SuboutSelect suboutSelect);

        /// <summary>
        /// Configures OUTPUT_SWAP with specified value
        /// </summary>
        /// <param name="outputSwap">outputSwap value</param>
        Boolean OUTPUT_SWAP(OutputSwap outputSwap);

        /// <summary>
        /// Configures RX_SETTING_LOCK with specified value
        /// </summary>
        /// <param name="rxSettingLock">rxSettingLock value</param>
        Boolean RX_SETTING_LOCK(RXSettingLock rxSettingLock);

        /// <summary>
        /// Configures the specified channel with the specified band code, Group number and Channel number.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="bandCode"></param>
        /// <param name="gp"></param>
        /// <param name="ch"></param>
        /// <returns></returns>
        Result<IError> GP_CH(Int32 channelIndex, BandCode bandCode, byte gp, ushort ch);

        /// <summary>
        /// Configures the encryption mode.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="encryptionMode"></param>
        /// <returns></returns>
        Boolean ENCRYPTION(Int32 channelIndex, EncryptionMode encryptionMode);

        /// <summary>
        /// Configures the password.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        Boolean PASSWORD(Int32 channelIndex, String password);

        /// <summary>
        /// Executes the secure key operation.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="command"></param>
        /// <param name="secureKey"></param>
        /// <returns></returns>
        Boolean SECURE_KEY(Int32 channelIndex, SecureKeyCommand command, byte[] secureKey);

        /// <summary>
        /// Configures the specified channel with the specified AnalogOutputLevel.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="analogOutputLevel"></param>
        /// <returns></returns>
        Boolean ANALOG_OUTPUT_LEVEL(Int32 channelIndex, AnalogOutputLevel analogOutputLevel);

        /// <summary>
        /// Executes the Channel Scan operation of the specified channel with the specified CS Mode, Repeat Count, Band Code and GP.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="repeatCount"></param>
        /// <param name="band"></param>
        /// <param name="gp"></param>
        /// <returns></returns>
        bool CHANNEL_SCAN_CLEAR_SCAN(int channelIndex, byte repeatCount, BandCode band, byte gp);
        /// <summary>
        /// Gets the CS Mode of the specified channel.
        /// </summary>
        /// <param name="channelIndex"></param>
        object CHANNEL_SCAN_CLEAR_SCAN_GetResult(int channelIndex);

        /// <summary>
        /// Executes the Channel Scan operation of the specified channel with the specified CS Mode, Repeat Count, Band Code and GP.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="repeatCount"></param>
        /// <param name="band"></param>
        /// <param name="gp"></param>
        /// <returns></returns>
        bool CHANNEL_SCAN_ACTIVE_SCAN(int channelIndex, byte repeatCount, BandCode band, byte gp);
        /// <summary>
        /// Gets the CS Mode of the specified channel.
        /// </summary>
        /// <param name="channelIndex"></param>
        object CHANNEL_SCAN_ACTIVE_SCAN_GetResult(int channelIndex);

        /// <summary>
        /// Executes the Channel Scan operation of the specified channel with the specified CS Mode, Repeat Count, Band Code, GP, Start CH and End CH.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="repeatCount"></param>
        /// <param name="band"></param>
        /// <param name="gp"></param>
        /// <param name="startCh"></param>
        /// <param name="endCh"></param>
        /// <returns></returns>
        bool CHANNEL_SCAN_SPECTRUM_SCAN(int channelIndex, byte repeatCount, BandCode band, byte gp, ushort startCh, ushort endCh);
        /// <summary>
        /// Gets the CS Mode of the specified channel.
        /// </summary>
        /// <param name="channelIndex"></param>
        object CHANNEL_SCAN_SPECTRUM_SCAN_GetResult(int channelIndex);

        /// <summary>
        /// Stops Channel Scan of the specified channel.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="band"></param>
        /// <param name="gp"></param>
        bool CHANNEL_SCAN_SCAN_STOP(int channelIndex, BandCode band, byte gp);

        /// <summary>
        /// Configures the specified UnbalOutAtt.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="unbalOutAtt"></param>
        /// <returns></returns>
        bool UNBAL_OUT_ATT(Int32 channelIndex, UnbalOutAtt unbalOutAtt);

        /// <summary>
        /// Configures the specified GroundLift.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="groundLift"></param>
        /// <returns></returns>
        bool GROUND_LIFT(Int32 channelIndex, GroundLift groundLift);

        /// <summary>
        /// Configures the codec mode.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="codecMode"></param>
        /// <returns></returns>
        bool CODEC_MODE(Int32 channelIndex, CodecMode codecMode);

        /// <summary>
        /// Configures the AF Output.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="afOutput"></param>
        /// <returns></returns>
        Boolean AF_OUTPUT(Int32 channelIndex, AFOutput afOutput);

        /// <summary>
        /// Configures the level of the Output 1.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="output1Level"></param>
        /// <returns></returns>
        bool OUTPUT1_LEVEL(Int32 channelIndex, Output1Level output1Level);

        /// <summary>
        /// .Configures the RCMU setting.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="rmSetting"></param>
        /// <returns></returns>
        bool RF_REMOTE(Int32 channelIndex, RMSetting rmSetting);

        /// <summary>
        /// Configures the paring target.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="paringListIndex"></param>
        /// <param name="txName"></param>
        /// <returns></returns>
        bool PAIRING_SELECT(Int32 channelIndex, byte paringListIndex, string txName);

        /// <summary>
        /// Configures the Power Save of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="powerSave"></param>
        /// <returns></returns>
        Boolean TX_POWER_SAVE(Int32 channelIndex, PowerSave powerSave);

        /// <summary>
        /// Configures the RF power of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="rfPower"></param>
        /// <param name="rfPowerValue"></param>
        /// <returns></returns>
        Boolean TX_RF_POWER(Int32 channelIndex, RFPower rfPower, UInt16 rfPowerValue);

        /// <summary>
        /// Configures the LCF of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="lcf"></param>
        /// <returns></returns>
        Boolean TX_LCF(Int32 channelIndex, UInt16 lcf);

        /// <summary>
        /// Configures the 48V on/off.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="phantomStatus"></param>
        /// <returns></returns>
        Boolean TX_48V(Int32 channelIndex, PhantomStatus phantomStatus);

        /// <summary>
        /// Configures the attenuation of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="att"></param>
        /// <returns></returns>
        Boolean TX_ATT(Int32 channelIndex, SByte att);

        /// <summary>
        /// Configures the Group number and Channel number data of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="ack"></param>
        /// <returns></returns>
        Boolean SEND_GP_CH_TO_TX(Int32 channelIndex, ref Boolean ack);

        /// <summary>
        /// Requests CPU RF Freqency to RMU TX.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        Boolean SEND_RF_FREQ_TO_RM_CPU(Int32 channelIndex);

        /// <summary>
        /// Configures the TX name of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="transmitterName"></param>
        /// <returns></returns>
        Boolean TX_NAME(Int32 channelIndex, string transmitterName);

        /// <summary>
        /// Configures the micline select.of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="inputLevelStatus"></param>
        /// <returns></returns>
        Boolean TX_MIC_LINE_SEL(int channelIndex, InputLevelStatus inputLevelStatus);

        /// <summary>
        /// Configures the Battery time reset of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        Boolean TX_BATTERY_TIME_RESET(Int32 channelIndex);

        /// <summary>
        /// Configures the Codec mode of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        Boolean SEND_CODEC_MODE_TO_TX(Int32 channelIndex);

        /// <summary>
        /// Configures the Codec mode of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="ack"></param>
        /// <returns></returns>
        Boolean SEND_CODEC_MODE_TO_TX(Int32 channelIndex, ref Boolean ack);

        /// <summary>
        /// Configures the Internal SG of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="internalSG"></param>
        /// <returns></returns>
        Boolean TX_INTERNAL_SG(Int32 channelIndex, InternalSG internalSG);

        /// <summary>
        /// Configures the Power Switch of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="powerSWLock"></param>
        /// <returns></returns>
        Boolean TX_POWER_SW_LOCK(Int32 channelIndex, Boolean powerSWLock);

        /// <summary>
        /// Configures Search TX of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns>Error of succeeded</returns>
        Boolean SEARCH_TX(Int32 channelIndex);

        /// <summary>
        /// Configures Battery Display of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="batteryDisplayMode"></param>
        /// <returns></returns>
        Boolean TX_BATTERY_DISPLAY(Int32 channelIndex, BatteryDisplayMode batteryDisplayMode);

        /// <summary>
        /// Configures TX LOCK of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="txLock"></param>
        /// <returns></returns>
        Boolean TX_LOCK(Int32 channelIndex, TXLock txLock);

        /// <summary>
        /// Configures the Channel Label of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="label"></param>
        /// <returns></returns>
        Boolean CHANNEL_LABEL(Int32 channelIndex, String label);

        /// <summary>
        /// Configures Transmitter Type of the transmitter.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <param name="transmitterType"></param>
        /// <returns></returns>
        Boolean TX_TYPE(Int32 channelIndex, TransmitterType transmitterType);

        /// <summary>
        /// Returns SearchTX status information.
        /// </summary>
        /// <param name="channelIndex"></param>
        /// <returns></returns>
        SearchTXStatusInfo? GET_STATUS_FOR_SEARCH_TX(Int32 channelIndex);
    }
}
