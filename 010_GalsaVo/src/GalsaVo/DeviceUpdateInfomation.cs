namespace GalsaVo
{
    /// <summary>
    /// An ordered list of update items; duplicate XPaths are not merged.
    /// </summary>
    public class DeviceUpdateInfomation
    {
        private System.Collections.ArrayList _listUpdateInfo;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeviceUpdateInfomation()
        {
            _listUpdateInfo = new System.Collections.ArrayList();
        }

        /// <summary>
        /// 設定項目の数
        /// </summary>
        public int Count
        {
            get { return _listUpdateInfo.Count; }
        }

        /// <summary>
        /// リストが空かどうかを調べる
        /// </summary>
        /// <returns>空の場合は true<br/>空以外の場合は false</returns>
        public bool IsEmpty()
        {
            return (_listUpdateInfo.Count == 0) ? true : false;
        }

        /// <summary>
        /// 設定項目を取得
        /// </summary>
        /// <param name="nIndex">取得したい項目のインデックス</param>
        /// <returns>取得した項目</returns>
        public DeviceUpdateValue Item(int nIndex)
        {
            return (DeviceUpdateValue)_listUpdateInfo[nIndex];
        }

        /// <summary>
        /// 設定項目を追加する
        /// </summary>
        /// <param name="updateValue">設定項目</param>
        /// <returns>成功=true / 失敗=false</returns>
        public bool Add(DeviceUpdateValue updateValue)
        {
            _listUpdateInfo.Add(updateValue);
            return true;
        }
    }
}
