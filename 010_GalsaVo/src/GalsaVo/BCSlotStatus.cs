/*
 * Holds the status of one slot: a blink flag, a percentage, two battery voltages, a temperature
 * voltage, a battery flag and an error byte. Four boolean properties each test one bit of that
 * error byte. All values start at zero or false, so every error flag reads false until SLOT_ERROR
 * is set. The setters store values unchanged with no range checks, so PERCENT is not held to
 * 0..100.
 */
namespace GalsaVo
{
    public class BCSlotStatus
    {
        private bool _BLINK_STATUS;
        private byte _SLOT_ERROR;
        private int _PERCENT;
        private float _BatteryVoltage1;
        private float _BatteryVoltage2;
        private float _TempertureVoltage;
        private bool _Battery;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public BCSlotStatus()
        {
            _BLINK_STATUS = false;
            _SLOT_ERROR = 0x00;
            _PERCENT = 0;
            _BatteryVoltage1 = 0;
            _BatteryVoltage2 = 0;
            _TempertureVoltage = 0;
            _Battery = false;
        }

        /// <summary>
        /// LEDの点滅状態
        /// </summary>
        public bool BLINK_STATUS
        {
            set { _BLINK_STATUS = value; }
            get { return _BLINK_STATUS; }
        }

        /// <summary>
        /// This is the raw error byte. The getters below read bits 0x40, 0x04, 0x02 and 0x01, and
        /// no property here reads 0x80, 0x20, 0x10 or 0x08.
        /// </summary>
        public byte SLOT_ERROR
        {
            set { _SLOT_ERROR = value; }
            get { return _SLOT_ERROR; }
        }

        /// <summary>
        /// SLOT_ERRORから電池はエラー状態を取得する
        /// </summary>
        /// <returns>電池のエラーの状態</returns>
        public bool Has_Err1_Error
        {
            get
            {
                // Masking with 0x40 and then shifting right by 6 leaves 1 or 0. For SLOT_ERROR
                // 0x44 this gives true, and Has_OverVoltage_Error is true as well.
                bool bResult = (((_SLOT_ERROR & 0x40) >> 6) > 0) ? true : false;
                return bResult;
            }
        }

        /// <summary>
        /// SLOT_ERRORから過電圧はエラー状態を取得する
        /// </summary>
        /// <returns>過電圧のエラーの状態</returns>
        public bool Has_OverVoltage_Error
        {
            get
            {
                // Uses the same pattern for bit 0x04: 0x04 >> 2 is 1, so 0x06 reports both
                // over-voltage and high temperature.
                bool bResult = (((_SLOT_ERROR & 0x04) >> 2) > 0) ? true : false;
                return bResult;
            }
        }

        /// <summary>
        /// SLOT_ERRORから温度超過エラー状態を取得する
        /// </summary>
        /// <returns>温度超過のエラーの状態</returns>
        public bool Has_HighTemperature_Error
        {
            get
            {
                bool bResult = (((_SLOT_ERROR & 0x02) >> 1) > 0) ? true : false;
                return bResult;
            }
        }

        /// <summary>
        /// SLOT_ERRORから温度低下エラー状態を取得する
        /// </summary>
        /// <returns>温度低下のエラーの状態</returns>
        public bool Has_LowTemperature_Error
        {
            get
            {
                // Bit 0x01 needs no shift, because the mask result is already 0 or 1.
                bool bResult = ((_SLOT_ERROR & 0x01) > 0) ? true : false;
                return bResult;
            }
        }

        public int PERCENT
        {
            set { _PERCENT = value; }
            get { return _PERCENT; }
        }

        public float BatteryVoltage1
        {
            set { _BatteryVoltage1 = value; }
            get { return _BatteryVoltage1; }
        }

        public float BatteryVoltage2
        {
            set { _BatteryVoltage2 = value; }
            get { return _BatteryVoltage2; }
        }

        public float TempertureVoltage
        {
            set { _TempertureVoltage = value; }
            get { return _TempertureVoltage; }
        }

        public bool Battery
        {
            set { _Battery = value; }
            get { return _Battery; }
        }
    }
}
