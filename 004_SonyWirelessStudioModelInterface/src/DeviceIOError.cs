namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// デバイスI/Oに関するエラー。
    /// </summary>
    public static class DeviceIOError
    {
        /// <summary>
        /// デバイスI/Oエラーのドメイン。
        /// </summary>
        public static readonly string Domain = "DeviceIOError";

        /// <summary>
        /// デバイスI/Oエラーのコード。
        /// </summary>
        public enum Code
        {
            /// <summary>
            /// エラーなし。
            /// </summary>
            None = 0,

            /// <summary>
            /// 不特定のエラー。
            /// </summary>
            UnspecifiedError,

            /// <summary>
            /// デバイスに制御が受け入れられない。
            /// </summary>
            Nak,
        }
    }
}
