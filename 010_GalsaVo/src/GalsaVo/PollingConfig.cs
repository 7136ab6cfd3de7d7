namespace GalsaVo
{
    /// <summary>
    /// すべてのデバイスに共通するポーリング制御パラメータです。
    /// </summary>
    public class PollingConfig
    {
        /// <summary>
        /// There is one settings object per device family. The getters return these same instances,
        /// so changes made through a getter persist here.
        /// </summary>
        DevicePollingSetting _DWR;
        DevicePollingSetting _RMU;
        DevicePollingSetting _PB;
        DevicePollingSetting _BC;

        /// <summary>
        /// コンストラクター。
        /// </summary>
        public PollingConfig()
        {
			_DWR = new DevicePollingSetting(50);	// DWR の従来バージョンのポーリング時間との互換性がここで担保されるため、変更しないこと (値を変更する場合、DWR のポーリング時間を更新しなければならない)
			_RMU = new DevicePollingSetting(3000);	// RMU の従来バージョンのポーリング時間との互換性がここで担保されるため、変更しないこと (値を変更する場合、RMU のポーリング時間を更新しなければならない)
			// PB and BC take the parameterless defaults, with a status interval of 1000.
			_PB = new DevicePollingSetting();
            _BC = new DevicePollingSetting();
        }

        /// <summary>
        /// DWR100を接続したシステムでのポーリング間隔。
        /// </summary>
        public DevicePollingSetting DWR
        {
            get{ return _DWR; }
        }
        /// <summary>
        /// URX910もしくはURX821を接続したシステムでのポーリング間隔。
        /// </summary>
        public DevicePollingSetting RMU
        {
            get{ return _RMU; }
        }
        /// <summary>
        /// PB500を接続したシステムでのポーリング間隔。
        /// </summary>
        public DevicePollingSetting PB
        {
            get{ return _PB; }
        }
        /// <summary>
        /// BC100を接続したシステムでのポーリング間隔。
        /// </summary>
        public DevicePollingSetting BC
        {
            get{ return _BC; }
        }
    }
}
