using System;
using System.Runtime.InteropServices; // marshaling

namespace GalsaVo
{
    /// <summary>
    /// クラス "DWRChannelStatus"
    /// </summary>
    public class DWRChannelStatus
    {
        /// <summary>
        /// 針対応でGetter/Setterで参照する
        /// </summary>
        private TypeOfChannel eChannel;
        /// <summary>
        /// The setters store the caller's object reference as-is. Two channel statuses given the
        /// same object share it, and editing one edits both.
        /// </summary>
        private DWRRxStatus _RxStatus;
        private DWRRmStatus _RmStatus;
        private DWRMetaData _MetaData;

        /// <summary>
        /// Every sub-status is created here, so a new instance never returns null from RxStatus,
        /// RmStatus or MetaData. The setters, however, accept any reference, including null.
        /// </summary>
        public DWRChannelStatus()
        {
            // CH_Unspecified marks a status that has not yet been bound to a channel.
            eChannel = TypeOfChannel.CH_Unspecified;
            _RxStatus = new DWRRxStatus();
            _RmStatus = new DWRRmStatus();
            _MetaData = new DWRMetaData();
        }

        /// <summary>
        /// public アクセス（プロパティ） "Channel" (TypeOfChannel)
        /// プロパティのアクセス修飾子の設定
        /// </summary>
        public TypeOfChannel Channel { get => eChannel; set => eChannel = value; }

        /// <summary>
        /// 受信系のステータス
        /// </summary>
        public DWRRxStatus RxStatus { get => _RxStatus; set => _RxStatus = value; }

        /// <summary>
        /// リモートのステータス
        /// </summary>
        public DWRRmStatus RmStatus { get => _RmStatus; set => _RmStatus = value; }

        /// <summary>
        /// 送信機からの伝送情報
        /// </summary>
        public DWRMetaData MetaData { get => _MetaData; set => _MetaData = value; }
    }

    /// <summary>
    /// クラス "DWRMetaData"
    /// </summary>
    public class DWRMetaData
    {
        #region "メンバー変数"

        /// <summary>
        /// Starts as Unknown until the first transmitter report arrives.
        /// </summary>
        private TypeOfInputLevelStatus _InputLevelStatus;

        /// <summary>
        /// Indicates whether audio peak occurred
        /// </summary>
        private bool _IsAudioPeak;

        /// <summary>
        /// Indicates whether battery alerm occurred
        /// </summary>
        private bool _IsBatteryAlerm;

        /// <summary>
        /// Indicates whether power source is external
        /// </summary>
        private bool _IsPowerSourceExternal;

        /// <summary>
        /// This is a raw byte. Its scale is defined by the device, not by this class.
        /// </summary>
        private byte _BatteryStatus;

        /// <summary>
        /// Strings start as "" rather than null, so readers can use them without a null check until
        /// a setter assigns null.
        /// </summary>
        private string _BatteryVoltage;

        private UInt16 _LCF;
        private byte _Time_hour;
        private byte _Time_minutes;

        /// <summary>
        /// Display mode
        /// TypeOfInAttenuatorStatus
        /// </summary>
        private int _ATT_Status;
        /// <summary>
        /// OtherRemoteSettings and OtherRemoteSettings2 are kept as raw bytes, and no bit accessors
        /// are defined for them here.
        /// </summary>
        private byte _OtherRemoteSettings;
        private TypeOfTransmitter _TransmitterType;
        private byte _BatteryAlarmTime;
        private TypeOfPhantomStatus _PhantomStatus;
        private TypeOfEncryptionMode _EncryptionMode;
        private TypeOfSamplingFrequency _SamplingFrequency;
        private byte _OtherRemoteSettings2;
        private string _TransmitterName;

        /// <summary>
        /// Firmware version
        /// </summary>
        private string _FirmwareVersion;

        /// <summary>
        /// CODEC version
        /// </summary>
        private string _CODEC_Verion;
        /// <summary>
        /// RF power is held as a mode enum plus a separate 16-bit value. The two are set
        /// independently, so nothing here keeps them consistent.
        /// </summary>
        private TypeOfRfPower _RF_POWER_mode;
        private UInt16 _RF_POWER_value;
        private TypeOfPowerSave _PowerSave;
        private bool _IsMetaSync;
        #endregion

        /// <summary>
        /// 初期化
        /// </summary>
        public DWRMetaData()
        {
            // Enums start at their Unknown member and numbers start at zero, so a freshly built
            // object can be told apart from one filled with device data.
            this._InputLevelStatus = TypeOfInputLevelStatus.Unknown;
            this._IsAudioPeak = false;
            this._IsBatteryAlerm = false;
            this._IsPowerSourceExternal = false;
            this._BatteryStatus = 0x00;
            this._BatteryVoltage = "";
            this._LCF = 0;
            this._Time_hour = 0x00;
            this._Time_minutes = 0x00;
            // ATT_Status is declared int even though the summary names TypeOfInAttenuatorStatus,
            // so any integer is accepted without an enum range check.
            this._ATT_Status = 0x00;
            this._OtherRemoteSettings = 0x00;
            this._TransmitterType = TypeOfTransmitter.Unknown;
            this._BatteryAlarmTime = 0x00;
            this._PhantomStatus = TypeOfPhantomStatus.Unknown;
            this._EncryptionMode = TypeOfEncryptionMode.Unknown;
            this._SamplingFrequency = TypeOfSamplingFrequency.Unknown;
            this._OtherRemoteSettings2 = 0x00;
            this._TransmitterName = "";
            this._FirmwareVersion = "";
            this._CODEC_Verion = "";
            this._RF_POWER_mode = TypeOfRfPower.Unknown;
            this._RF_POWER_value = 0;
            this._PowerSave = TypeOfPowerSave.Unknown;
            this._IsMetaSync = false;
        }

        /// <summary>
        /// public アクセス（プロパティ） "InputLevelStatus" (TypeOfInputLevelStatus)
        /// </summary>
        public TypeOfInputLevelStatus InputLevelStatus { get => _InputLevelStatus; set => _InputLevelStatus = value; }

        /// <summary>
        /// public アクセス（プロパティ） "IsAudioPeak" (bool)
        /// </summary>
        public bool IsAudioPeak { [return: MarshalAs(UnmanagedType.U1)] get => _IsAudioPeak; [param: MarshalAs(UnmanagedType.U1)] set => _IsAudioPeak = value; }

        /// <summary>
        /// public アクセス（プロパティ） "IsBatteryAlerm" (bool)
        /// </summary>
        public bool IsBatteryAlerm { [return: MarshalAs(UnmanagedType.U1)] get => _IsBatteryAlerm; [param: MarshalAs(UnmanagedType.U1)] set => _IsBatteryAlerm = value; }

        /// <summary>
        /// public アクセス（プロパティ） "IsPowerSourceExternal" (bool)
        /// </summary>
        public bool IsPowerSourceExternal { [return: MarshalAs(UnmanagedType.U1)] get => _IsPowerSourceExternal; [param: MarshalAs(UnmanagedType.U1)] set => _IsPowerSourceExternal = value; }

        /// <summary>
        /// public アクセス（プロパティ） "BatteryStatus" (byte)
        /// </summary>
        public byte BatteryStatus { get => _BatteryStatus; set => _BatteryStatus = value; }

        /// <summary>
        /// public アクセス（プロパティ） "BatteryVoltage" (string)
        /// </summary>
        public string BatteryVoltage { get => _BatteryVoltage; set => _BatteryVoltage = value; }

        /// <summary>
        /// public アクセス（プロパティ） "LCF" (UInt16)
        /// </summary>
        public UInt16 LCF { get => _LCF; set => _LCF = value; }

        /// <summary>
        /// public アクセス（プロパティ） "Time_hour" (byte)
        /// </summary>
        public byte Time_hour { get => _Time_hour; set => _Time_hour = value; }

        /// <summary>
        /// public アクセス（プロパティ） "Time_minutes" (byte)
        /// </summary>
        public byte Time_minutes { get => _Time_minutes; set => _Time_minutes = value; }

        /// <summary>
        /// public アクセス（プロパティ） "ATT_Status" (int)
        /// </summary>
        public int ATT_Status { get => _ATT_Status; set => _ATT_Status = value; }

        /// <summary>
        /// public アクセス（プロパティ） "OtherRemoteSettings" (byte)
        /// </summary>
        public byte OtherRemoteSettings { get => _OtherRemoteSettings; set => _OtherRemoteSettings = value; }

        /// <summary>
        /// public アクセス（プロパティ） "TransmitterType" (TypeOfTransmitter)
        /// </summary>
        public TypeOfTransmitter TransmitterType { get => _TransmitterType; set => _TransmitterType = value; }

        /// <summary>
        /// public アクセス（プロパティ） "BatteryAlarmTime" (byte)
        /// </summary>
        public byte BatteryAlarmTime { get => _BatteryAlarmTime; set => _BatteryAlarmTime = value; }

        /// <summary>
        /// public アクセス（プロパティ） "PhantomStatus" (TypeOfPhantomStatus)
        /// </summary>
        public TypeOfPhantomStatus PhantomStatus { get => _PhantomStatus; set => _PhantomStatus = value; }

        /// <summary>
        /// public アクセス（プロパティ） "EncryptionMode" (TypeOfEncryptionMode)
        /// </summary>
        public TypeOfEncryptionMode EncryptionMode { get => _EncryptionMode; set => _EncryptionMode = value; }

        /// <summary>
        /// public アクセス（プロパティ） "SamplingFrequency" (TypeOfSamplingFrequency)
        /// </summary>
        public TypeOfSamplingFrequency SamplingFrequency { get => _SamplingFrequency; set => _SamplingFrequency = value; }

        /// <summary>
        /// public アクセス（プロパティ） "OtherRemoteSettings2" (byte)
        /// </summary>
        public byte OtherRemoteSettings2 { get => _OtherRemoteSettings2; set => _OtherRemoteSettings2 = value; }

        /// <summary>
        /// public アクセス（プロパティ） "TransmitterName" (string)
        /// </summary>
        public string TransmitterName { get => _TransmitterName; set => _TransmitterName = value; }

        /// <summary>
        /// public アクセス（プロパティ） "FirmwareVersion" (string)
        /// </summary>
        public string FirmwareVersion { get => _FirmwareVersion; set => _FirmwareVersion = value; }

        /// <summary>
        /// public アクセス（プロパティ） "CODEC_Verion" (string)
        /// </summary>
        public string CODEC_Verion { get => _CODEC_Verion; set => _CODEC_Verion = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RF_POWER_mode" (TypeOfRfPower)
        /// </summary>
        public TypeOfRfPower RF_POWER_mode { get => _RF_POWER_mode; set => _RF_POWER_mode = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RF_POWER_value" (UInt16)
        /// </summary>
        public UInt16 RF_POWER_value { get => _RF_POWER_value; set => _RF_POWER_value = value; }

        /// <summary>
        /// public アクセス（プロパティ） "PowerSave" (TypeOfPowerSave)
        /// </summary>
        public TypeOfPowerSave PowerSave { get => _PowerSave; set => _PowerSave = value; }

        /// <summary>
        /// The U1 marshaling keeps this bool one byte wide across the interop boundary, as on the
        /// other bool properties. Without it, bool marshals as a four-byte BOOL, and the native
        /// side would see a different size.
        /// </summary>
        public bool IsMetaSync { [return: MarshalAs(UnmanagedType.U1)] get => _IsMetaSync; [param: MarshalAs(UnmanagedType.U1)] set => _IsMetaSync = value; }

    }

    /// <summary>
    /// クラス "DWRRmStatus"
    /// </summary>
    public class DWRRmStatus
    {
        #region "メンバー変数"

        /// <summary>
        /// Unlike the other enums here, no member is validated. Any TypeOfRmLinkMode value can be
        /// assigned.
        /// </summary>
        private TypeOfRmLinkMode _LinkMode;

        /// <summary>
        /// パワーセーブ中も値は更新され続ける
        /// </summary>
        private bool _IsLink;
        /// <summary>
        /// The link quality is stored as the raw byte received.
        /// </summary>
        private byte _LQI;
        private TypeOfRmSetting _Setting;
        private byte _VERSION;
        private bool _IsSleepDispEnabled;
        /// <summary>
        /// TX_NAME here is separate from DWRMetaData.TransmitterName. Each one is updated only
        /// through its own setter.
        /// </summary>
        private string _TX_NAME;
        private bool _IsBatteryAlerm;
        private byte _BatteryStatus;
        private string _Battery_Voltage;
        private byte _PARING_TX_VERSION;
        private byte _LINK_RMU_VERSION;
        #endregion

        /// <summary>
        /// Bools start false, numbers zero, strings "" and enums Unknown, so an unlinked remote
        /// reports no link and no alarm.
        /// </summary>
        public DWRRmStatus()
        {
            this._LinkMode = TypeOfRmLinkMode.Unknown;
            this._IsLink = false;
            this._LQI = 0x00;
            this._Setting = TypeOfRmSetting.Unknown;
            this._VERSION = 0x00;
            this._IsSleepDispEnabled = false;
            this._TX_NAME = "";
            this._IsBatteryAlerm = false;
            this._BatteryStatus = 0x00;
            this._Battery_Voltage = "";
            this._PARING_TX_VERSION = 0x00;
            this._LINK_RMU_VERSION = 0x00;
        }

        /// <summary>
        /// public アクセス（プロパティ） "LinkMode" (TypeOfRmLinkMode)
        /// </summary>
        public TypeOfRmLinkMode LinkMode { get => _LinkMode; set => _LinkMode = value; }

        /// <summary>
        /// public アクセス（プロパティ） "IsLink" (bool)
        /// </summary>
        public bool IsLink { [return: MarshalAs(UnmanagedType.U1)] get => _IsLink; [param: MarshalAs(UnmanagedType.U1)] set => _IsLink = value; }

        /// <summary>
        /// public アクセス（プロパティ） "LQI" (byte)
        /// </summary>
        public byte LQI { get => _LQI; set => _LQI = value; }

        /// <summary>
        /// public アクセス（プロパティ） "Setting" (TypeOfRmSetting)
        /// </summary>
        public TypeOfRmSetting Setting { get => _Setting; set => _Setting = value; }

        /// <summary>
        /// public アクセス（プロパティ） "VERSION" (byte)
        /// </summary>
        public byte VERSION { get => _VERSION; set => _VERSION = value; }

        /// <summary>
        /// public アクセス（プロパティ） "IsSleepDispEnabled" (bool)
        /// </summary>
        public bool IsSleepDispEnabled { [return: MarshalAs(UnmanagedType.U1)] get => _IsSleepDispEnabled; [param: MarshalAs(UnmanagedType.U1)] set => _IsSleepDispEnabled = value; }

        /// <summary>
        /// public アクセス（プロパティ） "TX_NAME" (string)
        /// </summary>
        public string TX_NAME { get => _TX_NAME; set => _TX_NAME = value; }

        /// <summary>
        /// public アクセス（プロパティ） "IsBatteryAlerm" (bool)
        /// </summary>
        public bool IsBatteryAlerm { [return: MarshalAs(UnmanagedType.U1)] get => _IsBatteryAlerm; [param: MarshalAs(UnmanagedType.U1)] set => _IsBatteryAlerm = value; }

        /// <summary>
        /// public アクセス（プロパティ） "BatteryStatus" (byte)
        /// </summary>
        public byte BatteryStatus { get => _BatteryStatus; set => _BatteryStatus = value; }

        /// <summary>
        /// public アクセス（プロパティ） "Battery_Voltage" (string)
        /// </summary>
        public string Battery_Voltage { get => _Battery_Voltage; set => _Battery_Voltage = value; }

        /// <summary>
        /// public アクセス（プロパティ） "PARING_TX_VERSION" (byte)
        /// </summary>
        public byte PARING_TX_VERSION { get => _PARING_TX_VERSION; set => _PARING_TX_VERSION = value; }

        /// <summary>
        /// public アクセス（プロパティ） "LINK_RMU_VERSION" (byte)
        /// </summary>
        public byte LINK_RMU_VERSION { get => _LINK_RMU_VERSION; set => _LINK_RMU_VERSION = value; }

    }

    /// <summary>
    /// クラス "DWRRxStatus"
    /// </summary>
    public class DWRRxStatus
    {
        #region "メンバー変数"

        /// <summary>
        /// 異常検知値復帰コマンドで復帰可能
        /// </summary>
        private byte _RX_ALERT;
        /// <summary>
        /// RX_ERROR is kept raw, and no bit accessors are defined for it in this class.
        /// </summary>
        private byte _RX_ERROR;
        private TypeOfScanMode _ScanMode;
        private TypeOfDiversitySel _DIVERSITY_SEL;

        /// <summary>
        /// 0 = ANT A
        /// 1 = ANT B
        /// </summary>
        private byte _RSSI_SEL;
        /// <summary>
        /// RSSI_a to RSSI_d are each one byte, so readings are limited to 0 to 255.
        /// </summary>
        private byte _RSSI_a;
        private byte _RSSI_b;
        private byte _RSSI_c;
        private byte _RSSI_d;
        /// <summary>
        /// QL and CH are 16-bit unsigned, which allows 0 to 65535.
        /// </summary>
        private UInt16 _QL;
        private byte _AF_LEVEL;
        private byte _GP;
        private UInt16 _CH;

        /// <summary>
        /// IsEncryption, IsPasswordSetting of "TypeOfEncryptionMode" is disabled.
        /// TypeOfEncryptionMode
        /// </summary>
        private TypeOfEncryptionMode _EncryptionMode;
        private string _PASSWORD;
        private TypeOfBalOutLevel _BalOutLevel;
        private byte _AF_PEAK_LEVEL;
        /// <summary>
        /// Each max/min hold pair is stored as given. No code here forces MAX_HOLD to be at least
        /// MIN_HOLD, or clears the holds.
        /// </summary>
        private byte _RSSI_DIVER_MAX_HOLD;
        private byte _RSSI_DIVER_MIN_HOLD;
        private byte _RSSI_a_MAX_HOLD;
        private byte _RSSI_a_MIN_HOLD;
        private byte _RSSI_b_MAX_HOLD;
        private byte _RSSI_b_MIN_HOLD;
        private byte _RSSI_c_MAX_HOLD;
        private byte _RSSI_c_MIN_HOLD;
        private byte _RSSI_d_MAX_HOLD;
        private byte _RSSI_d_MIN_HOLD;

        /// <summary>
        /// RMU IP address embedded in DWR
        /// </summary>
        private string _RMU_IP_ADDRESS;
        /// <summary>
        /// These enums start at Unknown, but ScanMode starts at STOP, and DIVERSITY_SEL and
        /// AUTO_FREQ_CHANGE_STATUS start at NO_FUNCTION. A check for "not yet received" must use
        /// the matching member for each field.
        /// </summary>
        private TypeOfUnbalOutAtt _UnbalOutAtt;
        private TypeOfGroundLift _GroundLift;
        /// <summary>
        /// The masked alert byte is set independently of RX_ALERT. Its flag accessors below use the
        /// same bit positions.
        /// </summary>
        private byte _MASKED_RX_ALERT;
        private TypeOfCodecMode _CodecMode;
        private TypeOfBandCode _BandCode;
        private byte _AF_OUTPUT_Setting;
        private byte _MAIN_OUT_LEVEL;
        private TypeOfAutoFreqChangeStatus _AUTO_FREQ_CHANGE_STATUS;

        /// <summary>
        /// Name as DWR
        /// </summary>
        private string _CHANNEL_LABEL;
        #endregion

        /// <summary>
        /// The RX status starts with all alert bits clear, so every Has... flag reads false until
        /// RX_ALERT or MASKED_RX_ALERT is assigned.
        /// </summary>
        public DWRRxStatus()
        {
            this._RX_ALERT = 0x00;
            this._RX_ERROR = 0x00;
            // STOP is used as the initial scan state instead of an Unknown member.
            this._ScanMode = TypeOfScanMode.STOP;
            this._DIVERSITY_SEL = TypeOfDiversitySel.NO_FUNCTION;
            this._RSSI_SEL = 0x00;
            this._RSSI_a = 0x00;
            this._RSSI_b = 0x00;
            this._RSSI_c = 0x00;
            this._RSSI_d = 0x00;
            this._QL = 0;
            this._AF_LEVEL = 0x00;
            this._GP = 0x00;
            this._CH = 0;
            this._EncryptionMode = TypeOfEncryptionMode.Unknown;
            this._PASSWORD = "";
            this._BalOutLevel = TypeOfBalOutLevel.Unknown;
            this._AF_PEAK_LEVEL = 0x00;
            this._RSSI_DIVER_MAX_HOLD = 0x00;
            this._RSSI_DIVER_MIN_HOLD = 0x00;
            this._RSSI_a_MAX_HOLD = 0x00;
            this._RSSI_a_MIN_HOLD = 0x00;
            this._RSSI_b_MAX_HOLD = 0x00;
            this._RSSI_b_MIN_HOLD = 0x00;
            this._RSSI_c_MAX_HOLD = 0x00;
            this._RSSI_c_MIN_HOLD = 0x00;
            this._RSSI_d_MAX_HOLD = 0x00;
            this._RSSI_d_MIN_HOLD = 0x00;
            this._RMU_IP_ADDRESS = "";
            this._UnbalOutAtt = TypeOfUnbalOutAtt.Unknown;
            this._GroundLift = TypeOfGroundLift.Unknown;
            this._MASKED_RX_ALERT = 0x00;
            this._CodecMode = TypeOfCodecMode.Unknown;
            this._BandCode = TypeOfBandCode.Unknown;
            this._AF_OUTPUT_Setting = 0x00;
            this._MAIN_OUT_LEVEL = 0x00;
            this._AUTO_FREQ_CHANGE_STATUS = TypeOfAutoFreqChangeStatus.NO_FUNCTION;
            this._CHANNEL_LABEL = "";
        }

        /// <summary>
        /// public アクセス（プロパティ） "RX_ALERT" (byte)
        /// </summary>
        public byte RX_ALERT { get => _RX_ALERT; set => _RX_ALERT = value; }

        /// <summary>
        /// public アクセス（プロパティ） "HasCodecModeUnmatchAlert" (bool)
        /// </summary>
        public bool HasCodecModeUnmatchAlert { [return: MarshalAs(UnmanagedType.U1)] get => (((_RX_ALERT & 0x40) >> 6) != 0); }

        /// <summary>
        /// public アクセス（プロパティ） "Has_RF_LEVEL_OverAlert" (bool)
        /// </summary>
        public bool Has_RF_LEVEL_OverAlert { [return: MarshalAs(UnmanagedType.U1)] get => (((_RX_ALERT & 0x20) >> 5) != 0); }

        /// <summary>
        /// public アクセス（プロパティ） "HasEncryptionUnmatchAlert" (bool)
        /// </summary>
        public bool HasEncryptionUnmatchAlert { [return: MarshalAs(UnmanagedType.U1)] get => (((_RX_ALERT & 0x10) >> 4) != 0); }

        /// <summary>
        /// public アクセス（プロパティ） "Has_QL_LowAlert" (bool)
        /// </summary>
        public bool Has_QL_LowAlert { [return: MarshalAs(UnmanagedType.U1)] get => (((_RX_ALERT & 0x08) >> 3) != 0); }

        /// <summary>
        /// public アクセス（プロパティ） "Has_RF_LEVEL_LowAlert" (bool)
        /// </summary>
        public bool Has_RF_LEVEL_LowAlert { [return: MarshalAs(UnmanagedType.U1)] get => (((_RX_ALERT & 0x04) >> 2) != 0); }

        /// <summary>
        /// public アクセス（プロパティ） "Has_BATT_LEVEL_LowAlert" (bool)
        /// </summary>
        public bool Has_BATT_LEVEL_LowAlert { [return: MarshalAs(UnmanagedType.U1)] get => (((_RX_ALERT & 0x02) >> 1) != 0); }

        /// <summary>
        /// public アクセス（プロパティ） "Has_AF_PEAK_Alert" (bool)
        /// </summary>
        public bool Has_AF_PEAK_Alert { [return: MarshalAs(UnmanagedType.U1)] get => (((_RX_ALERT & 0x01) >> 0) != 0); }

        /// <summary>
        /// public アクセス（プロパティ） "RX_ERROR" (byte)
        /// </summary>
        public byte RX_ERROR { get => _RX_ERROR; set => _RX_ERROR = value; }

        /// <summary>
        /// public アクセス（プロパティ） "ScanMode" (TypeOfScanMode)
        /// </summary>
        public TypeOfScanMode ScanMode { get => _ScanMode; set => _ScanMode = value; }

        /// <summary>
        /// public アクセス（プロパティ） "DIVERSITY_SEL" (TypeOfDiversitySel)
        /// </summary>
        public TypeOfDiversitySel DIVERSITY_SEL { get => _DIVERSITY_SEL; set => _DIVERSITY_SEL = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_SEL" (byte)
        /// </summary>
        public byte RSSI_SEL { get => _RSSI_SEL; set => _RSSI_SEL = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_a" (byte)
        /// </summary>
        public byte RSSI_a { get => _RSSI_a; set => _RSSI_a = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_b" (byte)
        /// </summary>
        public byte RSSI_b { get => _RSSI_b; set => _RSSI_b = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_c" (byte)
        /// </summary>
        public byte RSSI_c { get => _RSSI_c; set => _RSSI_c = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_d" (byte)
        /// </summary>
        public byte RSSI_d { get => _RSSI_d; set => _RSSI_d = value; }

        /// <summary>
        /// public アクセス（プロパティ） "QL" (UInt16)
        /// </summary>
        public UInt16 QL { get => _QL; set => _QL = value; }

        /// <summary>
        /// public アクセス（プロパティ） "AF_LEVEL" (byte)
        /// </summary>
        public byte AF_LEVEL { get => _AF_LEVEL; set => _AF_LEVEL = value; }

        /// <summary>
        /// public アクセス（プロパティ） "GP" (byte)
        /// </summary>
        public byte GP { get => _GP; set => _GP = value; }

        /// <summary>
        /// public アクセス（プロパティ） "CH" (UInt16)
        /// </summary>
        public UInt16 CH { get => _CH; set => _CH = value; }

        /// <summary>
        /// public アクセス（プロパティ） "EncryptionMode" (TypeOfEncryptionMode)
        /// </summary>
        public TypeOfEncryptionMode EncryptionMode { get => _EncryptionMode; set => _EncryptionMode = value; }

        /// <summary>
        /// public アクセス（プロパティ） "PASSWORD" (string)
        /// </summary>
        public string PASSWORD { get => _PASSWORD; set => _PASSWORD = value; }

        /// <summary>
        /// public アクセス（プロパティ） "BalOutLevel" (TypeOfBalOutLevel)
        /// </summary>
        public TypeOfBalOutLevel BalOutLevel { get => _BalOutLevel; set => _BalOutLevel = value; }

        /// <summary>
        /// public アクセス（プロパティ） "AF_PEAK_LEVEL" (byte)
        /// </summary>
        public byte AF_PEAK_LEVEL { get => _AF_PEAK_LEVEL; set => _AF_PEAK_LEVEL = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_DIVER_MAX_HOLD" (byte)
        /// </summary>
        public byte RSSI_DIVER_MAX_HOLD { get => _RSSI_DIVER_MAX_HOLD; set => _RSSI_DIVER_MAX_HOLD = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_DIVER_MIN_HOLD" (byte)
        /// </summary>
        public byte RSSI_DIVER_MIN_HOLD { get => _RSSI_DIVER_MIN_HOLD; set => _RSSI_DIVER_MIN_HOLD = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_a_MAX_HOLD" (byte)
        /// </summary>
        public byte RSSI_a_MAX_HOLD { get => _RSSI_a_MAX_HOLD; set => _RSSI_a_MAX_HOLD = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_a_MIN_HOLD" (byte)
        /// </summary>
        public byte RSSI_a_MIN_HOLD { get => _RSSI_a_MIN_HOLD; set => _RSSI_a_MIN_HOLD = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_b_MAX_HOLD" (byte)
        /// </summary>
        public byte RSSI_b_MAX_HOLD { get => _RSSI_b_MAX_HOLD; set => _RSSI_b_MAX_HOLD = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_b_MIN_HOLD" (byte)
        /// </summary>
        public byte RSSI_b_MIN_HOLD { get => _RSSI_b_MIN_HOLD; set => _RSSI_b_MIN_HOLD = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_c_MAX_HOLD" (byte)
        /// </summary>
        public byte RSSI_c_MAX_HOLD { get => _RSSI_c_MAX_HOLD; set => _RSSI_c_MAX_HOLD = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_c_MIN_HOLD" (byte)
        /// </summary>
        public byte RSSI_c_MIN_HOLD { get => _RSSI_c_MIN_HOLD; set => _RSSI_c_MIN_HOLD = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_d_MAX_HOLD" (byte)
        /// </summary>
        public byte RSSI_d_MAX_HOLD { get => _RSSI_d_MAX_HOLD; set => _RSSI_d_MAX_HOLD = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RSSI_d_MIN_HOLD" (byte)
        /// </summary>
        public byte RSSI_d_MIN_HOLD { get => _RSSI_d_MIN_HOLD; set => _RSSI_d_MIN_HOLD = value; }

        /// <summary>
        /// public アクセス（プロパティ） "RMU_IP_ADDRESS" (string)
        /// </summary>
        public string RMU_IP_ADDRESS { get => _RMU_IP_ADDRESS; set => _RMU_IP_ADDRESS = value; }

        /// <summary>
        /// public アクセス（プロパティ） "UnbalOutAtt" (TypeOfUnbalOutAtt)
        /// </summary>
        public TypeOfUnbalOutAtt UnbalOutAtt { get => _UnbalOutAtt; set => _UnbalOutAtt = value; }

        /// <summary>
        /// public アクセス（プロパティ） "GroundLift" (TypeOfGroundLift)
        /// </summary>
        public TypeOfGroundLift GroundLift { get => _GroundLift; set => _GroundLift = value; }

        /// <summary>
        /// public アクセス（プロパティ） "MASKED_RX_ALERT" (byte)
        /// </summary>
        public byte MASKED_RX_ALERT { get => _MASKED_RX_ALERT; set => _MASKED_RX_ALERT = value; }

        /// <summary>
        /// Masked counterpart of HasCodecModeUnmatchAlert. It reads bit 6 (0x40) of
        /// MASKED_RX_ALERT, using the same bit layout as RX_ALERT, so a given mask tests the same
        /// condition in both bytes. Example: MASKED_RX_ALERT = 0x41 makes this and
        /// Has_AF_PEAK_MaskedAlert true and every other masked flag false.
        /// </summary>
        public bool HasCodecModeUnmatchMaskedAlert { [return: MarshalAs(UnmanagedType.U1)] get => (((_MASKED_RX_ALERT & 0x40) >> 6) != 0); }

        /// <summary>
        /// Bit 5 (0x20) of MASKED_RX_ALERT, matching Has_RF_LEVEL_OverAlert on RX_ALERT. Unlike
        /// RX_ALERT, this byte's flags have no setters, so they change only when the whole byte is
        /// assigned.
        /// </summary>
        public bool Has_RF_LEVEL_OverMaskedAlert { [return: MarshalAs(UnmanagedType.U1)] get => (((_MASKED_RX_ALERT & 0x20) >> 5) != 0); }

        /// <summary>
        /// Bit 4 (0x10) of MASKED_RX_ALERT, matching HasEncryptionUnmatchAlert.
        /// </summary>
        public bool HasEncryptionUnmatchMaskedAlert { [return: MarshalAs(UnmanagedType.U1)] get => (((_MASKED_RX_ALERT & 0x10) >> 4) != 0);  }

        /// <summary>
        /// Bit 3 (0x08) of MASKED_RX_ALERT, matching Has_QL_LowAlert.
        /// </summary>
        public bool Has_QL_LowMaskedAlert { [return: MarshalAs(UnmanagedType.U1)] get => (((_MASKED_RX_ALERT & 0x08) >> 3) != 0); }

        /// <summary>
        /// Bit 2 (0x04) of MASKED_RX_ALERT, matching Has_RF_LEVEL_LowAlert.
        /// </summary>
        public bool Has_RF_LEVEL_LowMaskedAlert { [return: MarshalAs(UnmanagedType.U1)] get => (((_MASKED_RX_ALERT & 0x04) >> 2) != 0); }

        /// <summary>
        /// Bit 1 (0x02) of MASKED_RX_ALERT, matching Has_BATT_LEVEL_LowAlert.
        /// </summary>
        public bool Has_BATT_LEVEL_LowMaskedAlert { [return: MarshalAs(UnmanagedType.U1)] get => (((_MASKED_RX_ALERT & 0x02) >> 1) != 0); }

        /// <summary>
        /// Bit 0 (0x01) of MASKED_RX_ALERT, matching Has_AF_PEAK_Alert. Bit 7 (0x80) has no
        /// accessor in either alert byte, so a set bit 7 shows up only in the raw byte value.
        /// </summary>
        public bool Has_AF_PEAK_MaskedAlert { [return: MarshalAs(UnmanagedType.U1)] get => (((_MASKED_RX_ALERT & 0x01) >> 0) != 0); }

        /// <summary>
        /// public アクセス（プロパティ） "CodecMode" (TypeOfCodecMode)
        /// </summary>
        public TypeOfCodecMode CodecMode { get => _CodecMode; set => _CodecMode = value; }

        /// <summary>
        /// public アクセス（プロパティ） "BandCode" (TypeOfBandCode)
        /// </summary>
        public TypeOfBandCode BandCode { get => _BandCode; set => _BandCode = value; }

        /// <summary>
        /// public アクセス（プロパティ） "AF_OUTPUT_Setting" (byte)
        /// </summary>
        public byte AF_OUTPUT_Setting { get => _AF_OUTPUT_Setting; set => _AF_OUTPUT_Setting = value; }

        /// <summary>
        /// public アクセス（プロパティ） "MAIN_OUT_LEVEL" (byte)
        /// </summary>
        public byte MAIN_OUT_LEVEL { get => _MAIN_OUT_LEVEL; set => _MAIN_OUT_LEVEL = value; }

        /// <summary>
        /// public アクセス（プロパティ） "AUTO_FREQ_CHANGE_STATUS" (TypeOfAutoFreqChangeStatus)
        /// </summary>
        public TypeOfAutoFreqChangeStatus AUTO_FREQ_CHANGE_STATUS { get => _AUTO_FREQ_CHANGE_STATUS; set => _AUTO_FREQ_CHANGE_STATUS = value; }

        /// <summary>
        /// public アクセス（プロパティ） "CHANNEL_LABEL" (string)
        /// </summary>
        public string CHANNEL_LABEL { get => _CHANNEL_LABEL; set => _CHANNEL_LABEL = value; }

    }
}
