/*
 * Turns one saved settings object (receiver, transmitter or portable base unit) into a flat list
 * of name/value rows for a save or load screen, with each subclass reporting through ForLoad which
 * of the two it serves. The constructor checks its three inputs, stores them, and builds the list
 * once by calling MakeSettings, which picks a builder by the model's runtime type and, for
 * receivers, by device model. Each builder fills rows through small static formatters. Each
 * formatter first asks BasePropertyValue whether the property has no function or no data, and only
 * otherwise formats the real value. Receiver lists add per-channel rows for channels 0 and 1, and
 * the transmitter list reads the ATT display mode from OtherSetting, so that service must be set
 * before the list is built.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.Constants;
using Sony.WirelessStudio.ViewModels.Extensions;
using Sony.WirelessStudio.ViewModels.Utilities;
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio;
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Abstract base for the save and load screens. The row list is fixed at construction, so an
    /// instance stays tied to the one settings object it was given.
    /// </summary>
    public abstract class SaveOrLoadSingleSettingsViewModel : ViewModelBase
    {
        // MARK: Constructors

        public SaveOrLoadSingleSettingsViewModel(object settingsModel)
            : this(settingsModel, Models.Get<IDeviceSettingManager>(), Models.Get<IOtherSetting>())
        {
        }

        /// <summary>
        /// Full constructor. The shorter overload passes in the device setting manager and
        /// other-setting services fetched through Models.Get, while this one lets a caller supply
        /// them directly.
        /// </summary>
        public SaveOrLoadSingleSettingsViewModel(object settingsModel, IDeviceSettingManager deviceSettingManager, IOtherSetting otherSetting)
        {
            // Each argument is rejected with ArgumentNullException when null, so later code can
            // use SettingsModel, DeviceSettingManager and OtherSetting without null checks.
            SettingsModel = settingsModel ?? throw new ArgumentNullException(nameof(settingsModel));
            DeviceSettingManager = deviceSettingManager ?? throw new ArgumentNullException(nameof(deviceSettingManager));
            // OtherSetting must be assigned before MakeSettings runs on the next line, because the
            // transmitter builder reads OtherSetting.ATTDisplayMode. With the order swapped,
            // building a transmitter list would dereference a null property and throw during
            // construction.
            OtherSetting = otherSetting ?? throw new ArgumentNullException(nameof(otherSetting));
            // The builders return filled List instances, so every display string is computed here.
            // Settings therefore shows the model's values as they were at construction and does
            // not follow later changes to the model.
            Settings = MakeSettings(settingsModel);
        }

        /// <summary>
        /// Typed as object because it may be any of the three settings interfaces. The type checks
        /// in this class decide how it is read.
        /// </summary>
        protected object SettingsModel { get; }

        /// <summary>
        /// Stored for subclasses, which can reach it because it is protected.
        /// </summary>
        protected IDeviceSettingManager DeviceSettingManager { get; }

        // MARK: Properties

        public bool WithChannelInfo
        {
            get
            {
                // True only for receiver models, and only receiver rows fill Channel1Value and
                // Channel2Value. This flag therefore tells whether the two channel columns carry
                // any data.
                return SettingsModel is IReceiverSettings;
            }
        }

        /// <summary>
        /// One displayed row. Device-wide rows use Value. Per-channel receiver rows leave Value
        /// empty and put channel 0 in Channel1Value and channel 1 in Channel2Value. Header rows,
        /// such as the alert function one, have an empty Value and no channel values.
        /// </summary>
        public class Setting
        {
            public string Name { get; set; }
            public string Value { get; set; }
            public string Channel1Value { get; set; }
            public string Channel2Value { get; set; }
        }

        /// <summary>
        /// Never null: it is set once in the constructor, and a model of an unrecognised type
        /// yields an empty list.
        /// </summary>
        public IEnumerable<Setting> Settings { get; }

        /// <summary>
        /// Each subclass states whether it serves loading or saving. This base class only declares
        /// it.
        /// </summary>
        public abstract bool ForLoad { get; }

        public bool IsTransmitterSettings
        {
            get
            {
                // True for transmitter models only; receiver and portable base unit models give
                // false.
                return SettingsModel is ITransmitterSettings;
            }
        }

        public bool HasNoData
        {
            get
            {
                // Treats the model as transmitter settings and returns the result of their
                // ContainNoData check.
                return (SettingsModel as ITransmitterSettings).ContainNoData();
            }
        }

        // MARK: Private Methods

        private IEnumerable<Setting> MakeSettings(object settingsModel)
        {
            // Receivers are tested first and then split by device model. DWR_P01DN gets the
            // shorter list from MakeSettingsForDWR_P01DN, and every other receiver model gets the
            // full list from MakeSettingsForReceiver.
            if (settingsModel is IReceiverSettings)
            {
                var settings = settingsModel as IReceiverSettings;
                if (settings.DeviceModel == DeviceModel.DWR_P01DN)
                    return MakeSettingsForDWR_P01DN(settings);
                else
                    return MakeSettingsForReceiver(settings);
            }
            else if (settingsModel is ITransmitterSettings)
            {
                return MakeSettingsForTransmitter(settingsModel as ITransmitterSettings);
            }
            else if (settingsModel is IPortableBaseUnitSettings)
            {
                return MakeSettingsForPortableBaseUnit(settingsModel as IPortableBaseUnitSettings);
            }
            else
            {
                // A model of any other type produces no rows rather than an exception.
                return new List<Setting>();
            }
        }

        /// <summary>
        /// Builds the full receiver list in a fixed order: device-wide rows, then the alert
        /// function header and its eight sub-rows, then QL sensitivity and lock, then per-channel
        /// rows. Nothing later reorders the list, so the order of adding is the order exposed by
        /// Settings.
        /// </summary>
        private IEnumerable<Setting> MakeSettingsForReceiver(IReceiverSettings receiverSettings)
        {
            var settings = new List<Setting>
            {
                new Setting { Name = "Receiver Type", Value = receiverSettings.DeviceModel.ToDisplayName() },
                new Setting { Name = "Receiver Model", Value = DestinationValue(receiverSettings.Destination) },
                new Setting { Name = "Receiver Name", Value = ReceiverNameValue(receiverSettings.ReceiverName) },
                new Setting { Name = "Dante ID Mode", Value = DanteIDModeValue(receiverSettings.DanteIDMode) },
                new Setting { Name = "Dante ID", Value = DanteIDValue(receiverSettings.DanteID) },
                new Setting { Name = "Band Block", Value = BandBlockValue(receiverSettings.BandBlock) },
                new Setting { Name = "Band(Utility)", Value = UtilityBandValue(receiverSettings.Band) },
                new Setting { Name = "ANT ATT-a", Value = AntAttValue(receiverSettings.AntAttA) },
                new Setting { Name = "ANT ATT-b", Value = AntAttValue(receiverSettings.AntAttB) },
                new Setting { Name = "ANT ATT-c", Value = AntAttValue(receiverSettings.AntAttC) },
                new Setting { Name = "ANT ATT-d", Value = AntAttValue(receiverSettings.AntAttD) },
                new Setting { Name = "ANT DC Output", Value = AntDCOutValue(receiverSettings.AntDCOut) },
                new Setting { Name = "Diversity", Value = DiversitySettingValue(receiverSettings.DiversitySetting) },
                new Setting { Name = "Monitor Mode", Value = MonitoringModeValue(receiverSettings.MonitoringMode) },
                new Setting { Name = "Sync Source", Value = SyncSourceValue(receiverSettings.WordSync) },
                new Setting { Name = "Delay Adjust", Value = DelayAdjustValue(receiverSettings.DelayAdjust) },   // DSPDELAY_ST
                new Setting { Name = "Subout Select", Value = SuboutSelectValue(receiverSettings.SuboutSelect) },
                // for Alert function
                new Setting { Name = "Alert function", Value = "" },
            };

            // The eight alert rows are spliced in directly after the "Alert function" header row,
            // whose Value is empty. The header is thus followed at once by its entries, and QL
            // sensitivity comes after the last of them.
            settings.AddRange(MakeSettingsForAlertFunctionSetting(receiverSettings.AlertFunctionSetting.Value, receiverSettings.DeviceModel));

            settings.Add(new Setting { Name = PropertyTitles.QLSensitivity, Value = QLSensitivityValue(receiverSettings.QLSensitivity) });

            // for Lock
            settings.Add(new Setting { Name = "Lock", Value = RXSettingLockValue(receiverSettings.RXSettingLock) });

            // Band(Receiver)
            var channel1Settings = receiverSettings.ChannelSettingsAt(0);
            // Indices 0 and 1 select the two receiver channels. Every row below fills
            // Channel1Value from index 0 and Channel2Value from index 1.
            var channel2Settings = receiverSettings.ChannelSettingsAt(1);

            // Per-channel rows set Value to an empty string, so the device-wide column stays blank
            // for them while the two channel columns hold the data.
            settings.Add(new Setting { Name = "Band(Receiver)", Value = "", Channel1Value = ReceiverBandValue(channel1Settings.Band), Channel2Value = ReceiverBandValue(channel2Settings.Band) });

            // GpChValue receives the whole channel settings object rather than a single property,
            // because its cell combines the group and the channel.
            settings.Add(new Setting { Name = "GP/CH", Value = "", Channel1Value = GpChValue(channel1Settings), Channel2Value = GpChValue(channel2Settings) });

            // The frequency is not a separate property here. FrequencyValue derives it from the
            // channel selected in each channel's settings.
            settings.Add(new Setting { Name = "Frequency", Value = "", Channel1Value = FrequencyValue(channel1Settings), Channel2Value = FrequencyValue(channel2Settings) });

            settings.Add(new Setting { Name = "Encryption", Value = "", Channel1Value = EncryptionValue(channel1Settings.EncryptionMode), Channel2Value = EncryptionValue(channel2Settings.EncryptionMode) });

            settings.Add(new Setting { Name = "Codec mode", Value = "", Channel1Value = CodecModeValue(channel1Settings.CodecMode), Channel2Value = CodecModeValue(channel2Settings.CodecMode) });
            settings.Add(new Setting { Name = "BAL Out Level", Value = "", Channel1Value = AnalogOutputLevelValue(channel1Settings.AnalogOutputLevel), Channel2Value = AnalogOutputLevelValue(channel2Settings.AnalogOutputLevel) });

            settings.Add(new Setting { Name = PropertyTitles.RX.MainOutLevel, Value = "", Channel1Value = Output1LevelValue(channel1Settings.Output1Level), Channel2Value = Output1LevelValue(channel2Settings.Output1Level) });

            // UNBAL Out ATT goes through the same AttUtility formatting as the antenna
            // attenuators, but on an int value rather than a byte.
            settings.Add(new Setting { Name = "UNBAL Out ATT", Value = "", Channel1Value = UnbalOutAttValue(channel1Settings.UnbalOutAtt), Channel2Value = UnbalOutAttValue(channel2Settings.UnbalOutAtt) });
            settings.Add(new Setting { Name = "Ground Lift", Value = "", Channel1Value = GroundLiftValue(channel1Settings.GroundLift), Channel2Value = GroundLiftValue(channel2Settings.GroundLift) });
            settings.Add(new Setting { Name = "AF Output", Value = "", Channel1Value = AFOutputValue(channel1Settings.AFOutput), Channel2Value = AFOutputValue(channel2Settings.AFOutput) });

            settings.Add(new Setting { Name = "Channel Label", Value = "", Channel1Value = RXChannelLabelValue(channel1Settings.ChannelLabel), Channel2Value = RXChannelLabelValue(channel2Settings.ChannelLabel) });
            settings.Add(new Setting { Name = "RF Remote", Value = "", Channel1Value = RMSettingValue(channel1Settings.RMSetting), Channel2Value = RMSettingValue(channel2Settings.RMSetting) });

            return settings;
        }

        /// <summary>
        /// The transmitter list has no per-channel rows, so every row uses Value only and
        /// WithChannelInfo is false for it.
        /// </summary>
        private IEnumerable<Setting> MakeSettingsForTransmitter(ITransmitterSettings transmitterSettings)
        {
            // The ATT row takes its title from DevicePropertyTitleSources. Its text comes from
            // ATTValue using the current ATT display mode from OtherSetting, so the same stored
            // value can read differently under different display modes.
            var settings = new List<Setting>
            {
                new Setting { Name = "Transmitter Type", Value = TransmitterTypeValue(transmitterSettings.TransmitterType) },
                new Setting { Name = "Transmitter Name", Value = TransmitterNameValue(transmitterSettings.TransmitterName) },
                new Setting { Name = "Power Save", Value = PowerSaveValue(transmitterSettings.PowerSave) },
                new Setting { Name = "RF Power", Value = RFPowerValue(transmitterSettings.RFPower) },
                new Setting { Name = "Input Level", Value = InputLevelValue(transmitterSettings.InputLevel) },
                new Setting { Name = DevicePropertyTitleSources.Get(TXPropertyIDs.AttStatus).Value, Value = ATTValue(transmitterSettings.AttStatus, OtherSetting.ATTDisplayMode) },
                new Setting { Name = "LCF", Value = LcfValue(transmitterSettings.Lcf) },
                new Setting { Name = "+48V", Value = PhantomStatusValue(transmitterSettings.PhantomStatus) },
                new Setting { Name = PropertyTitles.TX.BatteryDisplay, Value = BatteryDisplayValue(transmitterSettings.BatteryDisplay) },

                new Setting { Name = "Internal SG", Value = InternalSGValue(transmitterSettings.InternalSG) },
                new Setting { Name = PropertyTitles.TX.Lock, Value = TXLockValue(transmitterSettings.Lock) },

            };

            return settings;
        }

        /// <summary>
        /// The portable base unit list holds device-wide rows only. Its alert block is inserted the
        /// same way as for receivers, with QL sensitivity after it.
        /// </summary>
        private IEnumerable<Setting> MakeSettingsForPortableBaseUnit(IPortableBaseUnitSettings pbSettings)
        {
            var settings = new List<Setting>
            {
                new Setting { Name = "Base Unit Type", Value = pbSettings.DeviceModel.ToDisplayName() },
                new Setting { Name = "PB Name", Value = PBNameValue(pbSettings.PortableBaseUnitName) },
                new Setting { Name = "PB ANT ATT-a", Value = AntAttValue(pbSettings.AntAttA) },
                new Setting { Name = "PB ANT ATT-b", Value = AntAttValue(pbSettings.AntAttB) },
                new Setting { Name = "ANT DC Output", Value = AntDCOutValue(pbSettings.AntDCOut) },
                new Setting { Name = "Analog OUT level", Value = AnalogOutputLevelValue(pbSettings.AnalogOutputLevel) },
                new Setting { Name = "AES/EBU LVL@MIC", Value = AesEbuLvlValue(pbSettings.AesEbuLvl) },
                new Setting { Name = "Sync Source", Value = SyncSourceValue(pbSettings.WordSync) },
                new Setting { Name = "Phones Output", Value = PhonesOutputValue(pbSettings.HPMonitorMode) },
                // for Alert function
                new Setting { Name = "Alert function Setting", Value = "" },
            };
            // Same splice as in the receiver list, except that here the header row before the
            // alert entries is titled "Alert function Setting".
            settings.AddRange(MakeSettingsForAlertFunctionSetting(pbSettings.AlertFunctionSetting.Value, pbSettings.DeviceModel));

            settings.Add(new Setting { Name = PropertyTitles.QLSensitivity, Value = QLSensitivityValue(pbSettings.QLSensitivity) });

            return settings;
        }

        /// <summary>
        /// Trimmed receiver list for DWR_P01DN. It has two antenna attenuators, and no Dante, band
        /// block, utility band, ANT DC output, diversity, monitor, sync, subout, alert, QL or lock
        /// rows. Its per-channel rows are limited to band, GP/CH, frequency, encryption, codec, AF
        /// output and RF remote, with none of the output level, ground lift or label rows.
        /// </summary>
        private IEnumerable<Setting> MakeSettingsForDWR_P01DN(IReceiverSettings receiverSettings)
        {
            var settings = new List<Setting>
            {
                new Setting { Name = "Receiver Type", Value = receiverSettings.DeviceModel.ToDisplayName() },
                new Setting { Name = "Receiver Model", Value = DestinationValue(receiverSettings.Destination) },
                new Setting { Name = "Receiver Name", Value = ReceiverNameValue(receiverSettings.ReceiverName) },
                new Setting { Name = "Rx ANT ATT-a", Value = AntAttValue(receiverSettings.AntAttA) },
                new Setting { Name = "Rx ANT ATT-b", Value = AntAttValue(receiverSettings.AntAttB) },
                new Setting { Name = "Delay Adjust", Value = DelayAdjustValue(receiverSettings.DelayAdjust) },   // DSPDELAY_ST
            };

            // for Band(Receiver)
            var channel1Settings = receiverSettings.ChannelSettingsAt(0);
            // Same channel indexing as in the full receiver list: index 0 feeds Channel1Value and
            // index 1 feeds Channel2Value.
            var channel2Settings = receiverSettings.ChannelSettingsAt(1);
            settings.Add(new Setting { Name = "Band(Receiver)", Value = "", Channel1Value = ReceiverBandValue(channel1Settings.Band), Channel2Value = ReceiverBandValue(channel2Settings.Band) });

            settings.Add(new Setting { Name = "GP/CH", Value = "", Channel1Value = GpChValue(channel1Settings), Channel2Value = GpChValue(channel2Settings) });

            settings.Add(new Setting { Name = "Frequency", Value = "", Channel1Value = FrequencyValue(channel1Settings), Channel2Value = FrequencyValue(channel2Settings) });

            settings.Add(new Setting { Name = "Encryption", Value = "", Channel1Value = EncryptionValue(channel1Settings.EncryptionMode), Channel2Value = EncryptionValue(channel2Settings.EncryptionMode) });

            settings.Add(new Setting { Name = "Codec mode", Value = "", Channel1Value = CodecModeValue(channel1Settings.CodecMode), Channel2Value = CodecModeValue(channel2Settings.CodecMode) });
            settings.Add(new Setting { Name = "AF Output", Value = "", Channel1Value = AFOutputValue(channel1Settings.AFOutput), Channel2Value = AFOutputValue(channel2Settings.AFOutput) });
            settings.Add(new Setting { Name = "RF Remote", Value = "", Channel1Value = RMSettingValue(channel1Settings.RMSetting), Channel2Value = RMSettingValue(channel2Settings.RMSetting) });
            return settings;
        }

        /// <summary>
        /// Returns eight fixed rows, one per alert source, in this order. Each name starts with a
        /// space, which sets it apart from the header row the callers place just before the block.
        /// </summary>
        private IEnumerable<Setting> MakeSettingsForAlertFunctionSetting(AlertFunctionSetting alertFunctionSetting, DeviceModel deviceModel)
        {
            return new List<Setting>
            {
                new Setting { Name = " RF low", Value = AlertFunctionSettingDataValue(alertFunctionSetting.RFLow)},
                new Setting { Name = " RF over", Value = AlertFunctionSettingDataValue(alertFunctionSetting.RFOver)},
                new Setting { Name = " QL low", Value = AlertFunctionSettingDataValue(alertFunctionSetting.QLLow)},
                new Setting { Name = " AF Peak", Value = AlertFunctionSettingDataValue(alertFunctionSetting.AFPeak)},
                new Setting { Name = " Transmitter Battery low", Value = AlertFunctionSettingDataValue(alertFunctionSetting.TransmitterBatteryLow)},
                new Setting { Name = " Encryption unmatch", Value = AlertFunctionSettingDataValue(alertFunctionSetting.EncryptionUnmatch)},
                new Setting { Name = " External word sync unlock", Value = AlertFunctionSettingDataValue(alertFunctionSetting.ExternalWordSync)},
                new Setting { Name = " Codec mode unmatch", Value = AlertFunctionSettingDataValue(alertFunctionSetting.CodecModeUnmatch) },
            };
        }
        #region - ToDisplayValues -

        /// <summary>
        /// Shared first step of most formatters. It returns a placeholder for a property that has
        /// no function or holds no data, and returns null when the caller should format the real
        /// value. NoFunction is tested first, so a property flagged as both shows the no-function
        /// text.
        /// </summary>
        private static string BasePropertyValue(IDeviceProperty property)
        {
            if (property.IsNoFunction)
            {
                return CommonConstants.NoFunction;
            }
            else if (property.IsNoData)
            {
                return CommonConstants.NoData;
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Pattern used by the formatters below: a non-null result from BasePropertyValue is
        /// returned as is. Only when it is null is property.Value read, so Value is touched only
        /// for properties that carry data.
        /// </summary>
        private static string DestinationValue(IDeviceProperty<DestinationInfo> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.Name;
        }

        /// <summary>
        /// Name properties are shown through DisplayName rather than a raw Value, after the same
        /// placeholder check.
        /// </summary>
        private static string ReceiverNameValue(IDeviceNameProperty property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.DisplayName;
        }

        private static string DanteIDModeValue(IDeviceProperty<DanteIDMode> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();

        }

        private static string DanteIDValue(IDeviceProperty<string> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            // String properties such as the Dante ID are shown exactly as stored once the
            // placeholder check passes.
            return property.Value;
        }

        private static string BandBlockValue(IDeviceProperty<BandBlockInfo> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.Name;
        }

        private static string UtilityBandValue(IDeviceProperty<BandInfo> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.Name;
        }

        /// <summary>
        /// Placeholder checks come first, so no-function and no-data take priority. Next, a branch
        /// attenuator blocked by another property shows "---" instead of its number. Otherwise the
        /// byte is formatted by AttUtility.
        /// </summary>
        private static string AntAttValue(IDeviceProperty<byte> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }

            if (property is IAntAttBranchProperty && (property as IAntAttBranchProperty).IsBlockedByOtherProperty) return "---";

            return AttUtility.ToDisplayString(property.Value);
        }

        private static string AntDCOutValue(IDeviceProperty<AntDCOut> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        private static string DiversitySettingValue(IDeviceProperty<DiversitySetting> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        private static string MonitoringModeValue(IDeviceProperty<MonitoringMode> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        private static string SyncSourceValue(IDeviceProperty<WordSync> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        /// <summary>
        /// Delay Adjust is a bool, rendered through the OnOffString extension.
        /// </summary>
        private static string DelayAdjustValue(IDeviceProperty<bool> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.OnOffString();
        }

        private static string SuboutSelectValue(IDeviceProperty<SuboutSelect> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        /// <summary>
        /// Maps each alert state directly, without BasePropertyValue. Off gives "OFF", On gives
        /// "ON", and NoFunction gives the shared no-function text. Any other Data value produces an
        /// empty string, so that entry shows as a blank cell.
        /// </summary>
        private static string AlertFunctionSettingDataValue(AlertFunctionSetting.Data data)
        {
            switch (data)
            {
                case AlertFunctionSetting.Data.Off:
                    return "OFF";
                case AlertFunctionSetting.Data.On:
                    return "ON";
                case AlertFunctionSetting.Data.NoFunction:
                    return CommonConstants.NoFunction;
                default:
                    return "";
            }
        }

        private static string QLSensitivityValue(IDeviceProperty<QLSensitivity> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        private static string RXSettingLockValue(IDeviceProperty<RXSettingLock> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        private static string OutputSwapValue(IDeviceProperty<OutputSwap> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        private static string ReceiverBandValue(IDeviceProperty<BandInfo> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.Name;
        }

        /// <summary>
        /// Combines the group and channel names into one cell: a group named A with a channel named
        /// 5 gives "A/5". If either the group or the channel has no function, the whole cell shows
        /// the no-function text instead.
        /// </summary>
        private static string GpChValue(IReceiverChannelSettings receiverChannelSettings)
        {
            var group = receiverChannelSettings.Group;
            var channel = receiverChannelSettings.Channel;
            if (group.IsNoFunction || channel.IsNoFunction)
            {
                return CommonConstants.NoFunction;
            }
            return $"{group.Value.Name}/{channel.Value.Name}";
        }

        /// <summary>
        /// Runs the placeholder check on the channel property. If that passes, it shows the
        /// frequency carried by the selected channel's value, formatted through its ToDisplayString
        /// extension.
        /// </summary>
        private static string FrequencyValue(IReceiverChannelSettings receiverChannelSettings)
        {
            var channel = receiverChannelSettings.Channel;
            var basePropertyValue = BasePropertyValue(channel);
            if (basePropertyValue != null) { return basePropertyValue; }
            return channel.Value.Frequency.ToDisplayString();
        }

        private static string EncryptionValue(IDeviceProperty<EncryptionMode> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        private static string CodecModeValue(IDeviceProperty<CodecMode> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        private static string AnalogOutputLevelValue(IDeviceProperty<AnalogOutputLevel> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        /// <summary>
        /// The main out level is an int, formatted by its ToDisplayString extension after the
        /// placeholder check.
        /// </summary>
        private static string Output1LevelValue(IDeviceProperty<int> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayString();
        }

        private static string UnbalOutAttValue(IDeviceProperty<int> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return AttUtility.ToDisplayString(property.Value);
        }

        private static string GroundLiftValue(IDeviceProperty<GroundLift> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        private static string AFOutputValue(IDeviceProperty<AFOutput> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        /// <summary>
        /// Channel labels are shown as stored.
        /// </summary>
        private static string RXChannelLabelValue(IDeviceProperty<string> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value;
        }

        private static string RMSettingValue(IDeviceProperty<RMSetting> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        private static string TransmitterTypeValue(IDeviceProperty<TransmitterTypeInfo> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.Name;
        }

        private static string TransmitterNameValue(IDeviceProperty<string> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value;
        }

        /// <summary>
        /// This overload applies the property-level placeholders; the enum overload below then
        /// names the state.
        /// </summary>
        private static string PowerSaveValue(IDeviceProperty<PowerSave> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return PowerSaveValue(property.Value);
        }

        /// <summary>
        /// Active and Sleep map to fixed uppercase text, and the enum's own NoData member maps to
        /// the shared no-data text. Any other member falls through to the no-function text.
        /// </summary>
        private static string PowerSaveValue(PowerSave powerSave)
        {
            switch (powerSave)
            {
                case PowerSave.Active:
                    return "ACTIVE";
                case PowerSave.Sleep:
                    return "SLEEP";
                case PowerSave.NoData:
                    return CommonConstants.NoData;
                default:
                    return CommonConstants.NoFunction;
            }
        }

        /// <summary>
        /// After the placeholder check, this delegates to the RFPowerInfo overload, which only
        /// wraps ToDisplayString.
        /// </summary>
        private static string RFPowerValue(IDeviceProperty<RFPowerInfo> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return RFPowerValue(property.Value);
        }

        private static string RFPowerValue(RFPowerInfo rfPowerInfo)
        {
            return rfPowerInfo.ToDisplayString();
        }

        private static string InputLevelValue(IDeviceProperty<InputLevelStatus> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return InputLevelValue(property.Value);
        }

        /// <summary>
        /// Both LINE levels, +4 dBu and -20 dBu, show as the single word "LINE", so this list does
        /// not tell them apart. MIC shows "MIC", and every other value gives an empty string.
        /// </summary>
        private static string InputLevelValue(InputLevelStatus inputLevelStatus)
        {
            switch (inputLevelStatus)
            {
                case InputLevelStatus.MIC:
                    return "MIC";

                case InputLevelStatus.LINE_Plus4dBu:
                case InputLevelStatus.LINE_Minus20dBu:
                    return "LINE";
                case InputLevelStatus.Unknown: // .High is not existed in WS
                default:
                    return "";
            }
        }

        /// <summary>
        /// After the placeholder check, an ATT status property flagged as nonsense shows "---".
        /// Otherwise TxAttUtility formats the int value according to the display mode passed in
        /// from OtherSetting.
        /// </summary>
        private static string ATTValue(IDeviceProperty<int> property, ATTDisplayMode attDisplayMode)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }

            if (property is IAttStatusProperty && (property as IAttStatusProperty).IsNonsense) return "---";

            return TxAttUtility.ToDisplayString(property.Value, attDisplayMode);
        }

        /// <summary>
        /// The LCF value is a ushort. After the placeholder check, the overload below formats it
        /// through ToDisplayString.
        /// </summary>
        private static string LcfValue(IDeviceProperty<ushort> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return LcfValue(property.Value);
        }

        private static string LcfValue(ushort lcf)
        {
            return lcf.ToDisplayString();
        }

        private static string PhantomStatusValue(IDeviceProperty<PhantomStatus> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        private static string BatteryDisplayValue(IDeviceProperty<BatteryDisplayMode> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        private static string InternalSGValue(IDeviceProperty<InternalSG> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        private static string TXLockValue(IDeviceProperty<TXLock> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        /// <summary>
        /// Portable base unit names follow the same rule as receiver names: placeholder text first,
        /// otherwise DisplayName.
        /// </summary>
        private static string PBNameValue(IDeviceNameProperty property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.DisplayName;
        }

        private static string AesEbuLvlValue(IDeviceProperty<AesEbuLvl> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        private static string PhonesOutputValue(IDeviceProperty<HPMonitorMode> property)
        {
            var basePropertyValue = BasePropertyValue(property);
            if (basePropertyValue != null) { return basePropertyValue; }
            return property.Value.ToDisplayName();
        }

        // MARK: Properties

        private IOtherSetting OtherSetting { get; }
        #endregion
    }
}
