/*
 * Copies a portable base unit's current settings into a PortableBaseUnitSettings, turning each
 * live device property into a read-only snapshot. The unit is fixed at construction. Make looks up
 * each property by its ID, casts it to the expected interface and wraps it, so later changes on
 * the unit do not reach the filled settings.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    class PortableBaseUnitSettingsMaker
    {
        public PortableBaseUnitSettingsMaker(IPortableBaseUnit portableBaseUnit)
        {
            if (portableBaseUnit == null)
            {
                throw new ArgumentNullException("portableBaseUnit");
            }

            this.PortableBaseUnit = portableBaseUnit;
        }

        IPortableBaseUnit PortableBaseUnit { get; }

        public bool Make(PortableBaseUnitSettings pbSettings)
        {
            pbSettings.DeviceModel = this.PortableBaseUnit.Model;
            pbSettings.IPAddress = this.PortableBaseUnit.IPAddress;
            // If the lookup returns null or a different type, the as cast gives null and the
            // wrapper constructor throws ArgumentNullException. Make then stops partway, with the
            // earlier slots already filled.
            pbSettings.PortableBaseUnitName = new ReadOnlyDeviceNameProperty(this.PortableBaseUnit.GetProperty(PBPropertyIDs.PBName) as IDeviceNameProperty);

            var antAttr = this.PortableBaseUnit.GetProperty(PBPropertyIDs.AntAtt) as IAntAttProperty;
            // The assert only acts in debug builds; in a release build a null here fails at the
            // Branch call below with NullReferenceException.
            System.Diagnostics.Debug.Assert(antAttr != null);

            // Both branches come from the one attenuation property, and each becomes its own byte
            // snapshot.
            pbSettings.AntAttA = new ReadOnlyDeviceProperty<byte>(antAttr.Branch(AntAttBranch.A));
            pbSettings.AntAttB = new ReadOnlyDeviceProperty<byte>(antAttr.Branch(AntAttBranch.B));

            pbSettings.AntDCOut = new ReadOnlyDeviceProperty<AntDCOut>(this.PortableBaseUnit.GetProperty(PBPropertyIDs.AntDCOut) as  IDeviceProperty<AntDCOut>);

            pbSettings.AnalogOutputLevel = new ReadOnlyDeviceProperty<AnalogOutputLevel>(this.PortableBaseUnit.GetProperty(PBPropertyIDs.AnalogOutputLevel) as IDeviceProperty<AnalogOutputLevel>);

            pbSettings.AesEbuLvl = new ReadOnlyDeviceProperty<AesEbuLvl>(this.PortableBaseUnit.GetProperty(PBPropertyIDs.AesEbuLvl) as IDeviceProperty<AesEbuLvl>);

            pbSettings.WordSync = new ReadOnlyDeviceProperty<WordSync>(this.PortableBaseUnit.GetProperty(PBPropertyIDs.WordSync) as IDeviceProperty<WordSync>);

            pbSettings.HPMonitorMode = new ReadOnlyDeviceProperty<HPMonitorMode>(this.PortableBaseUnit.GetProperty(PBPropertyIDs.HPMonitorMode) as IDeviceProperty<HPMonitorMode>);

            pbSettings.AlertFunctionSetting = new ReadOnlyDeviceProperty<AlertFunctionSetting>(this.PortableBaseUnit.GetProperty(PBPropertyIDs.AlertFunctionSetting) as IDeviceProperty<AlertFunctionSetting>);

            pbSettings.HPMonitorSetting = new ReadOnlyDeviceProperty<Byte>(this.PortableBaseUnit.GetProperty(PBPropertyIDs.HPMonitorSetting) as IDeviceProperty<Byte>);

            pbSettings.QLSensitivity = new ReadOnlyDeviceProperty<QLSensitivity>(this.PortableBaseUnit.GetProperty(PBPropertyIDs.QLSensitivity) as IDeviceProperty<QLSensitivity>);

            // True is the only result returned; every failure above leaves by exception instead.
            return true;
        }
    }
}
