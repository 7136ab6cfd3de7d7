namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;

    /// <summary>
    /// RFChart用のデータを提供する、IRFChartDataSourceです。
    /// TransmitterSearchを含むModes用のScopeのGraphを表示するのが主な使用用途です。
    /// </summary>
    internal interface IRFChartGrapherDataSource : IRFChartDataSource
    {
        /// <summary>
        /// raspi の delayadjust_connection_changed_event で呼ばれることを想定している interface です
        /// </summary>
        void Reset(RFChartTime captureBaseTime);
    }
}
