/*
 * Converts a receiver settings object into the engine's SDWR record and saves that record to a
 * file through the engine. Write fills the top-level fields, picks an antenna attenuation encoding
 * from the device model, and passes the alert flags and both channel blocks to private helpers. It
 * then stamps the application version and hands the record to Engine.SaveSingleDWRSetting with the
 * path given to the constructor. Many settings marked IsNoFunction are written as fixed defaults
 * instead of being read.
 */
using System.Reflection;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using GalsaVo;

namespace Sony.WirelessStudio.Models
{
    internal class ReceiverSettingsWriter : SettingsReaderWriterBase
    {
        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// The path and engine go to the base class, which exposes them as FilePath and Engine for
        /// the save at the end of Write.
        /// </summary>
        public ReceiverSettingsWriter(string filePath, IEngine engine) : base(filePath, engine)
        {
        }

        /// <summary>
        /// Returns the result of the engine's save call, so false means the engine reported a
        /// failed save.
        /// </summary>
        public bool Write(IReceiverSettings receiverSettings)
        {
            var sdwr = new SDWR
            {
                MODEL_CODE = receiverSettings.DeviceModel.ToEngine(),
                IP_ADDRESS = receiverSettings.IPAddress.ToString(),
                SIMUKE_CODE = receiverSettings.Destination.Value.Code.ToEngine(),
                SUB_FLAG = receiverSettings.SubFlag,
                RECEIVER_NAME = receiverSettings.ReceiverName.Value,
                //その他
                WORD_SYNC_SETTING = receiverSettings.WordSync.IsNoFunction ? TypeOfWordSyncSource.Unknown : receiverSettings.WordSync.Value.ToEngine(),
            };

            // Models on the V2 scheme take the attenuation values as bytes directly. Other models
            // first convert the decibel value through DecibelToAntAttV1. The same flag later
            // decides whether antennas C and D are written or zeroed.
            var needCompositeAntAtt = AntAttUtility.SupportsAntAttV2(receiverSettings.DeviceModel);
            if (needCompositeAntAtt)
            {
                sdwr.ANT_ATT_a = (byte)receiverSettings.AntAttA.Value;
                sdwr.ANT_ATT_b = (byte)receiverSettings.AntAttB.Value;
            }
            else
            {
                sdwr.ANT_ATT_a = (byte) AntAttUtility.DecibelToAntAttV1(receiverSettings.AntAttA.Value);
                sdwr.ANT_ATT_b = (byte)AntAttUtility.DecibelToAntAttV1(receiverSettings.AntAttB.Value);
            }
            // Unsupported features get fixed fallbacks, such as OFF here and Unknown for the band,
            // so every field of the record still holds a defined engine value.
            sdwr.ANT_DC_OUT = receiverSettings.AntDCOut.IsNoFunction ? TypeOfAntDcOut.OFF : receiverSettings.AntDCOut.Value.ToEngine();

            sdwr.BAND_CODE = receiverSettings.Band.IsNoFunction ? TypeOfBandCode.Unknown : receiverSettings.Band.Value.Code.ToEngine();

            sdwr.DELAY_ADJUST = receiverSettings.DelayAdjust.Value;
            // With no alert function, every flag is taken from AlertFunctionSetting.AllOff rather
            // than left unset.
            if (receiverSettings.AlertFunctionSetting.IsNoFunction)
            {
                SetAlertFunctionSettings(sdwr, AlertFunctionSetting.AllOff);
            }
            else
            {
                SetAlertFunctionSettings(sdwr, receiverSettings.AlertFunctionSetting.Value);
            }
            
            sdwr.BAND_BLOCK_CODE = receiverSettings.BandBlock.IsNoFunction ? TypeOfBandBlockCode.Unknown : receiverSettings.BandBlock.Value.Code.ToEngine();
            sdwr.QL_Sensitivity = receiverSettings.QLSensitivity.IsNoFunction ? TypeOfQL_Sensitivity.HIGH : receiverSettings.QLSensitivity.Value.ToEngine();

            // When Dante is unsupported, DANTE_ID keeps whatever value the new SDWR started with.
            if (!receiverSettings.DanteID.IsNoFunction)
            {
                sdwr.DANTE_ID = receiverSettings.DanteID.Value;
            }
            if (needCompositeAntAtt)
            {
                sdwr.ANT_ATT_c = (byte)receiverSettings.AntAttC.Value;
                sdwr.ANT_ATT_d = (byte)receiverSettings.AntAttD.Value;
            }
            else
            {
                // Models without V2 attenuation use only antennas A and B, so C and D are written
                // as zero.
                sdwr.ANT_ATT_c = 0;
                sdwr.ANT_ATT_d = 0;
            }
            sdwr.DIVERSITY_SETTING = receiverSettings.DiversitySetting.IsNoFunction ? TypeOfDiversitySetting._2_ANTENNA : receiverSettings.DiversitySetting.Value.ToEngine();

            sdwr.MONITORING_MODE = receiverSettings.MonitoringMode.IsNoFunction ? TypeOfMonitoringMode._1div2 : receiverSettings.MonitoringMode.Value.ToEngine();
            sdwr.SUBOUT_SELECT = receiverSettings.SuboutSelect.IsNoFunction ? TypeOfSuboutSelect.AES_EBU : receiverSettings.SuboutSelect.Value.ToEngine();
            sdwr.RX_SETTING_LOCK = receiverSettings.RXSettingLock.IsNoFunction ? TypeOfSettingLock.UNLOCK : receiverSettings.RXSettingLock.Value.ToEngine();
            sdwr.OUTPUT_SWAP = receiverSettings.OutputSwap.IsNoFunction ? TypeOfOutputSwap.OFF : receiverSettings.OutputSwap.Value.ToEngine();
            sdwr.DANTE_ID_MODE = receiverSettings.DanteIDMode.IsNoFunction ? TypeOfDanteIdMode.FREE_ID : receiverSettings.DanteIDMode.Value.ToEngine();

            // Index 0 fills the CH1 block and index 1 fills CH2.
            WriteChannelSettings(sdwr.CH1, receiverSettings.ChannelSettingsAt(0));
            WriteChannelSettings(sdwr.CH2, receiverSettings.ChannelSettingsAt(1));

            // The application version is stamped just before saving so the file records which
            // version wrote it.
            VersionInfoUtility.SetApplicationVersionTo(sdwr.Version);

            return Engine.SaveSingleDWRSetting(FilePath, sdwr);
        }

        /// <summary>
        /// Fills the given channel block field by field. Unsupported options get defaults, and the
        /// label is left unset.
        /// </summary>
        private static void WriteChannelSettings(SDWRChannel sdwrChannel, IReceiverChannelSettings channelSettings)
        {
            sdwrChannel.GP = channelSettings.Group.Value.Index;
            sdwrChannel.CH = channelSettings.Channel.Value.Index;
            sdwrChannel.ENCRYPTION_MODE = channelSettings.EncryptionMode.Value.ToEngine();
            sdwrChannel.PASSWORD = channelSettings.EncryptionPassword.Value;
            sdwrChannel.ANALOG_OUTPUT_LEVEL = channelSettings.AnalogOutputLevel.Value.ToEngine();
            // The attenuation display value goes through UnbalOutAttUtility to become an
            // attenuation value, and only then is it converted for the engine.
            sdwrChannel.UNBAL_Out = channelSettings.UnbalOutAtt.IsNoFunction ? TypeOfUnbalOutAtt.Unknown : Utilities.UnbalOutAttUtility.ToUnbalOutAtt(channelSettings.UnbalOutAtt.Value).ToEngine();
            sdwrChannel.Grand_Lift = channelSettings.GroundLift.IsNoFunction ? TypeOfGroundLift.GROUND : channelSettings.GroundLift.Value.ToEngine();
            sdwrChannel.Codec = channelSettings.CodecMode.IsNoFunction ? TypeOfCodecMode.MODE1 : channelSettings.CodecMode.Value.ToEngine();
            sdwrChannel.BAND_CODE = channelSettings.Band.IsNoFunction ? TypeOfBandCode.Unknown : channelSettings.Band.Value.Code.ToEngine();
            // AF output is packed by AFOutputCoder.Encode rather than by a ToEngine conversion.
            sdwrChannel.AF_Output = AFOutputCoder.Encode(channelSettings.AFOutput.Value);
            // Writes raw 0x00 when the output level is unsupported. Otherwise the display value is
            // mapped to an Output1Level and stored as its raw byte.
            sdwrChannel.MAIN_OUT_LEVEL = channelSettings.Output1Level.IsNoFunction
                ? (byte) 0x00
                : Output1LevelUtility.DisplayValueToOutput1Level(channelSettings.Output1Level.Value).ToRaw();
            // CHANNEL_LABEL keeps the block's existing value when labels are unsupported.
            if (!channelSettings.ChannelLabel.IsNoFunction)
            {
                sdwrChannel.CHANNEL_LABEL = channelSettings.ChannelLabel.Value;
            }
            sdwrChannel.RM_SETTING = channelSettings.RMSetting.Value.ToEngine();
        }

        /// <summary>
        /// Copies each of the eight alert flags into ALERT_FUNCTION_SETTING as raw values, one
        /// field per flag.
        /// </summary>
        private static void SetAlertFunctionSettings(SDWR sdwr, AlertFunctionSetting alertFunctionSetting)
        {
            sdwr.ALERT_FUNCTION_SETTING.AF_peak = alertFunctionSetting.AFPeak.ToRaw();
            sdwr.ALERT_FUNCTION_SETTING.Codec_mode_unmatch = alertFunctionSetting.CodecModeUnmatch.ToRaw();
            sdwr.ALERT_FUNCTION_SETTING.Encryption_unmatch = alertFunctionSetting.EncryptionUnmatch.ToRaw();
            sdwr.ALERT_FUNCTION_SETTING.External_word_sync = alertFunctionSetting.ExternalWordSync.ToRaw();
            sdwr.ALERT_FUNCTION_SETTING.QL_low = alertFunctionSetting.QLLow.ToRaw();
            sdwr.ALERT_FUNCTION_SETTING.RF_low = alertFunctionSetting.RFLow.ToRaw();
            sdwr.ALERT_FUNCTION_SETTING.RF_over = alertFunctionSetting.RFOver.ToRaw();
            sdwr.ALERT_FUNCTION_SETTING.Transmitter_battery_low = alertFunctionSetting.TransmitterBatteryLow.ToRaw();
        }
    }
}
