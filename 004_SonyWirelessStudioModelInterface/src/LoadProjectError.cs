namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// ロードプロジェクトに関するエラー。
    /// </summary>
    public static class LoadProjectError
    {
        /// <summary>
        /// プロジェクトのロードエラーのドメイン。
        /// </summary>
        public static readonly string Domain = "LoadProjectError";

        /// <summary>
        /// プロジェクトのロードエラーのコード。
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
            /// 対応していない拡張子。
            /// </summary>
            InvalidFileExtension,

            /// <summary>
            /// 対応していないファイル形式。
            /// </summary>
            InvalidFileFormat,

            /// <summary>
            /// 指定されたファイルのCPAのリージョンが異なる。
            /// </summary>
            CPARegionError,

            /// <summary>
            /// 指定されたファイルのSPAのリージョンが異なる。
            /// </summary>
            SPARegionError,
        }
    }
}
