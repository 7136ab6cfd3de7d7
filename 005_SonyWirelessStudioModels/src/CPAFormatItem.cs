using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// CPAフォーマット項目クラス
    /// </summary>
    public class CPAFormatItem : ICPAFormatItem
    {
        /// <summary>
        /// ロケーション
        /// </summary>
        public byte LocationCode { get; set; }

        /// <summary>
        /// 機器種別
        /// </summary>
        public byte ReceiverType { get; set; }

        /// <summary>
        /// シュミレ名
        /// </summary>
        public string SimukeName { get; set; }

        /// <summary>
        /// シュミレ種別
        /// </summary>
        public byte SimukeCode { get; set; }

        /// <summary>
        /// シュミレインデックス
        /// </summary>
        public byte SimukeIndex { get; set; }

        /// <summary>
        /// バンドブロック名
        /// </summary>
        public string BandBlockName { get; set; }

        /// <summary>
        /// バンドブロック種別
        /// </summary>
        public byte BandBlockCode { get; set; }

        /// <summary>
        /// バンドブロックインデックス
        /// </summary>
        public byte BandBlockIndex { get; set; }

        /// <summary>
        /// バンド名
        /// </summary>
        public string BandName { get; set; }

        /// <summary>
        /// バンド種別
        /// </summary>
        public byte BandCode { get; set; }

        /// <summary>
        /// バンドインデックス
        /// </summary>
        public byte BandIndex { get; set; }

        /// <summary>
        /// グループ名
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// グループインデックス
        /// </summary>
        public int GroupIndex { get; set; }

        /// <summary>
        /// CPAグループインデックス
        /// </summary>
        public int CPAGroupIndex { get; set; }

        /// <summary>
        /// グループメモ
        /// </summary>
        public string GroupMemo { get; set; }

        /// <summary>
        /// チャンネル名
        /// </summary>
        public string ChannelName { get; set; }

        /// <summary>
        /// チャンネルインデックス
        /// </summary>
        public int ChannelIndex { get; set; }

        /// <summary>
        /// 周波数
        /// </summary>
        public float Frequency { get; set; }

        /// <summary>
        /// 動作状態
        /// </summary>
        public byte Enabled { get; set; }

        /// <summary>
        /// プリセットタイプ種別
        /// </summary>
        public byte PresetType { get; set; }

        /// <summary>
        /// CH名称表記タイプ
        /// </summary>
        public byte ChNameDispType { get; set; }
    }
}
