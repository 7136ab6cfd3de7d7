namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// デバイスに関するエラー。
    /// </summary>
    public static class DeviceError
    {
        /// <summary>
        /// デバイスエラーのドメイン。
        /// </summary>
        public static readonly string Domain = "DeviceError";

        /// <summary>
        /// デバイスエラーのコード。
        /// </summary>
        public enum Code
        {
            /// <summary>
            /// エラーなし。
            /// </summary>
            None = 0,

            /// <summary>
            /// リージョンに対応していない。
            /// </summary>
            RegionError,

            /// <summary>
            /// 対応していないバージョン。
            /// </summary>
            UnsupportedVersion,
        }
    }
}
