namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// チャンネルプランのバンドを表すインターフェースです。
    /// </summary>
    public interface IChannelPlanBand : IChannelPlanData
    {
        /// <summary>
        /// バンドコードを取得します。
        /// </summary>
        BandCode Code
        {
            // Typed as BandCode, the same type the BandCode filter on IChannelPlanQuery uses.
            get;
        }
    }
}
