namespace Sony.WirelessStudio.Fundamental.Constants
{
    /// <summary>
    /// 固定値。
    /// </summary>
    public static class FixedValue
    {
        /// <summary>
        /// ステータスビューアの 1 ページのチャンネル数 (受信機 41 台 × 2 チャンネル)。
        /// </summary>
        public const int MaxStatusViewerChannelCount = 82;

        /// <summary>
        /// 機器の RF レベル (dBμV) から dBm を得るために引く値。
        /// </summary>
        public const int RFLeveldBmCoefficient = 113;

        /// <summary>
        /// 全チューナーを表示するページの名前。
        /// </summary>
        public const string AllTunersPageString = "All Tuners";
    }
}
