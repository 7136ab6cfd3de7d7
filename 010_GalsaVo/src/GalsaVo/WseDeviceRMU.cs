/*
 * Extends WseDevice with type RMU, two CPU version strings, and a common status created in the
 * constructor.
 */
namespace GalsaVo
{
    public class WseDeviceRMU : WseDevice
    {
        private string _strMainCPUVersion;
        private string _strRmCPUVersion;
        private RMUCommonStatus _commonStatus;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WseDeviceRMU()
            : base(TypeOfDevice.RMU)
        {
            // Both CPU versions start empty until assigned.
            _strMainCPUVersion = "";
            _strRmCPUVersion = "";
            _commonStatus = new RMUCommonStatus();
        }

        public string PackageVersion
        {
            // PackageVersion has no field of its own and reads and writes the base SystemVersion,
            // so setting either one changes both.
            get { return this.SystemVersion; }
            set { this.SystemVersion = value; }
        }

        /// <summary>
        /// メインCPUバージョン
        /// </summary>
        public string MainCPUVersion
        {
            set { _strMainCPUVersion = value; }
            get { return _strMainCPUVersion; }
        }

        /// <summary>
        /// ラジオコントロールCPUバージョン
        /// </summary>
        public string RmCPUVersion
        {
            set { _strRmCPUVersion = value; }
            get { return _strRmCPUVersion; }
        }

        /// <summary>
        /// RMU共通部ステータス
        /// </summary>
        public RMUCommonStatus CommonStatus
        {
            // The setter replaces the whole RMUCommonStatus object.
            set { _commonStatus = value; }
            get { return _commonStatus; }
        }
    }
}
