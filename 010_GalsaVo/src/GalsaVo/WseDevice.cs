/*
 * Base record for a device: a TypeOfDevice fixed at construction, plus a handle, an IP address,
 * alive and available flags, a model and a system version, all settable. Each subclass in this
 * document passes its own TypeOfDevice value to the constructor.
 */
using System;

namespace GalsaVo
{
    public class WseDevice
    {
        private TypeOfDevice _eType;
        private uint _unHandle;
        private string _strIPAddress;
        private bool _bAlive;
        private bool _bAvailable;
        private TypeOfModel _eModel;
        private string _strSystemVersion;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="eType">デバイスのタイプ</param>
        public WseDevice(TypeOfDevice eType)
        {
            _eType = eType;
            // The handle starts at 0, and the address and version start empty.
            _unHandle = 0x00000000;
            _strIPAddress = "";
            _bAlive = false;
            // A new device is marked available but not alive, so the two flags start with
            // different values.
            _bAvailable = true;
            _eModel = TypeOfModel.Unknown;
            _strSystemVersion = "";
        }

        /// <summary>
        /// 機器の種別
        /// </summary>
        public TypeOfDevice Type
        {
            // There is no setter, so the type stays fixed for the object's lifetime.
            get { return _eType; }
        }

        /// <summary>
        /// イーサネットアドレス
        /// </summary>
        public UInt32 Handle
        {
            set { _unHandle = value; }
            get { return _unHandle; }
        }

        /// <summary>
        /// IPアドレス
        /// </summary>
        public string IPAddress
        {
            set { _strIPAddress = value; }
            get { return _strIPAddress; }
        }

        public bool Alive
        {
            set { _bAlive = value; }
            get { return _bAlive; }
        }

        public bool Available
        {
            set { _bAvailable = value; }
            get { return _bAvailable; }
        }

        public TypeOfModel Model
        {
            set { _eModel = value; }
            get { return _eModel; }
        }

        /// <summary>
        /// パッケージバージョン
        /// </summary>
        public string SystemVersion
        {
            set { _strSystemVersion = value; }
            get { return _strSystemVersion; }
        }
    }
}
