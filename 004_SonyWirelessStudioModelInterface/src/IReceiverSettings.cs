/*
 * Exposes a receiver's settings, extending IDeviceSettings, with most settings wrapped in
 * IDeviceProperty. Per-channel settings are reached by index through ChannelSettingsAt, and
 * NumberOfChannelSettings gives the count.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IReceiverSettings : IDeviceSettings
    {
        IDeviceProperty<DestinationInfo> Destination { get; }
        /// <summary>
        /// SubFlag is a plain read-only bool, not a device property.
        /// </summary>
        bool SubFlag { get; }
        IDeviceNameProperty ReceiverName { get; }
        IDeviceProperty<DanteIDMode> DanteIDMode { get; }
        IDeviceProperty<string> DanteID { get; }
        IDeviceProperty<BandBlockInfo> BandBlock { get; }
        IDeviceProperty<BandInfo> Band { get; }
        /// <summary>
        /// Four byte-valued attenuation settings, A to D, unlike the AntAtt-typed AntAttA and
        /// AntAttB in IReceiverCommonStatus.
        /// </summary>
        IDeviceProperty<byte> AntAttA { get; }
        IDeviceProperty<byte> AntAttB { get; }
        IDeviceProperty<byte> AntAttC { get; }
        IDeviceProperty<byte> AntAttD { get; }
        IDeviceProperty<AntDCOut> AntDCOut { get; }
        IDeviceProperty<DiversitySetting> DiversitySetting { get; }
        IDeviceProperty<MonitoringMode> MonitoringMode { get; }
        IDeviceProperty<WordSync> WordSync { get; }

        IDeviceProperty<bool> DelayAdjust { get; }

        IDeviceProperty<SuboutSelect> SuboutSelect { get; }
        IDeviceProperty<AlertFunctionSetting> AlertFunctionSetting { get; }
        IDeviceProperty<QLSensitivity> QLSensitivity { get; }
        IDeviceProperty<RXSettingLock> RXSettingLock { get; }
        IDeviceProperty<OutputSwap> OutputSwap { get; }

        //Channels
        int NumberOfChannelSettings { get; }
        /// <summary>
        /// channelIndex counts channel settings, and NumberOfChannelSettings gives how many there
        /// are.
        /// </summary>
        IReceiverChannelSettings ChannelSettingsAt(int channelIndex);
    }
}
