/*
 * Collects the outcome of one scan: the BAND, GP and CH used for the command, a cancel flag, and
 * an ordered list of RFLevel entries appended one per reading. Entries keep insertion order, so
 * index n holds the entry from the (n+1)th call to AddRFLevel.
 */
namespace GalsaVo
{
    /// <summary>
    /// このクラスは、受信機に対してグループ単位でスキャンを行い、各グループでのチャンネルごとのRFレベルを
    /// リストで保持する。
    /// </summary>
    public class ChannelScanResult
    {
        private byte _BAND;
        private byte _GP;
        private ushort _CH;
        private bool _Canceled;
        /// <summary>
        /// Only AddRFLevel fills this untyped list, so every element is an RFLevel and the cast in
        /// GetAtRFLevel holds.
        /// </summary>
        private System.Collections.ArrayList _listRFLevel;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public ChannelScanResult()
        {
            _BAND = 0x00;
            _GP = 0x00;
            _CH = 0;
            _Canceled = false;
            _listRFLevel = new System.Collections.ArrayList();
        }

        /// <summary>
        /// コマンドに指定したBAND
        /// </summary>
        public byte BAND
        {
            set { _BAND = value; }
            get { return _BAND; }
        }

        /// <summary>
        /// コマンドに指定したGP
        /// </summary>
        public byte GP
        {
            set { _GP = value; }
            get { return _GP; }
        }

        /// <summary>
        /// コマンドに指定したCH
        /// </summary>
        public ushort CH
        {
            set { _CH = value; }
            get { return _CH; }
        }

        /// <summary>
        /// 途中でスキャンをキャンセルしたか?
        /// </summary>
        public bool Canceled
        {
            set { _Canceled = value; }
            get { return _Canceled; }
        }

        /// <summary>
        /// グループ内のチャンネルのリスト数
        /// </summary>
        public int CountRFLevel
        {
            get { return _listRFLevel.Count; }
        }

        /// <summary>
        /// グループ内のチャンネルのリストを取得する
        /// </summary>
        /// <param name="nIndex">取得したいチャンネルリストのインデックスを0～ を指定する</param>
        /// <returns>取得したチャンネルリストを保持するRFLevelクラスのオブジェクト</returns>
        public RFLevel GetAtRFLevel(int nIndex)
        {
            // Valid indexes run from 0 to CountRFLevel - 1, and any other index makes ArrayList
            // throw ArgumentOutOfRangeException.
            return (RFLevel)_listRFLevel[nIndex];
        }

        /// <summary>
        /// RFLevelクラスのオブジェクトをリストに追加する
        /// </summary>
        /// <param name="ch">CH</param>
        /// <param name="level">LEVEL</param>
        /// <returns>成功したらtrue/失敗したらfalse</returns>
        public bool AddRFLevel(ushort ch, byte level)
        {
            // There is no duplicate check, so adding channel 5 twice yields two entries, and the
            // method returns true in every case.
            RFLevel rfLevel = new RFLevel(ch, level);
            _listRFLevel.Add(rfLevel);
            return true;
        }
    }
}
