namespace GalsaVo
{
    /// <summary>
    /// マウンタされている受信機のリスト
    /// </summary>
    public class MountedReceiverList
    {
        /// <summary>
        /// Indices are list positions, which need not match each receiver's own Index.
        /// </summary>
        private System.Collections.ArrayList _listReceiver;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MountedReceiverList()
        {
            _listReceiver = new System.Collections.ArrayList();
        }

        /// <summary>
        /// 受信機の台数
        /// </summary>
        public int ReceiverCount
        {
            get { return _listReceiver.Count; }
        }

        /// <summary>
        /// 受信機情報
        /// </summary>
        /// <param name="nIndex">受信機スロット番号</param>
        /// <returns>受信機情報</returns>
        public MountedReceiver GetAtReceiverInfo(int nIndex)
        {
            return (MountedReceiver)_listReceiver[nIndex];
        }

        /// <summary>
        /// 受信機情報を追加する
        /// </summary>
        /// <param name="receiver">受信機情報</param>
        /// <returns>true:成功 / false:失敗</returns>
        public bool AddReceiverInfo(MountedReceiver receiver)
        {
            _listReceiver.Add(receiver);
            return true;
        }
    }
}
