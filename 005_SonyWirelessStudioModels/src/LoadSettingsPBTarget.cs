/*
 * Load target for a portable base unit. It names that unit's device info as its only dependency
 * and builds the PB load process from the settings, the device and its prepare result.
 */
namespace Sony.WirelessStudio.Models
{
    using System;
    using System.Collections.Generic;

    using Sony.WirelessStudio.ModelInterfaces;

    internal class LoadSettingsPBTarget : LoadSettingsTarget
    {
        public LoadSettingsPBTarget(IPortableBaseUnitSettings settings, LoadSettingsDeviceInfo pbDeviceInfo) : base(LoadSettingsTargetType.PB)
        {
            if (settings == null)
            {
                throw new ArgumentNullException("settings");
            }
            if (pbDeviceInfo == null)
            {
                throw new ArgumentNullException("pbDeviceInfo");
            }
            this.PBDeviceInfo = pbDeviceInfo;
            this.Settings = settings;
        }

        private LoadSettingsDeviceInfo PBDeviceInfo { get; }
        
        private IPortableBaseUnitSettings Settings { get; }

        internal override IEnumerable<LoadSettingsDeviceInfo> GetDependentDeviceInfos()
        {
            return new[] { this.PBDeviceInfo };
        }

        internal override ILoadSettingsLoadProcess CreateLoadProcess()
        {
            // The device is cast to IPortableBaseUnit and the prepare result to
            // LoadSettingsPBPrepareResult. Either cast yields null unless the device info is
            // PB-typed, such as LoadSettingsPBDeviceInfo.
            return new LoadSettingsLoadPBProcess(this.PBDeviceInfo.Device as IPortableBaseUnit, this.Settings, this.PBDeviceInfo.PrepareResult as LoadSettingsPBPrepareResult);
        }
    }
}
