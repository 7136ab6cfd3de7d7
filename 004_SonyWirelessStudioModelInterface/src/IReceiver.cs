/*
 * Models a receiver device whose channels are looked up by index, together with its status, its
 * command object, and typed device properties for receiver-wide settings.
 */
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IReceiver : IDevice
    {
        int NumberOfChannels { get; }
        IReceiverChannel ChannelAt(int channelIndex);
        IReceiverStatus Status { get; }
        IReceiverCommand Command { get; }
        bool IsMounted { get; }
        bool IsSpectrumScanTarget { get; }
        OutputSwapColorType OutputSwapColorType { get; }
        ISelectableDeviceProperty<DiversitySetting> DiversitySettingProperty { get; }
        IDeviceProperty<string> DanteIDProperty { get; }
        /// <summary>
        /// Unlike its neighbours, AdvancedNetworkSettingsProperty uses the non-generic
        /// IDeviceProperty.
        /// </summary>
        IDeviceProperty AdvancedNetworkSettingsProperty { get; }
        IDeviceProperty<MonitoringMode> MonitoringModeProperty { get; }
        IDeviceProperty<SuboutSelect> SuboutSelectProperty { get; }
    }
}
