using System.Collections;

namespace GalsaVo
{
    /// <summary>
    /// The SDWR class.
    /// </summary>
    public class SDWR : SingleLoadSetting
    {
        /// <summary>
		/// The _MODEL_CODE
		/// </summary>
        TypeOfModel _MODEL_CODE;
        /// <summary>
        /// The _IP_ADDRESS
        /// </summary>
        string _IP_ADDRESS;
        /// <summary>
        /// The _SIMUKE_CODE
        /// </summary>
        TypeOfDestination _SIMUKE_CODE;
        /// <summary>
        /// The _SUB_FLAG
        /// </summary>
        bool _SUB_FLAG;
        /// <summary>
        /// The _RECEIVER_NAME
        /// </summary>
        string _RECEIVER_NAME;
        /// <summary>
        /// The _WORD_SYNC_SETTING
        /// </summary>
        TypeOfWordSyncSource _WORD_SYNC_SETTING;
        /// <summary>
        /// The _ANT_ATT_a
        /// </summary>
        byte   _ANT_ATT_a;
        /// <summary>
        /// The _ANT_ATT_b
        /// </summary>
        byte   _ANT_ATT_b;
        /// <summary>
        /// The _ANT_DC_OUT
        /// </summary>
        TypeOfAntDcOut _ANT_DC_OUT;
        /// <summary>
        /// The _BAND_CODE
        /// </summary>
        TypeOfBandCode _BAND_CODE;
        /// <summary>
        /// The _DELAY_ADJUST
        /// </summary>
        bool _DELAY_ADJUST;
        /// <summary>
        /// The _ALERT_FUNCTION_SETTING
        /// </summary>
        AlertFunctionSetting _ALERT_FUNCTION_SETTING;
        /// <summary>
        /// The _BAND_BLOCK_CODE
        /// </summary>
        TypeOfBandBlockCode  _BAND_BLOCK_CODE;
        /// <summary>
        /// The _QL_Sensitivity
        /// </summary>
        TypeOfQL_Sensitivity _QL_Sensitivity;
        /// <summary>
        /// The _DANTE_ID
        /// </summary>
        string _DANTE_ID;
        /// <summary>
        /// The _ANT_ATT_c
        /// </summary>
        byte   _ANT_ATT_c;
        /// <summary>
        /// The _ANT_ATT_d
        /// </summary>
        byte   _ANT_ATT_d;
        /// <summary>
        /// The _DIVERSITY_SETTING
        /// </summary>
        TypeOfDiversitySetting _DIVERSITY_SETTING;
        /// <summary>
        /// The _MONITORING_MODE
        /// </summary>
        TypeOfMonitoringMode   _MONITORING_MODE;
        /// <summary>
        /// The _SUBOUT_SELECT
        /// </summary>
        TypeOfSuboutSelect     _SUBOUT_SELECT;
        /// <summary>
        /// The _RX_SETTING_LOCK
        /// </summary>
        TypeOfSettingLock      _RX_SETTING_LOCK;
        /// <summary>
        /// The _OUTPUT_SWAP
        /// </summary>
        TypeOfOutputSwap       _OUTPUT_SWAP;
        /// <summary>
        /// The _DANTE_ID_MODE
        /// </summary>
        TypeOfDanteIdMode      _DANTE_ID_MODE;
        /// <summary>
        /// The _CH1
        /// </summary>
        SDWRChannel _CH1;
        /// <summary>
        /// The _CH2
        /// </summary>
        SDWRChannel _CH2;
        /// <summary>
        /// The _listCustom
        /// </summary>
        ArrayList _listCustom;

        public SDWR() {
            _ALERT_FUNCTION_SETTING = new AlertFunctionSetting();
            _CH1 = new SDWRChannel();
            _CH2 = new SDWRChannel();
            _listCustom = new ArrayList();
        }

        /// <summary>
        /// Gets or sets the MODEL_CODE.
        /// </summary>
        public TypeOfModel MODEL_CODE
        {
            get 
            { 
                return _MODEL_CODE; 
            }

            set 
            {
                _MODEL_CODE = value; 
            }
        }

        /// <summary>
        /// Gets or sets the IP_ADDRESS.
        /// </summary>
        public string IP_ADDRESS
        {
            get 
            { 
                return _IP_ADDRESS; 
            }

            set 
            {
                // The address is kept as free text and is not parsed or validated here.
                _IP_ADDRESS = value; 
            }
        }

        /// <summary>
        /// Gets or sets the SIMUKE_CODE.
        /// </summary>
        public TypeOfDestination SIMUKE_CODE
        {
            get 
            { 
                return _SIMUKE_CODE; 
            }

            set 
            {
                _SIMUKE_CODE = value; 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [SUB_FLAG].
        /// </summary>
        public bool SUB_FLAG
        {
            get 
            { 
                return _SUB_FLAG; 
            }

            set 
            {
                _SUB_FLAG = value; 
            }
        }

        /// <summary>
        /// Gets or sets the RECEIVER_NAME.
        /// </summary>
        public string RECEIVER_NAME
        {
            get 
            { 
                return _RECEIVER_NAME; 
            }

            set 
            {
                _RECEIVER_NAME = value; 
            }
        }

        /// <summary>
        /// Gets or sets the WORD_SYNC_SETTING.
        /// </summary>
        public TypeOfWordSyncSource WORD_SYNC_SETTING
        {
            get 
            { 
                return _WORD_SYNC_SETTING; 
            }

            set 
            {
                _WORD_SYNC_SETTING = value; 
            }
        }

        /// <summary>
        /// Gets or sets the ANT_ATT_a.
        /// </summary>
        public byte ANT_ATT_a
        {
            // Stored as a raw byte with no range check, so any value from 0 to 255 is accepted.
            // SPB holds the same setting as TypeOfAntAtt instead.
            get 
            { 
                return _ANT_ATT_a; 
            }

            set 
            {
                _ANT_ATT_a = value; 
            }
        }

        /// <summary>
        /// Gets or sets the ANT_ATT_b.
        /// </summary>
        public byte ANT_ATT_b
        {
            get 
            { 
                return _ANT_ATT_b; 
            }

            set 
            {
                _ANT_ATT_b = value; 
            }
        }

        /// <summary>
        /// Gets or sets the ANT_DC_OUT.
        /// </summary>
        public TypeOfAntDcOut ANT_DC_OUT
        {
            get 
            { 
                return _ANT_DC_OUT; 
            }

            set 
            {
                _ANT_DC_OUT = value; 
            }
        }

        /// <summary>
        /// Gets or sets the BAND_CODE.
        /// </summary>
        public TypeOfBandCode BAND_CODE
        {
            get 
            { 
                return _BAND_CODE; 
            }

            set 
            {
                _BAND_CODE = value; 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [DELAY_ADJUST].
        /// </summary>
        public bool DELAY_ADJUST
        {
            get 
            { 
                return _DELAY_ADJUST; 
            }

            set 
            {
                _DELAY_ADJUST = value; 
            }
        }

        /// <summary>
        /// Gets the ALERT_FUNCTION_SETTING.
        /// </summary>
        public AlertFunctionSetting ALERT_FUNCTION_SETTING
        {
            // There is no setter, so the reference cannot be swapped from outside. Changes go
            // through the members of the returned object.
            get 
            { 
                return _ALERT_FUNCTION_SETTING; 
            }
        }

        /// <summary>
        /// Gets or sets the BAND_BLOCK_CODE.
        /// </summary>
        public TypeOfBandBlockCode BAND_BLOCK_CODE
        {
            get 
            { 
                return _BAND_BLOCK_CODE; 
            }

            set 
            {
                _BAND_BLOCK_CODE = value; 
            }
        }

        /// <summary>
        /// Gets or sets the QL_Sensitivity.
        /// </summary>
        public TypeOfQL_Sensitivity QL_Sensitivity
        {
            get 
            { 
                return _QL_Sensitivity; 
            }

            set 
            {
                _QL_Sensitivity = value; 
            }
        }

        /// <summary>
        /// Gets or sets the DANTE ID.
        /// ダンテIDプロパティ
        /// </summary>
        public string DANTE_ID
        {
            // Stored exactly as given, with no format check. Its interpretation may depend on
            // DANTE_ID_MODE.
            get 
            { 
                return _DANTE_ID; 
            }

            set 
            {
                _DANTE_ID = value; 
            }
        }

        /// <summary>
        /// Gets or sets the ANT_ATT_c.
        /// </summary>
        public byte ANT_ATT_c
        {
            get 
            { 
                return _ANT_ATT_c; 
            }

            set 
            {
                _ANT_ATT_c = value; 
            }
        }

        /// <summary>
        /// Gets or sets the ANT_ATT_d.
        /// </summary>
        public byte ANT_ATT_d
        {
            get 
            { 
                return _ANT_ATT_d; 
            }

            set 
            {
                _ANT_ATT_d = value; 
            }
        }

        /// <summary>
        /// Gets or sets the DIVERSITY_SETTING.
        /// </summary>
        public TypeOfDiversitySetting DIVERSITY_SETTING
        {
            get 
            { 
                return _DIVERSITY_SETTING; 
            }

            set 
            {
                _DIVERSITY_SETTING = value; 
            }
        }

        /// <summary>
        /// Gets or sets the MONITORING_MODE.
        /// </summary>
        public TypeOfMonitoringMode MONITORING_MODE
        {
            get 
            { 
                return _MONITORING_MODE; 
            }

            set 
            {
                _MONITORING_MODE = value; 
            }
        }

        /// <summary>
        /// Gets or sets the SUBOUT_SELECT.
        /// </summary>
        public TypeOfSuboutSelect SUBOUT_SELECT
        {
            get 
            { 
                return _SUBOUT_SELECT; 
            }

            set 
            {
                _SUBOUT_SELECT = value; 
            }
        }

        /// <summary>
        /// Gets or sets the RX_SETTING_LOCK.
        /// </summary>
        public TypeOfSettingLock RX_SETTING_LOCK
        {
            get 
            { 
                return _RX_SETTING_LOCK; 
            }

            set 
            {
                _RX_SETTING_LOCK = value; 
            }
        }

        /// <summary>
        /// Gets or sets the OUTPUT_SWAP.
        /// </summary>
        public TypeOfOutputSwap OUTPUT_SWAP
        {
            get 
            { 
                return _OUTPUT_SWAP; 
            }

            set 
            {
                _OUTPUT_SWAP = value; 
            }
        }

        public TypeOfDanteIdMode DANTE_ID_MODE
        {
            get
            {
                return _DANTE_ID_MODE;
            }

            set
            {
                _DANTE_ID_MODE = value;
            }
        }

        /// <summary>
        /// Gets the CH1.
        /// </summary>
        public SDWRChannel CH1
        {
            // Read-only like CH2. Callers edit the channel object in place rather than replacing
            // it.
            get
            {
                return _CH1;
            }
        }

        /// <summary>
        /// Gets the CH2.
        /// </summary>
        public SDWRChannel CH2
        {
            get
            {
                return _CH2;
            }
        }

        /// <summary>
        /// Gets the count custom.
        /// </summary>
        /// <value>The count custom.</value>
        public int CountCustom
        {
            get
            {
                // Counts every element in the list, duplicates included. Use it as the upper bound
                // for GetAtCustom.
                return _listCustom.Count;
            }
        }

        /// <summary>
        /// Gets at custom.
        /// </summary>
        /// <param name="nIndex">Index of the n.</param>
        /// <returns>SDWRCustom.</returns>
        public SDWRCustom GetAtCustom(int nIndex)
        {
            // The cast throws InvalidCastException if an element is not an SDWRCustom. An index
            // outside 0 to CountCustom-1 throws ArgumentOutOfRangeException from the ArrayList.
            return (SDWRCustom)_listCustom[nIndex];
        }

        /// <summary>
        /// Adds the custom.
        /// </summary>
        /// <param name="custom">The custom.</param>
        /// <returns>Always <c>true</c>.</returns>
        public bool AddCustom(SDWRCustom custom)
        {
            // Appends with no duplicate check, so the same object can be added twice. A DWL2Custom
            // is also accepted, since it derives from SDWRCustom.
            _listCustom.Add(custom);

            // The result is constant, so callers cannot use it to detect a failed add.
            return true;
        }
    }
}
