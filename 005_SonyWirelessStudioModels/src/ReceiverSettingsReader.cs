/*
 * Turns one stored receiver settings record, loaded from a file through the engine, into read-only
 * device properties on a ReceiverSettings object and its two channel settings. Read drives the
 * whole process. It checks the loaded record, resolves the device model and its trait, and builds
 * a chain of channel-plan data contexts that the helpers use to look up display names for codes
 * and indexes. Each helper decodes one field and wraps it in a read-only property whose second
 * flag is set when the trait does not support that feature. Per-channel reading runs once for each
 * of CH1 and CH2.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.Toolkit;
using GalsaVo;
using System;
using System.Net;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Reads only: every property it produces is a ReadOnlyDeviceProperty or another read-only
    /// property type. FilePath and Engine are inherited from the base class.
    /// </summary>
    class ReceiverSettingsReader
         : SettingsReaderWriterBase
    {
        /// <summary>
        /// Both providers are resolved here, once per reader, so a missing registration fails at
        /// construction rather than partway through Read.
        /// </summary>
        public ReceiverSettingsReader(string filePath, IEngine engine)
            : base(filePath, engine)
        {
            // A null result from the service locator is turned into an immediate exception, so the
            // two provider properties are never null after construction.
            var receiverTraitProvider = ServiceLocator.GetInstance<IReceiverTraitProvider>();
            if (receiverTraitProvider == null)
            {
                throw new Exception("IReceiverTraitProvider not found");
            }

            var channelPlanDataProvider = ServiceLocator.GetInstance<IChannelPlanDataProvider>();
            if (channelPlanDataProvider == null)
            {
                throw new Exception("IChannelPlanDataProvider not found");
            }

            // The providers are assigned only after both lookups succeed, so a throw leaves no
            // half-initialised reader in use.
            ReceiverTraitProvider = receiverTraitProvider;
            ChannelPlanDataProvider = channelPlanDataProvider;
        }

        /// <summary>
        /// Supplies the per-model trait that decides which features are flagged as unsupported in
        /// every helper below.
        /// </summary>
        private IReceiverTraitProvider ReceiverTraitProvider { get; }

        /// <summary>
        /// Root of the channel-plan lookups. Read gets a simuke data context from it and derives
        /// the band block and band contexts from that.
        /// </summary>
        private IChannelPlanDataProvider ChannelPlanDataProvider { get; }

        /// <summary>
        /// Returns false when the file yields no record or the model code is unknown. It throws
        /// when the record is not an SDWR, when no trait exists for the model, or when a later step
        /// such as IPAddress.Parse fails. By the time DeviceModel is set, none of the shown helpers
        /// that return bool can return false, because each returns true on every path. An exception
        /// from that point on leaves receiverSettings partly filled.
        /// </summary>
        public bool Read(ReceiverSettings receiverSettings)
        {
            if (receiverSettings == null)
            {
                throw new ArgumentNullException(nameof(receiverSettings));
            }

            // A null result means nothing could be loaded and is reported as a plain false rather
            // than an exception.
            var settingDwrObject = Engine.LoadSingleDWRSetting(FilePath);
            if (settingDwrObject == null)
            {
                return false;
            }

            // A non-null object of any other type is treated as a hard error, unlike the null case
            // above.
            if (!(settingDwrObject is SDWR))
            {
                throw new InvalidOperationException("Unexpected SDWR");
            }

            var settingDWR = settingDwrObject as SDWR;
            // An unknown model stops the read here, because the trait lookup and the receiver type
            // used for the channel plan both depend on the model.
            var deviceModel = TypeConverter.FromEngine(settingDWR.MODEL_CODE);
            if (deviceModel == DeviceModel.Unknown)
            {
                Log.Error("Unknown device model");
                return false;
            }

            // A known model with no trait is logged as fatal and thrown, since none of the support
            // checks below could run without it.
            var receiverTrait = ReceiverTraitProvider.Request(deviceModel);
            if (receiverTrait == null)
            {
                Log.FatalFormat("ReceiverTraitProvider.Request: {0}", deviceModel);
                throw new Exception($"Error: ReceiverTraitProvider.Request: {deviceModel}");
            }

            // Both codes come from the same record. The destination code selects the band block
            // context, and the band block code is used only if the trait supports band blocks (see
            // GetBandDataContext).
            var destinationCode = TypeConverter.FromEngine(settingDWR.SIMUKE_CODE);
            var bandBlockCode = TypeConverter.FromEngine(settingDWR.BAND_BLOCK_CODE);

            // The lookup chain is built in order: receiver type from the model, then a simuke
            // context, then a band block context for the destination, then a band context. Each
            // channel later narrows this further to a group context and a channel context.
            var simukeDataContext = ChannelPlanDataProvider.RequestSimukeDataContext(ChannelPlanReceiverTypeUtility.FromDeviceModel(deviceModel));
            var bandBlockDataContext = simukeDataContext.CreateBandBlockDataContext(destinationCode);
            var bandDataContext = GetBandDataContext(bandBlockDataContext, receiverTrait, bandBlockCode);

            // DeviceModel must be set before ReadAntAtt, which reads it back from receiverSettings
            // to choose the V1 or V2 attenuation coding.
            receiverSettings.DeviceModel = deviceModel;
            // IPAddress.Parse throws on a null or malformed address string. There is no false
            // return for this case.
            receiverSettings.IPAddress = IPAddress.Parse(settingDWR.IP_ADDRESS);

            // The destination is taken from the simuke data context rather than the band context,
            // so it is filled even for models without band block support.
            if (!ReadDestination(receiverSettings, settingDWR, simukeDataContext))
            {
                return false;
            }

            receiverSettings.SubFlag = settingDWR.SUB_FLAG;

            ReadReceiverName(receiverSettings, settingDWR);
            ReadWordSync(receiverSettings, settingDWR, receiverTrait);
            ReadAntDCOut(receiverSettings, settingDWR, receiverTrait);

            // The receiver-wide band is read against the band data context built above. Its code
            // is also what GetBandCode hands to each channel when the utility band is supported.
            if (!ReadUtilityBand(receiverSettings, settingDWR, receiverTrait, bandDataContext))
            {
                return false;
            }

            ReadDelayAdjust(receiverSettings, settingDWR, receiverTrait);
            ReadAlertFunctionSetting(receiverSettings, settingDWR, receiverTrait);

            if (!ReadBandBlock(receiverSettings, settingDWR, receiverTrait, bandBlockDataContext))
            {
                return false;
            }

            ReadQLSensitivity(receiverSettings, settingDWR, receiverTrait);
            receiverSettings.DanteID = CreateDanteIDProperty(settingDWR, receiverTrait);

            // DiversitySetting is assigned before ReadAntAtt, which takes it as a parameter to
            // decide whether the C and D branches are real values.
            receiverSettings.DiversitySetting = CreateDiversitySettingProperty(settingDWR, receiverTrait);
            receiverSettings.MonitoringMode = CreateMonitoringModeProperty(settingDWR, receiverTrait);
            receiverSettings.SuboutSelect = CreateSuboutSelectProperty(settingDWR, receiverTrait);
            receiverSettings.RXSettingLock = CreateRXSettingLockProperty(settingDWR, receiverTrait);
            receiverSettings.OutputSwap = CreateOutputSwapProperty(settingDWR, receiverTrait);
            receiverSettings.DanteIDMode = CreateDanteIDModeProperty(settingDWR, receiverTrait);

            ReadAntAtt(receiverSettings, settingDWR, receiverTrait, receiverSettings.DiversitySetting);

            // Index 0 is filled from CH1 and index 1 from CH2. If channel 1 fails, Read returns
            // before channel 2 is touched.
            if (!ReadChannelSettings(receiverSettings.ChannelSettingsAt(0), settingDWR.CH1, settingDWR, receiverTrait, bandDataContext))
            {
                return false;
            }

            if (!ReadChannelSettings(receiverSettings.ChannelSettingsAt(1), settingDWR.CH2, settingDWR, receiverTrait, bandDataContext))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adapter for the interface type returned by ChannelSettingsAt. Any other implementation
        /// of IReceiverChannelSettings is rejected with an exception, because the setters used
        /// below belong to the concrete class.
        /// </summary>
        private static bool ReadChannelSettings(
            IReceiverChannelSettings receiverChannelSettings,
            SDWRChannel sdwrChannel,
            SDWR sdwr,
            IReceiverTrait receiverTrait,
            IChannelPlanBandDataContext bandDataContext)
        {
            var actualReceiverChannelSettings = receiverChannelSettings as ReceiverChannelSettings;
            if (actualReceiverChannelSettings == null)
            {
                throw new InvalidOperationException("The receiver channel settings is not valid");
            }

            return ReadChannelSettings(actualReceiverChannelSettings, sdwrChannel, sdwr, receiverTrait, bandDataContext);
        }

        /// <summary>
        /// Fills one channel's properties in order. The group and channel contexts are derived
        /// here, from the band context shared by both channels.
        /// </summary>
        private static bool ReadChannelSettings(
            ReceiverChannelSettings receiverChannelSettings,
            SDWRChannel sdwrChannel,
            SDWR sdwr,
            IReceiverTrait receiverTrait,
            IChannelPlanBandDataContext bandDataContext)
        {
            // Chooses the band that scopes this channel's groups. With the utility band supported,
            // both channels use the receiver-wide BAND_CODE; otherwise each uses its own channel
            // BAND_CODE. ReadReceiverBand still shows the channel's own code either way.
            var bandCode = GetBandCode(TypeConverter.FromEngine(sdwr.BAND_CODE), TypeConverter.FromEngine(sdwrChannel.BAND_CODE), receiverTrait);
            var groupDataContext = bandDataContext.CreateGroupDataContext(bandCode);
            // The channel context is keyed by the same GP value that ReadGroup looks up, so
            // channel names come from the group this record selects.
            var channelDataContext = groupDataContext.CreateChannelDataContext(sdwrChannel.GP);

            // The bool results of ReadGroup and ReadChannel are not checked here; both return true
            // on every path.
            ReadGroup(receiverChannelSettings, sdwrChannel, receiverTrait, groupDataContext);
            ReadChannel(receiverChannelSettings, sdwrChannel, receiverTrait, channelDataContext);
            ReadEncryptionMode(receiverChannelSettings, sdwrChannel, receiverTrait);
            ReadEncryptionPassword(receiverChannelSettings, sdwrChannel, receiverTrait);
            ReadAnalogOutputLevel(receiverChannelSettings, sdwrChannel, receiverTrait);
            ReadUnbalOutAtt(receiverChannelSettings, sdwrChannel, receiverTrait);
            ReadGroundLift(receiverChannelSettings, sdwrChannel, receiverTrait);
            ReadCodecMode(receiverChannelSettings, sdwrChannel, receiverTrait);

            if (!ReadReceiverBand(receiverChannelSettings, sdwrChannel, receiverTrait, bandDataContext))
            {
                return false;
            }

            ReadAFOutput(receiverChannelSettings, sdwrChannel, receiverTrait);
            ReadRXChannelLabel(receiverChannelSettings, sdwrChannel, receiverTrait);
            // Output 1 level is built inline rather than through a Read helper, but it follows the
            // same trait-flag pattern.
            receiverChannelSettings.Output1Level = CreateOutput1LevelProperty(sdwrChannel, receiverTrait);
            ReadRMSetting(receiverChannelSettings, sdwrChannel, receiverTrait);

            return true;
        }

        /// <summary>
        /// Not gated by any trait: every model gets a Destination. A code missing from the
        /// available list is kept with an empty name and a warning, and the method still returns
        /// true.
        /// </summary>
        private static bool ReadDestination(
            ReceiverSettings receiverSettings,
            SDWR settingDWR,
            IChannelPlanSimukeDataContext simukeDataContext)
        {
            var simukeCode = TypeConverter.FromEngine(settingDWR.SIMUKE_CODE);
            var simukeName = string.Empty;
            // Find returns null when no entry matches. For example, a code absent from
            // AvailableSimukeInfos produces DestinationInfo(code, "") instead of failing the read.
            var simukeInfo = simukeDataContext.AvailableSimukeInfos.Find(x => x.Code == simukeCode);
            if (simukeInfo != null)
            {
                simukeName = simukeInfo.Name;
            }
            else
            {
                Log.WarnFormat("Simuke info not found: SimukeCode={0}", simukeCode);
            }

            receiverSettings.Destination = new ReadOnlyDeviceProperty<DestinationInfo>(false, false, false, new DestinationInfo(simukeCode, simukeName));
            return true;
        }

        /// <summary>
        /// Branches A and B are always built from the record. C and D carry real values only for
        /// V2-capable models in 1-channel 4-diversity mode; otherwise both receive one shared
        /// placeholder property with value 0.
        /// </summary>
        private static void ReadAntAtt(
            ReceiverSettings receiverSettings,
            SDWR settingDWR,
            IReceiverTrait receiverTrait,
            IDeviceProperty<DiversitySetting> diversitySettingProperty)
        {
            // V2 support is decided by device model, not by the trait. It controls both the value
            // coding and the C/D handling below.
            var supportAntAttV2 = AntAttUtility.SupportsAntAttV2(receiverSettings.DeviceModel);
            receiverSettings.AntAttA = CreateAntAttProperty(AntAttBranch.A, settingDWR.ANT_ATT_a, receiverTrait, supportAntAttV2);
            receiverSettings.AntAttB = CreateAntAttProperty(AntAttBranch.B, settingDWR.ANT_ATT_b, receiverTrait, supportAntAttV2);

            if (supportAntAttV2)
            {
                // The ANT_ATT_C/D only valid in 1ch 4-diversity
                if (diversitySettingProperty.Value == DiversitySetting._1Ch4Diver)
                {
                    receiverSettings.AntAttC = CreateAntAttProperty(AntAttBranch.C, settingDWR.ANT_ATT_c, receiverTrait, true);
                    receiverSettings.AntAttD = CreateAntAttProperty(AntAttBranch.D, settingDWR.ANT_ATT_d, receiverTrait, true);
                }
                else
                {
                    // The V2 placeholder passes false as the second flag and true as the fifth,
                    // the reverse of the non-V2 placeholder below. Both use the value 0.
                    var naProperty = new ReadOnlyAntAttBranchProperty(false, false, false, 0, true);
                    receiverSettings.AntAttC = naProperty;
                    receiverSettings.AntAttD = naProperty;
                }
            }
            else
            {
                // Non-V2 models get the placeholder with the second flag set, so C and D are
                // marked unsupported regardless of the diversity setting.
                var naProperty = new ReadOnlyAntAttBranchProperty(false, true, false, 0, false);
                receiverSettings.AntAttC = naProperty;
                receiverSettings.AntAttD = naProperty;
            }
        }

        /// <summary>
        /// V2 codes are stored as-is, while V1 codes are cast to AntAtt and converted through
        /// AntAttV1ToDecibel. Support is checked per branch by the trait.
        /// </summary>
        private static IDeviceProperty<byte> CreateAntAttProperty(
            AntAttBranch branch,
            byte codedValue,
            IReceiverTrait receiverTrait,
            bool supportV2)
        {
            var value = (byte)default(AntAtt);
            if (supportV2)
            {
                value = codedValue;
            }
            else
            {
                value = AntAttUtility.AntAttV1ToDecibel((AntAtt)codedValue);
            }
            // The trait is asked about this specific branch, so A and B can be flagged separately.
            return new ReadOnlyDeviceProperty<byte>(false, !receiverTrait.SupportsAntAtt(branch), false, value);
        }

        /// <summary>
        /// Like most helpers here, it decodes the field even when the trait does not support word
        /// sync; only the flag records the lack of support.
        /// </summary>
        private static void ReadWordSync(
            ReceiverSettings receiverSettings,
            SDWR settingDWR,
            IReceiverTrait receiverTrait)
        {
            receiverSettings.WordSync = new ReadOnlyDeviceProperty<WordSync>(false, !receiverTrait.SupportsWordSync(), false, TypeConverter.FromEngine(settingDWR.WORD_SYNC_SETTING));
        }

        /// <summary>
        /// Unlike most helpers, it does not decode the record when the feature is unsupported and
        /// substitutes AllUnknown instead.
        /// </summary>
        private static void ReadAlertFunctionSetting(
            ReceiverSettings receiverSettings,
            SDWR settingDWR,
            IReceiverTrait receiverTrait)
        {
            var supports = receiverTrait.SupportsAlertFunctionSetting();
            var alertFunctionSetting = supports
                ? TypeConverter.FromEngine(settingDWR.ALERT_FUNCTION_SETTING)
                : AlertFunctionSetting.AllUnknown;

            receiverSettings.AlertFunctionSetting = new ReadOnlyDeviceProperty<AlertFunctionSetting>(false, !supports, false, alertFunctionSetting);
        }

        /// <summary>
        /// With group support, the GP index is paired with its name from the group context. A
        /// missing index gives an empty name and a warning. Without support, GroupInfo.Empty is
        /// stored with the second flag set. It returns true on both paths.
        /// </summary>
        private static bool ReadGroup(
            ReceiverChannelSettings receiverChannelSettings,
            SDWRChannel sdwrChannel,
            IReceiverTrait receiverTrait,
            IChannelPlanGroupDataContext groupDataContext)
        {
            if (receiverTrait.SupportsGroup())
            {
                var groupIndex = sdwrChannel.GP;
                var groupName = string.Empty;

                var groupInfo = groupDataContext.AvailableGroupInfos.Find(x => x.Index == groupIndex);
                if (groupInfo != null)
                {
                    groupName = groupInfo.Name;
                }
                else
                {
                    Log.WarnFormat("ChannelPlanGroupInfo not found: GroupIndex={0}", groupIndex);
                }

                receiverChannelSettings.Group = new ReadOnlyDeviceProperty<GroupInfo>(
                        false,
                        false,
                        false,
                        new GroupInfo(groupIndex, groupName));
            }
            else
            {
                receiverChannelSettings.Group = new ReadOnlyDeviceProperty<GroupInfo>(
                        false,
                        true,
                        false,
                        GroupInfo.Empty);
            }

            return true;
        }

        /// <summary>
        /// Same lookup pattern as ReadGroup, but by CH index against the channel context. A miss
        /// keeps the index with an empty name and frequency 0.0; for example, CH 7 with no entry
        /// becomes ChannelInfo(7, "", 0.0).
        /// </summary>
        private static bool ReadChannel(
            ReceiverChannelSettings receiverChannelSettings,
            SDWRChannel sdwrChannel,
            IReceiverTrait receiverTrait,
            IChannelPlanChannelDataContext channelDataContext)
        {
            if (receiverTrait.SupportsChannel())
            {
                var channelIndex = sdwrChannel.CH;
                var channelName = string.Empty;
                var channelFrequency = 0.0;
                var channelInfo = channelDataContext.AvailableChannelInfos.Find(x => x.Index == channelIndex);
                if (channelInfo != null)
                {
                    channelName = channelInfo.Name;
                    channelFrequency = channelInfo.Frequency;
                }
                else
                {
                    Log.WarnFormat("ChannelPlanChannelInfo not found: ChannelIndex={0}", channelIndex);
                }

                receiverChannelSettings.Channel = new ReadOnlyDeviceProperty<ChannelInfo>(
                    false,
                    false,
                    false,
                    new ChannelInfo(channelIndex, channelName, channelFrequency));
            }
            else
            {
                receiverChannelSettings.Channel = new ReadOnlyDeviceProperty<ChannelInfo>(
                        false,
                        true,
                        false,
                        ChannelInfo.Empty);
            }

            return true;
        }

        private static void ReadEncryptionMode(
            ReceiverChannelSettings receiverChannelSettings,
            SDWRChannel sdwrChannel,
            IReceiverTrait receiverTrait)
        {
            receiverChannelSettings.EncryptionMode = new ReadOnlyDeviceProperty<EncryptionMode>(
                    false,
                    !receiverTrait.SupportsEncryption(),
                    false,
                    TypeConverter.FromEngine(sdwrChannel.ENCRYPTION_MODE));
        }

        /// <summary>
        /// Uses the same SupportsEncryption check as the mode, so mode and password are always
        /// flagged together.
        /// </summary>
        private static void ReadEncryptionPassword(
                    ReceiverChannelSettings receiverChannelSettings,
                    SDWRChannel sdwrChannel,
                    IReceiverTrait receiverTrait)
        {
            receiverChannelSettings.EncryptionPassword = new ReadOnlyDeviceProperty<string>(
                    false,
                    !receiverTrait.SupportsEncryption(),
                    false,
                    sdwrChannel.PASSWORD);
        }

        private static void ReadAnalogOutputLevel(
            ReceiverChannelSettings receiverChannelSettings,
            SDWRChannel sdwrChannel,
            IReceiverTrait receiverTrait)
        {
            receiverChannelSettings.AnalogOutputLevel = new ReadOnlyDeviceProperty<AnalogOutputLevel>(
                    false,
                    !receiverTrait.SupportsAnalogOutputLevel(),
                    false,
                    TypeConverter.FromEngine(sdwrChannel.ANALOG_OUTPUT_LEVEL));
        }

        /// <summary>
        /// Converted in two steps: the engine value is first turned into the model type, then into
        /// decibels by UnbalOutAttUtility. The result is stored as an int.
        /// </summary>
        private static void ReadUnbalOutAtt(
                    ReceiverChannelSettings receiverChannelSettings,
                    SDWRChannel sdwrChannel,
                    IReceiverTrait receiverTrait)
        {
            receiverChannelSettings.UnbalOutAtt = new ReadOnlyDeviceProperty<int>(
                    false,
                    !receiverTrait.SupportsUnbalOutAtt(),
                    false,
                    UnbalOutAttUtility.ToDecibel(TypeConverter.FromEngine(sdwrChannel.UNBAL_Out)));
        }

        /// <summary>
        /// Decoded from the Grand_Lift field of the channel record.
        /// </summary>
        private static void ReadGroundLift(
                    ReceiverChannelSettings receiverChannelSettings,
                    SDWRChannel sdwrChannel,
                    IReceiverTrait receiverTrait)
        {
            receiverChannelSettings.GroundLift = new ReadOnlyDeviceProperty<GroundLift>(
                    false,
                    !receiverTrait.SupportsGroundLift(),
                    false,
                    TypeConverter.FromEngine(sdwrChannel.Grand_Lift));
        }

        private static void ReadCodecMode(
                    ReceiverChannelSettings receiverChannelSettings,
                    SDWRChannel sdwrChannel,
                    IReceiverTrait receiverTrait)
        {
            receiverChannelSettings.CodecMode = new ReadOnlyDeviceProperty<CodecMode>(
                    false,
                    !receiverTrait.SupportsCodecMode(),
                    false,
                    TypeConverter.FromEngine(sdwrChannel.Codec));
        }

        /// <summary>
        /// Shows the channel's own BAND_CODE looked up in the shared band context. A missing code
        /// keeps the code with an empty name, and an unsupported trait stores BandInfo.Empty. It
        /// returns true on every path.
        /// </summary>
        private static bool ReadReceiverBand(
            ReceiverChannelSettings receiverChannelSettings,
            SDWRChannel sdwrChannel,
            IReceiverTrait receiverTrait,
            IChannelPlanBandDataContext bandDataContext)
        {
            if (receiverTrait.SupportsReceiverBand())
            {
                var bandCode = TypeConverter.FromEngine(sdwrChannel.BAND_CODE);
                var bandName = string.Empty;
                var bandInfo = bandDataContext.AvailableBandInfos.Find(x => x.Code == bandCode);
                if (bandInfo != null)
                {
                    bandName = bandInfo.Name;
                }
                else
                {
                    Log.WarnFormat("ChannelPlanBandInfo not found: BandCode={0}", bandCode);
                }

                receiverChannelSettings.Band = new ReadOnlyDeviceProperty<BandInfo>(
                        false,
                        false,
                        false,
                        new BandInfo(bandCode, bandName));
            }
            else
            {
                receiverChannelSettings.Band = new ReadOnlyDeviceProperty<BandInfo>(
                            false,
                            true,
                            false,
                            BandInfo.Empty);
            }

            return true;
        }

        /// <summary>
        /// AF output is decoded through AFOutputCoder rather than TypeConverter.
        /// </summary>
        private static void ReadAFOutput(
            ReceiverChannelSettings receiverChannelSettings,
            SDWRChannel sdwrChannel,
            IReceiverTrait receiverTrait)
        {
            receiverChannelSettings.AFOutput = new ReadOnlyDeviceProperty<AFOutput>(
                    false,
                    !receiverTrait.SupportsAFOutput(),
                    false,
                    AFOutputCoder.Decode(sdwrChannel.AF_Output));
        }

        private static void ReadRXChannelLabel(
            ReceiverChannelSettings receiverChannelSettings,
            SDWRChannel sdwrChannel,
            IReceiverTrait receiverTrait)
        {
            receiverChannelSettings.ChannelLabel = new ReadOnlyDeviceProperty<string>(
                    false,
                    !receiverTrait.SupportsRXChannelLabel(),
                    false,
                    sdwrChannel.CHANNEL_LABEL);
        }

        private static void ReadRMSetting(
                    ReceiverChannelSettings receiverChannelSettings,
                    SDWRChannel sdwrChannel,
                    IReceiverTrait receiverTrait)
        {
            receiverChannelSettings.RMSetting = new ReadOnlyDeviceProperty<RMSetting>(
                    false,
                    !receiverTrait.SupportsRMSetting(),
                    false,
                    TypeConverter.FromEngine(sdwrChannel.RM_SETTING));
        }

        private static void ReadAntDCOut(
            ReceiverSettings receiverSettings,
            SDWR settingDWR,
            IReceiverTrait receiverTrait)
        {
            receiverSettings.AntDCOut = new ReadOnlyDeviceProperty<AntDCOut>(false, !receiverTrait.SupportsAntDCOut(), false, TypeConverter.FromEngine(settingDWR.ANT_DC_OUT));
        }

        /// <summary>
        /// Looks up BAND_BLOCK_CODE in the band block context, which was scoped by destination in
        /// Read. The miss and unsupported cases mirror ReadReceiverBand. It returns true on every
        /// path.
        /// </summary>
        private static bool ReadBandBlock(
            ReceiverSettings receiverSettings,
            SDWR settingDWR,
            IReceiverTrait receiverTrait,
            IChannelPlanBandBlockDataContext bandBlockDataContext)
        {
            if (receiverTrait.SupportsBandBlock())
            {
                var bandBlockCode = TypeConverter.FromEngine(settingDWR.BAND_BLOCK_CODE);
                var bandBlockName = string.Empty;
                var bandBlockInfo = bandBlockDataContext.AvailableBandBlockInfos.Find(x => x.Code == bandBlockCode);
                if (bandBlockInfo != null)
                {
                    bandBlockName = bandBlockInfo.Name;
                }
                else
                {
                    Log.WarnFormat("ChannelPlanBandBlockInfo not found: BandBlockCode={0}", bandBlockCode);
                }

                receiverSettings.BandBlock = new ReadOnlyDeviceProperty<BandBlockInfo>(
                        false,
                        false,
                        false,
                        new BandBlockInfo(bandBlockCode, bandBlockName));
            }
            else
            {
                receiverSettings.BandBlock = new ReadOnlyDeviceProperty<BandBlockInfo>(
                            false,
                            true,
                            false,
                            BandBlockInfo.Empty);
            }

            return true;
        }

        /// <summary>
        /// Receiver-wide counterpart of ReadReceiverBand. It uses the SDWR-level BAND_CODE and
        /// writes receiverSettings.Band instead of a channel's Band.
        /// </summary>
        private static bool ReadUtilityBand(
            ReceiverSettings receiverSettings,
            SDWR settingDWR,
            IReceiverTrait receiverTrait,
            IChannelPlanBandDataContext bandDataContext)
        {
            if (receiverTrait.SupportsUtilityBand())
            {
                var bandCode = TypeConverter.FromEngine(settingDWR.BAND_CODE);
                var bandName = string.Empty;
                var bandInfo = bandDataContext.AvailableBandInfos.Find(x => x.Code == bandCode);
                if (bandInfo != null)
                {
                    bandName = bandInfo.Name;
                }
                else
                {
                    Log.WarnFormat("ChannelPlanBandInfo not found: BandCode={0}", bandCode);
                }

                receiverSettings.Band = new ReadOnlyDeviceProperty<BandInfo>(
                        false,
                        false,
                        false,
                        new BandInfo(bandCode, bandName));
            }
            else
            {
                receiverSettings.Band = new ReadOnlyDeviceProperty<BandInfo>(
                            false,
                            true,
                            false,
                            BandInfo.Empty);
            }

            return true;
        }

        private static void ReadQLSensitivity(
            ReceiverSettings receiverSettings,
            SDWR settingDWR,
            IReceiverTrait receiverTrait)
        {
            receiverSettings.QLSensitivity = new ReadOnlyDeviceProperty<QLSensitivity>(false, !receiverTrait.SupportsQLSensitivity(), false, TypeConverter.FromEngine(settingDWR.QL_Sensitivity));
        }

        private static void ReadDelayAdjust(
            ReceiverSettings receiverSettings,
            SDWR settingDWR,
            IReceiverTrait receiverTrait)
        {
            receiverSettings.DelayAdjust = new ReadOnlyDeviceProperty<bool>(false, !receiverTrait.SupportsDelayAdjust(), false, settingDWR.DELAY_ADJUST);
        }

        /// <summary>
        /// Not gated by any trait. The raw name and a display name derived from the name and the IP
        /// address string are stored together.
        /// </summary>
        private static void ReadReceiverName(
            ReceiverSettings receiverSettings,
            SDWR settingDWR)
        {
            var name = settingDWR.RECEIVER_NAME;
            var displayName = DeviceUtility.GetDisplayName(name, settingDWR.IP_ADDRESS);
            receiverSettings.ReceiverName = new ReadOnlyDeviceNameProperty(false, false, false, name, displayName);
        }

        private static IDeviceProperty<string> CreateDanteIDProperty(SDWR settingDWR, IReceiverTrait receiverTrait)
        {
            return new ReadOnlyDeviceProperty<string>(false, !receiverTrait.SupportsDanteID(), false, settingDWR.DANTE_ID);
        }

        /// <summary>
        /// The value stored here is read back by ReadAntAtt, so this property must be assigned
        /// before that call.
        /// </summary>
        private static IDeviceProperty<DiversitySetting> CreateDiversitySettingProperty(SDWR settingDWR, IReceiverTrait receiverTrait)
        {
            return new ReadOnlyDeviceProperty<DiversitySetting>(false, !receiverTrait.SupportsDiversitySetting(), false, TypeConverter.FromEngine(settingDWR.DIVERSITY_SETTING));
        }

        private static IDeviceProperty<MonitoringMode> CreateMonitoringModeProperty(SDWR settingDWR, IReceiverTrait receiverTrait)
        {
            return new ReadOnlyDeviceProperty<MonitoringMode>(false, !receiverTrait.SupportsMonitoringMode(), false, TypeConverter.FromEngine(settingDWR.MONITORING_MODE));
        }

        private static IDeviceProperty<SuboutSelect> CreateSuboutSelectProperty(SDWR settingDWR, IReceiverTrait receiverTrait)
        {
            return new ReadOnlyDeviceProperty<SuboutSelect>(
                    false,
                    !receiverTrait.SupportsSuboutSelect(),
                    false,
                    TypeConverter.FromEngine(settingDWR.SUBOUT_SELECT));
        }

        private static IDeviceProperty<RXSettingLock> CreateRXSettingLockProperty(SDWR settingDWR, IReceiverTrait receiverTrait)
        {
            return new ReadOnlyDeviceProperty<RXSettingLock>(
                    false,
                    !receiverTrait.SupportsRXSettingLock(),
                    false,
                    TypeConverter.FromEngine(settingDWR.RX_SETTING_LOCK));
        }

        private static IDeviceProperty<OutputSwap> CreateOutputSwapProperty(SDWR settingDWR, IReceiverTrait receiverTrait)
        {
            return new ReadOnlyDeviceProperty<OutputSwap>(
                    false,
                    !receiverTrait.SupportsOutputSwap(),
                    false,
                    TypeConverter.FromEngine(settingDWR.OUTPUT_SWAP));
        }

        private static IDeviceProperty<DanteIDMode> CreateDanteIDModeProperty(SDWR settingDWR, IReceiverTrait receiverTrait)
        {
            return new ReadOnlyDeviceProperty<DanteIDMode>(
                    false,
                    !receiverTrait.SupportsDanteIDMode(),
                    false,
                    TypeConverter.FromEngine(settingDWR.DANTE_ID_MODE));
        }

        /// <summary>
        /// The coded MAIN_OUT_LEVEL goes through ToOutput1Level and then
        /// Output1LevelToDisplayValue. The property therefore holds a display value, not the raw
        /// code.
        /// </summary>
        private static IDeviceProperty<int> CreateOutput1LevelProperty(SDWRChannel sdwrChannel, IReceiverTrait receiverTrait)
        {
            var codedValue = sdwrChannel.MAIN_OUT_LEVEL;
            return new ReadOnlyDeviceProperty<int>(false, !receiverTrait.SupportsOutput1Level(), false,
                Output1LevelUtility.Output1LevelToDisplayValue(codedValue.ToOutput1Level()));
        }

        /// <summary>
        /// With band block support, the band context is narrowed to the record's band block code;
        /// otherwise the parameterless overload is used. Every later band, group and channel lookup
        /// goes through the context returned here.
        /// </summary>
        private static IChannelPlanBandDataContext GetBandDataContext(
            IChannelPlanBandBlockDataContext bandBlockDataContext,
            IReceiverTrait receiverTrait,
            BandBlockCode bandBlockCode)
        {
            if (receiverTrait.SupportsBandBlock())
            {
                return bandBlockDataContext.CreateBandDataContext(bandBlockCode);
            }
            else
            {
                return bandBlockDataContext.CreateBandDataContext();
            }
        }

        /// <summary>
        /// Returns the receiver-wide band when the trait supports the utility band, and the
        /// channel's band otherwise. For example, a utility band code X with channel code Y yields
        /// X on a supporting model and Y on any other.
        /// </summary>
        private static BandCode GetBandCode(BandCode utilityBand, BandCode receiverBand, IReceiverTrait receiverTrait)
        {
            if (!receiverTrait.SupportsUtilityBand())
            {
                return receiverBand;
            }
            else
            {
                return utilityBand;
            }
        }

        /// <summary>
        /// Shared by all instances and the static helpers. The logger is named after the declaring
        /// type, found by reflection when the type is initialised.
        /// </summary>
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
