/*
 * Groups a transmitter's settings, mostly as IDeviceProperty wrappers, plus DwtInformation
 * returned as a direct value. Unlike IReceiverSettings it does not extend IDeviceSettings.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface ITransmitterSettings
    {
        DwtInformation DwtInformation { get; }

        IDeviceProperty<TransmitterTypeInfo> TransmitterType { get; }
        IDeviceProperty<string> TransmitterName { get; }
        IDeviceProperty<PowerSave> PowerSave { get; }
        IDeviceProperty<RFPowerInfo> RFPower { get; }
        IDeviceProperty<InputLevelStatus> InputLevel { get; }
        /// <summary>
        /// Attenuation is an int property rather than a dedicated type.
        /// </summary>
        IDeviceProperty<int> AttStatus { get; }  // att
        IDeviceProperty<ushort> Lcf { get; }
        IDeviceProperty<PhantomStatus> PhantomStatus { get; }
        IDeviceProperty<InternalSG> InternalSG { get; }
        IDeviceProperty<UptimeInfo> Time { get; }
        IDeviceProperty<TXLock> Lock { get; }

        /// <summary>
        /// PowerSWState here has its own type, while IReceiverCommonStatus keeps power switch state
        /// as a byte.
        /// </summary>
        IDeviceProperty<PowerSWState> PowerSWState { get; }
        IDeviceProperty<BatteryDisplayMode> BatteryDisplay { get; }
    }
}
