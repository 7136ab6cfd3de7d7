/*
 * Public enums that give the engine's device models, settings, states and notifications fixed
 * numeric values. Many of them reserve 255 for Unknown or NO_FUNCTION, and some use 0 for Unknown.
 * Several start at 1, so their default value of 0 has no name. TypeOfModifiedInfoMask and
 * TypeOfRfPower use single-bit values, so their members can be combined with bitwise OR.
 */
namespace GalsaVo
{
	/// <summary>
	/// The numeric value is not the version number: DWL2 is 1 and DWL3 is 2.
	/// </summary>
	public enum DWLVersion
	{
		DWLUnknown = 0,
		DWL2 = 1,
		DWL3 = 2
	}
	public enum Notification
	{
		DetectDeviceBegin = 0,
		DetectDeviceProgress = 1,
		DetectDeviceEnd = 2,
		LoadedDeviceBegin = 3,
		LoadedDeviceEnd = 4,
		DeviceDetected = 5,
		DeviceRegistered = 6,
		DeviceUnregistered = 7,
		DeviceUnregisteredAll = 8,
		DeviceUpdatedAlmostAll = 9,
		DeviceUpdatedSmall = 10,
		DeviceDeadOrAlive = 11,
		SaveSRDFileBegin = 12,
		SaveSRDFileProgress = 13,
		SaveSRDFileEnd = 14,
		DeviceFirstPolling = 15
	}
	public enum TypeOfAnalogOutputLevel
	{
		MIC = 0,
		LINE = 1,
		Unknown = 255
	}
	public enum TypeOfAntAtt
	{
		/// <summary>
		/// Value n stands for 5n dB: _10dB is 2.
		/// </summary>
		_0dB = 0,
		_5dB = 1,
		_10dB = 2,
		Unknown = 255
	}
	public enum TypeOfAntDcOut
	{
		OFF = 0,
		_9V = 1,
		_12V = 2,
		Unknown = 255
	}
	public enum TypeOfAutoFreqChangeSetting
	{
		OFF = 0,
		CLIENT = 1,
		HOST = 2,
		NO_FUNCTION = 255
	}
	public enum TypeOfAutoFreqChangeStatus
	{
		OFF = 0,
		CLIENT_SEARCHING = 1,
		CLIENT_DETECTED = 2,
		HOST = 3,
		NO_FUNCTION = 255
	}
	public enum TypeOfBCChargeMode
	{
		NORMAL = 0,
		SLOW = 1,
		Unknown = 255
	}
	public enum TypeOfBalOutLevel
	{
		MIC = 0,
		LINE = 1,
		Unknown = 255
	}
	/// <summary>
	/// Only 255 has a name; any other code is held as an unnamed numeric value.
	/// </summary>
	public enum TypeOfBandBlockCode
	{
		Unknown = 255
	}
	public enum TypeOfBandCode
	{
		Unknown = 255
	}
	public enum TypeOfBatteryDisplayMode
	{
		ICON = 0,
		PERCENT = 1,
		REMAIN_TIME = 2
	}
	public enum TypeOfChannel
	{
		CH_Unspecified = 0,
		CH_1 = 1,
		CH_2 = 2
	}
	public enum TypeOfCodecMode
	{
		/// <summary>
		/// Values are one below the mode number: MODE1 is 0 and MODE4 is 3.
		/// </summary>
		MODE1 = 0,
		MODE2 = 1,
		MODE3 = 2,
		MODE4 = 3,
		Unknown = 255
	}
	public enum TypeOfDWTCommandResult
	{
		RM_DISSCONNECT = 0,
		COMPLETE = 1
	}
	public enum TypeOfDWTCommandStatus
	{
		IDLE = 0,
		RUNNING = 1
	}
	public enum TypeOfDanteIdMode
	{
		YAMAHA_ID = 0,
		FREE_ID = 1,
		NO_FUNCTION = 255
	}
	public enum TypeOfDestination
	{
		Unknown = 0
	}
	public enum TypeOfDevice
	{
		Unknown = 0,
		DWR = 1,
		RMU = 2,
		PB = 3,
		BC = 4
	}
	/// <summary>
	/// No member is 0, so default(TypeOfDiversitySel) and a zeroed field fall outside the named
	/// values; the same applies to the other enums here that start at 1.
	/// </summary>
	public enum TypeOfDiversitySel
	{
		A_branch = 1,
		B_branch = 2,
		C_branch = 3,
		D_branch = 4,
		NO_FUNCTION = 255
	}
	public enum TypeOfDiversitySetting
	{
		_2_ANTENNA = 0,
		_4_ANTENNA = 1,
		NO_FUNCTION = 255
	}
	/// <summary>
	/// OFF is 1, not 0, so an uninitialised field is not OFF.
	/// </summary>
	public enum TypeOfEncryptionMode
	{
		OFF = 1,
		PASSWORD = 2,
		SECURE_KEY = 3,
		AES256 = 4,
		Unknown = 255
	}
	public enum TypeOfGPCHtoTXResult
	{
		RM_DISSCONNECT = 0,
		COMPLETE = 1,
		BAND_UNMATCH = 2,
		GP_UNMATCH = 3,
		CH_UNMATCH = 4
	}
	public enum TypeOfGroundLift
	{
		GROUND = 0,
		LIFT = 1,
		Unknown = 255
	}
	public enum TypeOfHpMonitorMode
	{
		MIX = 0,
		SOLO = 1,
		Unknown = 255
	}
	public enum TypeOfInputLevelStatus
	{
		MIC = 1,
		LINE_Plus4dBu = 2,
		LINE_Minus20dBu = 3,
		AES3 = 4,
		/// <summary>
		/// The auto expanded input mode the Models name; no native input level converts to it.
		/// </summary>
		EN_AutoExpanded = 5,
		Unknown = 255
	}
	public enum TypeOfIpMode
	{
		AUTO = 0,
		MANUAL = 1,
		NO_FUNCTION = 255
	}
	public enum TypeOfLocation
	{
		Unknown = 0,
		Japan = 1,
		NorthAmerica = 2,
		Europe = 3,
		China = 4
	}
	public enum TypeOfModeAESEBU
	{
		_36dBFS_LINEAR = 0,
		_20dBFS_LINEAR = 1,
		_20dBFS_STEREO_LIMITER = 2,
		Unknown = 255
	}
	public enum TypeOfModel
	{
		Unknown = 0,
		DWR_R01D = 1,
		RMU_01 = 2,
		DWR_R02D = 3,
		DWR_R02DN = 4,
		PB_01 = 5,
		DWR_P01DN = 6,
		DWR_R03D = 7,
		BC_DWX1 = 8
	}
	public enum TypeOfModifiedInfoMask
	{
		/// <summary>
		/// Each value is a single bit, so values can be combined and tested: BasicInfo |
		/// RxStatusCH1 is 1 | 256 = 257. The CH2 bits are the CH1 bits shifted left by 4, for
		/// example 256 &lt;&lt; 4 = 4096. Without [Flags], ToString of a combined value gives the
		/// number, not the member names.
		/// </summary>
		BasicInfo = 1,
		CommonStatus = 16,
		RxStatusCH1 = 256,
		RmStatusCH1 = 512,
		MetaDataCH1 = 1024,
		RxStatusCH2 = 4096,
		RmStatusCH2 = 8192,
		MetaDataCH2 = 16384,
		PBReceiver = 65536
	}
	public enum TypeOfMonitoringMode
	{
		_1div2 = 0,
		_1plus2 = 1,
		IP_SOLO = 2,
		IP_MIX = 3,
		NO_FUNCTION = 255
	}
	public enum TypeOfNetworkMode
	{
		SWITCHED = 0,
		REDUNDANT = 1,
		SEPARATE = 2,
		NO_FUNCTION = 255
	}
	public enum TypeOfOutputSwap
	{
		OFF = 0,
		ON = 1,
		NO_FUNCTION = 255
	}
	public enum TypeOfOutputSwapState
	{
		NOT_SWAP = 0,
		SWAP = 1,
		NO_FUNCTION = 255
	}
	/// <summary>
	/// 0 (NO_FUNCTION) and 255 (Unknown) are separate cases; ON is 2.
	/// </summary>
	public enum TypeOfPhantomStatus
	{
		NO_FUNCTION = 0,
		OFF = 1,
		ON = 2,
		Unknown = 255
	}
	/// <summary>
	/// The value 2 has no member, so a raw 2 shows as a number.
	/// </summary>
	public enum TypeOfPowerSave
	{
		NO_DATA = 0,
		ACTIVE = 1,
		SLEEP = 3,
		Unknown = 255
	}
	public enum TypeOfQL_Sensitivity
	{
		HIGH = 0,
		MID = 1,
		LOW = 2,
		NO_FUNCTION = 255
	}
	/// <summary>
	/// Single-bit values (1, 2, 4, 8), so MidPlus is numerically above High even though it sits
	/// between Mid and High in strength.
	/// </summary>
	public enum TypeOfRfPower
	{
		Low = 1,
		Mid = 2,
		High = 4,
		MidPlus = 8,
		Unknown = 255
	}
	public enum TypeOfRmLinkMode
	{
		SEARCH = 0,
		ST = 1,
		NT = 2,
		Unknown = 255
	}
	public enum TypeOfRmSetting
	{
		OFF = 0,
		ON = 1,
		PAIRING = 2,
		Unknown = 255
	}
	/// <summary>
	/// Numeric order is not frequency order: sf32kHz is 3 and sf44_1kHz is 4, both above sf96kHz at
	/// 2, so comparing values does not rank rates.
	/// </summary>
	public enum TypeOfSamplingFrequency
	{
		Unknown = 0,
		sf48kHz = 1,
		sf96kHz = 2,
		sf32kHz = 3,
		sf44_1kHz = 4
	}
	public enum TypeOfSaveTiming
	{
		Interval = 0,
		AbsoluteTime = 1
	}
	public enum TypeOfScanMode
	{
		CLEAR_SCAN = 1,
		ACTIVE_SCAN = 2,
		SPECTRUM_SCAN = 3,
		STOP = 4,
		Unknown = 255
	}
	public enum TypeOfSecureKeyResult
	{
		RM_DISSCONNECT = 0,
		GOT_KEY = 1,
		SET_TX_TO_SECURE_KEY = 2,
		CANCEL = 3
	}
	public enum TypeOfSettingLock
	{
		UNLOCK = 0,
		LOCK = 1,
		NO_FUNCTION = 255
	}
	public enum TypeOfStatusDataFlag
	{
		Disable = 0,
		Enable = 1,
		EnableSummertimeStart = 2,
		EnableSummertimeEnd = 3
	}
	public enum TypeOfSuboutSelect
	{
		AES_EBU = 0,
		ANALOG = 1,
		NO_FUNCTION = 255
	}
	public enum TypeOfTransmitter
	{
		Unknown = 0,
		DWT_B01 = 1,
		DWT_P01 = 2,
		DWT_B01_E = 3,
		DWT_P01_E = 4,
		DWM_01 = 5,
		DWM_02 = 6,
		DWT_B01N = 7,
		DWM_02N = 8,
		DWM_03N = 9,
		DWT_P01N = 10,
		DWT_B03R = 11,
		DWT_B30 = 12,
		DWT_P30 = 13,
		DWM_30 = 14
	}
	public enum TypeOfTxLock
	{
		UNLOCK = 0,
		POWER = 1,
		SETTING = 2,
		PWRplusSET = 3,
		NO_FUNCTION = 255
	}
	public enum TypeOfUnbalOutAtt
	{
		/// <summary>
		/// Value n stands for 3n dB of attenuation: _12dB is 4, and 4 × 3 = 12.
		/// </summary>
		_0dB = 0,
		_3dB = 1,
		_6dB = 2,
		_9dB = 3,
		_12dB = 4,
		_15dB = 5,
		_18dB = 6,
		_21dB = 7,
		Unknown = 255
	}
	public enum TypeOfWordSyncSource
	{
		AUTO = 0,
		INTERNAL = 1,
		EXTERNAL = 2,
		Unknown = 255
	}
}
