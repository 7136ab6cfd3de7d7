namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// クリプションのプロパティをAES-256へ変更するときに使用する変更オプションを定義する。
    /// </summary>
    public class ChangeEncryptionToAes256Option
    {
        /// <summary>
        /// <see cref="ChangeEncryptionToAes256Option"/>を初期化する。
        /// </summary>
        /// <param name="checkRMVersionEnabled">RMバージョンチェック有効/無効。ティーチングアプリで使用する。default: <see langword="true"/></param>
        public ChangeEncryptionToAes256Option(bool checkRMVersionEnabled = true)
        {
            // The default true keeps the version check on unless a caller turns it off explicitly.
            CheckRMVersionEnabled = checkRMVersionEnabled;
        }

        /// <summary>
        /// RMバージョンチェック有効/無効を取得する。
        /// </summary>
        public bool CheckRMVersionEnabled { get; }
    }
}
