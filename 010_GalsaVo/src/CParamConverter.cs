/*
 * Translates setting and status values between the GalsaVo enumerations and the Swse.Client
 * enumerations, imported under the alias swse. Most pairs have one static method per direction,
 * and a few convert only from the client side to GalsaVo. Most methods set a fallback result
 * first, then use a switch to copy each known member to its counterpart; an input with no case
 * returns that fallback instead of throwing. Three pairs (destination, band code and band block
 * code) skip the switch and cast the underlying number directly. The class keeps no state, so the
 * methods do not depend on each other or on call order.
 */
using System.Linq;

using swse = Swse.Client;

/// <summary>
/// A class with only static methods and no fields, so each result depends only on the argument
/// passed in. Whenever a member is added to an enum on either side, its case must be added in both
/// directions; otherwise the new value silently turns into the fallback.
/// </summary>
internal class CParamConverter
{
	/// <summary>
	/// Maps the four named regions to their client members. For example, Japan gives
	/// LOCATION_JAPAN, and the overload below turns that back into Japan. TypeOfLocation.Unknown
	/// has no case, so it becomes LOCATION_UNDEFINED.
	/// </summary>
	public static swse.Location ConvertLocation(GalsaVo.TypeOfLocation from)
	{
		// The fallback is set before the switch. Because the switch has no default branch, any
		// value without a case, including one cast from an out-of-range integer, leaves this value
		// in place.
		swse.Location to = swse.Location.LOCATION_UNDEFINED;

		// Each case assigns and breaks, so exactly one assignment can run. Putting the cases in a
		// different order would not change the result, because a switch compares each case label
		// with the input for an exact match.
		switch (from)
		{
			case GalsaVo.TypeOfLocation.Japan:
				to = swse.Location.LOCATION_JAPAN;
				break;
			case GalsaVo.TypeOfLocation.NorthAmerica:
				to = swse.Location.LOCATION_NORTH_AMERICA;
				break;
			case GalsaVo.TypeOfLocation.Europe:
				to = swse.Location.LOCATION_EUROPE;
				break;
			case GalsaVo.TypeOfLocation.China:
				to = swse.Location.LOCATION_CHINA;
				break;
		}

		return to;
	}

	/// <summary>
	/// The inverse of the overload above. LOCATION_UNDEFINED, and any client value without a case,
	/// becomes Unknown. Since Unknown goes out as LOCATION_UNDEFINED and comes back as Unknown, an
	/// unknown region stays stable across a round trip.
	/// </summary>
	public static GalsaVo.TypeOfLocation ConvertLocation(swse.Location from)
	{
		GalsaVo.TypeOfLocation to = GalsaVo.TypeOfLocation.Unknown;

		switch (from)
		{
			case swse.Location.LOCATION_JAPAN:
				to = GalsaVo.TypeOfLocation.Japan;
				break;
			case swse.Location.LOCATION_NORTH_AMERICA:
				to = GalsaVo.TypeOfLocation.NorthAmerica;
				break;
			case swse.Location.LOCATION_EUROPE:
				to = GalsaVo.TypeOfLocation.Europe;
				break;
			case swse.Location.LOCATION_CHINA:
				to = GalsaVo.TypeOfLocation.China;
				break;
		}

		return to;
	}

	/// <summary>
	/// Converts the four device kinds to the client's DEVICE_TYPE members. The PB case pairs with
	/// DEVICE_TYPE_PORTABLE_BASE, so matching the two sides by member name would miss that pair;
	/// the switch alone defines the pairing. Unknown, or anything else without a case, becomes
	/// DEVICE_TYPE_UNDEFINED.
	/// </summary>
	public static swse.DeviceType ConvertDeviceType(GalsaVo.TypeOfDevice from)
	{
		swse.DeviceType to = swse.DeviceType.DEVICE_TYPE_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfDevice.DWR:
				to = swse.DeviceType.DEVICE_TYPE_DWR;
				break;
			case GalsaVo.TypeOfDevice.RMU:
				to = swse.DeviceType.DEVICE_TYPE_RMU;
				break;
			case GalsaVo.TypeOfDevice.PB:
				to = swse.DeviceType.DEVICE_TYPE_PORTABLE_BASE;
				break;
			case GalsaVo.TypeOfDevice.BC:
				to = swse.DeviceType.DEVICE_TYPE_BC;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse of the device-type conversion. DEVICE_TYPE_PORTABLE_BASE comes back as PB, and
	/// DEVICE_TYPE_UNDEFINED, or any unmatched value, returns Unknown. Converting a known member
	/// one way and then back gives the original member.
	/// </summary>
	public static GalsaVo.TypeOfDevice ConvertDeviceType(swse.DeviceType from)
	{
		GalsaVo.TypeOfDevice to = GalsaVo.TypeOfDevice.Unknown;

		switch (from)
		{
			case swse.DeviceType.DEVICE_TYPE_DWR:
				to = GalsaVo.TypeOfDevice.DWR;
				break;
			case swse.DeviceType.DEVICE_TYPE_RMU:
				to = GalsaVo.TypeOfDevice.RMU;
				break;
			case swse.DeviceType.DEVICE_TYPE_PORTABLE_BASE:
				to = GalsaVo.TypeOfDevice.PB;
				break;
			case swse.DeviceType.DEVICE_TYPE_BC:
				to = GalsaVo.TypeOfDevice.BC;
				break;
		}

		return to;
	}

	/// <summary>
	/// Eight models are matched by name; for example, DWR_R02DN gives MODEL_DWR_R02DN. Any model
	/// without a case, including GalsaVo Unknown, comes out as MODEL_UNKNOWN. Callers therefore
	/// cannot tell a new, unmapped model apart from one that is truly unknown.
	/// </summary>
	public static swse.Model ConvertModel(GalsaVo.TypeOfModel from)
	{
		swse.Model to = swse.Model.MODEL_UNKNOWN;

		switch (from)
		{
			case GalsaVo.TypeOfModel.DWR_R01D:
				to = swse.Model.MODEL_DWR_R01D;
				break;
			case GalsaVo.TypeOfModel.RMU_01:
				to = swse.Model.MODEL_RMU_01;
				break;
			case GalsaVo.TypeOfModel.DWR_R02D:
				to = swse.Model.MODEL_DWR_R02D;
				break;
			case GalsaVo.TypeOfModel.DWR_R02DN:
				to = swse.Model.MODEL_DWR_R02DN;
				break;
			case GalsaVo.TypeOfModel.PB_01:
				to = swse.Model.MODEL_PB_01;
				break;
			case GalsaVo.TypeOfModel.DWR_P01DN:
				to = swse.Model.MODEL_DWR_P01DN;
				break;
			case GalsaVo.TypeOfModel.DWR_R03D:
				to = swse.Model.MODEL_DWR_R03D;
				break;
			case GalsaVo.TypeOfModel.BC_DWX1:
				to = swse.Model.MODEL_BC_DWX1;
				break;
		}

		return to;
	}

	/// <summary>
	/// The mirror of the model conversion above, with the same eight pairs. MODEL_UNKNOWN, or any
	/// other client model without a case, returns TypeOfModel.Unknown.
	/// </summary>
	public static GalsaVo.TypeOfModel ConvertModel(swse.Model from)
	{
		GalsaVo.TypeOfModel to = GalsaVo.TypeOfModel.Unknown;

		switch (from)
		{
			case swse.Model.MODEL_DWR_R01D:
				to = GalsaVo.TypeOfModel.DWR_R01D;
				break;
			case swse.Model.MODEL_RMU_01:
				to = GalsaVo.TypeOfModel.RMU_01;
				break;
			case swse.Model.MODEL_DWR_R02D:
				to = GalsaVo.TypeOfModel.DWR_R02D;
				break;
			case swse.Model.MODEL_DWR_R02DN:
				to = GalsaVo.TypeOfModel.DWR_R02DN;
				break;
			case swse.Model.MODEL_PB_01:
				to = GalsaVo.TypeOfModel.PB_01;
				break;
			case swse.Model.MODEL_DWR_P01DN:
				to = GalsaVo.TypeOfModel.DWR_P01DN;
				break;
			case swse.Model.MODEL_DWR_R03D:
				to = GalsaVo.TypeOfModel.DWR_R03D;
				break;
			case swse.Model.MODEL_BC_DWX1:
				to = GalsaVo.TypeOfModel.BC_DWX1;
				break;
		}

		return to;
	}

	/// <summary>
	/// There is no switch here. The cast keeps the enum's underlying integer, so this conversion
	/// depends on both enums giving matching members the same numbers. A value that has no named
	/// member on the target side still passes through as a bare number rather than becoming an
	/// undefined member.
	/// </summary>
	public static swse.Destination ConvertDestination(GalsaVo.TypeOfDestination from)
	{
		return (swse.Destination)from;
	}

	/// <summary>
	/// Reverse cast with the same rule: the integer is kept unchanged. Renumbering either
	/// destination enum would therefore shift every value this method returns, and the compiler
	/// would not report it.
	/// </summary>
	public static GalsaVo.TypeOfDestination ConvertDestination(swse.Destination from)
	{
		return (GalsaVo.TypeOfDestination)from;
	}

	/// <summary>
	/// Only the two numbered channels have cases. CH_Unspecified, and any other value, lands on
	/// CHANNEL_UNSPECIFIED through the fallback, so "unspecified" survives a round trip without its
	/// own case.
	/// </summary>
	public static swse.Channel ConvertChannel(GalsaVo.TypeOfChannel from)
	{
		swse.Channel to = swse.Channel.CHANNEL_UNSPECIFIED;

		switch (from)
		{
			case GalsaVo.TypeOfChannel.CH_1:
				to = swse.Channel.CHANNEL_1;
				break;
			case GalsaVo.TypeOfChannel.CH_2:
				to = swse.Channel.CHANNEL_2;
				break;
		}

		return to;
	}

	/// <summary>
	/// CHANNEL_1 and CHANNEL_2 map back to CH_1 and CH_2. CHANNEL_UNSPECIFIED, and any other client
	/// value, returns CH_Unspecified.
	/// </summary>
	public static GalsaVo.TypeOfChannel ConvertChannel(swse.Channel from)
	{
		GalsaVo.TypeOfChannel to = GalsaVo.TypeOfChannel.CH_Unspecified;

		switch (from)
		{
			case swse.Channel.CHANNEL_1:
				to = GalsaVo.TypeOfChannel.CH_1;
				break;
			case swse.Channel.CHANNEL_2:
				to = GalsaVo.TypeOfChannel.CH_2;
				break;
		}

		return to;
	}

	/// <summary>
	/// This class converts the sampling rate only from the client side. The four rates 48, 96, 32
	/// and 44.1 kHz map to their sf members; for example, SAMPLING_FREQUENCY_44_1kHz gives
	/// sf44_1kHz. Any other client rate returns Unknown.
	/// </summary>
	public static GalsaVo.TypeOfSamplingFrequency ConvertSamplingFrequency(swse.SamplingFrequency from)
	{
		GalsaVo.TypeOfSamplingFrequency to = GalsaVo.TypeOfSamplingFrequency.Unknown;

		switch (from)
		{
			case swse.SamplingFrequency.SAMPLING_FREQUENCY_48kHz:
				to = GalsaVo.TypeOfSamplingFrequency.sf48kHz;
				break;
			case swse.SamplingFrequency.SAMPLING_FREQUENCY_96kHz:
				to = GalsaVo.TypeOfSamplingFrequency.sf96kHz;
				break;
			case swse.SamplingFrequency.SAMPLING_FREQUENCY_32kHz:
				to = GalsaVo.TypeOfSamplingFrequency.sf32kHz;
				break;
			case swse.SamplingFrequency.SAMPLING_FREQUENCY_44_1kHz:
				to = GalsaVo.TypeOfSamplingFrequency.sf44_1kHz;
				break;
		}

		return to;
	}

	/// <summary>
	/// Fourteen transmitter members are mapped. Most pairs share a name after the TRANSMITTERTYPE_
	/// prefix, but the last four do not, so the pairing must be read from the switch and not
	/// inferred from names. Unknown, or any unmatched value, becomes TRANSMITTERTYPE_UNKNOWN.
	/// </summary>
	public static swse.TransmitterType ConvertTransmitterType(GalsaVo.TypeOfTransmitter from)
	{
		swse.TransmitterType to = swse.TransmitterType.TRANSMITTERTYPE_UNKNOWN;

		switch (from)
		{
			case GalsaVo.TypeOfTransmitter.DWT_B01:
				to = swse.TransmitterType.TRANSMITTERTYPE_DWT_B01;
				break;
			case GalsaVo.TypeOfTransmitter.DWT_P01:
				to = swse.TransmitterType.TRANSMITTERTYPE_DWT_P01;
				break;
			case GalsaVo.TypeOfTransmitter.DWT_B01_E:
				to = swse.TransmitterType.TRANSMITTERTYPE_DWT_B01_E;
				break;
			case GalsaVo.TypeOfTransmitter.DWT_P01_E:
				to = swse.TransmitterType.TRANSMITTERTYPE_DWT_P01_E;
				break;
			case GalsaVo.TypeOfTransmitter.DWM_01:
				to = swse.TransmitterType.TRANSMITTERTYPE_DWM_01;
				break;
			case GalsaVo.TypeOfTransmitter.DWM_02:
				to = swse.TransmitterType.TRANSMITTERTYPE_DWM_02;
				break;
			case GalsaVo.TypeOfTransmitter.DWT_B01N:
				to = swse.TransmitterType.TRANSMITTERTYPE_DWT_B01N;
				break;
			case GalsaVo.TypeOfTransmitter.DWM_02N:
				to = swse.TransmitterType.TRANSMITTERTYPE_DWM_02N;
				break;
			case GalsaVo.TypeOfTransmitter.DWM_03N:
				to = swse.TransmitterType.TRANSMITTERTYPE_DWM_03N;
				break;
			case GalsaVo.TypeOfTransmitter.DWT_P01N:
				to = swse.TransmitterType.TRANSMITTERTYPE_DWT_P01N;
				break;
			// Here the GalsaVo name DWT_B03R pairs with the client name DWTB_03R. The underscore
			// sits in a different place on each side.
			case GalsaVo.TypeOfTransmitter.DWT_B03R:
				to = swse.TransmitterType.TRANSMITTERTYPE_DWTB_03R;
				break;
			// From here on, the three members that end in 30 pair with client names that drop the
			// leading D: DWT_B30 with WTB_30, DWT_P30 with WTP_30, and DWM_30 with WM_30.
			case GalsaVo.TypeOfTransmitter.DWT_B30:
				to = swse.TransmitterType.TRANSMITTERTYPE_WTB_30;
				break;
			case GalsaVo.TypeOfTransmitter.DWT_P30:
				to = swse.TransmitterType.TRANSMITTERTYPE_WTP_30;
				break;
			case GalsaVo.TypeOfTransmitter.DWM_30:
				to = swse.TransmitterType.TRANSMITTERTYPE_WM_30;
				break;
		}

		return to;
	}

	/// <summary>
	/// The inverse of the transmitter conversion, with the same fourteen pairs, including the four
	/// renamed ones. For example, TRANSMITTERTYPE_WTB_30 returns DWT_B30. Any client type without a
	/// case returns Unknown.
	/// </summary>
	public static GalsaVo.TypeOfTransmitter ConvertTransmitterType(swse.TransmitterType from)
	{
		GalsaVo.TypeOfTransmitter to = GalsaVo.TypeOfTransmitter.Unknown;

		switch (from)
		{
			case swse.TransmitterType.TRANSMITTERTYPE_DWT_B01:
				to = GalsaVo.TypeOfTransmitter.DWT_B01;
				break;
			case swse.TransmitterType.TRANSMITTERTYPE_DWT_P01:
				to = GalsaVo.TypeOfTransmitter.DWT_P01;
				break;
			case swse.TransmitterType.TRANSMITTERTYPE_DWT_B01_E:
				to = GalsaVo.TypeOfTransmitter.DWT_B01_E;
				break;
			case swse.TransmitterType.TRANSMITTERTYPE_DWT_P01_E:
				to = GalsaVo.TypeOfTransmitter.DWT_P01_E;
				break;
			case swse.TransmitterType.TRANSMITTERTYPE_DWM_01:
				to = GalsaVo.TypeOfTransmitter.DWM_01;
				break;
			case swse.TransmitterType.TRANSMITTERTYPE_DWM_02:
				to = GalsaVo.TypeOfTransmitter.DWM_02;
				break;
			case swse.TransmitterType.TRANSMITTERTYPE_DWT_B01N:
				to = GalsaVo.TypeOfTransmitter.DWT_B01N;
				break;
			case swse.TransmitterType.TRANSMITTERTYPE_DWM_02N:
				to = GalsaVo.TypeOfTransmitter.DWM_02N;
				break;
			case swse.TransmitterType.TRANSMITTERTYPE_DWM_03N:
				to = GalsaVo.TypeOfTransmitter.DWM_03N;
				break;
			case swse.TransmitterType.TRANSMITTERTYPE_DWT_P01N:
				to = GalsaVo.TypeOfTransmitter.DWT_P01N;
				break;
			case swse.TransmitterType.TRANSMITTERTYPE_DWTB_03R:
				to = GalsaVo.TypeOfTransmitter.DWT_B03R;
				break;
			case swse.TransmitterType.TRANSMITTERTYPE_WTB_30:
				to = GalsaVo.TypeOfTransmitter.DWT_B30;
				break;
			case swse.TransmitterType.TRANSMITTERTYPE_WTP_30:
				to = GalsaVo.TypeOfTransmitter.DWT_P30;
				break;
			case swse.TransmitterType.TRANSMITTERTYPE_WM_30:
				to = GalsaVo.TypeOfTransmitter.DWM_30;
				break;
		}

		return to;
	}

	/// <summary>
	/// HIGH, MID and LOW pass across. Every other GalsaVo value, including NO_FUNCTION, has no case
	/// and becomes QL_SENSITIVITY_UNKNOWN.
	/// </summary>
	public static swse.QL_Sensitivity ConvertQL_Sensitivity(GalsaVo.TypeOfQL_Sensitivity from)
	{
		swse.QL_Sensitivity to = swse.QL_Sensitivity.QL_SENSITIVITY_UNKNOWN;

		switch (from)
		{
			case GalsaVo.TypeOfQL_Sensitivity.HIGH:
				to = swse.QL_Sensitivity.QL_SENSITIVITY_HIGH;
				break;
			case GalsaVo.TypeOfQL_Sensitivity.MID:
				to = swse.QL_Sensitivity.QL_SENSITIVITY_MID;
				break;
			case GalsaVo.TypeOfQL_Sensitivity.LOW:
				to = swse.QL_Sensitivity.QL_SENSITIVITY_LOW;
				break;
		}

		return to;
	}

	public static GalsaVo.TypeOfQL_Sensitivity ConvertQL_Sensitivity(swse.QL_Sensitivity from)
	{
		// The fallback here is NO_FUNCTION, not an Unknown member. QL_SENSITIVITY_UNKNOWN
		// therefore comes back as NO_FUNCTION, which the forward method turns into
		// QL_SENSITIVITY_UNKNOWN again, so the pair is stable across round trips.
		GalsaVo.TypeOfQL_Sensitivity to = GalsaVo.TypeOfQL_Sensitivity.NO_FUNCTION;

		switch (from)
		{
			case swse.QL_Sensitivity.QL_SENSITIVITY_HIGH:
				to = GalsaVo.TypeOfQL_Sensitivity.HIGH;
				break;
			case swse.QL_Sensitivity.QL_SENSITIVITY_MID:
				to = GalsaVo.TypeOfQL_Sensitivity.MID;
				break;
			case swse.QL_Sensitivity.QL_SENSITIVITY_LOW:
				to = GalsaVo.TypeOfQL_Sensitivity.LOW;
				break;
		}

		return to;
	}

	/// <summary>
	/// A direct numeric cast, like the destination pair. Band codes rely on both enums numbering
	/// their members the same way, and no fallback is applied.
	/// </summary>
	public static swse.BandCode ConvertBandCode(GalsaVo.TypeOfBandCode from)
	{
		return (swse.BandCode)from;
	}

	/// <summary>
	/// The reverse numeric cast. A client band code with no matching GalsaVo member still returns,
	/// carrying its raw integer.
	/// </summary>
	public static GalsaVo.TypeOfBandCode ConvertBandCode(swse.BandCode from)
	{
		return (GalsaVo.TypeOfBandCode)from;
	}

	/// <summary>
	/// Maps the three antenna attenuation steps, 0, 5 and 10 dB. The GalsaVo members start with an
	/// underscore because a C# identifier cannot begin with a digit. Unknown, or any other value,
	/// gives ANTATT_UNDEFINED.
	/// </summary>
	public static swse.AntAtt ConvertAntAtt(GalsaVo.TypeOfAntAtt from)
	{
		swse.AntAtt to = swse.AntAtt.ANTATT_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfAntAtt._0dB:
				to = swse.AntAtt.ANTATT_0dB;
				break;
			case GalsaVo.TypeOfAntAtt._5dB:
				to = swse.AntAtt.ANTATT_5dB;
				break;
			case GalsaVo.TypeOfAntAtt._10dB:
				to = swse.AntAtt.ANTATT_10dB;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse of the attenuation conversion; for example, ANTATT_10dB gives _10dB.
	/// ANTATT_UNDEFINED, and unmatched values, return Unknown.
	/// </summary>
	public static GalsaVo.TypeOfAntAtt ConvertAntAtt(swse.AntAtt from)
	{
		GalsaVo.TypeOfAntAtt to = GalsaVo.TypeOfAntAtt.Unknown;

		switch (from)
		{
			case swse.AntAtt.ANTATT_0dB:
				to = GalsaVo.TypeOfAntAtt._0dB;
				break;
			case swse.AntAtt.ANTATT_5dB:
				to = GalsaVo.TypeOfAntAtt._5dB;
				break;
			case swse.AntAtt.ANTATT_10dB:
				to = GalsaVo.TypeOfAntAtt._10dB;
				break;
		}

		return to;
	}

	/// <summary>
	/// Converts the antenna DC output choices OFF, 9 V and 12 V. Anything else becomes
	/// ANTDCOUT_UNDEFINED.
	/// </summary>
	public static swse.AntDcOut ConvertAntDcOut(GalsaVo.TypeOfAntDcOut from)
	{
		swse.AntDcOut to = swse.AntDcOut.ANTDCOUT_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfAntDcOut.OFF:
				to = swse.AntDcOut.ANTDCOUT_OFF;
				break;
			case GalsaVo.TypeOfAntDcOut._9V:
				to = swse.AntDcOut.ANTDCOUT_9V;
				break;
			case GalsaVo.TypeOfAntDcOut._12V:
				to = swse.AntDcOut.ANTDCOUT_12V;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse of the DC output conversion. ANTDCOUT_UNDEFINED, and any value without a case,
	/// return Unknown.
	/// </summary>
	public static GalsaVo.TypeOfAntDcOut ConvertAntDcOut(swse.AntDcOut from)
	{
		GalsaVo.TypeOfAntDcOut to = GalsaVo.TypeOfAntDcOut.Unknown;

		switch (from)
		{
			case swse.AntDcOut.ANTDCOUT_OFF:
				to = GalsaVo.TypeOfAntDcOut.OFF;
				break;
			case swse.AntDcOut.ANTDCOUT_9V:
				to = GalsaVo.TypeOfAntDcOut._9V;
				break;
			case swse.AntDcOut.ANTDCOUT_12V:
				to = GalsaVo.TypeOfAntDcOut._12V;
				break;
		}

		return to;
	}

	/// <summary>
	/// Maps AUTO, INTERNAL and EXTERNAL word-sync sources. Unknown falls through to
	/// WSSOURCE_UNDEFINED.
	/// </summary>
	public static swse.WordSyncSource ConvertWordSyncSource(GalsaVo.TypeOfWordSyncSource from)
	{
		swse.WordSyncSource to = swse.WordSyncSource.WSSOURCE_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfWordSyncSource.AUTO:
				to = swse.WordSyncSource.WSSOURCE_AUTO;
				break;
			case GalsaVo.TypeOfWordSyncSource.INTERNAL:
				to = swse.WordSyncSource.WSSOURCE_INTERNAL;
				break;
			case GalsaVo.TypeOfWordSyncSource.EXTERNAL:
				to = swse.WordSyncSource.WSSOURCE_EXTERNAL;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse word-sync mapping; the client's undefined member comes back as Unknown.
	/// </summary>
	public static GalsaVo.TypeOfWordSyncSource ConvertWordSyncSource(swse.WordSyncSource from)
	{
		GalsaVo.TypeOfWordSyncSource to = GalsaVo.TypeOfWordSyncSource.Unknown;

		switch (from)
		{
			case swse.WordSyncSource.WSSOURCE_AUTO:
				to = GalsaVo.TypeOfWordSyncSource.AUTO;
				break;
			case swse.WordSyncSource.WSSOURCE_INTERNAL:
				to = GalsaVo.TypeOfWordSyncSource.INTERNAL;
				break;
			case swse.WordSyncSource.WSSOURCE_EXTERNAL:
				to = GalsaVo.TypeOfWordSyncSource.EXTERNAL;
				break;
		}

		return to;
	}

	/// <summary>
	/// The third pair converted by a plain cast, so band block codes also depend on both sides
	/// keeping the same underlying numbers.
	/// </summary>
	public static swse.BandBlockCode ConvertBandBlockCode(GalsaVo.TypeOfBandBlockCode from)
	{
		return (swse.BandBlockCode)from;
	}

	/// <summary>
	/// Reverse numeric cast for band block codes; the integer value is preserved exactly.
	/// </summary>
	public static GalsaVo.TypeOfBandBlockCode ConvertBandBlockCode(swse.BandBlockCode from)
	{
		return (GalsaVo.TypeOfBandBlockCode)from;
	}

	/// <summary>
	/// Four encryption modes pass across by name. For example, AES256 gives ENCRYPTION_AES256,
	/// while Unknown gives ENCRYPTION_UNDEFINED.
	/// </summary>
	public static swse.EncryptionMode ConvertEncryptionMode(GalsaVo.TypeOfEncryptionMode from)
	{
		swse.EncryptionMode to = swse.EncryptionMode.ENCRYPTION_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfEncryptionMode.OFF:
				to = swse.EncryptionMode.ENCRYPTION_OFF;
				break;
			case GalsaVo.TypeOfEncryptionMode.PASSWORD:
				to = swse.EncryptionMode.ENCRYPTION_PASSWORD;
				break;
			case GalsaVo.TypeOfEncryptionMode.SECURE_KEY:
				to = swse.EncryptionMode.ENCRYPTION_SECURE_KEY;
				break;
			case GalsaVo.TypeOfEncryptionMode.AES256:
				to = swse.EncryptionMode.ENCRYPTION_AES256;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse encryption-mode mapping. ENCRYPTION_UNDEFINED, and any other value without a case,
	/// return Unknown.
	/// </summary>
	public static GalsaVo.TypeOfEncryptionMode ConvertEncryptionMode(swse.EncryptionMode from)
	{
		GalsaVo.TypeOfEncryptionMode to = GalsaVo.TypeOfEncryptionMode.Unknown;

		switch (from)
		{
			case swse.EncryptionMode.ENCRYPTION_OFF:
				to = GalsaVo.TypeOfEncryptionMode.OFF;
				break;
			case swse.EncryptionMode.ENCRYPTION_PASSWORD:
				to = GalsaVo.TypeOfEncryptionMode.PASSWORD;
				break;
			case swse.EncryptionMode.ENCRYPTION_SECURE_KEY:
				to = GalsaVo.TypeOfEncryptionMode.SECURE_KEY;
				break;
			case swse.EncryptionMode.ENCRYPTION_AES256:
				to = GalsaVo.TypeOfEncryptionMode.AES256;
				break;
		}

		return to;
	}

	/// <summary>
	/// The balanced output level has its own enum pair, separate from the analog output level
	/// below, even though both have MIC and LINE. The two pairs are not interchangeable types, so
	/// each needs its own method.
	/// </summary>
	public static swse.BalOutLevel ConvertBalOutLevel(GalsaVo.TypeOfBalOutLevel from)
	{
		swse.BalOutLevel to = swse.BalOutLevel.BALOUTLEVEL_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfBalOutLevel.MIC:
				to = swse.BalOutLevel.BALOUTLEVEL_MIC;
				break;
			case GalsaVo.TypeOfBalOutLevel.LINE:
				to = swse.BalOutLevel.BALOUTLEVEL_LINE;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse of the balanced output level. BALOUTLEVEL_UNDEFINED returns Unknown.
	/// </summary>
	public static GalsaVo.TypeOfBalOutLevel ConvertBalOutLevel(swse.BalOutLevel from)
	{
		GalsaVo.TypeOfBalOutLevel to = GalsaVo.TypeOfBalOutLevel.Unknown;

		switch (from)
		{
			case swse.BalOutLevel.BALOUTLEVEL_MIC:
				to = GalsaVo.TypeOfBalOutLevel.MIC;
				break;
			case swse.BalOutLevel.BALOUTLEVEL_LINE:
				to = GalsaVo.TypeOfBalOutLevel.LINE;
				break;
		}

		return to;
	}

	/// <summary>
	/// Same MIC and LINE shape as the balanced output level, but the types are AnalogOutputLevel.
	/// Unknown, or any unmatched value, becomes ANALOGOUTPUTLEVEL_UNDEFINED.
	/// </summary>
	public static swse.AnalogOutputLevel ConvertAnalogOutputLevel(GalsaVo.TypeOfAnalogOutputLevel from)
	{
		swse.AnalogOutputLevel to = swse.AnalogOutputLevel.ANALOGOUTPUTLEVEL_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfAnalogOutputLevel.MIC:
				to = swse.AnalogOutputLevel.ANALOGOUTPUTLEVEL_MIC;
				break;
			case GalsaVo.TypeOfAnalogOutputLevel.LINE:
				to = swse.AnalogOutputLevel.ANALOGOUTPUTLEVEL_LINE;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse analog output mapping; values without a case return Unknown.
	/// </summary>
	public static GalsaVo.TypeOfAnalogOutputLevel ConvertAnalogOutputLevel(swse.AnalogOutputLevel from)
	{
		GalsaVo.TypeOfAnalogOutputLevel to = GalsaVo.TypeOfAnalogOutputLevel.Unknown;

		switch (from)
		{
			case swse.AnalogOutputLevel.ANALOGOUTPUTLEVEL_MIC:
				to = GalsaVo.TypeOfAnalogOutputLevel.MIC;
				break;
			case swse.AnalogOutputLevel.ANALOGOUTPUTLEVEL_LINE:
				to = GalsaVo.TypeOfAnalogOutputLevel.LINE;
				break;
		}

		return to;
	}

	/// <summary>
	/// Covers eight unbalanced output attenuation steps from 0 to 21 dB, 3 dB apart. For example,
	/// _9dB gives UNBALOUTATT_9dB. Any step without a case, and Unknown, become
	/// UNBALOUTATT_UNDEFINED.
	/// </summary>
	public static swse.UnbalOutAtt ConvertUnbalOutAtt(GalsaVo.TypeOfUnbalOutAtt from)
	{
		swse.UnbalOutAtt to = swse.UnbalOutAtt.UNBALOUTATT_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfUnbalOutAtt._0dB:
				to = swse.UnbalOutAtt.UNBALOUTATT_0dB;
				break;
			case GalsaVo.TypeOfUnbalOutAtt._3dB:
				to = swse.UnbalOutAtt.UNBALOUTATT_3dB;
				break;
			case GalsaVo.TypeOfUnbalOutAtt._6dB:
				to = swse.UnbalOutAtt.UNBALOUTATT_6dB;
				break;
			case GalsaVo.TypeOfUnbalOutAtt._9dB:
				to = swse.UnbalOutAtt.UNBALOUTATT_9dB;
				break;
			case GalsaVo.TypeOfUnbalOutAtt._12dB:
				to = swse.UnbalOutAtt.UNBALOUTATT_12dB;
				break;
			case GalsaVo.TypeOfUnbalOutAtt._15dB:
				to = swse.UnbalOutAtt.UNBALOUTATT_15dB;
				break;
			case GalsaVo.TypeOfUnbalOutAtt._18dB:
				to = swse.UnbalOutAtt.UNBALOUTATT_18dB;
				break;
			case GalsaVo.TypeOfUnbalOutAtt._21dB:
				to = swse.UnbalOutAtt.UNBALOUTATT_21dB;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse attenuation mapping with the same eight steps. UNBALOUTATT_UNDEFINED returns
	/// Unknown.
	/// </summary>
	public static GalsaVo.TypeOfUnbalOutAtt ConvertUnbalOutAtt(swse.UnbalOutAtt from)
	{
		GalsaVo.TypeOfUnbalOutAtt to = GalsaVo.TypeOfUnbalOutAtt.Unknown;

		switch (from)
		{
			case swse.UnbalOutAtt.UNBALOUTATT_0dB:
				to = GalsaVo.TypeOfUnbalOutAtt._0dB;
				break;
			case swse.UnbalOutAtt.UNBALOUTATT_3dB:
				to = GalsaVo.TypeOfUnbalOutAtt._3dB;
				break;
			case swse.UnbalOutAtt.UNBALOUTATT_6dB:
				to = GalsaVo.TypeOfUnbalOutAtt._6dB;
				break;
			case swse.UnbalOutAtt.UNBALOUTATT_9dB:
				to = GalsaVo.TypeOfUnbalOutAtt._9dB;
				break;
			case swse.UnbalOutAtt.UNBALOUTATT_12dB:
				to = GalsaVo.TypeOfUnbalOutAtt._12dB;
				break;
			case swse.UnbalOutAtt.UNBALOUTATT_15dB:
				to = GalsaVo.TypeOfUnbalOutAtt._15dB;
				break;
			case swse.UnbalOutAtt.UNBALOUTATT_18dB:
				to = GalsaVo.TypeOfUnbalOutAtt._18dB;
				break;
			case swse.UnbalOutAtt.UNBALOUTATT_21dB:
				to = GalsaVo.TypeOfUnbalOutAtt._21dB;
				break;
		}

		return to;
	}

	/// <summary>
	/// Converts GROUND and LIFT. Other values give GROUNDLIFT_UNDEFINED.
	/// </summary>
	public static swse.GroundLift ConvertGroundLift(GalsaVo.TypeOfGroundLift from)
	{
		swse.GroundLift to = swse.GroundLift.GROUNDLIFT_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfGroundLift.GROUND:
				to = swse.GroundLift.GROUNDLIFT_GROUND;
				break;
			case GalsaVo.TypeOfGroundLift.LIFT:
				to = swse.GroundLift.GROUNDLIFT_LIFT;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse ground-lift mapping; unmatched client values return Unknown.
	/// </summary>
	public static GalsaVo.TypeOfGroundLift ConvertGroundLift(swse.GroundLift from)
	{
		GalsaVo.TypeOfGroundLift to = GalsaVo.TypeOfGroundLift.Unknown;

		switch (from)
		{
			case swse.GroundLift.GROUNDLIFT_GROUND:
				to = GalsaVo.TypeOfGroundLift.GROUND;
				break;
			case swse.GroundLift.GROUNDLIFT_LIFT:
				to = GalsaVo.TypeOfGroundLift.LIFT;
				break;
		}

		return to;
	}

	/// <summary>
	/// Four codec modes map by number, MODE1 through MODE4. The fallback here is CODECMODE_UNKNOWN
	/// rather than an UNDEFINED member.
	/// </summary>
	public static swse.CodecMode ConvertCodecMode(GalsaVo.TypeOfCodecMode from)
	{
		swse.CodecMode to = swse.CodecMode.CODECMODE_UNKNOWN;

		switch (from)
		{
			case GalsaVo.TypeOfCodecMode.MODE1:
				to = swse.CodecMode.CODECMODE_MODE1;
				break;
			case GalsaVo.TypeOfCodecMode.MODE2:
				to = swse.CodecMode.CODECMODE_MODE2;
				break;
			case GalsaVo.TypeOfCodecMode.MODE3:
				to = swse.CodecMode.CODECMODE_MODE3;
				break;
			case GalsaVo.TypeOfCodecMode.MODE4:
				to = swse.CodecMode.CODECMODE_MODE4;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse codec mapping. CODECMODE_UNKNOWN, and other values without a case, return Unknown.
	/// </summary>
	public static GalsaVo.TypeOfCodecMode ConvertCodecMode(swse.CodecMode from)
	{
		GalsaVo.TypeOfCodecMode to = GalsaVo.TypeOfCodecMode.Unknown;

		switch (from)
		{
			case swse.CodecMode.CODECMODE_MODE1:
				to = GalsaVo.TypeOfCodecMode.MODE1;
				break;
			case swse.CodecMode.CODECMODE_MODE2:
				to = GalsaVo.TypeOfCodecMode.MODE2;
				break;
			case swse.CodecMode.CODECMODE_MODE3:
				to = GalsaVo.TypeOfCodecMode.MODE3;
				break;
			case swse.CodecMode.CODECMODE_MODE4:
				to = GalsaVo.TypeOfCodecMode.MODE4;
				break;
		}

		return to;
	}

	/// <summary>
	/// Maps the OFF, ON and PAIRING settings to the RM_ members. Unknown becomes RM_UNDEFINED.
	/// </summary>
	public static swse.RmSetting ConvertRmSetting(GalsaVo.TypeOfRmSetting from)
	{
		swse.RmSetting to = swse.RmSetting.RM_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfRmSetting.OFF:
				to = swse.RmSetting.RM_OFF;
				break;
			case GalsaVo.TypeOfRmSetting.ON:
				to = swse.RmSetting.RM_ON;
				break;
			case GalsaVo.TypeOfRmSetting.PAIRING:
				to = swse.RmSetting.RM_PAIRING;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse of the RmSetting conversion. RM_UNDEFINED, and unmatched values, return Unknown.
	/// </summary>
	public static GalsaVo.TypeOfRmSetting ConvertRmSetting(swse.RmSetting from)
	{
		GalsaVo.TypeOfRmSetting to = GalsaVo.TypeOfRmSetting.Unknown;

		switch (from)
		{
			case swse.RmSetting.RM_OFF:
				to = GalsaVo.TypeOfRmSetting.OFF;
				break;
			case swse.RmSetting.RM_ON:
				to = GalsaVo.TypeOfRmSetting.ON;
				break;
			case swse.RmSetting.RM_PAIRING:
				to = GalsaVo.TypeOfRmSetting.PAIRING;
				break;
		}

		return to;
	}

	/// <summary>
	/// Converts the link mode only from the client side. The three members SEARCH, ST and NT pass
	/// across by name, and anything else returns Unknown.
	/// </summary>
	public static GalsaVo.TypeOfRmLinkMode ConvertRmLinkMode(swse.RmLinkMode from)
	{
		GalsaVo.TypeOfRmLinkMode to = GalsaVo.TypeOfRmLinkMode.Unknown;

		switch (from)
		{
			case swse.RmLinkMode.RM_LINKMODE_SEARCH:
				to = GalsaVo.TypeOfRmLinkMode.SEARCH;
				break;
			case swse.RmLinkMode.RM_LINKMODE_ST:
				to = GalsaVo.TypeOfRmLinkMode.ST;
				break;
			case swse.RmLinkMode.RM_LINKMODE_NT:
				to = GalsaVo.TypeOfRmLinkMode.NT;
				break;
		}

		return to;
	}

	/// <summary>
	/// NO_DATA is a real member with its own case, so it is distinct from the fallback. NO_DATA
	/// gives POWERSAVE_NO_DATA, while Unknown gives POWERSAVE_UNDEFINED.
	/// </summary>
	public static swse.PowerSave ConvertPowerSave(GalsaVo.TypeOfPowerSave from)
	{
		swse.PowerSave to = swse.PowerSave.POWERSAVE_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfPowerSave.NO_DATA:
				to = swse.PowerSave.POWERSAVE_NO_DATA;
				break;
			case GalsaVo.TypeOfPowerSave.ACTIVE:
				to = swse.PowerSave.POWERSAVE_ACTIVE;
				break;
			case GalsaVo.TypeOfPowerSave.SLEEP:
				to = swse.PowerSave.POWERSAVE_SLEEP;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse power-save mapping. POWERSAVE_NO_DATA returns NO_DATA, and POWERSAVE_UNDEFINED
	/// returns Unknown.
	/// </summary>
	public static GalsaVo.TypeOfPowerSave ConvertPowerSave(swse.PowerSave from)
	{
		GalsaVo.TypeOfPowerSave to = GalsaVo.TypeOfPowerSave.Unknown;

		switch (from)
		{
			case swse.PowerSave.POWERSAVE_NO_DATA:
				to = GalsaVo.TypeOfPowerSave.NO_DATA;
				break;
			case swse.PowerSave.POWERSAVE_ACTIVE:
				to = GalsaVo.TypeOfPowerSave.ACTIVE;
				break;
			case swse.PowerSave.POWERSAVE_SLEEP:
				to = GalsaVo.TypeOfPowerSave.SLEEP;
				break;
		}

		return to;
	}

	/// <summary>
	/// Four RF power levels are mapped; MidPlus pairs with RF_POWER_MID_PLUS. Unknown, or any
	/// unmatched level, becomes RF_POWER_UNKNOWN.
	/// </summary>
	public static swse.RfPower ConvertRfPower(GalsaVo.TypeOfRfPower from)
	{
		swse.RfPower to = swse.RfPower.RF_POWER_UNKNOWN;

		switch (from)
		{
			case GalsaVo.TypeOfRfPower.Low:
				to = swse.RfPower.RF_POWER_LOW;
				break;
			case GalsaVo.TypeOfRfPower.Mid:
				to = swse.RfPower.RF_POWER_MID;
				break;
			case GalsaVo.TypeOfRfPower.MidPlus:
				to = swse.RfPower.RF_POWER_MID_PLUS;
				break;
			case GalsaVo.TypeOfRfPower.High:
				to = swse.RfPower.RF_POWER_HIGH;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse RF power mapping; RF_POWER_UNKNOWN returns Unknown.
	/// </summary>
	public static GalsaVo.TypeOfRfPower ConvertRfPower(swse.RfPower from)
	{
		GalsaVo.TypeOfRfPower to = GalsaVo.TypeOfRfPower.Unknown;

		switch (from)
		{
			case swse.RfPower.RF_POWER_LOW:
				to = GalsaVo.TypeOfRfPower.Low;
				break;
			case swse.RfPower.RF_POWER_MID:
				to = GalsaVo.TypeOfRfPower.Mid;
				break;
			case swse.RfPower.RF_POWER_MID_PLUS:
				to = GalsaVo.TypeOfRfPower.MidPlus;
				break;
			case swse.RfPower.RF_POWER_HIGH:
				to = GalsaVo.TypeOfRfPower.High;
				break;
		}

		return to;
	}

	/// <summary>
	/// Four input level states are mapped: MIC, two LINE levels and AES3. The C# names spell the
	/// signs as Plus and Minus because identifiers cannot contain + or -. Other values give
	/// INPUTLEVELSTATUS_UNDEFINED.
	/// </summary>
	public static swse.InputLevelStatus ConvertInputLevelStatus(GalsaVo.TypeOfInputLevelStatus from)
	{
		swse.InputLevelStatus to = swse.InputLevelStatus.INPUTLEVELSTATUS_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfInputLevelStatus.MIC:
				to = swse.InputLevelStatus.INPUTLEVELSTATUS_MIC;
				break;
			case GalsaVo.TypeOfInputLevelStatus.LINE_Plus4dBu:
				to = swse.InputLevelStatus.INPUTLEVELSTATUS_LINE_Plus4dBu;
				break;
			case GalsaVo.TypeOfInputLevelStatus.LINE_Minus20dBu:
				to = swse.InputLevelStatus.INPUTLEVELSTATUS_LINE_Minus20dBu;
				break;
			case GalsaVo.TypeOfInputLevelStatus.AES3:
				to = swse.InputLevelStatus.INPUTLEVELSTATUS_AES3;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse input-level mapping with the same four pairs; anything else returns Unknown.
	/// </summary>
	public static GalsaVo.TypeOfInputLevelStatus ConvertInputLevelStatus(swse.InputLevelStatus from)
	{
		GalsaVo.TypeOfInputLevelStatus to = GalsaVo.TypeOfInputLevelStatus.Unknown;

		switch (from)
		{
			case swse.InputLevelStatus.INPUTLEVELSTATUS_MIC:
				to = GalsaVo.TypeOfInputLevelStatus.MIC;
				break;
			case swse.InputLevelStatus.INPUTLEVELSTATUS_LINE_Plus4dBu:
				to = GalsaVo.TypeOfInputLevelStatus.LINE_Plus4dBu;
				break;
			case swse.InputLevelStatus.INPUTLEVELSTATUS_LINE_Minus20dBu:
				to = GalsaVo.TypeOfInputLevelStatus.LINE_Minus20dBu;
				break;
			case swse.InputLevelStatus.INPUTLEVELSTATUS_AES3:
				to = GalsaVo.TypeOfInputLevelStatus.AES3;
				break;
		}

		return to;
	}

	/// <summary>
	/// NO_FUNCTION is mapped explicitly to PHANTOM_NO_FUNCTION, so it is a real state rather than
	/// the fallback. Only values outside NO_FUNCTION, OFF and ON, such as Unknown, become
	/// PHANTOM_UNDEFINED.
	/// </summary>
	public static swse.PhantomStatus ConvertPhantomStatus(GalsaVo.TypeOfPhantomStatus from)
	{
		swse.PhantomStatus to = swse.PhantomStatus.PHANTOM_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfPhantomStatus.NO_FUNCTION:
				to = swse.PhantomStatus.PHANTOM_NO_FUNCTION;
				break;
			case GalsaVo.TypeOfPhantomStatus.OFF:
				to = swse.PhantomStatus.PHANTOM_OFF;
				break;
			case GalsaVo.TypeOfPhantomStatus.ON:
				to = swse.PhantomStatus.PHANTOM_ON;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse phantom mapping. PHANTOM_NO_FUNCTION returns NO_FUNCTION, while PHANTOM_UNDEFINED
	/// falls back to Unknown, keeping those two cases apart.
	/// </summary>
	public static GalsaVo.TypeOfPhantomStatus ConvertPhantomStatus(swse.PhantomStatus from)
	{
		GalsaVo.TypeOfPhantomStatus to = GalsaVo.TypeOfPhantomStatus.Unknown;

		switch (from)
		{
			case swse.PhantomStatus.PHANTOM_NO_FUNCTION:
				to = GalsaVo.TypeOfPhantomStatus.NO_FUNCTION;
				break;
			case swse.PhantomStatus.PHANTOM_OFF:
				to = GalsaVo.TypeOfPhantomStatus.OFF;
				break;
			case swse.PhantomStatus.PHANTOM_ON:
				to = GalsaVo.TypeOfPhantomStatus.ON;
				break;
		}

		return to;
	}

	/// <summary>
	/// Three AES/EBU modes are mapped; their GalsaVo names start with an underscore because they
	/// begin with a digit. Unknown, or any other value, gives MODEAESEBU_UNDEFINED.
	/// </summary>
	public static swse.ModeAESEBU ConvertModeAESEBU(GalsaVo.TypeOfModeAESEBU from)
	{
		swse.ModeAESEBU to = swse.ModeAESEBU.MODEAESEBU_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfModeAESEBU._36dBFS_LINEAR:
				to = swse.ModeAESEBU.MODEAESEBU_36dBFS_LINEAR;
				break;
			case GalsaVo.TypeOfModeAESEBU._20dBFS_LINEAR:
				to = swse.ModeAESEBU.MODEAESEBU_20dBFS_LINEAR;
				break;
			case GalsaVo.TypeOfModeAESEBU._20dBFS_STEREO_LIMITER:
				to = swse.ModeAESEBU.MODEAESEBU_20dBFS_STEREO_LIMITER;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse AES/EBU mode mapping; unmatched client values return Unknown.
	/// </summary>
	public static GalsaVo.TypeOfModeAESEBU ConvertModeAESEBU(swse.ModeAESEBU from)
	{
		GalsaVo.TypeOfModeAESEBU to = GalsaVo.TypeOfModeAESEBU.Unknown;

		switch (from)
		{
			case swse.ModeAESEBU.MODEAESEBU_36dBFS_LINEAR:
				to = GalsaVo.TypeOfModeAESEBU._36dBFS_LINEAR;
				break;
			case swse.ModeAESEBU.MODEAESEBU_20dBFS_LINEAR:
				to = GalsaVo.TypeOfModeAESEBU._20dBFS_LINEAR;
				break;
			case swse.ModeAESEBU.MODEAESEBU_20dBFS_STEREO_LIMITER:
				to = GalsaVo.TypeOfModeAESEBU._20dBFS_STEREO_LIMITER;
				break;
		}

		return to;
	}

	/// <summary>
	/// Converts the MIX and SOLO headphone monitor choices. Other values give
	/// HPMONITORMODE_UNDEFINED.
	/// </summary>
	public static swse.HpMonitorMode ConvertHpMonitorMode(GalsaVo.TypeOfHpMonitorMode from)
	{
		swse.HpMonitorMode to = swse.HpMonitorMode.HPMONITORMODE_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfHpMonitorMode.MIX:
				to = swse.HpMonitorMode.HPMONITORMODE_MIX;
				break;
			case GalsaVo.TypeOfHpMonitorMode.SOLO:
				to = swse.HpMonitorMode.HPMONITORMODE_SOLO;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse headphone monitor mapping; unmatched values return Unknown.
	/// </summary>
	public static GalsaVo.TypeOfHpMonitorMode ConvertHpMonitorMode(swse.HpMonitorMode from)
	{
		GalsaVo.TypeOfHpMonitorMode to = GalsaVo.TypeOfHpMonitorMode.Unknown;

		switch (from)
		{
			case swse.HpMonitorMode.HPMONITORMODE_MIX:
				to = GalsaVo.TypeOfHpMonitorMode.MIX;
				break;
			case swse.HpMonitorMode.HPMONITORMODE_SOLO:
				to = GalsaVo.TypeOfHpMonitorMode.SOLO;
				break;
		}

		return to;
	}

	/// <summary>
	/// Converts the scan mode only from the client side. The three scan kinds and STOP map by name,
	/// and anything else returns Unknown.
	/// </summary>
	public static GalsaVo.TypeOfScanMode ConvertScanMode(swse.ScanMode from)
	{
		GalsaVo.TypeOfScanMode to = GalsaVo.TypeOfScanMode.Unknown;

		switch (from)
		{
			case swse.ScanMode.SCANMODE_CLEAR_SCAN:
				to = GalsaVo.TypeOfScanMode.CLEAR_SCAN;
				break;
			case swse.ScanMode.SCANMODE_ACTIVE_SCAN:
				to = GalsaVo.TypeOfScanMode.ACTIVE_SCAN;
				break;
			case swse.ScanMode.SCANMODE_SPECTRUM_SCAN:
				to = GalsaVo.TypeOfScanMode.SPECTRUM_SCAN;
				break;
			case swse.ScanMode.SCANMODE_STOP:
				to = GalsaVo.TypeOfScanMode.STOP;
				break;
		}

		return to;
	}

	/// <summary>
	/// Maps the NORMAL and SLOW charge modes. Anything else, including Unknown, becomes
	/// BCCHARGEMODE_UNDEFINED.
	/// </summary>
	public static swse.BCChargeMode ConvertBCChargeMode(GalsaVo.TypeOfBCChargeMode from)
	{
		swse.BCChargeMode to = swse.BCChargeMode.BCCHARGEMODE_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfBCChargeMode.NORMAL:
				to = swse.BCChargeMode.BCCHARGEMODE_NORMAL;
				break;
			case GalsaVo.TypeOfBCChargeMode.SLOW:
				to = swse.BCChargeMode.BCCHARGEMODE_SLOW;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse charge-mode mapping; unmatched values return Unknown.
	/// </summary>
	public static GalsaVo.TypeOfBCChargeMode ConvertBCChargeMode(swse.BCChargeMode from)
	{
		GalsaVo.TypeOfBCChargeMode to = GalsaVo.TypeOfBCChargeMode.Unknown;

		switch (from)
		{
			case swse.BCChargeMode.BCCHARGEMODE_NORMAL:
				to = GalsaVo.TypeOfBCChargeMode.NORMAL;
				break;
			case swse.BCChargeMode.BCCHARGEMODE_SLOW:
				to = GalsaVo.TypeOfBCChargeMode.SLOW;
				break;
		}

		return to;
	}

	/// <summary>
	/// A client-to-GalsaVo conversion whose fallback is NO_FUNCTION. Only IPMODE_AUTO and
	/// IPMODE_MANUAL produce a real mode.
	/// </summary>
	public static GalsaVo.TypeOfIpMode ConvertIpMode(swse.IpMode from)
	{
		GalsaVo.TypeOfIpMode to = GalsaVo.TypeOfIpMode.NO_FUNCTION;

		switch (from)
		{
			case swse.IpMode.IPMODE_AUTO:
				to = GalsaVo.TypeOfIpMode.AUTO;
				break;
			case swse.IpMode.IPMODE_MANUAL:
				to = GalsaVo.TypeOfIpMode.MANUAL;
				break;
		}

		return to;
	}

	/// <summary>
	/// A client-to-GalsaVo conversion for the selected diversity branch. For example, DV_C_BRANCH
	/// gives C_branch, and any other value gives NO_FUNCTION.
	/// </summary>
	public static GalsaVo.TypeOfDiversitySel ConvertDiversitySel(swse.DiversitySel from)
	{
		GalsaVo.TypeOfDiversitySel to = GalsaVo.TypeOfDiversitySel.NO_FUNCTION;

		switch (from)
		{
			case swse.DiversitySel.DV_A_BRANCH:
				to = GalsaVo.TypeOfDiversitySel.A_branch;
				break;
			case swse.DiversitySel.DV_B_BRANCH:
				to = GalsaVo.TypeOfDiversitySel.B_branch;
				break;
			case swse.DiversitySel.DV_C_BRANCH:
				to = GalsaVo.TypeOfDiversitySel.C_branch;
				break;
			case swse.DiversitySel.DV_D_BRANCH:
				to = GalsaVo.TypeOfDiversitySel.D_branch;
				break;
		}

		return to;
	}

	/// <summary>
	/// Two antenna counts map across. The GalsaVo members start with an underscore because they
	/// begin with a digit. Anything else becomes DV_UNDEFINED.
	/// </summary>
	public static swse.DiversitySetting ConvertDiversitySetting(GalsaVo.TypeOfDiversitySetting from)
	{
		swse.DiversitySetting to = swse.DiversitySetting.DV_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfDiversitySetting._2_ANTENNA:
				to = swse.DiversitySetting.DV_2_ANTENNA;
				break;
			case GalsaVo.TypeOfDiversitySetting._4_ANTENNA:
				to = swse.DiversitySetting.DV_4_ANTENNA;
				break;
		}

		return to;
	}

	public static GalsaVo.TypeOfDiversitySetting ConvertDiversitySetting(swse.DiversitySetting from)
	{
		// In this reverse method, and in the reverse methods that follow it except the battery
		// display one, the fallback is NO_FUNCTION. A client undefined member therefore arrives as
		// NO_FUNCTION, not Unknown.
		GalsaVo.TypeOfDiversitySetting to = GalsaVo.TypeOfDiversitySetting.NO_FUNCTION;

		switch (from)
		{
			case swse.DiversitySetting.DV_2_ANTENNA:
				to = GalsaVo.TypeOfDiversitySetting._2_ANTENNA;
				break;
			case swse.DiversitySetting.DV_4_ANTENNA:
				to = GalsaVo.TypeOfDiversitySetting._4_ANTENNA;
				break;
		}

		return to;
	}

	/// <summary>
	/// Maps four monitoring modes. Operators are spelled out in the names, _1div2 and _1plus2,
	/// because symbols cannot appear in identifiers. Other values give MONITORINGMODE_UNDEFINED.
	/// </summary>
	public static swse.MonitoringMode ConvertMonitoringMode(GalsaVo.TypeOfMonitoringMode from)
	{
		swse.MonitoringMode to = swse.MonitoringMode.MONITORINGMODE_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfMonitoringMode._1div2:
				to = swse.MonitoringMode.MONITORINGMODE_1div2;
				break;
			case GalsaVo.TypeOfMonitoringMode._1plus2:
				to = swse.MonitoringMode.MONITORINGMODE_1plus2;
				break;
			case GalsaVo.TypeOfMonitoringMode.IP_SOLO:
				to = swse.MonitoringMode.MONITORINGMODE_IP_SOLO;
				break;
			case GalsaVo.TypeOfMonitoringMode.IP_MIX:
				to = swse.MonitoringMode.MONITORINGMODE_IP_MIX;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse monitoring mapping; an unmatched client mode returns NO_FUNCTION.
	/// </summary>
	public static GalsaVo.TypeOfMonitoringMode ConvertMonitoringMode(swse.MonitoringMode from)
	{
		GalsaVo.TypeOfMonitoringMode to = GalsaVo.TypeOfMonitoringMode.NO_FUNCTION;

		switch (from)
		{
			case swse.MonitoringMode.MONITORINGMODE_1div2:
				to = GalsaVo.TypeOfMonitoringMode._1div2;
				break;
			case swse.MonitoringMode.MONITORINGMODE_1plus2:
				to = GalsaVo.TypeOfMonitoringMode._1plus2;
				break;
			case swse.MonitoringMode.MONITORINGMODE_IP_SOLO:
				to = GalsaVo.TypeOfMonitoringMode.IP_SOLO;
				break;
			case swse.MonitoringMode.MONITORINGMODE_IP_MIX:
				to = GalsaVo.TypeOfMonitoringMode.IP_MIX;
				break;
		}

		return to;
	}

	/// <summary>
	/// Converts the AES_EBU and ANALOG sub-output choices. Anything else becomes
	/// SUBOUTSELECT_UNDEFINED.
	/// </summary>
	public static swse.SuboutSelect ConvertSuboutSelect(GalsaVo.TypeOfSuboutSelect from)
	{
		swse.SuboutSelect to = swse.SuboutSelect.SUBOUTSELECT_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfSuboutSelect.AES_EBU:
				to = swse.SuboutSelect.SUBOUTSELECT_AES_EBU;
				break;
			case GalsaVo.TypeOfSuboutSelect.ANALOG:
				to = swse.SuboutSelect.SUBOUTSELECT_ANALOG;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse sub-output mapping with a NO_FUNCTION fallback.
	/// </summary>
	public static GalsaVo.TypeOfSuboutSelect ConvertSuboutSelect(swse.SuboutSelect from)
	{
		GalsaVo.TypeOfSuboutSelect to = GalsaVo.TypeOfSuboutSelect.NO_FUNCTION;

		switch (from)
		{
			case swse.SuboutSelect.SUBOUTSELECT_AES_EBU:
				to = GalsaVo.TypeOfSuboutSelect.AES_EBU;
				break;
			case swse.SuboutSelect.SUBOUTSELECT_ANALOG:
				to = GalsaVo.TypeOfSuboutSelect.ANALOG;
				break;
		}

		return to;
	}

	/// <summary>
	/// The OFF and ON setting for output swap. The current swap state uses a different enum pair,
	/// converted further down.
	/// </summary>
	public static swse.OutputSwap ConvertOutputSwap(GalsaVo.TypeOfOutputSwap from)
	{
		swse.OutputSwap to = swse.OutputSwap.OUTPUTSWAP_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfOutputSwap.OFF:
				to = swse.OutputSwap.OUTPUTSWAP_OFF;
				break;
			case GalsaVo.TypeOfOutputSwap.ON:
				to = swse.OutputSwap.OUTPUTSWAP_ON;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse output-swap mapping; unmatched values return NO_FUNCTION.
	/// </summary>
	public static GalsaVo.TypeOfOutputSwap ConvertOutputSwap(swse.OutputSwap from)
	{
		GalsaVo.TypeOfOutputSwap to = GalsaVo.TypeOfOutputSwap.NO_FUNCTION;

		switch (from)
		{
			case swse.OutputSwap.OUTPUTSWAP_OFF:
				to = GalsaVo.TypeOfOutputSwap.OFF;
				break;
			case swse.OutputSwap.OUTPUTSWAP_ON:
				to = GalsaVo.TypeOfOutputSwap.ON;
				break;
		}

		return to;
	}

	/// <summary>
	/// Converts LOCK and UNLOCK. Other values give SETTINGLOCK_UNDEFINED.
	/// </summary>
	public static swse.SettingLock ConvertSettingLock(GalsaVo.TypeOfSettingLock from)
	{
		swse.SettingLock to = swse.SettingLock.SETTINGLOCK_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfSettingLock.LOCK:
				to = swse.SettingLock.SETTINGLOCK_LOCK;
				break;
			case GalsaVo.TypeOfSettingLock.UNLOCK:
				to = swse.SettingLock.SETTINGLOCK_UNLOCK;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse setting-lock mapping; unmatched values return NO_FUNCTION.
	/// </summary>
	public static GalsaVo.TypeOfSettingLock ConvertSettingLock(swse.SettingLock from)
	{
		GalsaVo.TypeOfSettingLock to = GalsaVo.TypeOfSettingLock.NO_FUNCTION;

		switch (from)
		{
			case swse.SettingLock.SETTINGLOCK_LOCK:
				to = GalsaVo.TypeOfSettingLock.LOCK;
				break;
			case swse.SettingLock.SETTINGLOCK_UNLOCK:
				to = GalsaVo.TypeOfSettingLock.UNLOCK;
				break;
		}

		return to;
	}

	/// <summary>
	/// Three network modes map by name: SWITCHED, REDUNDANT and SEPARATE. Anything else becomes
	/// NETWORKMODE_UNDEFINED.
	/// </summary>
	public static swse.NetworkMode ConvertNetworkMode(GalsaVo.TypeOfNetworkMode from)
	{
		swse.NetworkMode to = swse.NetworkMode.NETWORKMODE_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfNetworkMode.SWITCHED:
				to = swse.NetworkMode.NETWORKMODE_SWITCHED;
				break;
			case GalsaVo.TypeOfNetworkMode.REDUNDANT:
				to = swse.NetworkMode.NETWORKMODE_REDUNDANT;
				break;
			case GalsaVo.TypeOfNetworkMode.SEPARATE:
				to = swse.NetworkMode.NETWORKMODE_SEPARATE;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse network-mode mapping; unmatched client values return NO_FUNCTION.
	/// </summary>
	public static GalsaVo.TypeOfNetworkMode ConvertNetworkMode(swse.NetworkMode from)
	{
		GalsaVo.TypeOfNetworkMode to = GalsaVo.TypeOfNetworkMode.NO_FUNCTION;

		switch (from)
		{
			case swse.NetworkMode.NETWORKMODE_SWITCHED:
				to = GalsaVo.TypeOfNetworkMode.SWITCHED;
				break;
			case swse.NetworkMode.NETWORKMODE_REDUNDANT:
				to = GalsaVo.TypeOfNetworkMode.REDUNDANT;
				break;
			case swse.NetworkMode.NETWORKMODE_SEPARATE:
				to = GalsaVo.TypeOfNetworkMode.SEPARATE;
				break;
		}

		return to;
	}

	/// <summary>
	/// Converts the OFF, CLIENT and HOST settings. The status enum below has more members than this
	/// setting enum, so the two are not interchangeable.
	/// </summary>
	public static swse.AutoFreqChangeSetting ConvertAutoFreqChangeSetting(GalsaVo.TypeOfAutoFreqChangeSetting from)
	{
		swse.AutoFreqChangeSetting to = swse.AutoFreqChangeSetting.AUTOFREQCHANGESETTING_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfAutoFreqChangeSetting.OFF:
				to = swse.AutoFreqChangeSetting.AUTOFREQCHANGESETTING_OFF;
				break;
			case GalsaVo.TypeOfAutoFreqChangeSetting.CLIENT:
				to = swse.AutoFreqChangeSetting.AUTOFREQCHANGESETTING_CLIENT;
				break;
			case GalsaVo.TypeOfAutoFreqChangeSetting.HOST:
				to = swse.AutoFreqChangeSetting.AUTOFREQCHANGESETTING_HOST;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse setting mapping with a NO_FUNCTION fallback.
	/// </summary>
	public static GalsaVo.TypeOfAutoFreqChangeSetting ConvertAutoFreqChangeSetting(swse.AutoFreqChangeSetting from)
	{
		GalsaVo.TypeOfAutoFreqChangeSetting to = GalsaVo.TypeOfAutoFreqChangeSetting.NO_FUNCTION;

		switch (from)
		{
			case swse.AutoFreqChangeSetting.AUTOFREQCHANGESETTING_OFF:
				to = GalsaVo.TypeOfAutoFreqChangeSetting.OFF;
				break;
			case swse.AutoFreqChangeSetting.AUTOFREQCHANGESETTING_CLIENT:
				to = GalsaVo.TypeOfAutoFreqChangeSetting.CLIENT;
				break;
			case swse.AutoFreqChangeSetting.AUTOFREQCHANGESETTING_HOST:
				to = GalsaVo.TypeOfAutoFreqChangeSetting.HOST;
				break;
		}

		return to;
	}

	/// <summary>
	/// The status has four states, with CLIENT split into SEARCHING and DETECTED. Each state maps
	/// to its same-named client member, and other values give AUTOFREQCHANGESTATUS_UNDEFINED.
	/// </summary>
	public static swse.AutoFreqChangeStatus ConvertAutoFreqChangeStatus(GalsaVo.TypeOfAutoFreqChangeStatus from)
	{
		swse.AutoFreqChangeStatus to = swse.AutoFreqChangeStatus.AUTOFREQCHANGESTATUS_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfAutoFreqChangeStatus.OFF:
				to = swse.AutoFreqChangeStatus.AUTOFREQCHANGESTATUS_OFF;
				break;
			case GalsaVo.TypeOfAutoFreqChangeStatus.CLIENT_SEARCHING:
				to = swse.AutoFreqChangeStatus.AUTOFREQCHANGESTATUS_CLIENT_SEARCHING;
				break;
			case GalsaVo.TypeOfAutoFreqChangeStatus.CLIENT_DETECTED:
				to = swse.AutoFreqChangeStatus.AUTOFREQCHANGESTATUS_CLIENT_DETECTED;
				break;
			case GalsaVo.TypeOfAutoFreqChangeStatus.HOST:
				to = swse.AutoFreqChangeStatus.AUTOFREQCHANGESTATUS_HOST;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse status mapping; an unmatched client status returns NO_FUNCTION.
	/// </summary>
	public static GalsaVo.TypeOfAutoFreqChangeStatus ConvertAutoFreqChangeStatus(swse.AutoFreqChangeStatus from)
	{
		GalsaVo.TypeOfAutoFreqChangeStatus to = GalsaVo.TypeOfAutoFreqChangeStatus.NO_FUNCTION;

		switch (from)
		{
			case swse.AutoFreqChangeStatus.AUTOFREQCHANGESTATUS_OFF:
				to = GalsaVo.TypeOfAutoFreqChangeStatus.OFF;
				break;
			case swse.AutoFreqChangeStatus.AUTOFREQCHANGESTATUS_CLIENT_SEARCHING:
				to = GalsaVo.TypeOfAutoFreqChangeStatus.CLIENT_SEARCHING;
				break;
			case swse.AutoFreqChangeStatus.AUTOFREQCHANGESTATUS_CLIENT_DETECTED:
				to = GalsaVo.TypeOfAutoFreqChangeStatus.CLIENT_DETECTED;
				break;
			case swse.AutoFreqChangeStatus.AUTOFREQCHANGESTATUS_HOST:
				to = GalsaVo.TypeOfAutoFreqChangeStatus.HOST;
				break;
		}

		return to;
	}

	/// <summary>
	/// Two ID modes map by name. Any other value becomes the client's UNDEFINED member.
	/// </summary>
	public static swse.DanteIdMode ConvertDanteIdMode(GalsaVo.TypeOfDanteIdMode from)
	{
		swse.DanteIdMode to = swse.DanteIdMode.DANTEIDMODE_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfDanteIdMode.YAMAHA_ID:
				to = swse.DanteIdMode.DANTEIDMODE_YAMAHA_ID;
				break;
			case GalsaVo.TypeOfDanteIdMode.FREE_ID:
				to = swse.DanteIdMode.DANTEIDMODE_FREE_ID;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse ID-mode mapping; unmatched values return NO_FUNCTION.
	/// </summary>
	public static GalsaVo.TypeOfDanteIdMode ConvertDanteIdMode(swse.DanteIdMode from)
	{
		GalsaVo.TypeOfDanteIdMode to = GalsaVo.TypeOfDanteIdMode.NO_FUNCTION;

		switch (from)
		{
			case swse.DanteIdMode.DANTEIDMODE_YAMAHA_ID:
				to = GalsaVo.TypeOfDanteIdMode.YAMAHA_ID;
				break;
			case swse.DanteIdMode.DANTEIDMODE_FREE_ID:
				to = GalsaVo.TypeOfDanteIdMode.FREE_ID;
				break;
		}

		return to;
	}

	/// <summary>
	/// Converts the current swap state, NOT_SWAP or SWAP, as distinct from the OFF and ON setting
	/// converted above. Anything else becomes OUTPUTSWAPSTATE_UNDEFINED.
	/// </summary>
	public static swse.OutputSwapState ConvertOutputSwapState(GalsaVo.TypeOfOutputSwapState from)
	{
		swse.OutputSwapState to = swse.OutputSwapState.OUTPUTSWAPSTATE_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfOutputSwapState.NOT_SWAP:
				to = swse.OutputSwapState.OUTPUTSWAPSTATE_NOT_SWAP;
				break;
			case GalsaVo.TypeOfOutputSwapState.SWAP:
				to = swse.OutputSwapState.OUTPUTSWAPSTATE_SWAP;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse swap-state mapping; unmatched values return NO_FUNCTION.
	/// </summary>
	public static GalsaVo.TypeOfOutputSwapState ConvertOutputSwapState(swse.OutputSwapState from)
	{
		GalsaVo.TypeOfOutputSwapState to = GalsaVo.TypeOfOutputSwapState.NO_FUNCTION;

		switch (from)
		{
			case swse.OutputSwapState.OUTPUTSWAPSTATE_NOT_SWAP:
				to = GalsaVo.TypeOfOutputSwapState.NOT_SWAP;
				break;
			case swse.OutputSwapState.OUTPUTSWAPSTATE_SWAP:
				to = GalsaVo.TypeOfOutputSwapState.SWAP;
				break;
		}

		return to;
	}

	/// <summary>
	/// Four lock choices map across. PWRplusSET is matched as its own member with its own case, so
	/// it is not built from the POWER and SETTING cases. Other values give TXLOCK_UNDEFINED.
	/// </summary>
	public static swse.TxLock ConvertTxLock(GalsaVo.TypeOfTxLock from)
	{
		swse.TxLock to = swse.TxLock.TXLOCK_UNDEFINED;

		switch (from)
		{
			case GalsaVo.TypeOfTxLock.UNLOCK:
				to = swse.TxLock.TXLOCK_UNLOCK;
				break;
			case GalsaVo.TypeOfTxLock.POWER:
				to = swse.TxLock.TXLOCK_POWER;
				break;
			case GalsaVo.TypeOfTxLock.SETTING:
				to = swse.TxLock.TXLOCK_SETTING;
				break;
			case GalsaVo.TypeOfTxLock.PWRplusSET:
				to = swse.TxLock.TXLOCK_PWRplusSET;
				break;
		}

		return to;
	}

	/// <summary>
	/// Reverse lock mapping; an unmatched client value returns NO_FUNCTION.
	/// </summary>
	public static GalsaVo.TypeOfTxLock ConvertTxLock(swse.TxLock from)
	{
		GalsaVo.TypeOfTxLock to = GalsaVo.TypeOfTxLock.NO_FUNCTION;

		switch (from)
		{
			case swse.TxLock.TXLOCK_UNLOCK:
				to = GalsaVo.TypeOfTxLock.UNLOCK;
				break;
			case swse.TxLock.TXLOCK_POWER:
				to = GalsaVo.TypeOfTxLock.POWER;
				break;
			case swse.TxLock.TXLOCK_SETTING:
				to = GalsaVo.TypeOfTxLock.SETTING;
				break;
			case swse.TxLock.TXLOCK_PWRplusSET:
				to = GalsaVo.TypeOfTxLock.PWRplusSET;
				break;
		}

		return to;
	}

	public static swse.BatteryDisplayMode ConvertBatteryDisplayMode(GalsaVo.TypeOfBatteryDisplayMode from)
	{
		// The fallback here is ICON, a real display mode, rather than an undefined member. Any
		// input without a case therefore returns the same value as an actual ICON input.
		swse.BatteryDisplayMode to = swse.BatteryDisplayMode.BATTERYDISPLAYMODE_ICON;

		switch (from)
		{
			case GalsaVo.TypeOfBatteryDisplayMode.ICON:
				to = swse.BatteryDisplayMode.BATTERYDISPLAYMODE_ICON;
				break;
			case GalsaVo.TypeOfBatteryDisplayMode.PERCENT:
				to = swse.BatteryDisplayMode.BATTERYDISPLAYMODE_PERCENT;
				break;
			case GalsaVo.TypeOfBatteryDisplayMode.REMAIN_TIME:
				to = swse.BatteryDisplayMode.BATTERYDISPLAYMODE_REMAIN_TIME;
				break;
		}

		return to;
	}

	public static GalsaVo.TypeOfBatteryDisplayMode ConvertBatteryDisplayMode(swse.BatteryDisplayMode from)
	{
		// Same rule in reverse: an unmatched client value yields ICON, so a caller cannot tell it
		// apart from BATTERYDISPLAYMODE_ICON by looking at the result.
		GalsaVo.TypeOfBatteryDisplayMode to = GalsaVo.TypeOfBatteryDisplayMode.ICON;

		switch (from)
		{
			case swse.BatteryDisplayMode.BATTERYDISPLAYMODE_ICON:
				to = GalsaVo.TypeOfBatteryDisplayMode.ICON;
				break;
			case swse.BatteryDisplayMode.BATTERYDISPLAYMODE_PERCENT:
				to = GalsaVo.TypeOfBatteryDisplayMode.PERCENT;
				break;
			case swse.BatteryDisplayMode.BATTERYDISPLAYMODE_REMAIN_TIME:
				to = GalsaVo.TypeOfBatteryDisplayMode.REMAIN_TIME;
				break;
		}

		return to;
	}

}
