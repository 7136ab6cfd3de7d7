namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// CPA Graph 表示の定数情報です。
    /// </summary>
    public static class CPAGraphConstants
    {
        /// <summary>
        /// ガードバンド index はアクティブ TV 情報
        /// </summary>
        public const int GUARDBAND_INDEX_ACTIVE_TV = 0;

        /// <summary>
        /// ガードバンド index はその他無線機情報
        /// </summary>
        public const int GUARDBAND_INDEX_OTHER_WIRELESS = 1;

        /// <summary>
        /// ガードバンド index は周波数スペクトル情報
        /// </summary>
        public const int GUARDBAND_INDEX_DETECTED_SPECTRUM = 2;

        /// <summary>
        /// 無効な周波数の場合は -1.7976931348623157E+308
        /// </summary>
        public const double InvalidFrequency = -1.7976931348623157E+308;
    }
}
