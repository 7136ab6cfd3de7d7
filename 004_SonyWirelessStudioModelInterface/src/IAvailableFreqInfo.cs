namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// 送信機に設定可能な周波数の情報を表します。
    /// </summary>
    public interface IAvailableFreqInfo
    {
        /// <summary>
        /// 周波数を取得します。
        /// </summary>
        string Frequency
        {
            // The frequency is text and read-only, whereas band, group and channel can be
            // reassigned.
            get;
        }

        /// <summary>
        /// バンドコードを取得または設定します。
        /// </summary>
        BandCode BandCode
        {
            get;
            set;
        }

        /// <summary>
        /// グループインデックスを取得または設定します。
        /// </summary>
        byte GroupIndex
        {
            get;
            set;
        }

        /// <summary>
        /// チャンネルインデックスを取得または設定します。
        /// </summary>
        ushort ChannelIndex
        {
            // A ushort here but an int in ICPAFormatItem, so convert explicitly when moving
            // between them.
            get;
            set;
        }
    }
}
