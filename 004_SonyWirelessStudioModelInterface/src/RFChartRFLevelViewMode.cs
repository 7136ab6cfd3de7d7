namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// RFChart上にPower RF Levelを表示する方法
    /// </summary>
    public enum RFChartRFLevelViewMode
    {
        /// <summary>
        /// 概要にて1画面に表示する。
        /// </summary>
        Overview,

        /// <summary>
        /// 1秒毎にて1画面に表示する。CH毎のMaxのRF Levelで表示。
        /// </summary>
        DetailIndividualMax,

        /// <summary>
        /// 1秒毎にて1画面に表示する。CH毎のMinのRF Levelで表示。
        /// </summary>
        DetailIndividualMin,
    }
}
