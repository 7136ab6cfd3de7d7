/*
 * Builds a read-only view of a receiver's settings by wrapping its device properties and copying
 * them into a ReceiverSettings object. Make copies the receiver's plain values (IP address, model,
 * mount flag) and wraps each receiver-level property it looks up by ID. It splits the antenna
 * attenuator into four branch wrappers. It then walks every channel, passing each channel's
 * settings slot and channel object to MakeChannelSettings. The constructor fixes the receiver, so
 * one maker can fill several settings objects, and each call overwrites every property it assigns.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using RXPropertyIDs = Sony.WirelessStudio.ModelInterfaces.RXPropertyIDs;
using RFRemotePropertyIDs = Sony.WirelessStudio.ModelInterfaces.RFRemotePropertyIDs;

namespace Sony.WirelessStudio.Models
{
    internal class ReceiverSettingsMaker
    {
        public ReceiverSettingsMaker(IReceiver receiver)
        {
            // Rejecting null here lets Make and its helpers use Receiver without further checks.
            if (receiver == null) throw new ArgumentNullException("receiver");
            this.Receiver = receiver;
        }

        /// <summary>
        /// Set only by the constructor, so every Make call reads the same receiver.
        /// </summary>
        private IReceiver Receiver { get; set; }

        /// <summary>
        /// The result is always true and carries no status; failures surface only as exceptions.
        /// receiverSettings must be non-null, and ChannelSettingsAt must return a slot for every
        /// index below the receiver's channel count.
        /// </summary>
        public bool Make(ReceiverSettings receiverSettings)
        {
            receiverSettings.IPAddress = Receiver.IPAddress;
            receiverSettings.DeviceModel = Receiver.Model;
            // Each lookup is cast with as, so a property that is absent or has another type
            // reaches its wrapper as null rather than throwing here.
            receiverSettings.Destination = new ReadOnlyDeviceProperty<DestinationInfo>(Receiver.GetProperty(RXPropertyIDs.Destination) as IDeviceProperty<DestinationInfo>);
            // SubFlag is a plain bool copied from IsMounted, not a wrapped property.
            receiverSettings.SubFlag = Receiver.IsMounted;
            receiverSettings.ReceiverName = new ReadOnlyDeviceNameProperty(Receiver.GetProperty(RXPropertyIDs.ReceiverName) as IDeviceNameProperty);
            receiverSettings.DanteIDMode = new ReadOnlyDeviceProperty<DanteIDMode>(Receiver.GetProperty(RXPropertyIDs.DanteIDMode) as IDeviceProperty<DanteIDMode>);
            receiverSettings.DanteID = new ReadOnlyDeviceProperty<String>(Receiver.GetProperty(RXPropertyIDs.DanteID) as IDeviceProperty<String>);
            receiverSettings.BandBlock = new ReadOnlyDeviceProperty<BandBlockInfo>(Receiver.GetProperty(RXPropertyIDs.BandBlock) as IDeviceProperty<BandBlockInfo>);
            // The receiver-level Band uses the UtilityBand ID, while each channel's Band uses
            // ReceiverBand.
            receiverSettings.Band = new ReadOnlyDeviceProperty<BandInfo>(Receiver.GetProperty(RXPropertyIDs.UtilityBand) as IDeviceProperty<BandInfo>);
            // This property is dereferenced directly below. The receiver must expose an
            // IAntAttProperty under AntAtt, or the first Branch call throws
            // NullReferenceException.
            var antAtt = Receiver.GetProperty(RXPropertyIDs.AntAtt) as IAntAttProperty;
            receiverSettings.AntAttA = new ReadOnlyAntAttBranchProperty(antAtt.Branch(AntAttBranch.A) as IAntAttBranchProperty);
            receiverSettings.AntAttB = new ReadOnlyAntAttBranchProperty(antAtt.Branch(AntAttBranch.B) as IAntAttBranchProperty);
            receiverSettings.AntAttC = new ReadOnlyAntAttBranchProperty(antAtt.Branch(AntAttBranch.C) as IAntAttBranchProperty);
            receiverSettings.AntAttD = new ReadOnlyAntAttBranchProperty(antAtt.Branch(AntAttBranch.D) as IAntAttBranchProperty);
            receiverSettings.AntDCOut = new ReadOnlyDeviceProperty<AntDCOut>(Receiver.GetProperty(RXPropertyIDs.AntDCOut) as IDeviceProperty<AntDCOut>);
            receiverSettings.DiversitySetting = new ReadOnlyDeviceProperty<DiversitySetting>(Receiver.GetProperty(RXPropertyIDs.DiversitySetting) as IDeviceProperty<DiversitySetting>);
            receiverSettings.MonitoringMode = new ReadOnlyDeviceProperty<MonitoringMode>(Receiver.GetProperty(RXPropertyIDs.MonitoringMode) as IDeviceProperty<MonitoringMode>);
            receiverSettings.WordSync = new ReadOnlyDeviceProperty<WordSync>(Receiver.GetProperty(RXPropertyIDs.WordSync) as IDeviceProperty<WordSync>);
            receiverSettings.DelayAdjust = new ReadOnlyDeviceProperty<bool>(Receiver.GetProperty(RXPropertyIDs.DelayAdjust) as IDeviceProperty<bool>);
            receiverSettings.SuboutSelect = new ReadOnlyDeviceProperty<SuboutSelect>(Receiver.GetProperty(RXPropertyIDs.SuboutSelect) as IDeviceProperty<SuboutSelect>);
            receiverSettings.AlertFunctionSetting = new ReadOnlyDeviceProperty<AlertFunctionSetting>(Receiver.GetProperty(RXPropertyIDs.AlertFunctionSetting) as IDeviceProperty<AlertFunctionSetting>);
            receiverSettings.QLSensitivity = new ReadOnlyDeviceProperty<QLSensitivity>(Receiver.GetProperty(RXPropertyIDs.QLSensitivity) as IDeviceProperty<QLSensitivity>);
            receiverSettings.RXSettingLock = new ReadOnlyDeviceProperty<RXSettingLock>(Receiver.GetProperty(RXPropertyIDs.RXSettingLock) as IDeviceProperty<RXSettingLock>);
            receiverSettings.OutputSwap = new ReadOnlyDeviceProperty<OutputSwap>(Receiver.GetProperty(RXPropertyIDs.OutputSwap) as IDeviceProperty<OutputSwap>);
            // The channel count is read once before the loop. With two channels, indices 0 and 1
            // are filled. With zero channels, no channel settings are touched. The helper's return
            // value is ignored.
            for (int i = 0, num = Receiver.NumberOfChannels; i < num; ++i)
            {
                MakeChannelSettings(receiverSettings.ChannelSettingsAt(i), Receiver.ChannelAt(i));
            }
            return true;
        }

        /// <summary>
        /// Follows the same wrap-by-ID pattern for one channel and splits composite properties into
        /// separate wrappers. The result is always true.
        /// </summary>
        private static bool MakeChannelSettings(ReceiverChannelSettings receiverChannelSettings, IReceiverChannel receiverChannel)
        {
            receiverChannelSettings.Band = new ReadOnlyDeviceProperty<BandInfo>(receiverChannel.GetProperty(RXPropertyIDs.ReceiverBand) as IDeviceProperty<BandInfo>);
            // Group and channel come from one composite property. It must be an
            // IGroupAndChannelProperty, because its members are read without a null check.
            var groupAndChannelProperty = receiverChannel.GetProperty(RXPropertyIDs.GroupAndChannel) as IGroupAndChannelProperty;
            receiverChannelSettings.Group = new ReadOnlyDeviceProperty<GroupInfo>(groupAndChannelProperty.Group as IDeviceProperty<GroupInfo>);
            receiverChannelSettings.Channel = new ReadOnlyDeviceProperty<ChannelInfo>(groupAndChannelProperty.Channel as IDeviceProperty<ChannelInfo>);
            var encryptionProperty = receiverChannel.GetProperty(RXPropertyIDs.Encryption) as IEncryptionProperty;
            // The same encryption object supplies the mode, through a cast, and the password
            // below.
            receiverChannelSettings.EncryptionMode = new ReadOnlyDeviceProperty<EncryptionMode>(encryptionProperty as IDeviceProperty<EncryptionMode>);
            // The password wrapper is built from the encryption property's enabled, no-function
            // and no-data flags, so it reports the same availability as the mode.
            receiverChannelSettings.EncryptionPassword = new ReadOnlyDeviceProperty<string>(encryptionProperty.IsEnabled, encryptionProperty.IsNoFunction, encryptionProperty.IsNoData, encryptionProperty.Password);
            receiverChannelSettings.CodecMode = new ReadOnlyDeviceProperty<CodecMode>(receiverChannel.GetProperty(RXPropertyIDs.CodecMode) as IDeviceProperty<CodecMode>);
            receiverChannelSettings.AnalogOutputLevel = new ReadOnlyDeviceProperty<AnalogOutputLevel>(receiverChannel.GetProperty(RXPropertyIDs.AnalogOutputLevel) as IDeviceProperty<AnalogOutputLevel>);
            receiverChannelSettings.Output1Level = new ReadOnlyDeviceProperty<int>(receiverChannel.GetProperty(RXPropertyIDs.Output1Level) as IDeviceProperty<int>);
            receiverChannelSettings.UnbalOutAtt = new ReadOnlyDeviceProperty<int>(receiverChannel.GetProperty(RXPropertyIDs.UnbalOutAtt) as IDeviceProperty<int>);
            receiverChannelSettings.GroundLift = new ReadOnlyDeviceProperty<GroundLift>(receiverChannel.GetProperty(RXPropertyIDs.GroundLift) as IDeviceProperty<GroundLift>);
            receiverChannelSettings.AFOutput = new ReadOnlyDeviceProperty<AFOutput>(receiverChannel.GetProperty(RXPropertyIDs.AFOutput) as IDeviceProperty<AFOutput>);
            // The label comes from a dedicated property on the channel, not from a GetProperty
            // lookup.
            receiverChannelSettings.ChannelLabel = new ReadOnlyDeviceProperty<string>(receiverChannel.ChannelLabelProperty);
            // The RF remote property holds a bool and must be present, because its members are
            // read directly.
            var rfRemoteProperty = receiverChannel.GetProperty(RFRemotePropertyIDs.RFRemote) as IDeviceProperty<bool>;
            // The bool is mapped to the enum at this call: true becomes RMSetting.On and false
            // becomes RMSetting.Off. The three state flags are copied alongside it.
            receiverChannelSettings.RMSetting = new ReadOnlyDeviceProperty<RMSetting>(
                rfRemoteProperty.IsEnabled,
                rfRemoteProperty.IsNoFunction,
                rfRemoteProperty.IsNoData,
                rfRemoteProperty.Value ? RMSetting.On : RMSetting.Off
            );

            return true;
        }
    }
}
