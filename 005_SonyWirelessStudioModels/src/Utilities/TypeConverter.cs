/*
 * Moves values between the model types and the engine's GalsaVo types. ToEngine overloads go from
 * model to engine and FromEngine overloads go back, so the overload is picked by the type the
 * caller holds. Most enumerations convert by a plain numeric cast. The alert setting, the DWT
 * information and the status objects are rebuilt field by field. The using aliases tell apart the
 * model and engine types that share the names AlertFunctionSetting and DwtInformation.
 */
using System;
using GalsaVo;
using Sony.WirelessStudio.ModelInterfaces;
using EngineAlertFunctionSetting = GalsaVo.AlertFunctionSetting;
using EngineDwtInformation = GalsaVo.DwtInformation;
using ModelAlertFunctionSetting = Sony.WirelessStudio.AlertFunctionSetting;
using ModelDwtInformation = Sony.WirelessStudio.ModelInterfaces.DwtInformation;

namespace Sony.WirelessStudio.Models.Utilities
{
    /// <summary>
    /// Converts the model's values to the engine's (ToEngine) and back (FromEngine).
    /// </summary>
    /// <remarks>
    /// The model enumerations carry the engine's numbers, so most conversions are casts; band,
    /// block and destination codes are plain bytes on both sides. A channel index counts from 0
    /// (channel 1); any other index is the engine's unspecified channel, which reads back as -1.
    /// </remarks>
    internal static class TypeConverter
    {
        public static TypeOfChannel ToEngine(this int channelIndex)
        {
            switch (channelIndex)
            {
                case 0: return TypeOfChannel.CH_1;
                case 1: return TypeOfChannel.CH_2;
                default: return TypeOfChannel.CH_Unspecified;
            }
        }

        /// <summary>
        /// CH_Unspecified, or any engine value other than the two channels, reads back as -1. So 0
        /// and 1 are the only indexes that survive a round trip; for example, 2 goes out as
        /// CH_Unspecified and comes back as -1.
        /// </summary>
        public static int FromEngine(this TypeOfChannel channel)
        {
            switch (channel)
            {
                case TypeOfChannel.CH_1: return 0;
                case TypeOfChannel.CH_2: return 1;
                default: return -1;
            }
        }

        /// <summary>
        /// These casts keep the number unchanged. A number that has no named member on the other
        /// side is not checked and still converts, becoming an unnamed enumeration value.
        /// </summary>
        public static TypeOfLocation ToEngine(this Location value) => (TypeOfLocation)value;
        public static Location FromEngine(this TypeOfLocation value) => (Location)value;

        public static TypeOfDevice ToEngine(this DeviceType value) => (TypeOfDevice)value;
        public static DeviceType FromEngine(this TypeOfDevice value) => (DeviceType)value;

        public static TypeOfModel ToEngine(this DeviceModel value) => (TypeOfModel)value;
        public static DeviceModel FromEngine(this TypeOfModel value) => (DeviceModel)value;

        public static TypeOfBandCode ToEngine(this BandCode value) => (TypeOfBandCode)value;
        public static BandCode FromEngine(this TypeOfBandCode value) => (BandCode)value;

        public static TypeOfBandBlockCode ToEngine(this BandBlockCode value) => (TypeOfBandBlockCode)value;
        public static BandBlockCode FromEngine(this TypeOfBandBlockCode value) => (BandBlockCode)value;

        public static TypeOfDestination ToEngine(this DestinationCode value) => (TypeOfDestination)value;
        public static DestinationCode FromEngine(this TypeOfDestination value) => (DestinationCode)value;

        public static TypeOfAntAtt ToEngine(this AntAtt value) => (TypeOfAntAtt)value;
        public static AntAtt FromEngine(this TypeOfAntAtt value) => (AntAtt)value;

        public static TypeOfAntDcOut ToEngine(this AntDCOut value) => (TypeOfAntDcOut)value;
        public static AntDCOut FromEngine(this TypeOfAntDcOut value) => (AntDCOut)value;

        public static TypeOfWordSyncSource ToEngine(this WordSync value) => (TypeOfWordSyncSource)value;
        public static WordSync FromEngine(this TypeOfWordSyncSource value) => (WordSync)value;

        public static TypeOfQL_Sensitivity ToEngine(this QLSensitivity value) => (TypeOfQL_Sensitivity)value;
        public static QLSensitivity FromEngine(this TypeOfQL_Sensitivity value) => (QLSensitivity)value;

        public static TypeOfAnalogOutputLevel ToEngine(this AnalogOutputLevel value) => (TypeOfAnalogOutputLevel)value;
        public static AnalogOutputLevel FromEngine(this TypeOfAnalogOutputLevel value) => (AnalogOutputLevel)value;
        /// <summary>
        /// The engine's balanced output level reads into the same model type as the analog output
        /// level. There is no ToEngine counterpart for it.
        /// </summary>
        public static AnalogOutputLevel FromEngine(this TypeOfBalOutLevel value) => (AnalogOutputLevel)value;

        public static TypeOfModeAESEBU ToEngine(this AesEbuLvl value) => (TypeOfModeAESEBU)value;
        public static AesEbuLvl FromEngine(this TypeOfModeAESEBU value) => (AesEbuLvl)value;

        public static TypeOfHpMonitorMode ToEngine(this HPMonitorMode value) => (TypeOfHpMonitorMode)value;
        public static HPMonitorMode FromEngine(this TypeOfHpMonitorMode value) => (HPMonitorMode)value;

        public static TypeOfBCChargeMode ToEngine(this BCChargeMode value) => (TypeOfBCChargeMode)value;
        public static BCChargeMode FromEngine(this TypeOfBCChargeMode value) => (BCChargeMode)value;

        public static TypeOfCodecMode ToEngine(this CodecMode value) => (TypeOfCodecMode)value;
        public static CodecMode FromEngine(this TypeOfCodecMode value) => (CodecMode)value;

        public static TypeOfDanteIdMode ToEngine(this DanteIDMode value) => (TypeOfDanteIdMode)value;
        public static DanteIDMode FromEngine(this TypeOfDanteIdMode value) => (DanteIDMode)value;

        public static TypeOfDiversitySetting ToEngine(this DiversitySetting value) => (TypeOfDiversitySetting)value;
        public static DiversitySetting FromEngine(this TypeOfDiversitySetting value) => (DiversitySetting)value;

        public static TypeOfEncryptionMode ToEngine(this EncryptionMode value) => (TypeOfEncryptionMode)value;
        public static EncryptionMode FromEngine(this TypeOfEncryptionMode value) => (EncryptionMode)value;

        public static TypeOfGroundLift ToEngine(this GroundLift value) => (TypeOfGroundLift)value;
        public static GroundLift FromEngine(this TypeOfGroundLift value) => (GroundLift)value;

        public static TypeOfInputLevelStatus ToEngine(this InputLevelStatus value) => (TypeOfInputLevelStatus)value;
        public static InputLevelStatus FromEngine(this TypeOfInputLevelStatus value) => (InputLevelStatus)value;

        public static TypeOfMonitoringMode ToEngine(this MonitoringMode value) => (TypeOfMonitoringMode)value;
        public static MonitoringMode FromEngine(this TypeOfMonitoringMode value) => (MonitoringMode)value;

        public static TypeOfOutputSwap ToEngine(this OutputSwap value) => (TypeOfOutputSwap)value;
        public static OutputSwap FromEngine(this TypeOfOutputSwap value) => (OutputSwap)value;

        /// <summary>
        /// Output swap state only converts from the engine, so it has no ToEngine overload. The
        /// same is true of the RM link mode and of the group that starts with the auto frequency
        /// change setting.
        /// </summary>
        public static OutputSwapState FromEngine(this TypeOfOutputSwapState value) => (OutputSwapState)value;

        public static TypeOfPhantomStatus ToEngine(this PhantomStatus value) => (TypeOfPhantomStatus)value;
        public static PhantomStatus FromEngine(this TypeOfPhantomStatus value) => (PhantomStatus)value;

        public static TypeOfPowerSave ToEngine(this PowerSave value) => (TypeOfPowerSave)value;
        public static PowerSave FromEngine(this TypeOfPowerSave value) => (PowerSave)value;

        public static TypeOfRfPower ToEngine(this RFPower value) => (TypeOfRfPower)value;
        public static RFPower FromEngine(this TypeOfRfPower value) => (RFPower)value;

        public static TypeOfRmSetting ToEngine(this RMSetting value) => (TypeOfRmSetting)value;
        public static RMSetting FromEngine(this TypeOfRmSetting value) => (RMSetting)value;

        public static RMLinkMode FromEngine(this TypeOfRmLinkMode value) => (RMLinkMode)value;

        public static TypeOfSettingLock ToEngine(this RXSettingLock value) => (TypeOfSettingLock)value;
        public static RXSettingLock FromEngine(this TypeOfSettingLock value) => (RXSettingLock)value;

        public static TypeOfSuboutSelect ToEngine(this SuboutSelect value) => (TypeOfSuboutSelect)value;
        public static SuboutSelect FromEngine(this TypeOfSuboutSelect value) => (SuboutSelect)value;

        public static TypeOfTxLock ToEngine(this TXLock value) => (TypeOfTxLock)value;
        public static TXLock FromEngine(this TypeOfTxLock value) => (TXLock)value;

        public static TypeOfTransmitter ToEngine(this TransmitterType value) => (TypeOfTransmitter)value;
        public static TransmitterType FromEngine(this TypeOfTransmitter value) => (TransmitterType)value;

        public static TypeOfUnbalOutAtt ToEngine(this UnbalOutAtt value) => (TypeOfUnbalOutAtt)value;
        public static UnbalOutAtt FromEngine(this TypeOfUnbalOutAtt value) => (UnbalOutAtt)value;

        public static TypeOfBatteryDisplayMode ToEngine(this BatteryDisplayMode value) => (TypeOfBatteryDisplayMode)value;
        public static BatteryDisplayMode FromEngine(this TypeOfBatteryDisplayMode value) => (BatteryDisplayMode)value;

        /// <summary>
        /// These settings, statuses and modes convert in one direction only, from engine to model.
        /// </summary>
        public static AutoFreqChangeSetting FromEngine(this TypeOfAutoFreqChangeSetting value) => (AutoFreqChangeSetting)value;
        public static AutoFreqChangeStatus FromEngine(this TypeOfAutoFreqChangeStatus value) => (AutoFreqChangeStatus)value;
        public static IPMode FromEngine(this TypeOfIpMode value) => (IPMode)value;
        public static NetworkMode FromEngine(this TypeOfNetworkMode value) => (NetworkMode)value;
        public static SamplingFrequency FromEngine(this TypeOfSamplingFrequency value) => (SamplingFrequency)value;
        public static ScanMode FromEngine(this TypeOfScanMode value) => (ScanMode)value;

        /// <summary>
        /// The engine switches the test tone with a flag: on for the 1 kHz tone.
        /// </summary>
        public static bool ToEngine(this InternalSG value) => value == InternalSG._1kHz;

        /// <summary>
        /// DWT command status numbers map directly onto TXStatus.
        /// </summary>
        public static TXStatus FromEngine(this TypeOfDWTCommandStatus value) => (TXStatus)value;

        /// <summary>
        /// Each alert item's Data value is cast to its byte number for the matching engine field. A
        /// new engine object is built on every call.
        /// </summary>
        public static EngineAlertFunctionSetting ToEngine(this ModelAlertFunctionSetting value)
        {
            return new EngineAlertFunctionSetting()
            {
                RF_low = (byte)value.RFLow,
                RF_over = (byte)value.RFOver,
                QL_low = (byte)value.QLLow,
                AF_peak = (byte)value.AFPeak,
                Transmitter_battery_low = (byte)value.TransmitterBatteryLow,
                Encryption_unmatch = (byte)value.EncryptionUnmatch,
                External_word_sync = (byte)value.ExternalWordSync,
                Codec_mode_unmatch = (byte)value.CodecModeUnmatch,
            };
        }

        /// <summary>
        /// A null engine setting reads as AllUnknown instead of throwing.
        /// </summary>
        public static ModelAlertFunctionSetting FromEngine(this EngineAlertFunctionSetting value)
        {
            if (value == null)
            {
                return ModelAlertFunctionSetting.AllUnknown;
            }

            // Each engine byte is cast back to ModelAlertFunctionSetting.Data, so a byte with no
            // named Data member still comes through as its number.
            return new ModelAlertFunctionSetting(
                (ModelAlertFunctionSetting.Data)value.RF_low,
                (ModelAlertFunctionSetting.Data)value.RF_over,
                (ModelAlertFunctionSetting.Data)value.QL_low,
                (ModelAlertFunctionSetting.Data)value.AF_peak,
                (ModelAlertFunctionSetting.Data)value.Transmitter_battery_low,
                (ModelAlertFunctionSetting.Data)value.Encryption_unmatch,
                (ModelAlertFunctionSetting.Data)value.External_word_sync,
                (ModelAlertFunctionSetting.Data)value.Codec_mode_unmatch);
        }

        /// <summary>
        /// The band code goes through the BandCode ToEngine overload above. The tables and the
        /// attenuation step, maximum and minimum are assigned directly.
        /// </summary>
        public static EngineDwtInformation ToEngine(this ModelDwtInformation value)
        {
            return new EngineDwtInformation()
            {
                BAND_CODE = value.BandCode.ToEngine(),
                RF_POWER_TABLE = value.RFPowerTable,
                INPUT_LEVEL_TABLE = value.InputLevelTable,
                ATT_STEP = value.AttStep,
                ATT_MAX = value.AttMax,
                ATT_MIN = value.AttMin,
                LCF_TABLE = value.LcfTable,
                PHANTOM_TABLE = value.PhantomTable,
            };
        }

        public static ModelDwtInformation FromEngine(this EngineDwtInformation value)
        {
            // A null RF power table or LCF table becomes an empty array, so the model never
            // receives null for those two. The input level and phantom tables are passed through
            // as they are.
            return new ModelDwtInformation(value.BAND_CODE.FromEngine(), value.RF_POWER_TABLE ?? new ushort[0], value.INPUT_LEVEL_TABLE,
                value.ATT_STEP, value.ATT_MAX, value.ATT_MIN, value.LCF_TABLE ?? new byte[0], value.PHANTOM_TABLE);
        }

        /// <summary>
        /// The delays are kept in whole milliseconds.
        /// </summary>
        public static DelaySampleInfo FromEngine(this DelaySample value)
        {
            // Math.Round with no mode rounds halves to the even neighbour: 2.5 ms becomes 2 and
            // 3.5 ms becomes 4. The cast to int then only changes the type.
            return new DelaySampleInfo((int)Math.Round(value.AnalogDelayMilliSecond), (int)Math.Round(value.DigitalDelayMilliSecond));
        }

        public static GpChToTXStatusInfo? FromEngine(this GPCHtoTX value)
        {
            // A missing engine status becomes a null nullable struct rather than a default value.
            // The codec mode and secure key conversions below follow the same pattern.
            if (value == null)
            {
                return null;
            }

            // The status goes through the FromEngine overload for its type, and the result is cast
            // by number to GpChToTXResult.
            return new GpChToTXStatusInfo(value.Status.FromEngine(), (GpChToTXResult)value.Result);
        }

        public static CodecModeToTXStatusInfo? FromEngine(this DWTCommandStatus value)
        {
            if (value == null)
            {
                return null;
            }

            // Same shape as the group channel status conversion, but with the codec mode result
            // type.
            return new CodecModeToTXStatusInfo(value.Status.FromEngine(), (CodecModeToTXResult)value.Result);
        }

        public static SecureKeyStatusInfo? FromEngine(this SecureKeyStat value)
        {
            if (value == null)
            {
                return null;
            }

            // Same shape again, with the secure key result type.
            return new SecureKeyStatusInfo(value.Status.FromEngine(), (SecureKeyResult)value.Result);
        }
    }
}
