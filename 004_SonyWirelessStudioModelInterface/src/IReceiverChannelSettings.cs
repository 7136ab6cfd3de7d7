/*
 * Exposes each configurable channel setting as a typed device property, with the transmitter's
 * settings nested as an ITransmitterSettings object.
 */
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IReceiverChannelSettings
    {
        IDeviceProperty<BandInfo> Band { get; }
        IDeviceProperty<GroupInfo> Group { get; }
        IDeviceProperty<ChannelInfo> Channel { get; }
        IDeviceProperty<EncryptionMode> EncryptionMode { get; }
        IDeviceProperty<String> EncryptionPassword { get; }
        IDeviceProperty<CodecMode> CodecMode { get; }
        IDeviceProperty<AnalogOutputLevel> AnalogOutputLevel { get; }
        /// <summary>
        /// Output1Level and UnbalOutAtt are typed as int here, while the status and command
        /// interfaces use the Output1Level and UnbalOutAtt types, so values must be converted
        /// between them.
        /// </summary>
        IDeviceProperty<int> Output1Level { get; }
        IDeviceProperty<int> UnbalOutAtt { get; }
        IDeviceProperty<GroundLift> GroundLift { get; }
        IDeviceProperty<AFOutput> AFOutput { get; }
        IDeviceProperty<String> ChannelLabel { get; }
        IDeviceProperty<RMSetting> RMSetting { get; }
        ITransmitterSettings TransmitterSettings { get; }
    }
}
