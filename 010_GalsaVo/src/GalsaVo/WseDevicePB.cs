/*
 * Extends WseDevice with type PB, a common status and an ordered list of WseDeviceDWR entries that
 * Add fills and GetAtReceiver reads by index.
 */
namespace GalsaVo
{
    /// <summary>
    /// プレイバック
    /// </summary>
    public class WseDevicePB : WseDevice
    {
        private PBCommonStatus _commonStatus;
        private System.Collections.ArrayList _listReceiver;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public WseDevicePB()
            : base(TypeOfDevice.PB)
        {
            _commonStatus = new PBCommonStatus();
            _listReceiver = new System.Collections.ArrayList();
        }

        /// <summary>
        /// PB共通部情報ステータス
        /// </summary>
        public PBCommonStatus CommonStatus
        {
            set { _commonStatus = value; }
            get { return _commonStatus; }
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
        public WseDeviceDWR GetAtReceiver(int nIndex)
        {
            // An out-of-range index returns null instead of throwing. With 2 receivers, indexes -1
            // and 2 both give null, while 0 and 1 return entries.
            if (0 <= nIndex && _listReceiver.Count > nIndex)
            {
                return (WseDeviceDWR)_listReceiver[nIndex];
            }
            return null;
        }

        /// <summary>
        /// 受信機情報を追加する
        /// </summary>
        /// <param name="receiver">受信機情報</param>
        /// <returns>true:成功 / false:失敗</returns>
        public bool Add(WseDeviceDWR receiver)
        {
            // There is no null or duplicate check, and HandleParentPB is not set on the receiver.
            // The call always returns true.
            _listReceiver.Add(receiver);
            return true;
        }
    }
}
