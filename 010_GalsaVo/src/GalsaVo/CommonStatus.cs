/*
 * Holds a status record as plain settable fields, plus read-only flags decoded from four raw
 * bytes. DWRCommonStatus stores the COMMON_ALERT, COMMON_ERROR, MASKED_COMMON_ALERT and
 * POWER_SW_STATE bytes exactly as callers set them. Its Has... and IsPowerSw... properties test
 * one bit of those bytes on every read, so each flag follows the latest byte assigned. The
 * alert-function levels live in a separate AlertFunctionSetting object that the status object
 * creates and exposes by reference. No setter validates its input. The MarshalAs U1 attributes
 * only make the bool values cross into unmanaged code as a single byte.
 */
using System.Runtime.InteropServices;

namespace GalsaVo
{
    /// <summary>
    /// Eight byte-valued settings with no range checks, so any value from 0 to 255 is accepted and
    /// stored unchanged.
    /// </summary>
    public class AlertFunctionSetting
    {
        /// <summary>
        /// Seven settings start at 2 but Codec_mode_unmatch starts at 255, so code comparing an
        /// instance against its defaults must treat that field apart from the rest.
        /// </summary>
        public AlertFunctionSetting()
        {
            _RF_low = 2;
            _RF_over = 2;
            _QL_low = 2;
            _AF_peak = 2;
            _Transmitter_battery_low = 2;
            _Encryption_unmatch = 2;
            _External_word_sync = 2;
            _Codec_mode_unmatch = 255;
        }

        public byte RF_low
        {
            get { return _RF_low; }
            set { _RF_low = value; }
        }

        public byte RF_over
        {
            get { return _RF_over; }
            set { _RF_over = value; }
        }
        public byte QL_low
        {
            get { return _QL_low; }
            set { _QL_low = value; }
        }
        public byte AF_peak
        {
            get { return _AF_peak; }
            set { _AF_peak = value; }
        }
        public byte Transmitter_battery_low
        {
            get { return _Transmitter_battery_low; }
            set { _Transmitter_battery_low = value; }
        }
        public byte Encryption_unmatch
        {
            get { return _Encryption_unmatch; }
            set { _Encryption_unmatch = value; }
        }
        public byte External_word_sync
        {
            get { return _External_word_sync; }
            set { _External_word_sync = value; }
        }
        public byte Codec_mode_unmatch
        {
            get { return _Codec_mode_unmatch; }
            set { _Codec_mode_unmatch = value; }
        }

        private byte _RF_low;
        private byte _RF_over;
        private byte _QL_low;
        private byte _AF_peak;
        private byte _Transmitter_battery_low;
        private byte _Encryption_unmatch;
        private byte _External_word_sync;
        private byte _Codec_mode_unmatch;
    }

    public class DWRCommonStatus
    {
        /// <summary>
        /// Gives every field a defined start: bytes 0, bools false, strings empty rather than null,
        /// enums Unknown or NO_FUNCTION. Readers can therefore call string members or compare enums
        /// without null checks, unless a caller later assigns null.
        /// </summary>
        public DWRCommonStatus()
        {
            _COMMON_ALERT = 0x00;
            _COMMON_ERROR = 0x00;
            _IsWordSyncLock = false;
            _WordSyncSetting = TypeOfWordSyncSource.Unknown;

            _ANT_ATT_a = 0x00;
            _ANT_ATT_b = 0x00;
            _ANT_ATT_c = 0x00;
            _ANT_ATT_d = 0x00;
            _ANT_DC_OUT = TypeOfAntDcOut.Unknown;

            _BandCode = TypeOfBandCode.Unknown;

            _IsDelayAdjust = false;

            _RECEIVER_NAME = "";

            // A new nested object per status instance, so two DWRCommonStatus objects share alert
            // settings only if a caller assigns the same instance to both.
            _ALERT_FUNCTION_SETTING = new AlertFunctionSetting();

            _MASKED_COMMON_ALERT = 0x00;

            _BandBlockCode = TypeOfBandBlockCode.Unknown;
            _POWER_SW_STATE = 0x00;
            _QL_Sensitivity = TypeOfQL_Sensitivity.NO_FUNCTION;

            _DANTE_ID = "";

            _DIVERSITY_SETTING = TypeOfDiversitySetting.NO_FUNCTION;

            _MONITORING_MODE = TypeOfMonitoringMode.NO_FUNCTION;

            _SUBOUT_SELECT = TypeOfSuboutSelect.NO_FUNCTION;

            _OUTPUT_SWAP = TypeOfOutputSwap.NO_FUNCTION;

            _RX_SETTING_LOCK = TypeOfSettingLock.NO_FUNCTION;

            _NETWORK_MODE = TypeOfNetworkMode.NO_FUNCTION;

            _RX_IP_MODE = TypeOfIpMode.NO_FUNCTION;

            _RX_IP_ADDRESS = "";
            _RX_SUBNETMASK = "";


            _DANTE_IP_MODE = TypeOfIpMode.NO_FUNCTION;

            _DANTE_IP_ADDRESS = "";
            _DANTE_SUBNETMASK = "";

            _REDUNDANT_IP_MODE = TypeOfIpMode.NO_FUNCTION;

            _REDUNDANT_IP_ADDRESS = "";
            _REDUNDANT_SUBNETMASK = "";

            _AUTO_FREQ_CHANGE_SETTING = TypeOfAutoFreqChangeSetting.NO_FUNCTION;

            _DANTE_ID_MODE = TypeOfDanteIdMode.NO_FUNCTION;
            _OUTPUT_SWAP_STATE = TypeOfOutputSwapState.NO_FUNCTION;
        }

        /// <summary>
        /// Raw alert byte; only bit 0 is decoded here, through HasWordSyncAlert, and the other
        /// seven bits are stored but not read by any property.
        /// </summary>
        public byte COMMON_ALERT
        {
            get { return _COMMON_ALERT; }
            set { _COMMON_ALERT = value; }
        }

        public bool HasWordSyncAlert
        {
            // Marshals the bool as one byte (1 or 0) rather than the default four-byte Win32 BOOL
            // when called across the unmanaged boundary; managed callers see no difference.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Masks bit 0: 0x03 & 0x01 = 0x01 gives true, while 0x02 & 0x01 = 0 gives false.
                bool retVal = ((_COMMON_ALERT & 0x01) == 0x01) ? true : false;
                return retVal;
            }
        }

        /// <summary>
        /// Raw error byte read by six Has...Error properties, one bit each from bit 6 (0x40) down
        /// to bit 1 (0x02); bits 0 and 7 are kept but no property reads them.
        /// </summary>
        public byte COMMON_ERROR
        {
            get { return _COMMON_ERROR; }
            set { _COMMON_ERROR = value; }
        }

        public bool HasFanError
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Masks, then shifts the bit down to 0 or 1 before comparing. For 0x44, (0x44 &
                // 0x40) >> 6 = 1, so the fan flag is true, and the same byte also sets
                // Has_CPU_EEPROM_Error through 0x04.
                bool retVal = ((_COMMON_ERROR & 0x40) >> 6) == 0x01 ? true : false;
                return retVal;
            }
        }

        public bool Has_ANT_OvercurrentError
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Bit 5 (0x20); a byte of 0x30 sets both this flag and Has_HP_L_OvercurrentError,
                // since 0x30 also contains 0x10.
                bool retVal = ((_COMMON_ERROR & 0x20) >> 5) == 0x01 ? true : false;
                return retVal;
            }
        }

        public bool Has_HP_L_OvercurrentError
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool retVal = ((_COMMON_ERROR & 0x10) >> 4) == 0x01 ? true : false;
                return retVal;
            }
        }

        public bool Has_HP_R_OvercurrentError
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool retVal = ((_COMMON_ERROR & 0x08) >> 3) == 0x01 ? true : false;
                return retVal;
            }
        }

        public bool Has_CPU_EEPROM_Error
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool retVal = ((_COMMON_ERROR & 0x04) >> 2) == 0x01 ? true : false;
                return retVal;
            }
        }

        public bool Has_RF_EEPROM_Error
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Bit 1 (0x02), the lowest bit decoded from COMMON_ERROR; a byte of 0x01 leaves
                // all six error flags false.
                bool retVal = ((_COMMON_ERROR & 0x02) >> 1) == 0x01 ? true : false;
                return retVal;
            }
        }

        public bool IsWordSyncLock
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _IsWordSyncLock; }

            // Setter parameter is marshalled as one byte too, matching the getter, so a round trip
            // through unmanaged code keeps the same width.
            [param: MarshalAs(UnmanagedType.U1)]
            set { _IsWordSyncLock = value; }
        }

        /// <summary>
        /// Any enum value can be stored, including numbers that match no named member, because C#
        /// does not range-check enum assignments.
        /// </summary>
        public TypeOfWordSyncSource WordSyncSetting
        {
            get { return _WordSyncSetting; }

            set { _WordSyncSetting = value; }
        }

        /// <summary>
        /// Four independent bytes a to d with no link between them and no range check; setting one
        /// leaves the others unchanged.
        /// </summary>
        public byte ANT_ATT_a
        {
            get { return _ANT_ATT_a; }
            set { _ANT_ATT_a = value; }
        }
        public byte ANT_ATT_b
        {
            get { return _ANT_ATT_b; }
            set { _ANT_ATT_b = value; }
        }
        public byte ANT_ATT_c
        {
            get { return _ANT_ATT_c; }
            set { _ANT_ATT_c = value; }
        }
        public byte ANT_ATT_d
        {
            get { return _ANT_ATT_d; }
            set { _ANT_ATT_d = value; }
        }

        public TypeOfAntDcOut ANT_DC_OUT
        {
            get { return _ANT_DC_OUT; }

            set { _ANT_DC_OUT = value; }
        }

        public TypeOfBandCode BandCode
        {
            get { return _BandCode; }
            set { _BandCode = value; }
        }

        public bool IsDelayAdjust
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get { return _IsDelayAdjust; }

            [param: MarshalAs(UnmanagedType.U1)]
            set { _IsDelayAdjust = value; }
        }

        public string RECEIVER_NAME
        {
            get { return _RECEIVER_NAME; }
            set { _RECEIVER_NAME = value; }
        }

        /// <summary>
        /// The setter stores the reference as given and makes no copy, so changes made through
        /// either reference are seen by both; assigning null makes this getter return null.
        /// </summary>
        public AlertFunctionSetting ALERT_FUNCTION_SETTING
        {
            get { return _ALERT_FUNCTION_SETTING; }
            set { _ALERT_FUNCTION_SETTING = value; }
        }

        /// <summary>
        /// Kept apart from COMMON_ALERT: setting one byte never changes the other, and
        /// HasWordSyncMaskedAlert reads only bit 0 of this one.
        /// </summary>
        public byte MASKED_COMMON_ALERT
        {
            get { return _MASKED_COMMON_ALERT; }
            set { _MASKED_COMMON_ALERT = value; }
        }

        public bool HasWordSyncMaskedAlert
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // Same bit-0 test as HasWordSyncAlert but on the other byte; with COMMON_ALERT
                // 0x01 and MASKED_COMMON_ALERT 0x00 the two flags disagree.
                bool retVal = ((_MASKED_COMMON_ALERT & 0x01) == 0x01) ? true : false;
                return retVal;
            }
        }

        public TypeOfBandBlockCode BandBlockCode
        {
            get { return _BandBlockCode; }
            set { _BandBlockCode = value; }
        }

        /// <summary>
        /// Only bits 0 and 1 are decoded, by IsPowerSwCH1 and IsPowerSwCH2; higher bits are stored
        /// but not read.
        /// </summary>
        public byte POWER_SW_STATE
        {
            get { return _POWER_SW_STATE; }
            set { _POWER_SW_STATE = value; }
        }
        public bool IsPowerSwCH1
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                return (((_POWER_SW_STATE & 0x01) == 0x01) ? true : false);
            }
        }

        public bool IsPowerSwCH2
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                // For 0x02, (0x02 & 0x02) >> 1 = 1, so CH2 is true while CH1, which tests 0x01, is
                // false; 0x03 makes both true.
                return (((_POWER_SW_STATE & 0x02) >> 1) == 0x01 ? true : false);
            }
        }

        public TypeOfQL_Sensitivity QL_Sensitivity
        {
            get { return _QL_Sensitivity; }
            set { _QL_Sensitivity = value; }
        }

        public string DANTE_ID
        {
            get { return _DANTE_ID; }
            set { _DANTE_ID = value; }
        }

        public TypeOfDiversitySetting DIVERSITY_SETTING
        {
            get { return _DIVERSITY_SETTING; }
            set { _DIVERSITY_SETTING = value; }
        }

        public TypeOfMonitoringMode MONITORING_MODE
        {
            get { return _MONITORING_MODE; }
            set { _MONITORING_MODE = value; }
        }

        public TypeOfSuboutSelect SUBOUT_SELECT
        {
            get { return _SUBOUT_SELECT; }
            set { _SUBOUT_SELECT = value; }
        }

        public TypeOfOutputSwap OUTPUT_SWAP
        {
            get { return _OUTPUT_SWAP; }
            set { _OUTPUT_SWAP = value; }
        }

        public TypeOfSettingLock RX_SETTING_LOCK
        {
            get { return _RX_SETTING_LOCK; }
            set { _RX_SETTING_LOCK = value; }
        }

        public TypeOfNetworkMode NETWORK_MODE
        {
            get { return _NETWORK_MODE; }
            set { _NETWORK_MODE = value; }
        }

        public TypeOfIpMode RX_IP_MODE
        {
            get { return _RX_IP_MODE; }
            set { _RX_IP_MODE = value; }
        }

        /// <summary>
        /// Address and mask are plain strings with no format check, and each starts as an empty
        /// string.
        /// </summary>
        public string RX_IP_ADDRESS
        {
            get { return _RX_IP_ADDRESS; }
            set { _RX_IP_ADDRESS = value; }
        }
        public string RX_SUBNETMASK
        {
            get { return _RX_SUBNETMASK; }
            set { _RX_SUBNETMASK = value; }
        }


        /// <summary>
        /// The RX, DANTE and REDUNDANT groups each hold their own mode, address and mask, all set
        /// independently; changing one group's mode does not touch another group's strings.
        /// </summary>
        public TypeOfIpMode DANTE_IP_MODE
        {
            get { return _DANTE_IP_MODE; }
            set { _DANTE_IP_MODE = value; }
        }

        public string DANTE_IP_ADDRESS
        {
            get { return _DANTE_IP_ADDRESS; }
            set { _DANTE_IP_ADDRESS = value; }
        }
        public string DANTE_SUBNETMASK
        {
            get { return _DANTE_SUBNETMASK; }
            set { _DANTE_SUBNETMASK = value; }
        }

        public TypeOfIpMode REDUNDANT_IP_MODE
        {
            get { return _REDUNDANT_IP_MODE; }
            set { _REDUNDANT_IP_MODE = value; }
        }

        public string REDUNDANT_IP_ADDRESS
        {
            get { return _REDUNDANT_IP_ADDRESS; }
            set { _REDUNDANT_IP_ADDRESS = value; }
        }
        public string REDUNDANT_SUBNETMASK
        {
            get { return _REDUNDANT_SUBNETMASK; }
            set { _REDUNDANT_SUBNETMASK = value; }
        }

        public TypeOfAutoFreqChangeSetting AUTO_FREQ_CHANGE_SETTING
        {
            get { return _AUTO_FREQ_CHANGE_SETTING; }
            set { _AUTO_FREQ_CHANGE_SETTING = value; }
        }

        public TypeOfDanteIdMode DANTE_ID_MODE
        {
            get { return _DANTE_ID_MODE; }
            set { _DANTE_ID_MODE = value; }
        }

        /// <summary>
        /// Separate from OUTPUT_SWAP: the two are fields of different enum types, and neither
        /// setter updates the other.
        /// </summary>
        public TypeOfOutputSwapState OUTPUT_SWAP_STATE
        {
            get { return _OUTPUT_SWAP_STATE; }
            set { _OUTPUT_SWAP_STATE = value; }
        }

        private byte _COMMON_ALERT;

        private byte _COMMON_ERROR;

        private bool _IsWordSyncLock;

        private TypeOfWordSyncSource _WordSyncSetting;

        private byte _ANT_ATT_a;
        private byte _ANT_ATT_b;
        private byte _ANT_ATT_c;
        private byte _ANT_ATT_d;
        private TypeOfAntDcOut _ANT_DC_OUT;

        private TypeOfBandCode _BandCode;

        private bool _IsDelayAdjust;

        private string _RECEIVER_NAME;

        private AlertFunctionSetting _ALERT_FUNCTION_SETTING;

        private byte _MASKED_COMMON_ALERT;

        private TypeOfBandBlockCode _BandBlockCode;
        private byte _POWER_SW_STATE;
        private TypeOfQL_Sensitivity _QL_Sensitivity;
        private string _DANTE_ID;
        private TypeOfDiversitySetting _DIVERSITY_SETTING;
        private TypeOfMonitoringMode _MONITORING_MODE;
        private TypeOfSuboutSelect _SUBOUT_SELECT;
        private TypeOfOutputSwap _OUTPUT_SWAP;
        private TypeOfSettingLock _RX_SETTING_LOCK;
        private TypeOfNetworkMode _NETWORK_MODE;
        private TypeOfIpMode _RX_IP_MODE;
        private string _RX_IP_ADDRESS;
        private string _RX_SUBNETMASK;
        private TypeOfIpMode _DANTE_IP_MODE;
        private string _DANTE_IP_ADDRESS;
        private string _DANTE_SUBNETMASK;
        private TypeOfIpMode _REDUNDANT_IP_MODE;
        private string _REDUNDANT_IP_ADDRESS;
        private string _REDUNDANT_SUBNETMASK;
        private TypeOfAutoFreqChangeSetting _AUTO_FREQ_CHANGE_SETTING;
        private TypeOfDanteIdMode _DANTE_ID_MODE;
        private TypeOfOutputSwapState _OUTPUT_SWAP_STATE;
    }

}
