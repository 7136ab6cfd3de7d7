/*
 * Wraps one portable base unit in a set of per-setting data sources for its property view. Every
 * source is built from the same unit and then given the same SettingLockSource, so they all follow
 * one lock state. Cleanup releases each source and then the base class.
 */
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.ViewModels.DataSources;
using Sony.WirelessStudio.ViewModels.Utilities;

namespace Sony.WirelessStudio.ViewModels
{
    public class PropertyPBConfigurationViewModel : ViewModelBase
    {
        /// <summary>
        /// Both arguments are required. A null argument throws before any source is created.
        /// </summary>
        public PropertyPBConfigurationViewModel(IPortableBaseUnit portableBaseUnit, SettingLockSource settingLockSource)
        {
            if (portableBaseUnit == null) { throw new System.ArgumentNullException(nameof(portableBaseUnit)); }
            if (settingLockSource == null) { throw new System.ArgumentNullException(nameof(settingLockSource)); }

            PortableBaseUnit = portableBaseUnit;
            SettingLockSource = settingLockSource;
            PBModelSource = new PropertyDeviceModelSource(portableBaseUnit);
            PBNameSource = new PBNameSource(portableBaseUnit);
            // The two antenna attenuation sources differ only in the branch they are bound to.
            PBAntAttASource = new AntAttSource(AntAttBranch.A, portableBaseUnit);
            PBAntAttBSource = new AntAttSource(AntAttBranch.B, portableBaseUnit);
            PBAntDCOutSource = new AntDCOutSource(portableBaseUnit);
            PBAnalogOutputLevelSource = new AnalogOutputLevelSource(portableBaseUnit);
            PBAesEbuLvlSource = new AesEbuLvlSource(portableBaseUnit);
            PBWordSyncSource = new WordSyncItemsSource(portableBaseUnit);
            PBHPMonitorModeSource = new HPMonitorModeSource(portableBaseUnit);
            PBAlertFunction = new AlertFunctionSettingSource(portableBaseUnit);
            QLSensitivitySource = new QLSensitivitySource(portableBaseUnit);

            SettingLockSource = settingLockSource;
            // Each source must get the shared lock object. If a source is added without this
            // assignment, it will not take part in the common setting-lock state.
            PBModelSource.SettingLock = settingLockSource;
            PBNameSource.SettingLock = settingLockSource;
            PBAntAttASource.SettingLock = settingLockSource;
            PBAntAttBSource.SettingLock = settingLockSource;
            PBAntDCOutSource.SettingLock = settingLockSource;
            PBAnalogOutputLevelSource.SettingLock = settingLockSource;
            PBAesEbuLvlSource.SettingLock = settingLockSource;
            PBWordSyncSource.SettingLock = settingLockSource;
            PBHPMonitorModeSource.SettingLock = settingLockSource;
            PBAlertFunction.SettingLock = settingLockSource;
            QLSensitivitySource.SettingLock = settingLockSource;
        }

        private IPortableBaseUnit PortableBaseUnit { get; }
        public SettingLockSource SettingLockSource { get; }
        /// <summary>
        /// These properties have public setters, but Cleanup calls each one without a null check.
        /// Anything assigned here must be non-null by the time Cleanup runs, or Cleanup will throw
        /// a NullReferenceException.
        /// </summary>
        public PropertyDeviceModelSource PBModelSource { get; set; }
        public PBNameSource PBNameSource { get; set; }
        public AntAttSource PBAntAttASource { get; set; }
        public AntAttSource PBAntAttBSource { get; set; }
        public AntDCOutSource PBAntDCOutSource { get; set; }
        public AnalogOutputLevelSource PBAnalogOutputLevelSource { get; set; }
        public AesEbuLvlSource PBAesEbuLvlSource { get; set; }
        public WordSyncItemsSource PBWordSyncSource { get; set; }
        public HPMonitorModeSource PBHPMonitorModeSource { get; set; }
        public AlertFunctionSettingSource PBAlertFunction { get; set; }
        public QLSensitivitySource QLSensitivitySource { get; }

        /// <summary>
        /// Sources are released in the same order they were constructed, and base.Cleanup runs
        /// last, after every child.
        /// </summary>
        public override void Cleanup()
        {
            PBModelSource.Cleanup();
            PBNameSource.Cleanup();
            PBAntAttASource.Cleanup();
            PBAntAttBSource.Cleanup();
            PBAntDCOutSource.Cleanup();
            PBAnalogOutputLevelSource.Cleanup();
            PBAesEbuLvlSource.Cleanup();
            PBWordSyncSource.Cleanup();
            PBHPMonitorModeSource.Cleanup();
            PBAlertFunction.Cleanup();
            QLSensitivitySource.Cleanup();
            base.Cleanup();
        }
    }
}
