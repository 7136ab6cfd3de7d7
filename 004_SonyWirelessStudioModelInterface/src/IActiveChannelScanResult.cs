namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// アクティブチャンネルスキャンの結果 API を定義します。
    /// </summary>
    public interface IActiveChannelScanResult : IChannelScanResult
    {
        /// <summary>
        /// 検出したチャンネルを取得します。
        /// </summary>
        IChannelPlanChannel Channel
        {
            // Adds the detected channel to the code, band and group inherited from
            // IChannelScanResult.
            get;
        }
    }
}
