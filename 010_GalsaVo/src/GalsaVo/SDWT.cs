
namespace GalsaVo
{
    /// <summary>
    /// The SDWT class.
    /// </summary>
    public class SDWT : SingleLoadSetting
    {
        /// <summary>
        /// The _DWT_INFORMATION
        /// </summary>
        DwtInformation   _DWT_INFORMATION;
        /// <summary>
        /// The _TransmitterType
        /// </summary>
        TypeOfTransmitter _TransmitterType;
        /// <summary>
        /// The _TX_NAME
        /// </summary>
        string _TX_NAME;
        /// <summary>
        /// The _POWER_SAVE
        /// </summary>
        TypeOfPowerSave _POWER_SAVE;
        /// <summary>
        /// The _RF_POWER_mode
        /// </summary>
        TypeOfRfPower _RF_POWER_mode;
        /// <summary>
        /// The _RF_POWER_value
        /// </summary>
        ushort _RF_POWER_value;
        /// <summary>
        /// The _INPUT_LEVEL_Status
        /// </summary>
        TypeOfInputLevelStatus _INPUT_LEVEL_Status;
        /// <summary>
        /// The _ATT_Status
        /// </summary>
        sbyte _ATT_Status;
        /// <summary>
        /// The _LCF
        /// </summary>
        byte _LCF;
        /// <summary>
        /// The _Phantom_Status
        /// </summary>
        TypeOfPhantomStatus _Phantom_Status;
        /// <summary>
        /// The _Time_hour
        /// </summary>
        byte  _Time_hour;
        /// <summary>
        /// The _Time_minutes
        /// </summary>
        byte   _Time_minutes;
        /// <summary>
        /// The _Internal_SG
        /// </summary>
        bool _Internal_SG;
        /// <summary>
        /// The _Lock
        /// </summary>
        TypeOfTxLock _Lock;
        /// <summary>
        /// The _Power_SW_State
        /// </summary>
        bool _Power_SW_State;
        /// <summary>
        /// The battery display
        /// </summary>
        TypeOfBatteryDisplayMode _BatteryDisplay;

        /// <summary>
        /// Gets the DWT_INFORMATION.
        /// </summary>
        public DwtInformation DWT_INFORMATION
        {
            // There is no setter, so the held reference only changes inside this class.
            get 
            { 
                return _DWT_INFORMATION; 
            }
        }

        /// <summary>
        /// Gets or sets the _TransmitterType.
        /// </summary>
        public TypeOfTransmitter TransmitterType
        {
            get
            {
                return _TransmitterType;
            }

            set
            {
                _TransmitterType = value;
            }
        }

        /// <summary>
        /// Gets or sets the TX_NAME.
        /// </summary>
        public string TX_NAME
        {
            get 
            { 
                return _TX_NAME; 
            }

            set 
            {
                _TX_NAME = value; 
            }
        }

        /// <summary>
        /// Gets or sets the POWER_SAVE.
        /// </summary>
        public TypeOfPowerSave POWER_SAVE
        {
            get 
            { 
                return _POWER_SAVE; 
            }

            set 
            {
                _POWER_SAVE = value; 
            }
        }

        /// <summary>
        /// Gets or sets the RF_POWER_mode.
        /// </summary>
        public TypeOfRfPower RF_POWER_mode
        {
            get 
            { 
                return _RF_POWER_mode; 
            }

            set 
            {
                _RF_POWER_mode = value; 
            }
        }

        /// <summary>
        /// Gets or sets the RF_POWER_value.
        /// </summary>
        public ushort RF_POWER_value
        {
            get 
            { 
                return _RF_POWER_value; 
            }

            // Unsigned 16-bit value from 0 to 65535. Whether it applies may depend on
            // RF_POWER_mode.
            set 
            {
                _RF_POWER_value = value; 
            }
        }

        /// <summary>
        /// Gets or sets the INPUT_LEVEL_Status.
        /// </summary>
        public TypeOfInputLevelStatus INPUT_LEVEL_Status
        {
            get 
            { 
                return _INPUT_LEVEL_Status; 
            }

            set 
            {
                _INPUT_LEVEL_Status = value; 
            }
        }

        /// <summary>
        /// Gets or sets the ATT_Status.
        /// </summary>
        public sbyte ATT_Status
        {
            get 
            { 
                return _ATT_Status; 
            }

            // Signed byte, so negative values from -128 to 127 are valid here, unlike the unsigned
            // LCF.
            set 
            {
                _ATT_Status = value; 
            }
        }

        /// <summary>
        /// Gets or sets the LCF.
        /// </summary>
        public byte LCF
        {
            get 
            { 
                return _LCF; 
            }

            set 
            {
                _LCF = value; 
            }
        }

        /// <summary>
        /// Gets or sets the Phantom_Status.
        /// </summary>
        public TypeOfPhantomStatus Phantom_Status
        {
            get 
            { 
                return _Phantom_Status; 
            }

            set 
            {
                _Phantom_Status = value; 
            }
        }

        /// <summary>
        /// Gets or sets the Time_hour.
        /// </summary>
        public byte Time_hour
        {
            get 
            { 
                return _Time_hour; 
            }

            // Any byte up to 255 is accepted. Nothing here limits it to 0 to 23.
            set 
            {
                _Time_hour = value; 
            }
        }

        /// <summary>
        /// Gets or sets the Time_minutes.
        /// </summary>
        public byte Time_minutes
        {
            get 
            { 
                return _Time_minutes; 
            }

            // Any byte up to 255 is accepted. Nothing here limits it to 0 to 59.
            set 
            {
                _Time_minutes = value; 
            }
        }

        /// <summary>
        /// Gets or sets the Internal_SG.
        /// </summary>
        public bool Internal_SG
        {
            get 
            { 
                return _Internal_SG; 
            }

            set 
            {
                _Internal_SG = value; 
            }
        }

        /// <summary>
        /// Gets or sets the Lock.
        /// </summary>
        public TypeOfTxLock Lock
        {
            get 
            { 
                return _Lock; 
            }

            set 
            {
                _Lock = value; 
            }
        }

        /// <summary>
        /// Gets or sets the Power_SW_State.
        /// </summary>
        public bool Power_SW_State
        {
            get 
            { 
                return _Power_SW_State; 
            }

            set 
            {
                _Power_SW_State = value; 
            }
        }

        /// <summary>
        /// Battery表示
        /// Gets or sets the battery display.
        /// </summary>
        /// <value>The battery display.</value>
        public TypeOfBatteryDisplayMode BatteryDisplay
        {
            get
            {
                return _BatteryDisplay;
            }

            set
            {
                _BatteryDisplay = value;
            }
        }
    }
}
