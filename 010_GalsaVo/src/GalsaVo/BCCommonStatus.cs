/*
 * Holds the shared status values of one BC unit as settable fields, plus one flag computed from
 * the error byte. Strings start empty, the charge mode starts as Unknown and the error byte starts
 * at 0, so a new object reports no EEPROM error until COMMON_ERROR is assigned.
 */
namespace GalsaVo
{
    public class BCCommonStatus
    {
        private string _BC_NAME;
        private string _VERSION;
        private TypeOfBCChargeMode _CHARGE_MODE;
        /// <summary>
        /// This is the raw error byte as received, and this class interprets only its 0x01 bit.
        /// </summary>
        private byte _COMMON_ERROR;
        private string _IP_ADDRESS;
        private string _SUBNETMASK;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCCommonStatus()
        {
            _BC_NAME = "";
            _VERSION = "";
            _CHARGE_MODE = TypeOfBCChargeMode.Unknown;
            _COMMON_ERROR = 0x00;
            _IP_ADDRESS = "";
            _SUBNETMASK = "";
        }

        /// <summary>
        /// BCの名前
        /// </summary>
        public string BC_NAME
        {
            set { _BC_NAME = value; }
            get { return _BC_NAME; }
        }

        /// <summary>
        /// BCのSoftウェアバージョン
        /// </summary>
        public string VERSION
        {
            set { _VERSION = value; }
            get { return _VERSION; }
        }

        /// <summary>
        /// Stores whatever mode is assigned, and stays Unknown until set.
        /// </summary>
        public TypeOfBCChargeMode CHARGE_MODE
        {
            set { _CHARGE_MODE = value; }
            get { return _CHARGE_MODE; }
        }

        /// <summary>
        /// 0x80ビットは0固定
        /// 0x40ビットは0固定
        /// 0x20ビットは0固定
        /// 0x10ビットは0固定
        /// 0x08ビットは0固定
        /// 0x04ビットは0固定
        /// 0x02ビットは0固定
        /// 0x01    1:EEPROM BCの場合、必ず1
        /// </summary>
        public byte COMMON_ERROR
        {
            set { _COMMON_ERROR = value; }
            get { return _COMMON_ERROR; }
        }

        /// <summary>
        /// COMMON_ERRORからEEPROMのError状態を取得する
        /// </summary>
        /// <returns>EEPROMのエラーの状態</returns>
        public bool Has_EEPROM_Error
        {
            get
            {
                // Masks bit 0x01 alone and ignores every other bit, so 0x01 and 0x81 give true
                // while 0x80 and 0x00 give false.
                bool bResult = ((_COMMON_ERROR & 0x01) > 0) ? true : false;
                return bResult;
            }
        }

        public string IP_ADDRESS
        {
            set { _IP_ADDRESS = value; }
            get { return _IP_ADDRESS; }
        }

        public string SUBNETMASK
        {
            set { _SUBNETMASK = value; }
            get { return _SUBNETMASK; }
        }
    }
}
