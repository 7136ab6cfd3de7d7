namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// <see cref="ScanMode"/>が<see cref="ScanMode.Wide"/>のスキャン結果として、
    /// チャンネルプランのチャンネルと受信レベルのペアを保持する。
    /// </summary>
    public class ChannelScanDetectedItem
    {
        /// <summary>
        /// <see cref="ChannelScanDetectedItem"/>を初期化する。
        /// </summary>
        /// <param name="channel">検知したチャンネル。</param>
        /// <param name="rfLevel">受信レベル値。</param>
        public ChannelScanDetectedItem(IChannelPlanChannel channel, byte rfLevel)
        {
            // The channel is not null-checked; rfLevel is a raw byte with no stated unit.
            Channel = channel;
            RFLevel = rfLevel;
        }

        /// <summary>
        /// 検知したチャンネルを取得。
        /// </summary>
        public IChannelPlanChannel Channel { get; }

        /// <summary>
        /// 受信レベルを取得。
        /// </summary>
        public byte RFLevel { get; }
    }
}
