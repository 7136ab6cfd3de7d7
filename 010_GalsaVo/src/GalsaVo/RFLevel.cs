namespace GalsaVo
{
    /// <summary>
    /// 受信機に対してCSLRFLevelコマンドで取得した各チャンネルのリストを表す
    /// </summary>
    public class RFLevel
    {
        private ushort _CH;
        private byte _LEVEL;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="ch">受信機に対してCSLRFLevelコマンドで取得したCHビットを指定</param>
        /// <param name="level">受信機に対してCSLRFLevelコマンドで取得したLEVELビットを指定</param>
        public RFLevel(ushort ch, byte level)
        {
            // Both values are stored exactly as received and are not scaled.
            _CH = ch;
            _LEVEL = level;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RFLevel()
        {
            _CH = 0;
            _LEVEL = 0;
        }

        /// <summary>
        /// CH
        /// </summary>
        public ushort CH
        {
            set { _CH = value; }
            get { return _CH; }
        }

        /// <summary>
        /// LEVEL
        /// </summary>
        public byte LEVEL
        {
            set { _LEVEL = value; }
            get { return _LEVEL; }
        }
    }
}
