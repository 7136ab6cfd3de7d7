/*
 * Maps one receiver property ID to the matching field of a ReceiverSettings object and wraps the
 * live property in a read-only view. Set compares the ID against the RXPropertyIDs constants in
 * turn and acts only on the first match. The attenuation ID is passed on to SetAntAtt, which fills
 * four branch fields from one property. Every other wrapper receives the property cast with as to
 * the interface its field expects.
 */
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Copies live receiver properties into a settings snapshot as read-only wrappers, one setter
    /// per property ID, as ReceiverSettingsMaker does for the whole receiver.
    /// </summary>
    internal static class ReceiverSettingsExtension
    {
        /// <summary>
        /// IDs not listed here are ignored without error.
        /// </summary>
        public static void Set(this ReceiverSettings settings, string propertyID, IDeviceProperty deviceProperty)
        {
            // The IDs are compared with string equality, which is ordinal and case-sensitive, so
            // an ID must match a constant exactly.
            if (propertyID == RXPropertyIDs.AntAtt)
            {
                // Attenuation has no single field; it fills the four fields AntAttA to AntAttD
                // instead.
                settings.SetAntAtt(deviceProperty);
            }
            else if (propertyID == RXPropertyIDs.Destination)
            {
                // If the property does not implement the expected interface, as yields null, and
                // that null is what the wrapper receives. The same holds for each branch below.
                settings.Destination = new ReadOnlyDeviceProperty<DestinationInfo>(deviceProperty as IDeviceProperty<DestinationInfo>);
            }
            else if (propertyID == RXPropertyIDs.ReceiverName)
            {
                settings.ReceiverName = new ReadOnlyDeviceNameProperty(deviceProperty as IDeviceNameProperty);
            }
            else if (propertyID == RXPropertyIDs.DanteIDMode)
            {
                settings.DanteIDMode = new ReadOnlyDeviceProperty<DanteIDMode>(deviceProperty as IDeviceProperty<DanteIDMode>);
            }
            else if (propertyID == RXPropertyIDs.DanteID)
            {
                settings.DanteID = new ReadOnlyDeviceProperty<string>(deviceProperty as IDeviceProperty<string>);
            }
            else if (propertyID == RXPropertyIDs.BandBlock)
            {
                settings.BandBlock = new ReadOnlyDeviceProperty<BandBlockInfo>(deviceProperty as IDeviceProperty<BandBlockInfo>);
            }
            else if (propertyID == RXPropertyIDs.UtilityBand)
            {
                // The utility band ID fills the Band field.
                settings.Band = new ReadOnlyDeviceProperty<BandInfo>(deviceProperty as IDeviceProperty<BandInfo>);
            }
            else if (propertyID == RXPropertyIDs.AntDCOut)
            {
                settings.AntDCOut = new ReadOnlyDeviceProperty<AntDCOut>(deviceProperty as IDeviceProperty<AntDCOut>);
            }
            else if (propertyID == RXPropertyIDs.DiversitySetting)
            {
                settings.DiversitySetting = new ReadOnlyDeviceProperty<DiversitySetting>(deviceProperty as IDeviceProperty<DiversitySetting>);
            }
            else if (propertyID == RXPropertyIDs.MonitoringMode)
            {
                settings.MonitoringMode = new ReadOnlyDeviceProperty<MonitoringMode>(deviceProperty as IDeviceProperty<MonitoringMode>);
            }
            else if (propertyID == RXPropertyIDs.WordSync)
            {
                settings.WordSync = new ReadOnlyDeviceProperty<WordSync>(deviceProperty as IDeviceProperty<WordSync>);
            }
            else if (propertyID == RXPropertyIDs.DelayAdjust)
            {
                // Delay adjust is an on/off setting, so it is wrapped as a bool property.
                settings.DelayAdjust = new ReadOnlyDeviceProperty<bool>(deviceProperty as IDeviceProperty<bool>);
            }
            else if (propertyID == RXPropertyIDs.SuboutSelect)
            {
                settings.SuboutSelect = new ReadOnlyDeviceProperty<SuboutSelect>(deviceProperty as IDeviceProperty<SuboutSelect>);
            }
            else if (propertyID == RXPropertyIDs.AlertFunctionSetting)
            {
                settings.AlertFunctionSetting = new ReadOnlyDeviceProperty<AlertFunctionSetting>(deviceProperty as IDeviceProperty<AlertFunctionSetting>);
            }
            else if (propertyID == RXPropertyIDs.QLSensitivity)
            {
                settings.QLSensitivity = new ReadOnlyDeviceProperty<QLSensitivity>(deviceProperty as IDeviceProperty<QLSensitivity>);
            }
            else if (propertyID == RXPropertyIDs.RXSettingLock)
            {
                settings.RXSettingLock = new ReadOnlyDeviceProperty<RXSettingLock>(deviceProperty as IDeviceProperty<RXSettingLock>);
            }
            else if (propertyID == RXPropertyIDs.OutputSwap)
            {
                settings.OutputSwap = new ReadOnlyDeviceProperty<OutputSwap>(deviceProperty as IDeviceProperty<OutputSwap>);
            }
        }

        /// <summary>
        /// All four branches are wrapped from the one attenuation property.
        /// </summary>
        public static void SetAntAtt(this ReceiverSettings settings, IDeviceProperty deviceProperty)
        {
            var antAtt = deviceProperty as IAntAttProperty;
            // All four branches are read from the same attenuation object, so the four fields wrap
            // views of one property.
            settings.AntAttA = new ReadOnlyAntAttBranchProperty(antAtt.Branch(AntAttBranch.A) as IAntAttBranchProperty);
            settings.AntAttB = new ReadOnlyAntAttBranchProperty(antAtt.Branch(AntAttBranch.B) as IAntAttBranchProperty);
            settings.AntAttC = new ReadOnlyAntAttBranchProperty(antAtt.Branch(AntAttBranch.C) as IAntAttBranchProperty);
            settings.AntAttD = new ReadOnlyAntAttBranchProperty(antAtt.Branch(AntAttBranch.D) as IAntAttBranchProperty);
        }
    }
}
