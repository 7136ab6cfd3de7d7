namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Dante Monitoring 設定機能を提供します。
    /// </summary>
    public interface IDanteMonitoringSettingProvider
    {
        /// <summary>
        /// 指定した受信機チャンネルの Dante Monitoring 設定機能を取得します。
        /// </summary>
        /// <param name="receiverChannel">対象の受信機チャンネル</param>
        /// <returns>Dante Monitoring 設定機能</returns>
        IDanteMonitoringSetting Request(IReceiverChannel receiverChannel);
    }
}
