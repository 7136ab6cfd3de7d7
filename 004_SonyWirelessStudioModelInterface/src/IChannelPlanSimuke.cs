namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// チャンネルプランの仕向けを表すインターフェースです。
    /// </summary>
    public interface IChannelPlanSimuke : IChannelPlanData
    {
        /// <summary>
        /// 仕向けコードを取得します。
        /// </summary>
        DestinationCode Code
        {
            // Typed as DestinationCode, the type IChannelPlanQuery filters the simuke on.
            get;
        }
    }
}
