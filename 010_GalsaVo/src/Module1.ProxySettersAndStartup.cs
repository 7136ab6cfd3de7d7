/*
 * Forwards device setting commands from managed enum values to a native engine, and manages
 * startup and unload state for the mixed-mode module. Each setter reads the engine handle from the
 * first 32-bit word of the proxy. If that handle is zero it returns false without converting
 * anything; otherwise it maps enum arguments through CParamConverter and returns the native call's
 * result. A group of small helpers works on three-word layouts whose first two words bound an
 * array of 28-byte or 3-byte elements. The startup part counts successful loads in aip: bzw
 * increments it, and both the unload handler bzs and the failure path bzt decrement it, running
 * bzr only when it reaches zero.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.ConstrainedExecution;
using System.Runtime.InteropServices;
using System.Security;
using System.Threading;
using CrtImplementationDetails;
using e;
using GalsaVo;
using std;
using swse;

internal partial class Module1
{
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bvv(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel, sbyte chATT)
	{
		bool result = false;
		// A zero handle short-circuits to false, so neither ConvertChannel nor cqk runs, and chATT
		// is passed on unchanged only when a handle exists.
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			result = cqk(*(int*)proxy, unDeviceHandle, channel, chATT);
		}
		return result;
	}

	/// <summary>
	/// rAck is handed straight to cqj and is not cleared here, so with a zero handle the caller's
	/// value stays as it was (compare bwg, which clears its flag first).
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bvw(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel, bool* rAck)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			result = cqj(*(int*)proxy, unDeviceHandle, channel, rAck);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bvx(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			result = cqi(*(int*)proxy, unDeviceHandle, channel);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bvy(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel, sbyte* pszName)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			result = cqh(*(int*)proxy, unDeviceHandle, channel, pszName);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bvz(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfInputLevelStatus eTypeOfInputLevelStatus)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			InputLevelStatus inputLevelStatus = CParamConverter.ConvertInputLevelStatus(eTypeOfInputLevelStatus);
			result = cqg(*(int*)proxy, unDeviceHandle, channel, inputLevelStatus);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwa(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			result = cqf(*(int*)proxy, unDeviceHandle, channel);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwb(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel, [MarshalAs(UnmanagedType.U1)] bool bInternalSG)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			result = cqe(*(int*)proxy, unDeviceHandle, channel, bInternalSG);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwc(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel, [MarshalAs(UnmanagedType.U1)] bool bPowerSwLock)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			result = cqd(*(int*)proxy, unDeviceHandle, channel, bPowerSwLock);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwd(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			result = cqc(*(int*)proxy, unDeviceHandle, channel);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwe(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, sbyte* pszID)
	{
		// The handle is read once into an unsigned local and reused; the int-to-uint cast keeps
		// the same bits, so a nonzero int stays nonzero.
		uint num = (uint)(*(int*)proxy);
		bool result = false;
		if (num != 0)
		{
			result = cqb(num, unDeviceHandle, pszID);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwf(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, byte btANT_ATT_a, byte btANT_ATT_b, byte btANT_ATT_c, byte btANT_ATT_d)
	{
		uint num = (uint)(*(int*)proxy);
		bool result = false;
		if (num != 0)
		{
			result = cqa(num, unDeviceHandle, btANT_ATT_a, btANT_ATT_b, btANT_ATT_c, btANT_ATT_d);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwg(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfDiversitySetting eSetting, bool* pAck)
	{
		bool result = false;
		// The acknowledgement is cleared before the handle check, so a caller sees false even when
		// there is no engine; a null pAck skips the clear but is still passed to cpz.
		if (pAck != null)
		{
			*pAck = false;
		}
		if (*(int*)proxy != 0)
		{
			DiversitySetting diversitySetting = CParamConverter.ConvertDiversitySetting(eSetting);
			result = cpz(*(int*)proxy, unDeviceHandle, diversitySetting, pAck);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwh(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfMonitoringMode eMode)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			MonitoringMode monitoringMode = CParamConverter.ConvertMonitoringMode(eMode);
			result = cpy(*(int*)proxy, unDeviceHandle, monitoringMode);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwi(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfSuboutSelect eSelect)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			SuboutSelect suboutSelect = CParamConverter.ConvertSuboutSelect(eSelect);
			result = cpx(*(int*)proxy, unDeviceHandle, suboutSelect);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwj(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfOutputSwap eSwap)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			OutputSwap outputSwap = CParamConverter.ConvertOutputSwap(eSwap);
			result = cpw(*(int*)proxy, unDeviceHandle, outputSwap);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwk(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfSettingLock eLock)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			SettingLock settingLock = CParamConverter.ConvertSettingLock(eLock);
			result = cpv(*(int*)proxy, unDeviceHandle, settingLock);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwl(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChanne, byte btLevel)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChanne);
			result = cpu(*(int*)proxy, unDeviceHandle, channel, btLevel);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwm(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			result = cpt(*(int*)proxy, unDeviceHandle, channel);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwn(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfBatteryDisplayMode eMode)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			BatteryDisplayMode batteryDisplayMode = CParamConverter.ConvertBatteryDisplayMode(eMode);
			result = cps(*(int*)proxy, unDeviceHandle, channel, batteryDisplayMode);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwo(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfTxLock eTxLock)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			TxLock txLock = CParamConverter.ConvertTxLock(eTxLock);
			result = cpr(*(int*)proxy, unDeviceHandle, channel, txLock);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwp(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel, sbyte* pszLabel)
	{
		uint num = (uint)(*(int*)proxy);
		bool result = false;
		if (num != 0)
		{
			// num2 is just a copy of num and changes nothing about the value passed to cpq.
			uint num2 = num;
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			result = cpq(num2, unDeviceHandle, channel, pszLabel);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwq(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel, TypeOfTransmitter eTypeOfTransmitter)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			TransmitterType transmitterType = CParamConverter.ConvertTransmitterType(eTypeOfTransmitter);
			result = cpp(*(int*)proxy, unDeviceHandle, channel, transmitterType);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bws(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle)
	{
		uint num = (uint)(*(int*)proxy);
		bool result = false;
		if (num != 0)
		{
			result = cpn(num, unDeviceHandle);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwt(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfAntAtt antAttA, TypeOfAntAtt antAttB)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			// Both antenna values go through the same converter, A then B, and reach cpm in that
			// order.
			AntAtt antAtt = CParamConverter.ConvertAntAtt(antAttA);
			AntAtt antAtt2 = CParamConverter.ConvertAntAtt(antAttB);
			result = cpm(*(int*)proxy, unDeviceHandle, antAtt, antAtt2);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwu(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfAntDcOut eTypeOfAntDcOut)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			AntDcOut antDcOut = CParamConverter.ConvertAntDcOut(eTypeOfAntDcOut);
			result = cpl(*(int*)proxy, unDeviceHandle, antDcOut);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwv(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfAnalogOutputLevel eTypeOfAnalogOutputLevel)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			AnalogOutputLevel analogOutputLevel = CParamConverter.ConvertAnalogOutputLevel(eTypeOfAnalogOutputLevel);
			result = cpk(*(int*)proxy, unDeviceHandle, analogOutputLevel);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bww(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfModeAESEBU eTypeOfModeAESEBU)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			ModeAESEBU modeAESEBU = CParamConverter.ConvertModeAESEBU(eTypeOfModeAESEBU);
			result = cpj(*(int*)proxy, unDeviceHandle, modeAESEBU);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwx(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfWordSyncSource eTypeOfWordSyncSource)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			WordSyncSource wordSyncSource = CParamConverter.ConvertWordSyncSource(eTypeOfWordSyncSource);
			result = cpi(*(int*)proxy, unDeviceHandle, wordSyncSource);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwy(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfHpMonitorMode eTypeOfHpMonitorMode)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			HpMonitorMode hpMonitorMode = CParamConverter.ConvertHpMonitorMode(eTypeOfHpMonitorMode);
			result = cph(*(int*)proxy, unDeviceHandle, hpMonitorMode);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bwz(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, sbyte* pszName)
	{
		uint num = (uint)(*(int*)proxy);
		bool result = false;
		if (num != 0)
		{
			result = cpg(num, unDeviceHandle, pszName);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bxb(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, byte btHpMonitorSettings)
	{
		uint num = (uint)(*(int*)proxy);
		bool result = false;
		if (num != 0)
		{
			result = cpe(num, unDeviceHandle, btHpMonitorSettings);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bxc(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfQL_Sensitivity eTypeOfQL_Sensitivity)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			QL_Sensitivity qL_Sensitivity = CParamConverter.ConvertQL_Sensitivity(eTypeOfQL_Sensitivity);
			result = cpd(*(int*)proxy, unDeviceHandle, qL_Sensitivity);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bxd(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfBCChargeMode eTypeOfBCChargeMode)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			BCChargeMode bCChargeMode = CParamConverter.ConvertBCChargeMode(eTypeOfBCChargeMode);
			result = cpc(*(int*)proxy, unDeviceHandle, bCChargeMode);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bxe(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, TypeOfChannel eChannel, [MarshalAs(UnmanagedType.U1)] bool bBlinkOn)
	{
		bool result = false;
		if (*(int*)proxy != 0)
		{
			Channel channel = CParamConverter.ConvertChannel(eChannel);
			result = cpb(*(int*)proxy, unDeviceHandle, channel, bBlinkOn);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bxf(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, int nTimeout, int nRetry)
	{
		uint num = (uint)(*(int*)proxy);
		bool result = false;
		if (num != 0)
		{
			// nTimeout and nRetry are not range-checked here; zero or negative values reach cpa as
			// given.
			result = cpa(num, unDeviceHandle, nTimeout, nRetry);
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool bxg(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle)
	{
		uint num = (uint)(*(int*)proxy);
		bool result = false;
		if (num != 0)
		{
			result = coz(num, unDeviceHandle);
		}
		return result;
	}

	internal static unsafe PBSlotInfo* bxh(wu* vector, uint _Pos)
	{
		// The element address is the first word plus _Pos times 28, with no bounds check; for
		// example, with the first word 4096 and _Pos 2, the result is 4096 + 56 = 4152.
		return (PBSlotInfo*)((_Pos * 28) + *(int*)vector);
	}

	internal static unsafe uint bxi(wu* vector)
	{
		// The count is the byte distance between the first two words divided by 28; with words
		// 4096 and 4180 it gives 84 / 28 = 3.
		return (uint)((*(int*)((byte*)vector + 4) - *(int*)vector) / 28);
	}

	internal static unsafe void bxj(wu* vector)
	{
		// Delegates entirely to bxs.
		bxs(vector);
	}

	/// <summary>
	/// Zeroing all three words gives an empty layout, so bxi on it returns 0 / 28 = 0.
	/// </summary>
	internal static unsafe wu* bxk(wu* vector)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal static unsafe tagChannelScanClearScanResult* bxl(wv* vector, uint _Pos)
	{
		// Same indexing as bxh, but with 3-byte elements: first word 4096 and _Pos 5 give 4111.
		return (tagChannelScanClearScanResult*)((_Pos * 3) + *(int*)vector);
	}

	internal static unsafe uint bxm(wv* vector)
	{
		// Byte span divided by 3; words 4096 and 4105 give 3 elements.
		return (uint)((*(int*)((byte*)vector + 4) - *(int*)vector) / 3);
	}

	internal static unsafe void bxn(wv* vector)
	{
		bxt(vector);
	}

	internal static unsafe wv* bxo(wv* vector)
	{
		*(int*)vector = 0;
		*(int*)((byte*)vector + 4) = 0;
		*(int*)((byte*)vector + 8) = 0;
		return vector;
	}

	internal static unsafe CLogSRMark** bxq(ww* iterator)
	{
		// The first word of the iterator holds a node address, and the result points 8 bytes past
		// that address.
		return (CLogSRMark**)(*(int*)iterator + 8);
	}

	internal static unsafe ww* axj(sq* source, ww* target)
	{
		*(int*)target = *(int*)source;
		return target;
	}

	internal static unsafe ww* bxr(ww* iterator, st* node, su* container)
	{
		*(int*)iterator = (int)node;
		return iterator;
	}

	internal static unsafe wy* bxu(wu* vector)
	{
		return (wy*)vector;
	}

	/// <summary>
	/// Calls coy on each 28-byte element from _First up to, but not including, _Last, and does
	/// nothing when the two are equal. The loop stops only on exact equality, so _Last must lie a
	/// whole number of 28-byte steps after _First.
	/// </summary>
	internal static unsafe void bxv(wu* vector, PBSlotInfo* _First, PBSlotInfo* _Last)
	{
		PBSlotInfo* ptr = _First;
		if (_First != _Last)
		{
			do
			{
				coy(ptr);
				ptr = (PBSlotInfo*)((byte*)ptr + 28);
			}
			while (ptr != _Last);
		}
	}

	internal static unsafe wz* bxx(wv* vector)
	{
		return (wz*)vector;
	}

	/// <summary>
	/// Does no per-element work for the 3-byte elements, unlike bxv for the 28-byte ones.
	/// </summary>
	internal static unsafe void bxy(wv* vector, tagChannelScanClearScanResult* _First, tagChannelScanClearScanResult* _Last)
	{
	}

	/// <summary>
	/// bya and byb only reinterpret the pair pointer, with no copy or offset.
	/// </summary>
	internal static unsafe wy* bya(xb* pair)
	{
		return (wy*)pair;
	}

	internal static unsafe wz* byb(xc* pair)
	{
		return (wz*)pair;
	}

	/// <summary>
	/// The tag argument only selects this overload; the body zeroes the three words, as bxk does.
	/// </summary>
	internal static unsafe xb* byc(xb* pair, _Zero_then_variadic_args_t tag)
	{
		*(int*)pair = 0;
		*(int*)((byte*)pair + 4) = 0;
		*(int*)((byte*)pair + 8) = 0;
		return pair;
	}

	internal static unsafe xc* byd(xc* pair, _Zero_then_variadic_args_t tag)
	{
		*(int*)pair = 0;
		*(int*)((byte*)pair + 4) = 0;
		*(int*)((byte*)pair + 8) = 0;
		return pair;
	}

	internal static unsafe su* bye(su* _Val)
	{
		return _Val;
	}

	/// <summary>
	/// Same walk as bxv, but it advances _First itself; the allocator argument is not read.
	/// </summary>
	internal static unsafe void byf(PBSlotInfo* _First, PBSlotInfo* _Last, wy* _Al)
	{
		if (_First != _Last)
		{
			do
			{
				coy(_First);
				_First = (PBSlotInfo*)((byte*)_First + 28);
			}
			while (_First != _Last);
		}
	}

	internal static unsafe void byg(tagChannelScanClearScanResult* _First, tagChannelScanClearScanResult* _Last, wz* _Al)
	{
	}

	/// <summary>
	/// byh and byj zero the same three words as bxk and return the pointer they were given.
	/// </summary>
	internal static unsafe xe* byh(xe* values)
	{
		*(int*)values = 0;
		*(int*)((byte*)values + 4) = 0;
		*(int*)((byte*)values + 8) = 0;
		return values;
	}

	internal static unsafe wy* byi(wy* allocator)
	{
		return allocator;
	}

	internal static unsafe xf* byj(xf* values)
	{
		*(int*)values = 0;
		*(int*)((byte*)values + 4) = 0;
		*(int*)((byte*)values + 8) = 0;
		return values;
	}

	internal static unsafe wz* byk(wz* allocator)
	{
		return allocator;
	}

	internal static unsafe PBSlotInfo* byl(PBSlotInfo* _Ptr)
	{
		return _Ptr;
	}

	internal static unsafe void bym(wy* allocator, PBSlotInfo* _Ptr)
	{
		coy(_Ptr);
	}

	/// <summary>
	/// coy always runs. The 28-byte block is freed only when bit 0 of flags is set: flags 1 or 3
	/// free it, while 0 or 2 do not. The pointer is returned either way, so after a free it must
	/// not be dereferenced.
	/// </summary>
	internal static unsafe void* byn(PBSlotInfo* slot, uint flags)
	{
		coy(slot);
		if ((flags & 1) != 0)
		{
			delete(slot, 28u);
		}
		return slot;
	}

	/// <summary>
	/// Placement form: it allocates nothing, ignores size, and returns _Where as given.
	/// </summary>
	internal static unsafe void* @new(uint size, void* _Where, __clr_placement_new_t placement)
	{
		return _Where;
	}

	/// <summary>
	/// Always throws, carrying both the exception that stopped the load and the one raised while
	/// cleaning up after it (which may be null).
	/// </summary>
	internal static void byp(Exception innerException, Exception nestedException)
	{
		throw new ModuleLoadExceptionHandlerException("A nested exception occurred after the primary exception that caused the C++ module to fail to load.\n", innerException, nestedException);
	}

	/// <summary>
	/// Both byq overloads always throw, so callers never continue past them.
	/// </summary>
	internal static void byq(string errorMessage)
	{
		throw new ModuleLoadException(errorMessage);
	}

	internal static void byq(string errorMessage, Exception innerException)
	{
		throw new ModuleLoadException(errorMessage, innerException);
	}

	internal static void byr(EventHandler handler)
	{
		// The handler is registered with ModuleUninitializer, so it is invoked when the module is
		// torn down.
		ModuleUninitializer._ModuleUninitializer.AddHandler(handler);
	}

	[SecuritySafeCritical]
	internal unsafe static Guid bys(_GUID* guid)
	{
		// Reads the 16-byte layout field by field: a 32-bit value at offset 0, 16-bit values at 4
		// and 6, and single bytes at 8 through 15, all in host byte order.
		Guid result = new Guid((uint)(*(int*)guid), *(ushort*)((byte*)guid + 4), *(ushort*)((byte*)guid + 6), *(byte*)((byte*)guid + 8), *(byte*)((byte*)guid + 9), *(byte*)((byte*)guid + 10), *(byte*)((byte*)guid + 11), *(byte*)((byte*)guid + 12), *(byte*)((byte*)guid + 13), *(byte*)((byte*)guid + 14), *(byte*)((byte*)guid + 15));
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool __scrt_is_safe_for_managed_code()
	{
		// Reasons 0 and 1 report false; any other value, such as 2 or 3, reports true.
		return __scrt_native_dllmain_reason switch
		{
			0u => false, 
			1u => false, 
			_ => true, 
		};
	}

	[SecuritySafeCritical]
	internal unsafe static int byv(void* cookie)
	{
		// The cookie is ignored, and the method always returns 0.
		GC.KeepAlive(int.MaxValue);
		return 0;
	}

	[SecuritySafeCritical]
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool byy()
	{
		int result;
		// Result is 1 when byw() is true and aio is false, or when byx() is true, aiv is false and
		// the native state is still uninitialized. For example, byw() true with aio true falls to
		// the second test, and if byx() is false the result is 0.
		if ((!byw() || aio) && (!byx() || aiv || __scrt_current_native_startup_state != __scrt_native_startup_state.uninitialized))
		{
			result = 0;
		}
		else
		{
			result = 1;
		}
		// Narrowing to byte before the test means only the value 1 set above yields true.
		return (byte)result != 0;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool byz()
	{
		return aim;
	}

	internal static void bzb()
	{
		// With aiq at zero, bzs returns at its first check and does no unload work.
		aiq = 0;
	}

	internal static void bzc()
	{
		// Clearing aik lets the next bzs call pass its Interlocked.Exchange guard again.
		aik = 0;
	}

	internal static void bzd()
	{
		// bzd through bzh each put one flag or progress field back to its initial value; they set
		// nothing else.
		ait = false;
	}

	internal static void bze()
	{
		aiu = Progress.NotStarted;
	}

	internal static void bzf()
	{
		air = Progress.NotStarted;
	}

	internal static void bzg()
	{
		aii = Progress.NotStarted;
	}

	internal static void bzh()
	{
		ail = Progress.NotStarted;
	}

	[SecuritySafeCritical]
	internal unsafe static void bzj(LanguageSupport* languageSupport)
	{
		// bzy receives the message before bza runs; bzw later passes bzx's result as the
		// ModuleLoadException text.
		bzy((xr*)languageSupport, "The C++ module failed to load while attempting to initialize the default appdomain.\n");
		bza();
	}

	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void bzn(LanguageSupport* languageSupport)
	{
		// bzs is the handler registered here, so the unload path in bzs runs through
		// ModuleUninitializer.
		bzy((xr*)languageSupport, "The C++ module failed to load during registration for the unload events.\n");
		byr(bzs);
	}

	[SecurityCritical]
	internal static void bzp()
	{
		_app_exit_callback();
	}

	[SecurityCritical]
	internal unsafe static int bzq(void* cookie)
	{
		// Order matters: the exit callback runs first. Native teardown through _cexit happens only
		// when ais is set, and it puts the native state back to uninitialized, which lets byy's
		// second branch return true again.
		_exit_callback();
		aio = false;
		if (ais)
		{
			_cexit();
			__scrt_current_native_startup_state = __scrt_native_startup_state.uninitialized;
			ais = false;
		}
		aiv = false;
		return 0;
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[PrePrepareMethod]
	[SecurityCritical]
	internal static void bzs(object sender, EventArgs args)
	{
		// The method returns early when aiq is zero. Otherwise Interlocked.Exchange lets only the
		// first caller through: if two unload events fire, the first changes aik from 0 to 1 and
		// proceeds, while the second sees 1 and returns.
		if (aiq == 0 || Interlocked.Exchange(ref aik, 1) != 0)
		{
			return;
		}
		// The decrement is taken before bzp runs, and bzr runs only for the caller that brings aip
		// to zero. For example, aip at 2 drops to 1 and skips bzr.
		bool flag = Interlocked.Decrement(ref aip) == 0;
		bzp();
		if (flag)
		{
			bzr();
		}
	}

	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void bzt(LanguageSupport* languageSupport, Exception innerException)
	{
		// Performs the same decrement and callback as bzs, but without the aiq and aik guards, for
		// use after a failed load. Any exception raised during this cleanup becomes a
		// ModuleLoadExceptionHandlerException that also carries the original failure.
		try
		{
			bool flag = Interlocked.Decrement(ref aip) == 0;
			bzp();
			if (flag)
			{
				bzr();
			}
		}
		catch (Exception nestedException)
		{
			byp(innerException, nestedException);
		}
		catch
		{
			byp(innerException, null);
		}
	}

	[SecurityCritical]
	internal unsafe static LanguageSupport* bzu(LanguageSupport* languageSupport)
	{
		// caa runs on the same object, which is then returned unchanged.
		caa((xr*)languageSupport);
		return languageSupport;
	}

	[SecurityCritical]
	internal unsafe static void bzv(LanguageSupport* languageSupport)
	{
		// Passes the object to bzz and returns nothing.
		bzz((xr*)languageSupport);
	}

	[SecurityCritical]
	[ReliabilityContract(Consistency.WillNotCorruptState, Cer.Success)]
	[DebuggerStepThrough]
	internal unsafe static void bzw(LanguageSupport* languageSupport)
	{
		bool flag = false;
		// Setting the message first means any later failure in this method is reported with this
		// text through bzx.
		RuntimeHelpers.PrepareConstrainedRegions();
		try
		{
			bzy((xr*)languageSupport, "The C++ module failed to load.\n");
			RuntimeHelpers.PrepareConstrainedRegions();
			try
			{
			}
			finally
			{
				// The increment and flag are set inside a finally block of a constrained region,
				// which a thread abort does not interrupt. This keeps aip and flag in step, so the
				// catch blocks know whether the count must be undone.
				Interlocked.Increment(ref aip);
				flag = true;
			}
			bzo(languageSupport);
		}
		catch (Exception innerException)
		{
			// The count is rolled back through bzt only if it was actually raised. byq then always
			// throws a ModuleLoadException with the stored message and the original failure.
			if (flag)
			{
				bzt(languageSupport, innerException);
			}
			byq(bzx((xr*)languageSupport), innerException);
		}
		catch
		{
			// The same rollback is used for non-Exception throws, with no inner exception to
			// attach.
			if (flag)
			{
				bzt(languageSupport, null);
			}
			byq(bzx((xr*)languageSupport), null);
		}
	}
}
