namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// <see cref="IEncryptionSecureKeyChange.ErrorOccurred"/>により
    /// 発行される<see cref="IError"/>オブジェクトの値を保持する。
    /// </summary>
    public class ErrorOccurredEventArgs
    {
        /// <summary>
        /// <see cref="ErrorOccurredEventArgs"/>を初期化する。
        /// </summary>
        /// <param name="error"><see cref="Error"/>の初期値。</param>
        public ErrorOccurredEventArgs(IError error)
        {
            // The error is stored without a null check, so handlers should not assume Error is
            // non-null.
            Error = error;
        }

        /// <summary>
        /// エラーを取得する。
        /// </summary>
        public IError Error { get; }
    }
}
