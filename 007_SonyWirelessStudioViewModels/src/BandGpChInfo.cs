using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Band/Group/Channelなどをまとめるクラス
    /// </summary>
    public class BandGpChInfo
    {
        /// <summary>
        /// バンド
        /// </summary>
        public BandInfo Band { get; }

        /// <summary>
        /// グループ
        /// </summary>
        public GroupInfo Group { get; }

        /// <summary>
        /// チャンネル
        /// </summary>
        public ModelInterfaces.ChannelInfo Channel { get; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="band"></param>
        /// <param name="group"></param>
        /// <param name="channel"></param>
        public BandGpChInfo(BandInfo band, GroupInfo group, ModelInterfaces.ChannelInfo channel)
        {
            // Values are stored as given; no null or range check is made.
            Band = band;
            Group = group;
            Channel = channel;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="bandGpChInfo"></param>
        public BandGpChInfo(IBandGpChInfo bandGpChInfo)
            : this(bandGpChInfo.Band, bandGpChInfo.Group, bandGpChInfo.Channel)
        {
        }
    }
}
