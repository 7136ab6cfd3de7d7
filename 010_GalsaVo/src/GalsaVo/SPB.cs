
namespace GalsaVo
{
    /// <summary>
    /// The SPB class.
    /// </summary>
    public class SPB : SingleLoadSetting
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
        /// The _PB_Name
        /// </summary>
        string _PB_Name;
        /// <summary>
        /// The _ANT_ATT_a
        /// </summary>
        TypeOfAntAtt _ANT_ATT_a;
        /// <summary>
        /// The _ANT_ATT_b
        /// </summary>
        TypeOfAntAtt _ANT_ATT_b;
        /// <summary>
        /// The _ANT_DC_OUT
        /// </summary>
        TypeOfAntDcOut _ANT_DC_OUT;
        /// <summary>
        /// The _ANALOG_OUTPUT_LEVEL
        /// </summary>
		TypeOfAnalogOutputLevel _ANALOG_OUTPUT_LEVEL;
        /// <summary>
        /// The _AESEBU_LVL_MIC
        /// </summary>
        TypeOfModeAESEBU _AESEBU_LVL_MIC;
        /// <summary>
        /// The _PB_Sync_Source
        /// </summary>
        TypeOfWordSyncSource _PB_Sync_Source;
        /// <summary>
        /// The _HP_Monitor_mode
        /// </summary>
        TypeOfHpMonitorMode _HP_Monitor_mode;
        /// <summary>
        /// The _ALERT_FUNCTION_SETTING
        /// </summary>
        AlertFunctionSetting _ALERT_FUNCTION_SETTING;
        /// <summary>
        /// The _HP_Monitor_setting
        /// </summary>
        byte _HP_Monitor_setting;
        /// <summary>
        /// The _QL_Sensitivity
        /// </summary>
        TypeOfQL_Sensitivity _QL_Sensitivity;

        public SPB() {
            _ALERT_FUNCTION_SETTING = new AlertFunctionSetting();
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
                _IP_ADDRESS = value; 
            }
        }

        /// <summary>
        /// Gets or sets the PB_Name.
        /// </summary>
        public string PB_Name
        {
            get 
            { 
                return _PB_Name; 
            }

            set 
            {
                _PB_Name = value; 
            }
        }

        /// <summary>
        /// Gets or sets the ANT_ATT_a.
        /// </summary>
        public TypeOfAntAtt ANT_ATT_a
        {
            get 
            { 
                return _ANT_ATT_a; 
            }

            // Uses the TypeOfAntAtt enum, whereas SDWR stores antenna attenuation as a raw byte.
            // Converting between the two needs an explicit mapping.
            set 
            {
                _ANT_ATT_a = value; 
            }
        }

        /// <summary>
        /// Gets or sets the ANT_ATT_b.
        /// </summary>
        public TypeOfAntAtt ANT_ATT_b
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
        /// Gets or sets the ANALOG_OUTPUT_LEVEL.
        /// </summary>
		public TypeOfAnalogOutputLevel ANALOG_OUTPUT_LEVEL
        {
            get 
            { 
                return _ANALOG_OUTPUT_LEVEL; 
            }

            set 
            {
                _ANALOG_OUTPUT_LEVEL = value; 
            }
        }

        /// <summary>
        /// Gets or sets the AESEBU_LVL_MIC.
        /// </summary>
        public TypeOfModeAESEBU AESEBU_LVL_MIC
        {
            get 
            { 
                return _AESEBU_LVL_MIC; 
            }

            set 
            {
                _AESEBU_LVL_MIC = value; 
            }
        }

        /// <summary>
        /// Gets or sets the PB_Sync_Source.
        /// </summary>
        public TypeOfWordSyncSource PB_Sync_Source
        {
            get 
            { 
                return _PB_Sync_Source; 
            }

            set 
            {
                _PB_Sync_Source = value; 
            }
        }

        /// <summary>
        /// Gets or sets the HP_Monitor_mode.
        /// </summary>
        public TypeOfHpMonitorMode HP_Monitor_mode
        {
            get 
            { 
                return _HP_Monitor_mode; 
            }

            set 
            {
                _HP_Monitor_mode = value; 
            }
        }

        /// <summary>
        /// Gets the ALERT_FUNCTION_SETTING.
        /// </summary>
        public AlertFunctionSetting ALERT_FUNCTION_SETTING
        {
            // There is no setter. Callers change the alert settings through the returned object.
            get 
            { 
                return _ALERT_FUNCTION_SETTING; 
            }
        }

        /// <summary>
        /// Gets or sets the HP_Monitor_setting.
        /// </summary>
        public byte HP_Monitor_setting
        {
            get 
            { 
                return _HP_Monitor_setting; 
            }

            // Any byte from 0 to 255 is accepted. Its meaning may depend on HP_Monitor_mode.
            set
            {
                _HP_Monitor_setting = value; 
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
    }
}
