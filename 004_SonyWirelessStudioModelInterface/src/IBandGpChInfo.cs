namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// バンド-グループ-チャンネルの情報を取得するAPIを提供する。
    /// </summary>
    public interface IBandGpChInfo
    {

        /// <summary>
        /// バンド情報を取得します。
        /// </summary>
        BandInfo Band
        {
            // Band, group and channel are read-only here and together describe one
            // band-group-channel position.
            get;
        }

        /// <summary>
        /// グループ情報を取得します。
        /// </summary>
        GroupInfo Group
        {
            get;
        }

        /// <summary>
        /// チャンネル情報を取得します。
        /// </summary>
        ChannelInfo Channel
        {
            get;
        }
    }
}
