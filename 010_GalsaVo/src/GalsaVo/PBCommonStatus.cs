/*
 * Holds one set of common status values as plain fields behind get/set properties, plus read-only
 * flags decoded from single bits of COMMON_ERROR and HP_MONITOR_SETTING. The flags keep no state
 * of their own: each read masks the current byte, so assigning a new byte changes every flag at
 * once. Every bool getter and setter is marshaled as a one-byte value (U1) for interop callers.
 * The constructor starts each field at zero, an empty string, an Unknown or NO_FUNCTION enum
 * value, or a new AlertFunctionSetting.
 */
using System.Runtime.InteropServices; // marshaling


namespace GalsaVo
{
    /// <summary>
    /// クラス "PBCommonStatus"
    /// </summary>
    public class PBCommonStatus
    {
        #region "メンバー変数"

        /// <summary>
        /// 異常検知値復帰コマンドで復帰可能
        /// </summary>
        private byte _COMMON_ALART;
        /// <summary>
        /// Only bits 0 to 2 of this byte are decoded here, by Has_CPU_EEPROM_Error,
        /// Has_ANT_a_OvercurrentError and Has_ANT_b_OvercurrentError; the whole byte is still
        /// readable through COMMON_ERROR.
        /// </summary>
        private byte _COMMON_ERROR;
        private byte _ANT_ATT_a;
        private byte _ANT_ATT_b;
        private TypeOfAntDcOut _ANT_DC_OUT;
        private TypeOfAnalogOutputLevel _AnalogOutputLevel;
        private TypeOfModeAESEBU _AES_EBU_LVL;
        private bool _IsWordSyncLock;
        private TypeOfWordSyncSource _WordSyncSetting;
        private TypeOfHpMonitorMode _HpMonitorMode;
        private string _PB_NAME; // Parameter file name as PB
        private AlertFunctionSetting _ALERT_FUNCTION_SETTING;
        /// <summary>
        /// Bit n of this byte drives IsEnableCH(n+1) for bits 0 to 5, one bit per channel.
        /// </summary>
        private byte _HP_MONITOR_SETTING;

        /// <summary>
        /// Mask available
        /// </summary>
        private byte _MASKED_COMMON_ALART;
        private TypeOfQL_Sensitivity _QL_Sensitivity;
        #endregion

        /// <summary>
        /// No property setter checks its input, so after construction any field can be overwritten
        /// with any value, including null for the string and ALERT_FUNCTION_SETTING.
        /// </summary>
        public PBCommonStatus()
        {
            this._COMMON_ALART = 0x00;
            this._COMMON_ERROR = 0x00;
            this._ANT_ATT_a = 0x00;
            this._ANT_ATT_b = 0x00;
            this._ANT_DC_OUT = TypeOfAntDcOut.Unknown;
            this._AnalogOutputLevel = TypeOfAnalogOutputLevel.Unknown;
            this._AES_EBU_LVL = TypeOfModeAESEBU.Unknown;
            this._IsWordSyncLock = false;
            this._WordSyncSetting = TypeOfWordSyncSource.Unknown;
            this._HpMonitorMode = TypeOfHpMonitorMode.Unknown;
            this._PB_NAME = "";
            // Created here so that ALERT_FUNCTION_SETTING does not start out at its default value
            // on a fresh instance.
            this._ALERT_FUNCTION_SETTING = new AlertFunctionSetting();
            this._HP_MONITOR_SETTING = 0x00;
            this._MASKED_COMMON_ALART = 0x00;
            // This field starts at NO_FUNCTION, while the other enum fields in this constructor
            // start at Unknown.
            this._QL_Sensitivity = TypeOfQL_Sensitivity.NO_FUNCTION;
        }

        /// <summary>
        /// public アクセス（プロパティ） "COMMON_ALART" (byte)
        /// </summary>
        public byte COMMON_ALART { get => _COMMON_ALART; set => _COMMON_ALART = value; }

        /// <summary>
        /// public アクセス（プロパティ） "COMMON_ERROR" (byte)
        /// </summary>
        public byte COMMON_ERROR { get => _COMMON_ERROR; set => _COMMON_ERROR = value; }

        /// <summary>
        /// Masks bit 1 (0x02) and shifts it down to bit 0 before comparing with zero; for example,
        /// COMMON_ERROR = 0x06 makes this and Has_ANT_b_OvercurrentError true and
        /// Has_CPU_EEPROM_Error false.
        /// </summary>
        public bool Has_ANT_a_OvercurrentError { [return: MarshalAs(UnmanagedType.U1)] get => ((_COMMON_ERROR & (byte)0x02) >> 1) != 0; }

        /// <summary>
        /// Reads bit 2 (0x04) in the same mask-and-shift way, so it is independent of the other two
        /// error bits.
        /// </summary>
        public bool Has_ANT_b_OvercurrentError { [return: MarshalAs(UnmanagedType.U1)] get => ((_COMMON_ERROR & (byte)0x04) >> 2) != 0; }

        /// <summary>
        /// Reads bit 0 (0x01); the shift by zero leaves the masked value unchanged.
        /// </summary>
        public bool Has_CPU_EEPROM_Error { [return: MarshalAs(UnmanagedType.U1)] get => ((_COMMON_ERROR & (byte)0x01) >> 0) != 0; }

        /// <summary>
        /// public アクセス（プロパティ） "ANT_ATT_a" (byte)
        /// </summary>
        public byte ANT_ATT_a { get => _ANT_ATT_a; set => _ANT_ATT_a = value; }

        /// <summary>
        /// public アクセス（プロパティ） "ANT_ATT_b" (byte)
        /// </summary>
        public byte ANT_ATT_b { get => _ANT_ATT_b; set => _ANT_ATT_b = value; }

        /// <summary>
        /// public アクセス（プロパティ） "ANT_DC_OUT" (TypeOfAntDcOut)
        /// </summary>
        public TypeOfAntDcOut ANT_DC_OUT { get => _ANT_DC_OUT; set => _ANT_DC_OUT = value; }

        /// <summary>
        /// public アクセス（プロパティ） "AnalogOutputLevel" (TypeOfAnalogOutputLevel)
        /// </summary>
        public TypeOfAnalogOutputLevel AnalogOutputLevel { get => _AnalogOutputLevel; set => _AnalogOutputLevel = value; }

        /// <summary>
        /// public アクセス（プロパティ） "AES_EBU_LVL" (TypeOfModeAESEBU)
        /// </summary>
        public TypeOfModeAESEBU AES_EBU_LVL { get => _AES_EBU_LVL; set => _AES_EBU_LVL = value; }

        /// <summary>
        /// public アクセス（プロパティ） "IsWordSyncLock" (bool)
        /// </summary>
        public bool IsWordSyncLock { [return: MarshalAs(UnmanagedType.U1)] get => _IsWordSyncLock; [param: MarshalAs(UnmanagedType.U1)] set => _IsWordSyncLock = value; }

        /// <summary>
        /// public アクセス（プロパティ） "WordSyncSetting" (TypeOfWordSyncSource)
        /// </summary>
        public TypeOfWordSyncSource WordSyncSetting { get => _WordSyncSetting; set => _WordSyncSetting = value; }

        /// <summary>
        /// public アクセス（プロパティ） "HpMonitorMode" (TypeOfHpMonitorMode)
        /// </summary>
        public TypeOfHpMonitorMode HpMonitorMode { get => _HpMonitorMode; set => _HpMonitorMode = value; }

        /// <summary>
        /// public アクセス（プロパティ） "PB_NAME" (string)
        /// </summary>
        public string PB_NAME { get => _PB_NAME; set => _PB_NAME = value; }

        /// <summary>
        /// public アクセス（プロパティ） "ALERT_FUNCTION_SETTING" (AlertFunctionSetting)
        /// </summary>
        public AlertFunctionSetting ALERT_FUNCTION_SETTING { get => _ALERT_FUNCTION_SETTING; set => _ALERT_FUNCTION_SETTING = value; }

        /// <summary>
        /// public アクセス（プロパティ） "HP_MONITOR_SETTING" (byte)
        /// </summary>
        public byte HP_MONITOR_SETTING { get => _HP_MONITOR_SETTING; set => _HP_MONITOR_SETTING = value; }

        /// <summary>
        /// Tests bit 0 directly without a shift, which gives the same result as the mask-and-shift
        /// form used by the other channel getters. For example, HP_MONITOR_SETTING = 0x25 (binary
        /// 00100101) makes CH1, CH3 and CH6 true and CH2, CH4 and CH5 false.
        /// </summary>
        public bool IsEnableCH1 { [return: MarshalAs(UnmanagedType.U1)] get => ((_HP_MONITOR_SETTING & (byte)1) != 0); }

        public bool IsEnableCH2 { [return: MarshalAs(UnmanagedType.U1)] get => ((_HP_MONITOR_SETTING & (byte)2) >> 1) != 0; }

        public bool IsEnableCH3 { [return: MarshalAs(UnmanagedType.U1)] get => ((_HP_MONITOR_SETTING & (byte)4) >> 2) != 0; }

        /// <summary>
        /// Bit 3 (mask 8); the decimal masks 1, 2, 4 and 8 above equal 0x01 to 0x08.
        /// </summary>
        public bool IsEnableCH4 { [return: MarshalAs(UnmanagedType.U1)] get => ((_HP_MONITOR_SETTING & (byte)8) >> 3) != 0; }

        public bool IsEnableCH5 { [return: MarshalAs(UnmanagedType.U1)] get => ((_HP_MONITOR_SETTING & (byte)0x10) >> 4) != 0; }

        /// <summary>
        /// Bit 5 (0x20) is the highest bit read by these channel getters, so bits 6 and 7 of
        /// HP_MONITOR_SETTING affect none of them.
        /// </summary>
        public bool IsEnableCH6 { [return: MarshalAs(UnmanagedType.U1)] get => ((_HP_MONITOR_SETTING & (byte)0x20) >> 5) != 0; }

        /// <summary>
        /// public アクセス（プロパティ） "MASKED_COMMON_ALART" (byte)
        /// </summary>
        public byte MASKED_COMMON_ALART { get => _MASKED_COMMON_ALART; set => _MASKED_COMMON_ALART = value; }

        /// <summary>
        /// public アクセス（プロパティ） "QL_Sensitivity" (TypeOfQL_Sensitivity)
        /// </summary>
        public TypeOfQL_Sensitivity QL_Sensitivity { get => _QL_Sensitivity; set => _QL_Sensitivity = value; }

    }
}
