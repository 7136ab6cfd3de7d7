namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// TXの共通エラー。
    /// </summary>
    public static class TXCommonError
    {
        /// <summary>
        /// TXの共通エラーのドメイン。
        /// </summary>
        public static readonly string Domain = "TXCommonError";

        /// <summary>
        /// TXの共通エラーのコード。
        /// </summary>
        public enum Code
        {
            /// <summary>
            /// エラーなし。
            /// </summary>
            None = 0,

            /// <summary>
            /// TX-RM間が切断中。
            /// </summary>
            RMDisconnect,
        }
    }
}
