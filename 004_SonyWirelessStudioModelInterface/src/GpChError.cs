namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// GpChに関するエラー。
    /// </summary>
    public static class GpChError
    {
        /// <summary>
        /// GpChエラーのドメイン。
        /// </summary>
        public static readonly string Domain = "GpChError";

        /// <summary>
        /// GpChエラーのコード。
        /// </summary>
        public enum Code
        {
            /// <summary>
            /// エラーなし。
            /// </summary>
            None = 0,

            /// <summary>
            /// リモートがビジーな状態。
            /// </summary>
            Busy,

            /// <summary>
            /// バンドが不整合な状態。
            /// </summary>
            BandUnmatch,

            /// <summary>
            /// グループが不整合な状態。
            /// </summary>
            GroupUnmatch,

            /// <summary>
            /// チャンネルが不整合な状態。
            /// </summary>
            ChannelUnmatch,

            /// <summary>
            /// リモートが送信機に登録されていない状態。
            /// </summary>
            UnpairedWithTransmitter,
        }
    }
}
