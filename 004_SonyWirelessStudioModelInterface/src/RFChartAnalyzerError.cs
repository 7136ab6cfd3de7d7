namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// RFチャートに関するエラー。
    /// </summary>
    public static class RFChartAnalyzerError
    {
        /// <summary>
        /// RFチャートエラーのドメイン。
        /// </summary>
        public static readonly string Domain = "RFChartAnalyzerError";

        /// <summary>
        /// RFチャートエラーのコード。
        /// </summary>
        public enum Code
        {
            /// <summary>
            /// エラーなし。
            /// </summary>
            None = 0,

            /// <summary>
            /// オープンエラー。
            /// </summary>
            OpenError,

            /// <summary>
            /// 同時に開くファイルの上限数の超過。
            /// </summary>
            OpenFilesUpperLimitOver,

            /// <summary>
            /// 同じファイルを開こうとした。
            /// </summary>
            FileAlreadyLoaded,
        }
    }
}
