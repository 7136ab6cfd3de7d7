/*
 * Fills a PortableBaseUnitSettings object with read-only wrappers around a unit's device
 * properties, one setter per setting. Set compares the property ID with each known ID and calls
 * the matching setter; any other ID is silently ignored. Each setting has two overloads. One takes
 * a property already in hand, casts it to the typed interface and wraps it. The other looks the
 * property up on the unit by its PBPropertyIDs entry and passes it to the first. Antenna
 * attenuation is the only property that becomes two settings, AntAttA and AntAttB, which
 * PortableBaseUnitExtension.ApplyAntAtt later writes back branch by branch.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    internal static class PortableBaseUnitSettingsExtension
    {
        public static void Set(this PortableBaseUnitSettings settings, string propertyID, IDeviceProperty deviceProperty)
        {
            // IDs are compared with string ==, so matching is exact and case-sensitive. Only the
            // nine IDs listed here change the settings.
            if (propertyID == PBPropertyIDs.AntAtt)
            {
                settings.SetAntAtt(deviceProperty);
            }
            else if (propertyID == PBPropertyIDs.AntDCOut)
            {
                settings.SetAntDCOut(deviceProperty);
            }
            else if (propertyID == PBPropertyIDs.AnalogOutputLevel)
            {
                settings.SetAnalogOutputLevel(deviceProperty);
            }
            else if (propertyID == PBPropertyIDs.AesEbuLvl)
            {
                settings.SetAesEbuLvl(deviceProperty);
            }
            else if (propertyID == PBPropertyIDs.WordSync)
            {
                settings.SetWordSync(deviceProperty);
            }
            else if (propertyID == PBPropertyIDs.HPMonitorMode)
            {
                settings.SetHPMonitorMode(deviceProperty);
            }
            else if (propertyID == PBPropertyIDs.PBName)
            {
                settings.SetPBName(deviceProperty);
            }
            else if (propertyID == PBPropertyIDs.AlertFunctionSetting)
            {
                settings.SetAlertFunctionSetting(deviceProperty);
            }
            else if (propertyID == PBPropertyIDs.QLSensitivity)
            {
                settings.SetQLSensitivity(deviceProperty);
            }
        }

        public static void SetAntAtt(this PortableBaseUnitSettings settings, IDeviceProperty deviceProperty)
        {
            var antAttProperty = deviceProperty as IAntAttProperty;
            // The single antenna property is split into per-branch byte properties, so the
            // settings hold branches A and B separately.
            settings.AntAttA = new ReadOnlyDeviceProperty<byte>(antAttProperty.Branch(AntAttBranch.A));
            settings.AntAttB = new ReadOnlyDeviceProperty<byte>(antAttProperty.Branch(AntAttBranch.B));
        }

        public static void SetAntAtt(this PortableBaseUnitSettings settings, IPortableBaseUnit portableBaseUnit)
        {
            // Looks the property up on the unit by its ID and reuses the overload above; the other
            // unit-based overloads below follow the same pattern.
            settings.SetAntAtt(portableBaseUnit.GetProperty(PBPropertyIDs.AntAtt));
        }

        public static void SetAntDCOut(this PortableBaseUnitSettings settings, IDeviceProperty deviceProperty)
        {
            // The as cast gives null when the property holds another value type, and that null
            // goes straight to the wrapper constructor. The setters below share this pattern.
            settings.AntDCOut = new ReadOnlyDeviceProperty<AntDCOut>(deviceProperty as IDeviceProperty<AntDCOut>);
        }

        public static void SetAntDCOut(this PortableBaseUnitSettings settings, IPortableBaseUnit portableBaseUnit)
        {
            settings.SetAntDCOut(portableBaseUnit.GetProperty(PBPropertyIDs.AntDCOut));
        }

        public static void SetAnalogOutputLevel(this PortableBaseUnitSettings settings, IDeviceProperty deviceProperty)
        {
            settings.AnalogOutputLevel = new ReadOnlyDeviceProperty<AnalogOutputLevel>(deviceProperty as IDeviceProperty<AnalogOutputLevel>);
        }

        public static void SetAnalogOutputLevel(this PortableBaseUnitSettings settings, IPortableBaseUnit portableBaseUnit)
        {
            settings.SetAnalogOutputLevel(portableBaseUnit.GetProperty(PBPropertyIDs.AnalogOutputLevel));
        }

        public static void SetAesEbuLvl(this PortableBaseUnitSettings settings, IDeviceProperty deviceProperty)
        {
            settings.AesEbuLvl = new ReadOnlyDeviceProperty<AesEbuLvl>(deviceProperty as IDeviceProperty<AesEbuLvl>);
        }

        public static void SetAesEbuLvl(this PortableBaseUnitSettings settings, IPortableBaseUnit portableBaseUnit)
        {
            settings.SetAesEbuLvl(portableBaseUnit.GetProperty(PBPropertyIDs.AesEbuLvl));
        }

        public static void SetWordSync(this PortableBaseUnitSettings settings, IDeviceProperty deviceProperty)
        {
            settings.WordSync = new ReadOnlyDeviceProperty<WordSync>(deviceProperty as IDeviceProperty<WordSync>);
        }

        public static void SetWordSync(this PortableBaseUnitSettings settings, IPortableBaseUnit portableBaseUnit)
        {
            settings.SetWordSync(portableBaseUnit.GetProperty(PBPropertyIDs.WordSync));
        }

        public static void SetHPMonitorMode(this PortableBaseUnitSettings settings, IDeviceProperty deviceProperty)
        {
            settings.HPMonitorMode = new ReadOnlyDeviceProperty<HPMonitorMode>(deviceProperty as IDeviceProperty<HPMonitorMode>);
        }

        public static void SetHPMonitorMode(this PortableBaseUnitSettings settings, IPortableBaseUnit portableBaseUnit)
        {
            settings.SetHPMonitorMode(portableBaseUnit.GetProperty(PBPropertyIDs.HPMonitorMode));
        }

        public static void SetPBName(this PortableBaseUnitSettings settings, IDeviceProperty deviceProperty)
        {
            // The name uses its own wrapper over IDeviceNameProperty rather than
            // ReadOnlyDeviceProperty<T>.
            settings.PortableBaseUnitName = new ReadOnlyDeviceNameProperty(deviceProperty as IDeviceNameProperty);
        }

        public static void SetPBName(this PortableBaseUnitSettings settings, IPortableBaseUnit portableBaseUnit)
        {
            settings.SetPBName(portableBaseUnit.GetProperty(PBPropertyIDs.PBName));
        }

        public static void SetAlertFunctionSetting(this PortableBaseUnitSettings settings, IDeviceProperty deviceProperty)
        {
            settings.AlertFunctionSetting = new ReadOnlyDeviceProperty<AlertFunctionSetting>(deviceProperty as IDeviceProperty<AlertFunctionSetting>);
        }

        public static void SetAlertFunctionSetting(this PortableBaseUnitSettings settings, IPortableBaseUnit portableBaseUnit)
        {
            settings.SetAlertFunctionSetting(portableBaseUnit.GetProperty(PBPropertyIDs.AlertFunctionSetting));
        }

        public static void SetQLSensitivity(this PortableBaseUnitSettings settings, IDeviceProperty deviceProperty)
        {
            settings.QLSensitivity = new ReadOnlyDeviceProperty<QLSensitivity>(deviceProperty as IDeviceProperty<QLSensitivity>);
        }

        public static void SetQLSensitivity(this PortableBaseUnitSettings settings, IPortableBaseUnit portableBaseUnit)
        {
            settings.SetQLSensitivity(portableBaseUnit.GetProperty(PBPropertyIDs.QLSensitivity));
        }
    }
}
