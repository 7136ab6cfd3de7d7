namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// CPAフォーマットデータを取得するためのインターフェース
    /// </summary>
    public interface ICPAFormatItem
    {
        /// <summary>
        /// Location Codeを取得する。
        /// </summary>
        byte LocationCode
        {
            // Codes here are raw bytes. IChannelPlanItem exposes the same columns as Location,
            // enum codes and other typed values.
            get;
        }
        /// <summary>
        /// ReceiverTypeを取得する。
        /// </summary>
        byte ReceiverType
        {
            get;
        }
        /// <summary>
        /// Simuke名
        /// </summary>
        string SimukeName
        {
            get;
        }

        /// <summary>
        /// SimukeCodeを取得する。
        /// </summary>
        byte SimukeCode
        {
            get;
        }

        /// <summary>
        /// SimukeIndexを取得する。
        /// </summary>
        byte SimukeIndex
        {
            get;
        }

        /// <summary>
        /// BandBlock名
        /// </summary>
        string BandBlockName
        {
            get;
        }

        /// <summary>
        /// BandBlockCodeを取得する。
        /// </summary>
        byte BandBlockCode
        {
            get;
        }

        /// <summary>
        /// BandBlockIndexを取得する。
        /// </summary>
        byte BandBlockIndex
        {
            get;
        }

        /// <summary>
        /// Band名を取得する。
        /// </summary>
        string BandName
        {
            get;
        }

        /// <summary>
        /// Band Codeを取得する。
        /// </summary>
        byte BandCode
        {
            get;
        }

        /// <summary>
        /// Band Indexを取得する。
        /// </summary>
        byte BandIndex
        {
            get;
        }

        /// <summary>
        /// グループ名
        /// </summary>
        string GroupName
        {
            get;
        }

        /// <summary>
        /// グループIndexを取得する。
        /// </summary>
        int GroupIndex
        {
            get;
        }

        /// <summary>
        /// CPAグループIndexを取得する。
        /// </summary>
        int CPAGroupIndex
        {
            // Distinct from GroupIndex. GetCPAFormatItem takes both, as cpaGpIndex and gpIndex, to
            // pick one entry.
            get;
        }

        /// <summary>
        /// グループメモ
        /// </summary>
        string GroupMemo
        {
            get;
        }

        /// <summary>
        /// チャンネル名
        /// </summary>
        string ChannelName
        {
            get;
        }

        /// <summary>
        /// チャンネルIndex
        /// </summary>
        int ChannelIndex
        {
            get;
        }

        /// <summary>
        /// 周波数
        /// </summary>
        float Frequency
        {
            // A float here, while channel plan items use double. Widening can show extra digits,
            // for example 470.1f becomes 470.100006103515625, so compare with a tolerance.
            get;
        }

        /// <summary>
        /// 使用可否
        /// </summary>
        byte Enabled
        {
            // A byte flag, unlike the bool Enabled on IChannelPlanItem.
            get;
        }

        /// <summary>
        /// プリセットタイプ
        /// </summary>
        byte PresetType
        {
            // A raw byte. ChannelPlanPresetType uses 0 for Original and 1 for Custom over the same
            // byte range.
            get;
        }

        /// <summary>
        /// CH名表示有無
        /// </summary>
        byte ChNameDispType
        {
            get;
        }
    }
}
