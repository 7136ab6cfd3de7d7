/*
 * Describes one receiver entry by slot index, model and IP address, all taken from the constructor
 * and replaceable afterwards.
 */
using System;

namespace GalsaVo
{
    public class MountedReceiver
    {
        private int _Index;
        private TypeOfModel _Model;
        private string _IpAddress;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="nIndex">受信機スロット番号</param>
        /// <param name="eTypeOfModel">受信機モデルタイプ</param>
        /// <param name="strIpAddress">IPアドレス</param>
        public MountedReceiver(int nIndex, TypeOfModel eTypeOfModel, string strIpAddress)
        {
            // Stores the values exactly as given, with no range check on the index and no format
            // check on the address, so a null address stays null.
            _Index = nIndex;
            _Model = eTypeOfModel;
            _IpAddress = strIpAddress;
        }

        /// <summary>
        /// スロット番号
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }

        /// <summary>
        /// モデルタイプ
        /// </summary>
        public TypeOfModel Model
        {
            get { return _Model; }
            set { _Model = value; }
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        public string IpAddress
        {
            get { return _IpAddress; }
            set { _IpAddress = value; }
        }
    }
}
