/*
 * Bundles two plain integers with four setting objects. Each object is created once in the
 * constructor and exposed through a get-only property, so callers change it in place.
 */
namespace GalsaVo {
    /// <summary>
    /// 各シーン共通のセッティング
    /// </summary>
    public class DWL2Common {
        /// <summary>
        /// Starts at 0 and is only stored here; nothing in this class ties it to any list length.
        /// </summary>
        private int _LoadedItemCount;
        private DWL2CommonLoadSettingShortcut _LoadSettingShortcut;
        /// <summary>
        /// Defaults to 1, the only non-zero integer default in this class.
        /// </summary>
        private int _GPCHDisplaySetting;
        private DWL2CommonCPASetting _ChannelPlanAdviserSetting;
        private DWL2CommonSPASetting _SpectrumAnalyzerSetting;
        private DWL2CommonIPAddressRangeSetting _IPAddressRangeSetting;

        /// <summary>
        /// Every nested setting is non-null from construction on, since no setter can replace it.
        /// </summary>
        public DWL2Common() {
            _LoadedItemCount = 0;
            _LoadSettingShortcut = new DWL2CommonLoadSettingShortcut();
            _GPCHDisplaySetting = 1;
            _ChannelPlanAdviserSetting = new DWL2CommonCPASetting();
            _SpectrumAnalyzerSetting = new DWL2CommonSPASetting();
            _IPAddressRangeSetting = new DWL2CommonIPAddressRangeSetting();
        }

        public int LoadedItemCount {
            get {
                return _LoadedItemCount;
            }
            set {
                _LoadedItemCount = value;
            }
        }

        /// <summary>
        /// Get-only: the reference cannot be swapped, so code holding the object sees every later
        /// change made through this property.
        /// </summary>
        public DWL2CommonLoadSettingShortcut LoadSettingShortcut {
            get {
                return _LoadSettingShortcut;
            }
        }

        public int GPCHDisplaySetting {
            get {
                return _GPCHDisplaySetting;
            }
            set {
                _GPCHDisplaySetting = value;
            }
        }

        public DWL2CommonCPASetting ChannelPlanAdviserSetting {
            get {
                return _ChannelPlanAdviserSetting;
            }
        }

        public DWL2CommonSPASetting SpectrumAnalyzerSetting {
            get {
                return _SpectrumAnalyzerSetting;
            }
        }

        public DWL2CommonIPAddressRangeSetting IPAddressRangeSetting {
            get {
                return _IPAddressRangeSetting;
            }
        }
    }
}
