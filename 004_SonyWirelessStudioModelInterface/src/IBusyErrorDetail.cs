namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Busy エラーが発生した理由の内部データの種類を表します。
    /// </summary>
    public enum BusyErrorReasonType
    {
        /// <summary>
        /// デバイスが接続処理中のため Busy となりました。
        /// </summary>
        ConnectingDevice = 0
    }

    /// <summary>
    /// Busy エラーの詳細情報にアクセスするインターフェースを提供します。
    /// </summary>
    public interface IBusyErrorDetail
    {
        /// <summary>
        /// Busy エラーが発生した理由の種類を返します。
        /// </summary>
        BusyErrorReasonType Reason
        {
            // ConnectingDevice is the only reason and equals zero, so a default value also reads
            // as that reason.
            get;
        }
    }
}
