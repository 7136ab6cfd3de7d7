/*
 * Low-level helpers on Module1 that work directly on native object layouts by reading and writing
 * fixed byte offsets from a self pointer. The offsets treat pointers and ints as four bytes wide.
 * The ATL-style helpers copy, move, attach and detach BSTR, VARIANT, handle and registry-key
 * wrappers, and they also set up critical sections and report failures as HRESULT values. The
 * container helpers cover a ushort vector stored as three pointers (first, last, end of storage),
 * typed element accessors that derive counts from pointer differences, and a char string that
 * keeps short text inline and long text behind a pointer. Blocks of 4096 bytes or more go through
 * AllocateManuallyAligned. At the end, ConvertDevicePB builds a managed WseDevicePB and calls
 * ConvertDeviceDWR once for each child entry.
 */
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using ATL;
using n;
using std;
using swse;
using GalsaVo;
using EmptyTag = std.ef;
using NativeString = std.eg;
using NativeStringVal = std.ib;
using UInt16Vector = std.fe;
using CustomTvBandVector = std.ff;
using CustomGpioVector = std.fg;
using CustomSettingIOVector = std.fh;
using ChannelPlanSummaryVector = std.fk;
using ScanResultVector = std.fl;
using FrequencyVector = std.fm;
using TVChannelVector = std.fn;
using TargetBandVector = std.fo;
using UInt16SafeVector = ATL.hb;
using StringContainerBase = std.hx;
using ContainerProxy = std.ic;
using UInt16Allocator = std.ii;
using CharAllocator = std.il;
using UInt16AllocatorPair = std.iu;
using PointerVector = std.lj;
using UInt16Backout = std.ly;
using CopyDispatchTag = std.dl;
using PreviewerCategory1 = ATL.jg;
using PreviewerCategory2 = ATL.ji;
using PreviewerCategory3 = ATL.jk;
using PreviewerCategory4 = ATL.jm;
using PreviewerCategory5 = ATL.jo;
using PreviewerCategory6 = ATL.jq;
using PreviewerCategory7 = ATL.js;
using PreviewerCategory8 = ATL.ju;
using PreviewerCategory9 = ATL.jw;
using PreviewerCategory10 = ATL.jy;
using PreviewerCategory11 = ATL.ka;
using PreviewerCategory12 = ATL.kc;
using PreviewerCategory13 = ATL.ke;
using PreviewerCategory14 = ATL.kg;
using PreviewerCategory15 = ATL.ki;
using PreviewerCategory16 = ATL.kk;
using PreviewerCategory17 = ATL.km;
using PreviewerCategory18 = ATL.ko;
using PreviewerCategory19 = ATL.kq;
using PreviewerCategory20 = ATL.ks;
using PreviewerCategory21 = ATL.ku;
using PreviewerCategory22 = ATL.kw;
using PreviewerCategory23 = ATL.ky;

internal partial class Module1
{
	/// <summary>
	/// Returns int.MaxValue (2147483647), the same limit used below as the maximum element count
	/// for the ushort vector and the string.
	/// </summary>
	internal static int GetMaxInt()
	{
		return 2147483647;
	}

	/// <summary>
	/// Placement form: performs no allocation and hands back the caller's storage so that a
	/// constructor can run in place.
	/// </summary>
	internal unsafe static void* @new(uint _Size, void* _Where)
	{
		return _Where;
	}

	/// <summary>
	/// Forwards the raw pointer to Module1.__ExceptionPtrDestroy, which performs the actual
	/// teardown.
	/// </summary>
	internal unsafe static void DestroyExceptionPtr(std.exception_ptr* self)
	{
		Module1.__ExceptionPtrDestroy((void*)self);
	}

	/// <summary>
	/// Copies _Rhs into self through Module1.__ExceptionPtrCopy and returns self, so calls can be
	/// chained like an assignment.
	/// </summary>
	[SpecialName]
	internal unsafe static std.exception_ptr* CopyExceptionPtr(std.exception_ptr* self, std.exception_ptr* _Rhs)
	{
		Module1.__ExceptionPtrCopy((void*)self, (void*)_Rhs);
		return self;
	}

	internal unsafe static void* AllocateBytes(uint _Bytes)
	{
		return Module1.@new(_Bytes);
	}

	/// <summary>
	/// The next three members do nothing because this container base keeps no debug proxy, so there
	/// is nothing to destroy, swap or allocate.
	/// </summary>
	internal unsafe static void DestroyContainerBase0(std._Container_base0* self)
	{
	}

	internal unsafe static void SwapContainerBase0(std._Container_base0* self, std._Container_base0* other)
	{
	}

	internal unsafe static void AllocateContainerProxy(std._Container_base0* self, std._Fake_allocator* allocator)
	{
	}

	/// <summary>
	/// The copy constructor zeroes the second word (offset 4) and copies only the first word from
	/// _Right. The new iterator therefore starts with its own link field cleared instead of sharing
	/// the source's.
	/// </summary>
	[SpecialName]
	internal unsafe static std._Iterator_base12* CopyIteratorBase12(std._Iterator_base12* self, std._Iterator_base12* _Right)
	{
		*(int*)((byte*)self + 4) = 0;
		*(int*)self = *(int*)_Right;
		return self;
	}

	/// <summary>
	/// Assignment copies only the first word and leaves self's word at offset 4 as it was, which
	/// differs from CopyIteratorBase12.
	/// </summary>
	internal unsafe static std._Iterator_base12* AssignIteratorBase12(std._Iterator_base12* self, std._Iterator_base12* _Right)
	{
		*(int*)self = *(int*)_Right;
		return self;
	}

	internal unsafe static std._Fake_proxy_ptr_impl* ConstructFakeProxy(std._Fake_proxy_ptr_impl* self, std._Fake_allocator* allocator, std._Container_base0* container)
	{
		return self;
	}

	internal unsafe static void ReleaseFakeProxy(std._Fake_proxy_ptr_impl* self)
	{
	}

	/// <summary>
	/// The tag type has no state, so assignment only returns self.
	/// </summary>
	[SpecialName]
	internal unsafe static EmptyTag* AssignEmptyTag(EmptyTag* self, EmptyTag* other)
	{
		return self;
	}

	/// <summary>
	/// Raises a structured exception with the given code and flags, passing zero arguments and a
	/// null argument array.
	/// </summary>
	internal unsafe static void RaiseStructuredException(uint dwExceptionCode, uint dwExceptionFlags)
	{
		Module1.RaiseException(dwExceptionCode, dwExceptionFlags, 0u, null);
	}

	/// <summary>
	/// Stores the HRESULT as the object's first int, which is the only field this helper writes.
	/// </summary>
	internal unsafe static ATL.CAtlException* ConstructAtlException(ATL.CAtlException* self, int hr)
	{
		*(int*)self = hr;
		return self;
	}

	internal unsafe static void DestroyCriticalSection(ATL.CComCriticalSection* self)
	{
	}

	/// <summary>
	/// Returns 0 on success. On failure it returns the last Win32 error converted to an HRESULT,
	/// using the same formula as HRESULT_FROM_WIN32.
	/// </summary>
	internal unsafe static int InitCriticalSection(ATL.CComCriticalSection* self)
	{
		int num = 0;
		// A zero result from Module1.cas is treated as failure, and GetLastError is only consulted
		// in that case.
		if (Module1.cas((_RTL_CRITICAL_SECTION*)self, 0u, 0u) == 0)
		{
			uint num2 = Module1.GetLastError();
			// Non-positive errors pass through unchanged. A positive error keeps its low 16 bits
			// OR-ed with 0x80070000, so error 5 becomes 0x80070005.
			num = (int)((((int)num2 <= 0) ? num2 : ((uint)((ushort)num2 | 2147942400U))));
		}
		return num;
	}

	/// <summary>
	/// Deletes the critical section at self and always reports 0, because deletion gives no failure
	/// code to pass on.
	/// </summary>
	internal unsafe static int TermCriticalSection(ATL.CComCriticalSection* self)
	{
		Module1.DeleteCriticalSection((_RTL_CRITICAL_SECTION*)self);
		return 0;
	}

	/// <summary>
	/// The instance handle lives in the second pointer-sized field (offset 4), not at the start of
	/// the object.
	/// </summary>
	internal unsafe static HINSTANCE__* GetModuleInstance(ATL.CAtlBaseModule* self)
	{
		return *(HINSTANCE__**)((byte*)self + 4);
	}

	/// <summary>
	/// Duplicates the source BSTR into self. If the source held a string but the copy came back
	/// null, Module1.ako is called with a failure code. A null source yields a null copy with no
	/// error.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CComBSTR* CopyBstr(ATL.CComBSTR* self, ATL.CComBSTR* src)
	{
		char* copy = Module1.CopyBstrString(src);
		*(char**)self = copy;
		if (*(int*)src != 0 && copy == null)
		{
			Module1.ako(-2147024882);
		}
		return self;
	}

	/// <summary>
	/// Copies by byte length rather than by scanning for a terminator, so embedded zero characters
	/// and odd byte counts survive the copy. A null BSTR returns null without allocating.
	/// </summary>
	internal unsafe static char* CopyBstrString(ATL.CComBSTR* self)
	{
		char* pch = *(char**)self;
		if (pch == null)
		{
			return null;
		}
		uint ui = Module1.SysStringByteLen(pch);
		return Module1.SysAllocStringByteLen(*(sbyte**)self, ui);
	}

	/// <summary>
	/// Tests only whether the BSTR pointer is null, so an allocated zero-length string counts as
	/// not empty.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsBstrEmpty(ATL.CComBSTR* self)
	{
		return *(int*)self == 0;
	}

	/// <summary>
	/// The type field is set to 0 before VariantCopy because VariantCopy clears the destination
	/// first, and self may hold uninitialized memory. On failure the type field becomes 10, the
	/// failing code is stored at offset 8, and Module1.ako is called with that code.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CComVariant* CopyVariant(ATL.CComVariant* self, ATL.CComVariant* varSrc)
	{
		*(short*)self = 0;
		int num = Module1.VariantCopy((tagVARIANT*)self, (tagVARIANT*)varSrc);
		if (num < 0)
		{
			*(short*)self = 10;
			*(int*)((byte*)self + 8) = num;
			Module1.ako(num);
		}
		return self;
	}

	/// <summary>
	/// Raw form: returns VariantCopy's HRESULT without marking self or calling Module1.ako, so the
	/// caller has to check the result.
	/// </summary>
	internal unsafe static int CopyVariantRaw(ATL.CComVariant* self, tagVARIANT* pSrc)
	{
		return Module1.VariantCopy((tagVARIANT*)self, pSrc);
	}

	/// <summary>
	/// Like CopyVariant except that the type field is not reset first. Self must therefore already
	/// hold a valid variant, because VariantCopy clears whatever is there before copying.
	/// </summary>
	internal unsafe static void InternalCopyVariant(ATL.CComVariant* self, tagVARIANT* pSrc)
	{
		int num = Module1.VariantCopy((tagVARIANT*)self, pSrc);
		if (num < 0)
		{
			*(short*)self = 10;
			*(int*)((byte*)self + 8) = num;
			Module1.ako(num);
		}
	}

	/// <summary>
	/// Transfers ownership: the source is nulled before self takes the pointer, so only one wrapper
	/// holds the handle. With self == h, the value is read first and then written back, so it
	/// survives.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CHandle* MoveHandle(ATL.CHandle* self, ATL.CHandle* h)
	{
		void* ptr = *(void**)h;
		*(void**)h = null;
		*(void**)self = ptr;
		return self;
	}

	/// <summary>
	/// Overwrites the stored handle without closing any previous value, so the caller must detach
	/// or close it beforehand.
	/// </summary>
	internal unsafe static void AttachHandle(ATL.CHandle* self, void* h)
	{
		*(void**)self = h;
	}

	/// <summary>
	/// Returns the handle and nulls the field, so the wrapper no longer refers to it and the caller
	/// takes it over.
	/// </summary>
	internal unsafe static void* DetachHandle(ATL.CHandle* self)
	{
		void* handle = *(void**)self;
		*(void**)self = null;
		return handle;
	}

	internal unsafe static ATL.CAtlReleaseManagedClassFactories* ConstructReleaseFactories(ATL.CAtlReleaseManagedClassFactories* self)
	{
		return self;
	}

	/// <summary>
	/// Registers Module1.amy with _atexit_m so that it runs when the process exits.
	/// </summary>
	internal unsafe static void RegisterReleaseFactoriesAtExit()
	{
		Module1._atexit_m((delegate*<void>)(&Module1.amy));
	}

	/// <summary>
	/// Moves all three fields (key handle at 0, the value at offset 4, the transaction manager
	/// pointer at 8) and zeroes them in the source. All three are read before the source is
	/// cleared, so a self-move keeps them.
	/// </summary>
	[SpecialName]
	internal unsafe static ATL.CRegKey* MoveRegKey(ATL.CRegKey* self, ATL.CRegKey* key)
	{
		uint sessionId = *(uint*)((byte*)key + 4);
		ATL.CAtlTransactionManager* transactionManager = *(ATL.CAtlTransactionManager**)((byte*)key + 8);
		HKEY__* hKey = *(HKEY__**)key;
		*(int*)key = 0;
		*(int*)((byte*)key + 4) = 0;
		*(int*)((byte*)key + 8) = 0;
		*(HKEY__**)self = hKey;
		*(uint*)((byte*)self + 4) = sessionId;
		*(ATL.CAtlTransactionManager**)((byte*)self + 8) = transactionManager;
		return self;
	}

	/// <summary>
	/// Returns the key handle and zeroes all three fields, so the wrapper no longer refers to the
	/// key or its transaction manager.
	/// </summary>
	internal unsafe static HKEY__* DetachRegKey(ATL.CRegKey* self)
	{
		HKEY__* hKey = *(HKEY__**)self;
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return hKey;
	}

	/// <summary>
	/// Takes a raw key and clears the fields at offsets 4 and 8. Any key previously held is
	/// overwritten, not closed.
	/// </summary>
	internal unsafe static void AttachRegKey(ATL.CRegKey* self, HKEY__* hKey)
	{
		*(HKEY__**)self = hKey;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
	}

	/// <summary>
	/// Validates the structure before use: a null pointer or a leading int other than 44 returns
	/// the same negative HRESULT without touching memory.
	/// </summary>
	internal unsafe static int InitWinModule(ATL._ATL_WIN_MODULE70* pWinModule)
	{
		if (pWinModule == null)
		{
			return -2147024809;
		}
		if (*(int*)pWinModule != 44)
		{
			return -2147024809;
		}
		*(int*)((byte*)pWinModule + 28) = 0;
		// Clears the int at offset 28, then initializes the critical section embedded at offset 4
		// and returns that HRESULT.
		return Module1.InitCriticalSection((ATL.CComCriticalSection*)((byte*)pWinModule + 4));
	}

	/// <summary>
	/// Chooses the inline buffer or the heap pointer the same way StringData does, then builds a
	/// managed string by reading up to the first zero byte.
	/// </summary>
	internal unsafe static string ToManagedString(NativeString* src)
	{
		sbyte* ptr = (sbyte*)src;
		// The value at offset 20 is the capacity. At 16 or more the text is on the heap and the
		// first field is its pointer; below 16 the characters are stored inline in the object
		// itself.
		if (*(uint*)((byte*)src + 20) >= 16u)
		{
			ptr = *(sbyte**)src;
		}
		return new string(ptr);
	}

	internal unsafe static CPAFileOperator* ConstructFileOperator(CPAFileOperator* self)
	{
		return self;
	}

	/// <summary>
	/// Each typed accessor below indexes from the vector's first pointer with no bounds check. The
	/// multiplier is the element size: 4 for pointer elements, 8 for the tagCpa records, 3 for
	/// custom TV bands.
	/// </summary>
	internal unsafe static swse.CustomSettingIO** CustomSettingIOAt(CustomSettingIOVector* self, uint _Pos)
	{
		return (swse.CustomSettingIO**)(*(byte**)self + _Pos * 4u);
	}

	/// <summary>
	/// Count is (last − first) shifted by log2 of the element size. For example, 12 bytes &gt;&gt;
	/// 2 gives 3 pointers.
	/// </summary>
	internal unsafe static uint CustomSettingIOCount(CustomSettingIOVector* self)
	{
		return (uint)(*(int*)((byte*)self + 4) - *(int*)self >> 2);
	}

	/// <summary>
	/// Record stride is 8 bytes. Position 2 sits 16 bytes past first.
	/// </summary>
	internal unsafe static swse.tagCpaChannelPlanSummery* ChannelPlanSummaryAt(ChannelPlanSummaryVector* self, uint _Pos)
	{
		return (swse.tagCpaChannelPlanSummery*)(*(byte**)self + _Pos * 8u);
	}

	/// <summary>
	/// For example, last − first = 24 bytes gives 24 &gt;&gt; 3 = 3 summaries.
	/// </summary>
	internal unsafe static uint ChannelPlanSummaryCount(ChannelPlanSummaryVector* self)
	{
		return (uint)(*(int*)((byte*)self + 4) - *(int*)self >> 3);
	}

	internal unsafe static swse.tagCpaScanResult* ScanResultAt(ScanResultVector* self, uint _Pos)
	{
		return (swse.tagCpaScanResult*)(*(byte**)self + _Pos * 8u);
	}

	internal unsafe static uint ScanResultCount(ScanResultVector* self)
	{
		return (uint)(*(int*)((byte*)self + 4) - *(int*)self >> 3);
	}

	internal unsafe static swse.tagCpaFrequency* FrequencyAt(FrequencyVector* self, uint _Pos)
	{
		return (swse.tagCpaFrequency*)(*(byte**)self + _Pos * 8u);
	}

	internal unsafe static uint FrequencyCount(FrequencyVector* self)
	{
		return (uint)(*(int*)((byte*)self + 4) - *(int*)self >> 3);
	}

	internal unsafe static swse.tagCpaTVChannel* TVChannelAt(TVChannelVector* self, uint _Pos)
	{
		return (swse.tagCpaTVChannel*)(*(byte**)self + _Pos * 8u);
	}

	internal unsafe static uint TVChannelCount(TVChannelVector* self)
	{
		return (uint)(*(int*)((byte*)self + 4) - *(int*)self >> 3);
	}

	internal unsafe static swse.tagCpaTargetBand* TargetBandAt(TargetBandVector* self, uint _Pos)
	{
		return (swse.tagCpaTargetBand*)(*(byte**)self + _Pos * 8u);
	}

	internal unsafe static uint TargetBandCount(TargetBandVector* self)
	{
		return (uint)(*(int*)((byte*)self + 4) - *(int*)self >> 3);
	}

	internal unsafe static swse.CustomGPIO** CustomGpioAt(CustomGpioVector* self, uint _Pos)
	{
		return (swse.CustomGPIO**)(*(byte**)self + _Pos * 4u);
	}

	internal unsafe static uint CustomGpioCount(CustomGpioVector* self)
	{
		return (uint)(*(int*)((byte*)self + 4) - *(int*)self >> 2);
	}

	/// <summary>
	/// The element is 3 bytes, so position 4 sits 12 bytes past first.
	/// </summary>
	internal unsafe static swse.tagCpaCustomTvBand* CustomTvBandAt(CustomTvBandVector* self, uint _Pos)
	{
		return (swse.tagCpaCustomTvBand*)(*(byte**)self + _Pos * 3u);
	}

	/// <summary>
	/// A 3-byte stride cannot be shifted, so the byte span is divided instead: 9 bytes / 3 = 3
	/// bands.
	/// </summary>
	internal unsafe static uint CustomTvBandCount(CustomTvBandVector* self)
	{
		return (uint)((*(int*)((byte*)self + 4) - *(int*)self) / 3);
	}

	/// <summary>
	/// Bounds-checked access: the index must lie in [0, count), with the count stored at offset 4.
	/// Index 5 with count 5 fails.
	/// </summary>
	internal unsafe static ushort* SafeVectorAt(UInt16SafeVector* self, int nIndex)
	{
		if (nIndex >= 0 && nIndex < *(int*)((byte*)self + 4))
		{
			return (ushort*)(*(byte**)self + nIndex * 2);
		}
		// An out-of-range index raises a structured exception; null is returned only if that call
		// comes back.
		Module1.RaiseStructuredException(3221225612u, 1u);
		return null;
	}

	/// <summary>
	/// Frees the buffer when there is one and zeroes all three fields, leaving the object empty and
	/// safe to clear again.
	/// </summary>
	internal unsafe static void ClearSafeVector(UInt16SafeVector* self)
	{
		void* buffer = *(void**)self;
		if (buffer != null)
		{
			Module1.free(buffer);
			*(int*)self = 0;
		}
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
	}

	/// <summary>
	/// Reads the stored count at offset 4 directly, not a pointer difference as the std vector
	/// helpers do.
	/// </summary>
	internal unsafe static int SafeVectorSize(UInt16SafeVector* self)
	{
		return *(int*)((byte*)self + 4);
	}

	/// <summary>
	/// An all-zero buffer, count and third field is the empty state that ClearSafeVector also
	/// produces.
	/// </summary>
	internal unsafe static UInt16SafeVector* ConstructSafeVector(UInt16SafeVector* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Unchecked indexing with a 2-byte stride. The const variant that follows computes the same
	/// address.
	/// </summary>
	internal unsafe static ushort* UInt16VectorAt(UInt16Vector* self, uint _Pos)
	{
		return (ushort*)(*(byte**)self + _Pos * 2u);
	}

	internal unsafe static ushort* UInt16VectorAtConst(UInt16Vector* self, uint _Pos)
	{
		return (ushort*)(*(byte**)self + _Pos * 2u);
	}

	/// <summary>
	/// For example, first and last 10 bytes apart gives 10 &gt;&gt; 1 = 5 elements.
	/// </summary>
	internal unsafe static uint UInt16VectorSize(UInt16Vector* self)
	{
		return (uint)(*(int*)((byte*)self + 4) - *(int*)self >> 1);
	}

	/// <summary>
	/// Teardown is delegated entirely to Module1.apy.
	/// </summary>
	internal unsafe static void DestroyUInt16Vector(UInt16Vector* self)
	{
		Module1.apy(self);
	}

	/// <summary>
	/// All three pointers are null for an empty vector, so size and capacity both compute to 0.
	/// </summary>
	internal unsafe static UInt16Vector* ConstructUInt16Vector(UInt16Vector* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Returns inline storage when capacity (offset 20) is below 16, otherwise the heap pointer
	/// kept in the first field.
	/// </summary>
	internal unsafe static sbyte* StringData(NativeString* self)
	{
		sbyte* ptr = (sbyte*)self;
		if (*(uint*)((byte*)self + 20) >= 16u)
		{
			ptr = *(sbyte**)self;
		}
		return ptr;
	}

	/// <summary>
	/// Skips self-assignment so that Module1.aqc does not act on the very string being copied from.
	/// Otherwise aqc runs on self and then aqh copies _Right into it.
	/// </summary>
	internal unsafe static NativeString* AssignString(NativeString* self, NativeString* _Right)
	{
		if (self != _Right)
		{
			Module1.aqc(self);
			Module1.aqh(self, _Right);
		}
		return self;
	}

	internal unsafe static void DestroyStringContainerBase(StringContainerBase* self)
	{
	}

	internal unsafe static void DestroyStringVal(NativeStringVal* self)
	{
	}

	internal unsafe static void FreeContainerProxy(ContainerProxy* self)
	{
		uint proxy = *(uint*)self;
		if (proxy != 0u)
		{
			Module1.apy(proxy);
		}
	}

	internal unsafe static UInt16Allocator* GetUInt16Allocator(UInt16Vector* self)
	{
		return (UInt16Allocator*)self;
	}

	internal unsafe static UInt16Allocator* GetUInt16AllocatorConst(UInt16Vector* self)
	{
		return (UInt16Allocator*)self;
	}

	internal unsafe static void DestroyUInt16Range(UInt16Vector* self, ushort* first, ushort* last)
	{
	}

	internal unsafe static void BuyUInt16Vector(UInt16Vector* self, uint _Newcapacity)
	{
		ushort* pDest = Module1.AllocateUInt16((UInt16Allocator*)self, _Newcapacity);
		*(ushort**)self = pDest;
		*(ushort**)((byte*)self + 4) = pDest;
		*(ushort**)((byte*)self + 8) = (ushort*)((byte*)pDest + (int)_Newcapacity * 2);
	}

	internal unsafe static UInt16Allocator* CopyUInt16Allocator(UInt16Allocator* self, UInt16Allocator* _Al)
	{
		return self;
	}

	internal unsafe static CharAllocator* GetCharAllocator(NativeString* self)
	{
		return (CharAllocator*)self;
	}

	internal unsafe static CharAllocator* GetCharAllocatorConst(NativeString* self)
	{
		return (CharAllocator*)self;
	}

	internal unsafe static void TidyString(NativeString* self)
	{
		*(int*)((byte*)self + 16) = 0;
		*(int*)((byte*)self + 20) = 15;
		*(sbyte*)self = 0;
	}

	/// <summary>
	/// Measures _Ptr up to its zero byte (0 for an empty string) and hands pointer and length to
	/// Module1.aqe.
	/// </summary>
	internal unsafe static NativeString* AssignCString(NativeString* self, sbyte* _Ptr)
	{
		sbyte* ptr = _Ptr;
		if (*_Ptr != 0)
		{
			do
			{
				ptr++;
			}
			while (*ptr != 0);
		}
		int num = (int)(ptr - _Ptr);
		return Module1.aqe(self, _Ptr, (uint)num);
	}

	/// <summary>
	/// Runs the same aqc-then-aqh sequence as AssignString but without the self check. The
	/// allocator tag is not read.
	/// </summary>
	internal unsafe static void MoveAssignString(NativeString* self, NativeString* _Right, std._Equal_allocators equalAllocators)
	{
		Module1.aqc(self);
		Module1.aqh(self, _Right);
	}

	internal unsafe static void DestroyStringBuffer(NativeStringVal._Bxty* self)
	{
	}

	/// <summary>
	/// Same inline-or-heap choice as StringData, applied to the inner value object. The const
	/// variant below is identical.
	/// </summary>
	internal unsafe static sbyte* StringValPointer(NativeStringVal* self)
	{
		sbyte* ptr = (sbyte*)self;
		if (*(uint*)((byte*)self + 20) >= 16u)
		{
			ptr = *(sbyte**)self;
		}
		return ptr;
	}

	internal unsafe static sbyte* StringValPointerConst(NativeStringVal* self)
	{
		sbyte* ptr = (sbyte*)self;
		if (*(uint*)((byte*)self + 20) >= 16u)
		{
			ptr = *(sbyte**)self;
		}
		return ptr;
	}

	internal unsafe static CharAllocator* CopyCharAllocator(CharAllocator* self, CharAllocator* _Al)
	{
		return self;
	}

	/// <summary>
	/// Counts bytes before the first zero: "abc" gives 3 and "" gives 0, because the loop only runs
	/// when the first byte is non-zero.
	/// </summary>
	internal unsafe static uint CStringLength(sbyte* _First)
	{
		sbyte* ptr = _First;
		if (*_First != 0)
		{
			do
			{
				ptr++;
			}
			while (*ptr != 0);
		}
		return (uint)(ptr - _First);
	}

	/// <summary>
	/// Returns a pointer to the larger value, or _Left on a tie.
	/// </summary>
	internal unsafe static uint* MaxOf(uint* _Left, uint* _Right)
	{
		return (*_Left >= *_Right) ? _Left : _Right;
	}

	internal unsafe static UInt16Allocator* UnwrapUInt16Allocator(UInt16AllocatorPair* self)
	{
		return (UInt16Allocator*)self;
	}

	internal unsafe static UInt16Allocator* UnwrapUInt16AllocatorConst(UInt16AllocatorPair* self)
	{
		return (UInt16Allocator*)self;
	}

	internal unsafe static void OrphanUInt16Range(UInt16Vector* self, ushort* _First, ushort* _Last)
	{
	}

	/// <summary>
	/// Counts above 2147483647 go to Module1.aka before any multiplication, which keeps count × 2
	/// from overflowing a uint.
	/// </summary>
	internal unsafe static ushort* AllocateUInt16(UInt16Allocator* self, uint _Count)
	{
		if (_Count > 2147483647u)
		{
			Module1.aka();
		}
		uint bytes = _Count * 2u;
		void* memory;
		// For example, 3000 elements is 6000 bytes, which takes the aligned path. 100 elements is
		// 200 bytes, which takes plain @new. 0 elements returns null without allocating.
		if (bytes >= 4096u)
		{
			memory = Module1.AllocateManuallyAligned(bytes);
		}
		else if (bytes != 0u)
		{
			memory = Module1.@new(bytes);
		}
		else
		{
			memory = null;
		}
		return (ushort*)memory;
	}

	internal unsafe static CharAllocator* UnwrapCharAllocator(StringContainerBase* self)
	{
		return (CharAllocator*)self;
	}

	internal unsafe static CharAllocator* UnwrapCharAllocatorConst(StringContainerBase* self)
	{
		return (CharAllocator*)self;
	}

	internal unsafe static void SwapStringProxy(NativeString* self, NativeString* _Right)
	{
	}

	/// <summary>
	/// The string limit is 2147483647, while the char allocator below reports 4294967295.
	/// </summary>
	internal unsafe static uint StringMaxSize(NativeString* self)
	{
		return 2147483647u;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool IsLargeString(NativeStringVal* self)
	{
		return *(uint*)((byte*)self + 20) >= 16u;
	}

	internal unsafe static sbyte* AllocateChars(CharAllocator* self, uint _Count)
	{
		if (_Count >= 4096u)
		{
			return (sbyte*)Module1.AllocateManuallyAligned(_Count);
		}
		if (_Count != 0u)
		{
			return (sbyte*)Module1.@new(_Count);
		}
		return null;
	}

	internal unsafe static void AssignChar(sbyte* _Left, sbyte* _Right)
	{
		*_Left = *_Right;
	}

	/// <summary>
	/// Uses memmove, so source and destination may overlap. Returns the destination.
	/// </summary>
	internal unsafe static sbyte* MoveChars(sbyte* _First1, sbyte* _First2, uint _Count)
	{
		Module1.memmove((void*)_First1, (void*)_First2, _Count);
		return _First1;
	}

	internal unsafe static uint CharAllocatorMaxSize(CharAllocator* allocator)
	{
		return 4294967295u;
	}

	/// <summary>
	/// Each of the 23 overloads returns self without reading pszCategoryName or writing any field.
	/// </summary>
	internal unsafe static PreviewerCategory1* ConstructPreviewerCategory(PreviewerCategory1* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory2* ConstructPreviewerCategory(PreviewerCategory2* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory3* ConstructPreviewerCategory(PreviewerCategory3* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory4* ConstructPreviewerCategory(PreviewerCategory4* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory5* ConstructPreviewerCategory(PreviewerCategory5* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory6* ConstructPreviewerCategory(PreviewerCategory6* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory7* ConstructPreviewerCategory(PreviewerCategory7* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory8* ConstructPreviewerCategory(PreviewerCategory8* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory9* ConstructPreviewerCategory(PreviewerCategory9* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory10* ConstructPreviewerCategory(PreviewerCategory10* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory11* ConstructPreviewerCategory(PreviewerCategory11* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory12* ConstructPreviewerCategory(PreviewerCategory12* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory13* ConstructPreviewerCategory(PreviewerCategory13* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory14* ConstructPreviewerCategory(PreviewerCategory14* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory15* ConstructPreviewerCategory(PreviewerCategory15* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory16* ConstructPreviewerCategory(PreviewerCategory16* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory17* ConstructPreviewerCategory(PreviewerCategory17* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory18* ConstructPreviewerCategory(PreviewerCategory18* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory19* ConstructPreviewerCategory(PreviewerCategory19* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory20* ConstructPreviewerCategory(PreviewerCategory20* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory21* ConstructPreviewerCategory(PreviewerCategory21* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory22* ConstructPreviewerCategory(PreviewerCategory22* self, char* pszCategoryName)
	{
		return self;
	}

	internal unsafe static PreviewerCategory23* ConstructPreviewerCategory(PreviewerCategory23* self, char* pszCategoryName)
	{
		return self;
	}

	/// <summary>
	/// Releasing is the same as clearing: the buffer is freed and the fields are zeroed.
	/// </summary>
	internal unsafe static void ReleaseSafeVector(UInt16SafeVector* self)
	{
		Module1.ClearSafeVector(self);
	}

	/// <summary>
	/// Returns a pointer to the smaller value, or _Left on a tie.
	/// </summary>
	internal unsafe static uint* MinOf(uint* _Left, uint* _Right)
	{
		return (*_Right >= *_Left) ? _Left : _Right;
	}

	/// <summary>
	/// Shrinking only moves the last pointer back. Growing within capacity fills the new tail
	/// through Module1.aub. Growing past capacity goes to Module1.atp. An equal size does nothing.
	/// </summary>
	internal unsafe static void ResizeUInt16Vector(UInt16Vector* self, uint _Newsize, std._Value_init_tag* _Val)
	{
		int last = *(int*)((byte*)self + 4);
		int first = *(int*)self;
		uint size = (uint)(last - first >> 1);
		// For example, size 8 and new size 5: last becomes first + 10 bytes. Elements are ushorts,
		// so nothing needs destroying.
		if (_Newsize < size)
		{
			*(int*)((byte*)self + 4) = (int)_Newsize * 2 + first;
		}
		else if (_Newsize > size)
		{
			// Capacity is (end − first) >> 1. With capacity 10, size 4 and new size 12, the
			// request exceeds capacity and goes to atp.
			if (_Newsize > (uint)(*(int*)((byte*)self + 8) - first >> 1))
			{
				Module1.atp(self, _Newsize, _Val);
			}
			else
			{
				*(ushort**)((byte*)self + 4) = Module1.aub((ushort*)last, _Newsize - size, (UInt16Allocator*)self);
			}
		}
	}

	internal unsafe static ushort* UnfancyUInt16(ushort* _Ptr)
	{
		return _Ptr;
	}

	/// <summary>
	/// Both allocator-pair constructors ignore their tag and allocator arguments and zero the three
	/// pointer fields, leaving an empty vector.
	/// </summary>
	internal unsafe static UInt16AllocatorPair* ConstructAllocatorPairWithArgument(UInt16AllocatorPair* self, std._One_then_variadic_args_t tag, UInt16Allocator* _Val1)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Delegates to UninitializedMoveUInt16 and returns one past the last element written.
	/// </summary>
	internal unsafe static ushort* UmoveUInt16(UInt16Vector* self, ushort* _First, ushort* _Last, ushort* _Dest)
	{
		return Module1.UninitializedMoveUInt16(_First, _Last, _Dest, (UInt16Allocator*)self);
	}

	internal unsafe static UInt16AllocatorPair* ConstructAllocatorPair(UInt16AllocatorPair* self, std._Zero_then_variadic_args_t tag)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	internal static uint IdentityLength(uint _Len)
	{
		return _Len;
	}

	internal unsafe static NativeString* ForwardString(NativeString* _Val)
	{
		return _Val;
	}

	internal unsafe static CharAllocator* ForwardCharAllocator(CharAllocator* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void DestroyCharPointer(sbyte** _Obj)
	{
	}

	/// <summary>
	/// Copies one pointer as a 4-byte int, and the assignment helper below does the same.
	/// </summary>
	internal unsafe static void ConstructCharPointer(sbyte** _Obj, sbyte** value)
	{
		*(int*)_Obj = *(int*)value;
	}

	internal unsafe static sbyte* UnfancyChar(sbyte* _Ptr)
	{
		return _Ptr;
	}

	internal unsafe static void AssignCharPointer(sbyte** _Obj, sbyte** value)
	{
		*(int*)_Obj = *(int*)value;
	}

	internal unsafe static void PropagateCharAllocator(CharAllocator* _Left, CharAllocator* _Right)
	{
	}

	internal unsafe static void DestroyUInt16Objects(ushort* _First, ushort* _Last, UInt16Allocator* _Al)
	{
	}

	/// <summary>
	/// Returns count × 2 bytes after the same overflow guard as AllocateUInt16. For example, 7
	/// gives 14.
	/// </summary>
	internal static uint GetUInt16ByteSize(uint _Count)
	{
		if (_Count > 2147483647u)
		{
			Module1.aka();
		}
		return _Count << 1;
	}

	internal unsafe static void* AllocateStorage(uint _Bytes)
	{
		if (_Bytes >= 4096u)
		{
			return Module1.AllocateManuallyAligned(_Bytes);
		}
		if (_Bytes != 0u)
		{
			return Module1.@new(_Bytes);
		}
		return null;
	}

	internal unsafe static NativeStringVal* AddressOfStringVal(NativeStringVal* _Val)
	{
		return _Val;
	}

	internal unsafe static NativeStringVal* ForwardStringVal(NativeStringVal* _Val)
	{
		return _Val;
	}

	internal static uint IdentityCount(uint _Count)
	{
		return _Count;
	}

	/// <summary>
	/// Zeroes the three pointers, so the pointer vector starts empty.
	/// </summary>
	internal unsafe static PointerVector* ConstructPointerVector(PointerVector* self)
	{
		*(int*)self = 0;
		*(int*)((byte*)self + 4) = 0;
		*(int*)((byte*)self + 8) = 0;
		return self;
	}

	/// <summary>
	/// Proposes capacity × 1.5, but never less than _Newsize.
	/// </summary>
	internal unsafe static uint CalculateGrowth(UInt16Vector* self, uint _Newsize)
	{
		uint capacity = (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 1);
		uint half = capacity >> 1;
		// If adding half would pass 2147483647, growth is capped at that maximum.
		if (capacity > 2147483647u - half)
		{
			return 2147483647u;
		}
		// For example, capacity 10 gives 15. With _Newsize 20 the result is 20, with _Newsize 12
		// it is 15, and capacity 0 returns _Newsize.
		uint geometric = half + capacity;
		return (geometric >= _Newsize) ? geometric : _Newsize;
	}

	/// <summary>
	/// Both move-range helpers copy with memmove through UninitializedCopyUInt16. The dispatch tag
	/// in the tagged version is not read.
	/// </summary>
	internal unsafe static void MoveUInt16Range(UInt16Vector* self, ushort* _First, ushort* _Last, ushort* _Dest)
	{
		Module1.UninitializedCopyUInt16(_First, _Last, _Dest, (UInt16Allocator*)self);
	}

	internal unsafe static ushort* FillUInt16Default(UInt16Vector* self, ushort* _Dest, uint _Count, std._Value_init_tag tag)
	{
		return Module1.aub(_Dest, _Count, (UInt16Allocator*)self);
	}

	internal unsafe static uint UInt16VectorMaxSize(UInt16Vector* self)
	{
		return 2147483647u;
	}

	internal unsafe static UInt16Allocator* ForwardUInt16Allocator(UInt16Allocator* self)
	{
		return self;
	}

	internal unsafe static CharAllocator* ForwardCharAllocatorRef(CharAllocator* self)
	{
		return self;
	}

	internal unsafe static void MoveUInt16RangeTagged(UInt16Vector* self, ushort* _First, ushort* _Last, ushort* _Dest, CopyDispatchTag tag)
	{
		Module1.UninitializedCopyUInt16(_First, _Last, _Dest, (UInt16Allocator*)self);
	}

	internal unsafe static uint UInt16VectorCapacity(UInt16Vector* self)
	{
		return (uint)(*(int*)((byte*)self + 8) - *(int*)self >> 1);
	}

	internal unsafe static uint UInt16AllocatorMaxSize(UInt16Allocator* allocator)
	{
		return 2147483647u;
	}

	/// <summary>
	/// Only the first int is zeroed, which clears a stored pointer or the first inline bytes.
	/// </summary>
	internal unsafe static NativeStringVal._Bxty* ConstructStringBuffer(NativeStringVal._Bxty* self)
	{
		*(int*)self = 0;
		return self;
	}

	internal unsafe static void* VoidifyUInt16(ushort* _It)
	{
		return (void*)_It;
	}

	internal unsafe static UInt16Allocator* ForwardUInt16AllocatorArg(UInt16Allocator* _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Copies the byte span with memmove. The end pointer is dest + (bytes &gt;&gt; 1) × 2, which
	/// equals dest + bytes for whole ushort ranges: 6 bytes returns dest + 6.
	/// </summary>
	internal unsafe static ushort* UninitializedMoveUInt16(ushort* _First, ushort* _Last, ushort* _Dest, UInt16Allocator* _Al)
	{
		int num = (int)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, (uint)num);
		return (ushort*)((byte*)_Dest + (num >> 1) * 2);
	}

	internal unsafe static ushort* DereferenceUInt16(ushort** _It)
	{
		return *_It;
	}

	internal unsafe static CharAllocator* ForwardCharAllocatorArg(CharAllocator* _Arg)
	{
		return _Arg;
	}

	internal unsafe static sbyte** ForwardCharPointer(sbyte** _Val)
	{
		return _Val;
	}

	internal unsafe static void* VoidifyCharPointer(sbyte** _It)
	{
		return (void*)_It;
	}

	internal unsafe static sbyte** ForwardCharPointerArg(sbyte** _Arg)
	{
		return _Arg;
	}

	internal unsafe static sbyte** AddressOfCharPointer(sbyte** _Arg)
	{
		return _Arg;
	}

	/// <summary>
	/// Over-allocates by 35 bytes, rounds the result up to a 32-byte boundary, and stores the raw
	/// pointer in the 4 bytes just before the returned block so it can be recovered later.
	/// </summary>
	internal unsafe static void* AllocateManuallyAligned(uint _Bytes)
	{
		// If adding 35 wraps around the uint range, the sum is no larger than _Bytes, and
		// Module1.aka is called.
		uint num = _Bytes + 35u;
		if (num <= _Bytes)
		{
			Module1.aka();
		}
		void* raw = Module1.@new(num);
		if (raw != null)
		{
			// For example, raw 0x1000 becomes (0x1023 & ~31) = 0x1020, and raw is stored at
			// 0x101C. Rounding down from raw + 35 always leaves at least 4 bytes before the
			// result.
			void* result = (void*)(((uint)raw + 35u) & 4294967264u);
			*(int*)((byte*)result - 4) = (int)raw;
			return result;
		}
		Module1._invalid_parameter_noinfo_noreturn();
		return null;
	}

	/// <summary>
	/// Same memmove copy and end-pointer arithmetic as UninitializedMoveUInt16. The allocator
	/// argument is not used.
	/// </summary>
	internal unsafe static ushort* UninitializedCopyUInt16(ushort* _First, ushort* _Last, ushort* _Dest, UInt16Allocator* _Al)
	{
		int num = (int)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, (uint)num);
		return (ushort*)((byte*)_Dest + (num >> 1) * 2);
	}

	/// <summary>
	/// Sets the first field to the start pointer held at offset 4 and returns it, marking nothing
	/// beyond the start as constructed.
	/// </summary>
	internal unsafe static ushort* ReleaseBackout(UInt16Backout* self)
	{
		ushort* first = *(ushort**)((byte*)self + 4);
		*(ushort**)self = first;
		return first;
	}

	internal unsafe static void DestroyBackout(UInt16Backout* self)
	{
	}

	/// <summary>
	/// Both the start and current pointers begin at _Dest, and the allocator is kept at offset 8.
	/// </summary>
	internal unsafe static UInt16Backout* ConstructBackout(UInt16Backout* self, ushort* _Dest, UInt16Allocator* _Al_)
	{
		*(ushort**)self = _Dest;
		*(ushort**)((byte*)self + 4) = _Dest;
		*(UInt16Allocator**)((byte*)self + 8) = _Al_;
		return self;
	}

	/// <summary>
	/// Returns dest plus the exact byte count copied. Overlapping ranges are handled because
	/// memmove is used.
	/// </summary>
	internal unsafe static ushort* CopyTrivialUInt16(ushort* _First, ushort* _Last, ushort* _Dest)
	{
		uint num = (uint)((byte*)_Last - (byte*)_First);
		Module1.memmove((void*)_Dest, (void*)_First, num);
		return (ushort*)((byte*)_Dest + (int)num);
	}

	internal unsafe static ushort* LoadUInt16Pointer(ushort** _Val)
	{
		return *_Val;
	}

	internal unsafe static ushort* ForwardUInt16Pointer(ushort* _Arg)
	{
		return _Arg;
	}

	internal unsafe static ushort* AddressOfUInt16(ushort* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructUInt16(UInt16Allocator* allocator, ushort* _Ptr, ushort* value)
	{
		*_Ptr = *value;
	}

	internal unsafe static ushort* UnfancyUInt16Pointer(ushort* _Arg)
	{
		return _Arg;
	}

	internal unsafe static void ConstructUInt16Copy(UInt16Allocator* allocator, ushort* _Ptr, ushort* value)
	{
		*_Ptr = *value;
	}

	/// <summary>
	/// Returns values of 0 or below unchanged, including codes that already have the high bit set.
	/// Otherwise it returns (x &amp; 0xFFFF) | 0x80070000, so 2 becomes -2147024894.
	/// </summary>
	internal static int HRESULT_FROM_WIN32(uint x)
	{
		uint num = ((int)x <= 0) ? x : ((uint)((ushort)x | 2147942400U));
		return (int)num;
	}

	/// <summary>
	/// Placement form carrying a marker argument. Like the two-argument version, it returns _Where
	/// without allocating.
	/// </summary>
	internal unsafe static void* @new(uint size, void* _Where, n.__clr_placement_new_t placement)
	{
		return _Where;
	}

	internal unsafe static void AdoptIterator(std._Iterator_base0* self, void* parent)
	{
	}

	/// <summary>
	/// Registers Module1.awd with _atexit_m so that it runs at process exit.
	/// </summary>
	internal unsafe static void RegisterShutdownAtExit()
	{
		Module1._atexit_m((delegate*<void>)(&Module1.awd));
	}

	/// <summary>
	/// Builds a managed string from exactly length bytes starting at src, without looking for a
	/// zero terminator.
	/// </summary>
	internal unsafe static string ToManagedString(sbyte* src, uint length)
	{
		return new string(src, 0, (int)length);
	}

	/// <summary>
	/// Builds a managed DWR from the native object. Module1.awe first fills the fields shared by
	/// all devices, and then the destination, parent handle, common status and both channel
	/// statuses are copied.
	/// </summary>
	internal unsafe static WseDeviceDWR ConvertDeviceDWR(CWirelessStudioEngineProxy* proxy, swse.CDeviceDWR* srcDWR)
	{
		WseDeviceDWR wseDeviceDWR = new WseDeviceDWR();
		Module1.awe(proxy, (swse.CWseDevice*)srcDWR, wseDeviceDWR);
		wseDeviceDWR.Destination = CParamConverter.ConvertDestination(Module1.cfz(srcDWR));
		wseDeviceDWR.HandleParentPB = Module1.cgb(srcDWR);
		// The status objects already exposed by the new instance are filled in place through
		// Module1.awk and Module1.awl; no new instances are assigned.
		DWRCommonStatus commonStatus = wseDeviceDWR.CommonStatus;
		swse.CDWRCommonStatus* srcCommonStatus = Module1.cga(srcDWR);
		Module1.awk(proxy, srcCommonStatus, commonStatus);
		DWRChannelStatus statusChannel = wseDeviceDWR.StatusChannel1;
		swse.CDWRChannelStatus* srcStatusChannel = Module1.ckr(srcDWR, swse.Channel.Channel1);
		Module1.awl(proxy, srcStatusChannel, statusChannel);
		DWRChannelStatus statusChannel2 = wseDeviceDWR.StatusChannel2;
		swse.CDWRChannelStatus* srcStatusChannel2 = Module1.ckr(srcDWR, swse.Channel.Channel2);
		Module1.awl(proxy, srcStatusChannel2, statusChannel2);
		// A delay sample is tried for Common, Channel1 and Channel2 in that order and added only
		// when Module1.awj reports success. DelaySamples therefore ends up with between zero and
		// three entries.
		DelaySample delaySample = new DelaySample();
		if (Module1.awj(proxy, swse.Channel.Common, srcDWR, delaySample))
		{
			wseDeviceDWR.DelaySamples.Add(delaySample);
		}
		DelaySample delaySample2 = new DelaySample();
		if (Module1.awj(proxy, swse.Channel.Channel1, srcDWR, delaySample2))
		{
			wseDeviceDWR.DelaySamples.Add(delaySample2);
		}
		DelaySample delaySample3 = new DelaySample();
		if (Module1.awj(proxy, swse.Channel.Channel2, srcDWR, delaySample3))
		{
			wseDeviceDWR.DelaySamples.Add(delaySample3);
		}
		return wseDeviceDWR;
	}

	/// <summary>
	/// Builds a managed PB, fills the shared device fields and common status, then converts each
	/// child DWR in index order.
	/// </summary>
	internal unsafe static WseDevicePB ConvertDevicePB(CWirelessStudioEngineProxy* proxy, swse.CDevicePB* srcPB)
	{
		WseDevicePB wseDevicePB = new WseDevicePB();
		Module1.awe(proxy, (swse.CWseDevice*)srcPB, wseDevicePB);
		PBCommonStatus commonStatus = wseDevicePB.CommonStatus;
		swse.CPBCommonStatus* srcCommonStatus = Module1.cgg(srcPB);
		Module1.awk(proxy, srcCommonStatus, commonStatus);
		uint num = 0u;
		// Module1.cgf is re-read on every pass. A count of zero skips the loop and leaves the PB
		// with no children.
		if (0u < Module1.cgf(srcPB))
		{
			do
			{
				WseDeviceDWR wseDeviceDWR = null;
				swse.CDeviceDWR* ptr = Module1.ckq(srcPB, (int)num);
				// A null native child is not converted, but its slot is still kept.
				if (ptr != null)
				{
					wseDeviceDWR = Module1.ConvertDeviceDWR(proxy, ptr);
				}
				// Null is added for missing children, so the managed index matches the native
				// index. For example, with children [A, null, C], entry 1 is null.
				wseDevicePB.Add(wseDeviceDWR);
				num += 1u;
			}
			while (num < Module1.cgf(srcPB));
		}
		return wseDevicePB;
	}
}
