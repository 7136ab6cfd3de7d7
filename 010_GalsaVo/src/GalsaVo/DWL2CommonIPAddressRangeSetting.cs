/*
 * Keeps DeviceIPAddressRange entries in insertion order in an untyped ArrayList. AddIPAddressRange
 * appends entries, and duplicates are kept. CountIPAddressRange returns the number of entries, and
 * GetAtIPAddressRange reads an entry by its zero-based position.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using GalsaVo;

namespace GalsaVo
{
    /// <summary>
    /// IPアドレスレンジ設定クラス
    /// </summary>
    public class DWL2CommonIPAddressRangeSetting
    {
        #region メンバー変数群
        private ArrayList _listIPAddressRanges;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DWL2CommonIPAddressRangeSetting()
        {
            _listIPAddressRanges = new ArrayList();
        }
        #endregion

        #region メソッド群
        /// <summary>
        /// 管理しているリストの数を取得する
        /// </summary>
        public int CountIPAddressRange
        {
            get { return _listIPAddressRanges.Count; }
        }
        /// <summary>
        /// 指定したインデックスのアイテムを取得する
        /// </summary>
        /// <param name="nIndex">インデックス</param>
        /// <returns>アイテム</returns>
        public DeviceIPAddressRange GetAtIPAddressRange(int nIndex)
        {
            // An index below 0, or at or above CountIPAddressRange, makes the ArrayList indexer
            // throw ArgumentOutOfRangeException.
            return (DeviceIPAddressRange)_listIPAddressRanges[nIndex];
        }
        /// <summary>
        /// IPアドレスレンジを追加する
        /// </summary>
        /// <param name="range">IPアドレスレンジ情報</param>
        /// <returns>True:成功 False:失敗</returns>
        [return: MarshalAs(UnmanagedType.U1)]
        public Boolean AddIPAddressRange(DeviceIPAddressRange range)
        {
            // This method returns true after every append. The U1 marshalling passes the Boolean
            // to native callers as one byte.
            _listIPAddressRanges.Add(range);
            return true;
        }
        #endregion
    }
}
