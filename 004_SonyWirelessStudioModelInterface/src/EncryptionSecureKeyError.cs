namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// 暗号化に関するエラー。
    /// </summary>
    public static class EncryptionSecureKeyError
    {
        /// <summary>
        /// 暗号化エラーのドメイン。
        /// </summary>
        public static readonly string Domain = "EncryptionSecureKeyError";

        /// <summary>
        /// 暗号化エラーのコード。
        /// </summary>
        public enum Code
        {
            /// <summary>
            /// エラーなし。
            /// </summary>
            None = 0,

            /// <summary>
            /// エンクリプションをSecureKeyにしていない。
            /// </summary>
            SetTXToSecureKey,
        }
    }
}
