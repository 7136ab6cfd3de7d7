/*
 * Exposes the unit's configurable values as device property objects rather than plain values. The
 * unit name uses its own IDeviceNameProperty type.
 */
namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IPortableBaseUnitSettings : IDeviceSettings
    {
        IDeviceNameProperty PortableBaseUnitName { get; }
        /// <summary>
        /// AntAttA and AntAttB are typed as byte here, unlike the AntAtt enum used by the status
        /// and command interfaces, so a value cannot pass between them without a conversion.
        /// </summary>
        IDeviceProperty<byte> AntAttA { get; }
        IDeviceProperty<byte> AntAttB { get; }
        IDeviceProperty<AntDCOut> AntDCOut { get; }
        IDeviceProperty<AnalogOutputLevel> AnalogOutputLevel { get; }
        IDeviceProperty<AesEbuLvl> AesEbuLvl { get; }
        IDeviceProperty<WordSync> WordSync { get; }
        IDeviceProperty<HPMonitorMode> HPMonitorMode { get; }
        IDeviceProperty<AlertFunctionSetting> AlertFunctionSetting { get; }
        IDeviceProperty<byte> HPMonitorSetting { get; }
        IDeviceProperty<QLSensitivity> QLSensitivity { get; }
    }
}
