namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// チャンネルプランのチャンネルを表すインターフェースです。
    /// </summary>
    public interface IChannelPlanChannel : IChannelPlanData
    {
        /// <summary>
        /// チャンネルインデックスを取得します。
        /// </summary>
        ushort Index
        {
            // A ushort index and a double frequency, matching the ChannelIndex and Frequency
            // columns of IChannelPlanItem.
            get;
        }

        /// <summary>
        /// 周波数を取得します。
        /// </summary>
        double Frequency
        {
            get;
        }
    }
}
