/*
 * Converts native engine data into managed GalsaVo objects, and supplies the raw-memory container
 * helpers that those conversions and the log lists use. The converters read native device, slot,
 * channel, alert and DWT structures through accessor calls or fixed byte offsets, and fill managed
 * objects in place. The rest works directly on memory: linked lists of log marks and alerts built
 * around a head node that starts linked to itself; a byte vector held as begin, end and capacity
 * pointers; and element lists whose nodes come from malloc'd blocks chained together. Every
 * pointer is read and written as a 32-bit int, so all offsets assume 4-byte pointers. A list or
 * vector must go through its Construct helper before its size, begin or push-back helpers are
 * used.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
    /// <summary>
    /// Builds a new managed device object from a native one. It fills the shared device fields
    /// first, then the common status, then slot 0 into StatusSlot1 and slot 1 into StatusSlot2.
    /// Nothing is assigned back into wSEBC, so each result reaches it only by changing the object
    /// that the CommonStatus or StatusSlot getter returned.
    /// </summary>
    internal unsafe static global::GalsaVo.WseDeviceBC ConvertDeviceBC(CWirelessStudioEngineProxy* proxy, swse.CDeviceBC* srcBC)
    {
        global::GalsaVo.WseDeviceBC wSEBC;
        wSEBC = new global::GalsaVo.WseDeviceBC();
        // The native object is passed as its CWseDevice base, so only the fields shared by all
        // devices are copied here.
        awe(proxy, (swse.CWseDevice*)srcBC, wSEBC);
        global::GalsaVo.BCCommonStatus commonStatus = wSEBC.CommonStatus;
        swse.CBCCommonStatus* cHK = cgh(srcBC);
        awk(proxy, cHK, commonStatus);
        global::GalsaVo.BCSlotStatus statusSlot1 = wSEBC.StatusSlot1;
        swse.CBCSlotStatus* slot1 = ckp(srcBC, 0);
        ConvertSlotStatus(proxy, slot1, statusSlot1);
        global::GalsaVo.BCSlotStatus statusSlot2 = wSEBC.StatusSlot2;
        swse.CBCSlotStatus* slot2 = ckp(srcBC, 1);
        ConvertSlotStatus(proxy, slot2, statusSlot2);
        return wSEBC;
    }

    /// <summary>
    /// Fills an existing managed channel status from a native one. The channel value goes through
    /// CParamConverter, and the receive, remote and metadata parts are each filled in place on the
    /// objects already held by `to`.
    /// </summary>
    internal unsafe static void ConvertChannelStatus(CWirelessStudioEngineProxy* proxy, swse.CDWRChannelStatus* from, global::GalsaVo.DWRChannelStatus to)
    {
        to.Channel = CParamConverter.ConvertChannel(ceq(from));
        global::GalsaVo.DWRRxStatus rxStatus = to.RxStatus;
        swse.CDWRRxStatus* nativeRxStatus = cer(from);
        awo(proxy, nativeRxStatus, rxStatus);
        global::GalsaVo.DWRRmStatus rmStatus = to.RmStatus;
        swse.CDWRRmStatus* nativeRmStatus = ces(from);
        awp(proxy, nativeRmStatus, rmStatus);
        global::GalsaVo.DWRMetaData metaData = to.MetaData;
        swse.CDWRMetaData* nativeMetaData = cet(from);
        awq(proxy, nativeMetaData, metaData);
    }

    /// <summary>
    /// A null native slot leaves every field of `to` unchanged. It does not clear them, so values
    /// from an earlier conversion stay in place.
    /// </summary>
    internal unsafe static void ConvertSlotStatus(CWirelessStudioEngineProxy* proxy, swse.CBCSlotStatus* from, global::GalsaVo.BCSlotStatus to)
    {
        if (from != null)
        {
            to.BLINK_STATUS = cfc(from);
            to.SLOT_ERROR = cfd(from);
            to.PERCENT = ciz(from);
            to.BatteryVoltage1 = ciy(from);
            to.BatteryVoltage2 = cix(from);
            to.TempertureVoltage = ciw(from);
            to.Battery = cfe(from);
        }
    }

    /// <summary>
    /// Reads the native alert settings as eight consecutive bytes, one flag per byte in a fixed
    /// order. The overload below writes the same offsets back, so any change to the order must be
    /// made in both.
    /// </summary>
    internal unsafe static void ConvertAlertFunctionSetting(CWirelessStudioEngineProxy* proxy, swse.tagDWRAlertFunctionSetting* from, global::GalsaVo.AlertFunctionSetting to)
    {
        to.RF_low = ((byte*)from)[0];
        to.RF_over = ((byte*)from)[1];
        to.QL_low = ((byte*)from)[2];
        to.AF_peak = ((byte*)from)[3];
        to.Transmitter_battery_low = ((byte*)from)[4];
        to.Encryption_unmatch = ((byte*)from)[5];
        to.External_word_sync = ((byte*)from)[6];
        to.Codec_mode_unmatch = ((byte*)from)[7];
    }

    /// <summary>
    /// Mirror of the reading overload. Byte i of the native structure receives the same field that
    /// the reading overload takes from byte i.
    /// </summary>
    internal unsafe static void ConvertAlertFunctionSetting(CWirelessStudioEngineProxy* proxy, global::GalsaVo.AlertFunctionSetting from, swse.tagDWRAlertFunctionSetting* to)
    {
        ((byte*)to)[0] = from.RF_low;
        ((byte*)to)[1] = from.RF_over;
        ((byte*)to)[2] = from.QL_low;
        ((byte*)to)[3] = from.AF_peak;
        ((byte*)to)[4] = from.Transmitter_battery_low;
        ((byte*)to)[5] = from.Encryption_unmatch;
        ((byte*)to)[6] = from.External_word_sync;
        ((byte*)to)[7] = from.Codec_mode_unmatch;
    }

    /// <summary>
    /// Writes managed DWT information into a native object. RF_POWER_TABLE and LCF_TABLE are pushed
    /// one entry at a time, in array order, while INPUT_LEVEL_TABLE and PHANTOM_TABLE are passed
    /// whole. A null RF_POWER_TABLE or LCF_TABLE throws NullReferenceException when its Length is
    /// read.
    /// </summary>
    internal unsafe static void ConvertDwtInformation(CWirelessStudioEngineProxy* proxy, global::GalsaVo.DwtInformation from, swse.CDWTInformation* to)
    {
        cfg(to, CParamConverter.ConvertBandCode(from.BAND_CODE));
        for (int i = 0; i < from.RF_POWER_TABLE.Length; i++)
        {
            cfi(to, from.RF_POWER_TABLE[i]);
        }
        cfk(to, from.INPUT_LEVEL_TABLE);
        cfm(to, from.ATT_STEP);
        cfo(to, from.ATT_MAX);
        cfq(to, from.ATT_MIN);
        for (int i = 0; i < from.LCF_TABLE.Length; i++)
        {
            cfs(to, from.LCF_TABLE[i]);
        }
        cfu(to, from.PHANTOM_TABLE);
    }

    /// <summary>
    /// An iterator holds only a node pointer at offset 0. Two iterators are unequal exactly when
    /// they point at different nodes.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool MarkIteratorNotEqual(std.sn* iterator, std.sn* _Right)
    {
        return *(int*)iterator != *(int*)_Right;
    }

    /// <summary>
    /// The payload starts 8 bytes into a node, after the two 4-byte link pointers that
    /// MarkListCreateHead writes at offsets 0 and 4. A 12-byte mark node therefore holds one 4-byte
    /// mark pointer.
    /// </summary>
    internal unsafe static swse.CLogSRMark** MarkIteratorValue(std.sn* iterator)
    {
        return (swse.CLogSRMark**)(*(int*)iterator + 8);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AlertIteratorNotEqual(std.so* iterator, std.so* _Right)
    {
        return *(int*)iterator != *(int*)_Right;
    }

    /// <summary>
    /// Same layout as the mark iterator: 8 bytes of links, then the alert. Alert nodes are 16
    /// bytes, so the alert value takes 8 bytes.
    /// </summary>
    internal unsafe static swse.tagLogSRAlert* AlertIteratorValue(std.so* iterator)
    {
        return (swse.tagLogSRAlert*)(*(int*)iterator + 8);
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool DataIteratorNotEqual(std.sp* iterator, std.sp* _Right)
    {
        return *(int*)iterator != *(int*)_Right;
    }

    /// <summary>
    /// Returns the address just past the node's 8 bytes of links, where the data record is stored.
    /// </summary>
    internal unsafe static swse.tagLogSRDataV5_50* DataIteratorValue(std.sp* iterator)
    {
        return (swse.tagLogSRDataV5_50*)(*(int*)iterator + 8);
    }

    /// <summary>
    /// Passes the pointer held at offset 0 of the list (the head node) to ayz as the insert
    /// position, together with the value to add.
    /// </summary>
    internal unsafe static void MarkListPushBack(std.sq* list, swse.CLogSRMark** _Val)
    {
        ayz(list, (std.st*)(*(int*)list), _Val);
    }

    /// <summary>
    /// The element count is stored at offset 4, right after the head pointer. A freshly constructed
    /// list reports 0.
    /// </summary>
    internal unsafe static uint MarkListSize(std.sq* list)
    {
        return (uint)(*(int*)((nint)list + 4));
    }

    /// <summary>
    /// Copies the list's offset-0 pointer into the caller-supplied iterator and returns that same
    /// iterator, so no allocation takes place.
    /// </summary>
    internal unsafe static std.sn* MarkListBegin(std.sq* list, std.sn* result)
    {
        *(int*)result = *(int*)list;
        return result;
    }

    /// <summary>
    /// Delegates to MarkListTidy, which frees the nodes and the head. The list must be constructed
    /// again before it is reused.
    /// </summary>
    internal unsafe static void MarkListDestruct(std.sq* list)
    {
        MarkListTidy(list);
    }

    /// <summary>
    /// Zeroes the head pointer and the count, then allocates the head node. Every other list helper
    /// expects this to have run first.
    /// </summary>
    internal unsafe static std.sq* MarkListConstruct(std.sq* list)
    {
        *(int*)list = 0;
        *(int*)((nint)list + 4) = 0;
        MarkListCreateHead(list);
        return list;
    }

    /// <summary>
    /// Like MarkListPushBack: the head node read from offset 0 is passed to azc as the insert
    /// position.
    /// </summary>
    internal unsafe static void AlertListPushBack(std.sr* list, swse.tagLogSRAlert* _Val)
    {
        azc(list, (std.sv*)(*(int*)list), _Val);
    }

    internal unsafe static uint AlertListSize(std.sr* list)
    {
        return (uint)(*(int*)((nint)list + 4));
    }

    internal unsafe static std.so* AlertListBegin(std.sr* list, std.so* result)
    {
        *(int*)result = *(int*)list;
        return result;
    }

    internal unsafe static void AlertListDestruct(std.sr* list)
    {
        AlertListTidy(list);
    }

    /// <summary>
    /// Same two-step setup as MarkListConstruct: zero both words, then create a self-linked head
    /// that is 16 bytes here.
    /// </summary>
    internal unsafe static std.sr* AlertListConstruct(std.sr* list)
    {
        *(int*)list = 0;
        *(int*)((nint)list + 4) = 0;
        AlertListCreateHead(list);
        return list;
    }

    /// <summary>
    /// Returns begin plus _Pos with no bounds check. Any _Pos at or beyond CharVectorSize points
    /// past the stored bytes.
    /// </summary>
    internal unsafe static byte* CharVectorAt(std.hk* vector, uint _Pos)
    {
        return (byte*)(*(int*)vector + (int)_Pos);
    }

    /// <summary>
    /// Size is the end pointer minus the begin pointer. For example, begin 0x1000 and end 0x1005
    /// give 5. A freshly constructed vector gives 0 - 0 = 0.
    /// </summary>
    internal unsafe static uint CharVectorSize(std.hk* vector)
    {
        return (uint)(*(int*)((nint)vector + 4) - *(int*)vector);
    }

    internal unsafe static void CharVectorDestruct(std.hk* vector)
    {
        ayp(vector);
    }

    /// <summary>
    /// Sets the begin, end and capacity-end pointers to zero, which gives an empty vector with no
    /// buffer.
    /// </summary>
    internal unsafe static std.hk* CharVectorConstruct(std.hk* vector)
    {
        *(int*)vector = 0;
        *(int*)((nint)vector + 4) = 0;
        *(int*)((nint)vector + 8) = 0;
        return vector;
    }

    internal unsafe static uint DataListSize(std.ss* list)
    {
        return (uint)(*(int*)((nint)list + 4));
    }

    internal unsafe static std.sp* DataListBegin(std.ss* list, std.sp* result)
    {
        *(int*)result = *(int*)list;
        return result;
    }

    /// <summary>
    /// The length is read from offset 16, the same word StringEquals uses as the stored size.
    /// </summary>
    internal unsafe static uint StringLength(std.eg* text)
    {
        return (uint)(*(int*)((nint)text + 16));
    }

    /// <summary>
    /// Records only the node pointer. The list argument is ignored, so the iterator carries no
    /// reference back to its list.
    /// </summary>
    internal unsafe static std.sn* MarkIteratorConstruct(std.sn* iterator, std.st* node, std.su* list)
    {
        *(int*)iterator = (int)node;
        return iterator;
    }

    internal unsafe static std.so* AlertIteratorConstruct(std.so* iterator, std.sv* node, std.sw* list)
    {
        *(int*)iterator = (int)node;
        return iterator;
    }

    internal unsafe static std.sp* DataIteratorConstruct(std.sp* iterator, std.sx* node, std.sy* list)
    {
        *(int*)iterator = (int)node;
        return iterator;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool MarkIteratorEqual(std.sn* iterator, std.sn* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    internal unsafe static std.sz* MarkListIteratorConstruct(std.sz* iterator, std.st* _Pnode, std.su* _Plist)
    {
        *(int*)iterator = (int)_Pnode;
        return iterator;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool AlertIteratorEqual(std.so* iterator, std.so* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    internal unsafe static std.ta* AlertListIteratorConstruct(std.ta* iterator, std.sv* _Pnode, std.sw* _Plist)
    {
        *(int*)iterator = (int)_Pnode;
        return iterator;
    }

    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool DataIteratorEqual(std.sp* iterator, std.sp* _Right)
    {
        return *(int*)iterator == *(int*)_Right;
    }

    internal unsafe static std.tb* DataListIteratorConstruct(std.tb* iterator, std.sx* _Pnode, std.sy* _Plist)
    {
        *(int*)iterator = (int)_Pnode;
        return iterator;
    }

    /// <summary>
    /// Allocates one node and points both of its link words at itself, so an empty list's head
    /// leads back to the head in either direction. The head is then stored at offset 0 of the list.
    /// </summary>
    internal unsafe static void MarkListCreateHead(std.sq* list)
    {
        std.st* head = AllocateMarkNodes((std.tc*)list, 1u);
        *(int*)head = (int)head;
        *(int*)((nint)head + 4) = (int)head;
        *(int*)list = (int)head;
    }

    /// <summary>
    /// Passes the head to azi for the node cleanup, then deletes the 12-byte head. The list's
    /// offset-0 word is not cleared and still holds the freed address.
    /// </summary>
    internal unsafe static void MarkListTidy(std.sq* list)
    {
        azi((std.tc*)list, (std.st*)(*(int*)list));
        delete((void*)(*(int*)list), 12u);
    }

    internal unsafe static void AlertListCreateHead(std.sr* list)
    {
        std.sv* head = AllocateAlertNodes((std.td*)list, 1u);
        *(int*)head = (int)head;
        *(int*)((nint)head + 4) = (int)head;
        *(int*)list = (int)head;
    }

    /// <summary>
    /// Same as MarkListTidy, except that the head is freed with the 16-byte alert node size.
    /// </summary>
    internal unsafe static void AlertListTidy(std.sr* list)
    {
        azl((std.td*)list, (std.sv*)(*(int*)list));
        delete((void*)(*(int*)list), 16u);
    }

    internal unsafe static std.ih* CharVectorProxy(std.hk* vector)
    {
        return (std.ih*)vector;
    }

    internal unsafe static std.tc* GetMarkAllocator(std.sq* list)
    {
        return (std.tc*)list;
    }

    internal unsafe static std.st* AllocateMarkNodes(std.tc* allocator, uint _Count)
    {
        if (_Count > 357913941u)
        {
            aka();
        }
        uint size = _Count * 12u;
        void* ptr;
        if (size >= 4096u)
        {
            ptr = atz(size);
        }
        else if (size != 0u)
        {
            ptr = @new(size);
        }
        else
        {
            ptr = null;
        }
        return (std.st*)ptr;
    }

    internal unsafe static std.td* GetAlertAllocator(std.sr* list)
    {
        return (std.td*)list;
    }

    /// <summary>
    /// Same scheme with 16-byte nodes. The limit is 268435455 because 268435455 × 16 = 4294967280
    /// still fits in 32 bits. The atz path starts at 256 nodes, since 256 × 16 = 4096.
    /// </summary>
    internal unsafe static std.sv* AllocateAlertNodes(std.td* allocator, uint _Count)
    {
        if (_Count > 268435455u)
        {
            aka();
        }
        uint size = _Count * 16u;
        void* ptr;
        if (size >= 4096u)
        {
            ptr = atz(size);
        }
        else if (size != 0u)
        {
            ptr = @new(size);
        }
        else
        {
            ptr = null;
        }
        return (std.sv*)ptr;
    }

    internal unsafe static std.ih* GetContainerProxy(std.it* holder)
    {
        return (std.ih*)holder;
    }

    /// <summary>
    /// Does nothing, because the bytes in the vector need no per-element cleanup.
    /// </summary>
    internal unsafe static void CharVectorDestroyRange(std.hk* vector, byte* _First, byte* _Last)
    {
    }

    internal unsafe static std.tc* RebindMarkAllocator(std.te* allocator)
    {
        return (std.tc*)allocator;
    }

    internal unsafe static std.td* RebindAlertAllocator(std.tf* allocator)
    {
        return (std.td*)allocator;
    }

    internal unsafe static std.su* ForwardMarkList(std.su* _Val)
    {
        return _Val;
    }

    /// <summary>
    /// Zeroes two words. The tag argument only selects this overload and is not read.
    /// </summary>
    internal unsafe static std.te* MarkAllocatorHolderConstruct(std.te* holder, std._Zero_then_variadic_args_t tag)
    {
        *(int*)holder = 0;
        *(int*)((nint)holder + 4) = 0;
        return holder;
    }

    internal unsafe static std.sw* ForwardAlertList(std.sw* _Val)
    {
        return _Val;
    }

    internal unsafe static std.tf* AlertAllocatorHolderConstruct(std.tf* holder, std._Zero_then_variadic_args_t tag)
    {
        *(int*)holder = 0;
        *(int*)((nint)holder + 4) = 0;
        return holder;
    }

    /// <summary>
    /// Zeroes three words, matching the begin, end and capacity layout used by CharVectorConstruct.
    /// </summary>
    internal unsafe static std.it* ContainerHolderConstruct(std.it* holder, std._Zero_then_variadic_args_t tag)
    {
        *(int*)holder = 0;
        *(int*)((nint)holder + 4) = 0;
        *(int*)((nint)holder + 8) = 0;
        return holder;
    }

    internal unsafe static std.sy* ForwardDataList(std.sy* _Val)
    {
        return _Val;
    }

    internal unsafe static void AssignMarkNode(std.st** _Obj, std.st** value)
    {
        *(int*)_Obj = *(int*)value;
    }

    /// <summary>
    /// The size given to delete must match the 12 bytes that AllocateMarkNodes used per node.
    /// </summary>
    internal unsafe static void FreeMarkNode(std.tc* _Al, std.st* _Ptr)
    {
        void* ptr = (void*)_Ptr;
        delete(ptr, 12u);
    }

    internal unsafe static void AssignAlertNode(std.sv** _Obj, std.sv** value)
    {
        *(int*)_Obj = *(int*)value;
    }

    internal unsafe static void FreeAlertNode(std.td* _Al, std.sv* _Ptr)
    {
        void* ptr = (void*)_Ptr;
        delete(ptr, 16u);
    }

    /// <summary>
    /// Returns the byte size of _Count mark nodes, using the same 357913941 limit as
    /// AllocateMarkNodes so the product cannot wrap.
    /// </summary>
    internal static uint MarkNodeBytes(uint _Count)
    {
        if (_Count > 357913941u)
        {
            aka();
        }
        return _Count * 12u;
    }

    /// <summary>
    /// Byte-size counterpart for alert nodes, with the same 268435455 limit as AllocateAlertNodes.
    /// </summary>
    internal static uint AlertNodeBytes(uint _Count)
    {
        if (_Count > 268435455u)
        {
            aka();
        }
        return _Count * 16u;
    }

    internal unsafe static void DestroyCharRange(byte* _First, byte* _Last, std.ih* _Al)
    {
    }

    /// <summary>
    /// A node holder keeps its allocator at offset 0 and its node at offset 4. Release frees the
    /// node if one is held.
    /// </summary>
    internal unsafe static void ReleaseAlertNodeHolder(std.tg* holder)
    {
        FreeAlertNodeHolder((std.tk*)holder);
    }

    internal unsafe static void ReleaseMarkNodeHolder(std.th* holder)
    {
        FreeMarkNodeHolder((std.tl*)holder);
    }

    internal unsafe static std.su* MarkListValueConstruct(std.su* value)
    {
        *(int*)value = 0;
        *(int*)((nint)value + 4) = 0;
        return value;
    }

    /// <summary>
    /// Reports the same limit that AllocateMarkNodes checks, so a size check against this value
    /// matches the allocation guard.
    /// </summary>
    internal unsafe static uint MarkListMaxSize(std.sq* list)
    {
        return 357913941u;
    }

    internal unsafe static std.tc* GetMarkAllocatorSelf(std.tc* allocator)
    {
        return allocator;
    }

    internal unsafe static std.sw* AlertListValueConstruct(std.sw* value)
    {
        *(int*)value = 0;
        *(int*)((nint)value + 4) = 0;
        return value;
    }

    /// <summary>
    /// Same value as the guard in AllocateAlertNodes.
    /// </summary>
    internal unsafe static uint AlertListMaxSize(std.sr* list)
    {
        return 268435455u;
    }

    internal unsafe static std.td* GetAlertAllocatorSelf(std.td* allocator)
    {
        return allocator;
    }

    /// <summary>
    /// Zeroes three consecutive words and returns the same pointer.
    /// </summary>
    internal unsafe static std.li* StringValueConstruct(std.li* value)
    {
        *(int*)value = 0;
        *(int*)((nint)value + 4) = 0;
        *(int*)((nint)value + 8) = 0;
        return value;
    }

    internal unsafe static std.ih* GetContainerProxySelf(std.ih* proxy)
    {
        return proxy;
    }

    /// <summary>
    /// Offset 4 holds the node, or 0 if none was allocated. A zero is skipped, so releasing an
    /// empty holder is harmless.
    /// </summary>
    internal unsafe static void FreeAlertNodeHolder(std.tk* holder)
    {
        uint node = (uint)(*(int*)((nint)holder + 4));
        if (node != 0u)
        {
            delete((void*)node, 16u);
        }
    }

    /// <summary>
    /// Same as FreeAlertNodeHolder, but frees a 12-byte mark node.
    /// </summary>
    internal unsafe static void FreeMarkNodeHolder(std.tl* holder)
    {
        uint node = (uint)(*(int*)((nint)holder + 4));
        if (node != 0u)
        {
            delete((void*)node, 12u);
        }
    }

    internal unsafe static std.tc* GetMarkNodeAllocator(std.sq* list)
    {
        return (std.tc*)list;
    }

    internal unsafe static uint MarkNodeMaxSize(std.tc* allocator)
    {
        return 357913941u;
    }

    internal unsafe static std.td* GetAlertNodeAllocator(std.sr* list)
    {
        return (std.td*)list;
    }

    internal unsafe static uint AlertNodeMaxSize(std.td* allocator)
    {
        return 268435455u;
    }

    internal unsafe static std.tc* GetMarkHolderAllocator(std.te* holder)
    {
        return (std.tc*)holder;
    }

    internal unsafe static std.td* GetAlertHolderAllocator(std.tf* holder)
    {
        return (std.td*)holder;
    }

    /// <summary>
    /// This and the other Forward, Move and Get…Self helpers below return their argument unchanged.
    /// </summary>
    internal unsafe static swse.CLogSRMark** ForwardMark(swse.CLogSRMark** _Arg)
    {
        return _Arg;
    }

    internal unsafe static swse.tagLogSRAlert* ForwardAlert(swse.tagLogSRAlert* _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.st** ForwardMarkNodeValue(std.st** _Val)
    {
        return _Val;
    }

    internal unsafe static void* MarkNodeAddress(std.st** _It)
    {
        return (void*)_It;
    }

    internal unsafe static std.st** ForwardMarkNodeArgument(std.st** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Frees with the 12-byte mark node size, the same as FreeMarkNode.
    /// </summary>
    internal unsafe static void DeallocateMarkNode(std.tc* _Al, std.st* _Ptr)
    {
        void* ptr = (void*)_Ptr;
        delete(ptr, 12u);
    }

    /// <summary>
    /// Does nothing: the slot holds only a node pointer.
    /// </summary>
    internal unsafe static void DestroyMarkNodePointer(std.st** _Obj)
    {
    }

    internal unsafe static std.sv** ForwardAlertNodeValue(std.sv** _Val)
    {
        return _Val;
    }

    internal unsafe static void* AlertNodeAddress(std.sv** _It)
    {
        return (void*)_It;
    }

    internal unsafe static std.sv** ForwardAlertNodeArgument(std.sv** _Arg)
    {
        return _Arg;
    }

    /// <summary>
    /// Frees with the 16-byte alert node size.
    /// </summary>
    internal unsafe static void DeallocateAlertNode(std.td* _Al, std.sv* _Ptr)
    {
        void* ptr = (void*)_Ptr;
        delete(ptr, 16u);
    }

    internal unsafe static void DestroyAlertNodePointer(std.sv** _Obj)
    {
    }

    /// <summary>
    /// Copies the node pointer into the slot.
    /// </summary>
    internal unsafe static void ConstructAlertNodePointer(std.sv** _Obj, std.sv** value)
    {
        *(int*)_Obj = *(int*)value;
    }

    internal unsafe static swse.tagLogSRAlert* MoveAlert(swse.tagLogSRAlert* _Val)
    {
        return _Val;
    }

    internal unsafe static void DestroyAlert(std.td* allocator, swse.tagLogSRAlert* _Ptr)
    {
    }

    internal unsafe static void ConstructMarkNodePointer(std.st** _Obj, std.st** value)
    {
        *(int*)_Obj = *(int*)value;
    }

    internal unsafe static swse.CLogSRMark** MoveMark(swse.CLogSRMark** _Val)
    {
        return _Val;
    }

    internal unsafe static void DestroyMark(std.tc* allocator, swse.CLogSRMark** _Ptr)
    {
    }

    /// <summary>
    /// Clears the node slot before allocating one alert node through the allocator stored at offset
    /// 0.
    /// </summary>
    internal unsafe static void AllocateAlertNodeHolder(std.tk* holder)
    {
        *(int*)((nint)holder + 4) = 0;
        int allocator = *(int*)holder;
        *(int*)((nint)holder + 4) = (int)AllocateAlertNodes((std.td*)allocator, 1u);
    }

    /// <summary>
    /// Stores the allocator and an empty node slot. AllocateAlertNodeHolder fills the slot later.
    /// </summary>
    internal unsafe static std.tk* AlertNodeHolderConstruct(std.tk* holder, std.td* _Al_)
    {
        *(int*)holder = (int)_Al_;
        *(int*)((nint)holder + 4) = 0;
        return holder;
    }

    /// <summary>
    /// Mark version of AllocateAlertNodeHolder: it allocates one 12-byte node.
    /// </summary>
    internal unsafe static void AllocateMarkNodeHolder(std.tl* holder)
    {
        *(int*)((nint)holder + 4) = 0;
        int allocator = *(int*)holder;
        *(int*)((nint)holder + 4) = (int)AllocateMarkNodes((std.tc*)allocator, 1u);
    }

    internal unsafe static std.tl* MarkNodeHolderConstruct(std.tl* holder, std.tc* _Al_)
    {
        *(int*)holder = (int)_Al_;
        *(int*)((nint)holder + 4) = 0;
        return holder;
    }

    /// <summary>
    /// Copies the mark pointer into the node's value slot. The allocator is not used.
    /// </summary>
    internal unsafe static void ConstructMark(std.tc* allocator, swse.CLogSRMark** _Ptr, swse.CLogSRMark** value)
    {
        *(int*)_Ptr = *(int*)value;
    }

    internal unsafe static std.sv** MoveAlertNodeArgument(std.sv** _Arg)
    {
        return _Arg;
    }

    internal unsafe static std.st** MoveMarkNodeArgument(std.st** _Arg)
    {
        return _Arg;
    }

    internal unsafe static void* MarkAddress(swse.CLogSRMark** _It)
    {
        return (void*)_It;
    }

    internal unsafe static void* AlertAddress(swse.tagLogSRAlert* _It)
    {
        return (void*)_It;
    }

    /// <summary>
    /// Returns 0 for a null string. Otherwise strnlen stops at the first zero byte or at _MaxCount,
    /// whichever comes first, so an unterminated buffer is read no further than _MaxCount bytes.
    /// </summary>
    internal unsafe static uint SafeStringLength(sbyte* _String, uint _MaxCount)
    {
        uint result;
        if (_String == null)
        {
            result = 0u;
        }
        else
        {
            result = (uint)strnlen(_String, _MaxCount);
        }
        return result;
    }

    /// <summary>
    /// Placement form: returns _Where without allocating and ignores size.
    /// </summary>
    internal unsafe static void* @new(uint size, void* _Where, g.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// Multiplies in 64 bits so that overflow is detectable. For example, 65536 × 65536 =
    /// 4294967296 is more than 4294967295, so the negative code is returned and *piResult is left
    /// untouched. On success, 0 is returned and the product is stored.
    /// </summary>
    internal unsafe static int MultiplyUInt32(uint* piResult, uint iLeft, uint iRight)
    {
        ulong num = (ulong)iLeft * (ulong)iRight;
        if (num > 4294967295uL)
        {
            return -2147024362;
        }
        *piResult = (uint)num;
        return 0;
    }

    /// <summary>
    /// Registers bdc through _atexit_m so that it runs during process shutdown.
    /// </summary>
    internal unsafe static void RegisterAtExitHandler()
    {
        _atexit_m((delegate*<void>)(&bdc));
    }

    /// <summary>
    /// Element data starts 8 bytes into a plex. This matches the 8 bytes that CreatePlex adds to
    /// every block.
    /// </summary>
    internal unsafe static void* PlexData(ATL.CAtlPlex* plex)
    {
        return (void*)((nint)plex + 8);
    }

    /// <summary>
    /// Allocates nMax × cbElement bytes plus an 8-byte header, and pushes the block onto the front
    /// of the chain at *head. It returns null if the product passes 32 bits, if adding 8 would
    /// wrap, or if malloc fails, and in those cases *head is unchanged. For example, nMax 10 and
    /// cbElement 12 request 128 bytes.
    /// </summary>
    internal unsafe static ATL.CAtlPlex* CreatePlex(ATL.CAtlPlex** head, uint nMax, uint cbElement)
    {
        ulong num = (ulong)nMax * (ulong)cbElement;
        if (num <= 4294967295uL)
        {
            uint size = (uint)num;
            if (uint.MaxValue - size >= 8u)
            {
                size += 8u;
                ATL.CAtlPlex* plex = (ATL.CAtlPlex*)malloc(size);
                if (plex == null)
                {
                    return null;
                }
                *(int*)plex = *(int*)head;
                *(int*)head = (int)plex;
                return plex;
            }
        }
        return null;
    }

    /// <summary>
    /// Follows the next pointer at offset 0 of each block and frees every block in turn. The next
    /// pointer is read before the free, because the block is gone afterwards.
    /// </summary>
    internal unsafe static void FreePlexChain(ATL.CAtlPlex* plex)
    {
        ATL.CAtlPlex* ptr = plex;
        if (plex != null)
        {
            ATL.CAtlPlex* next;
            do
            {
                next = (ATL.CAtlPlex*)(*(int*)ptr);
                free((void*)ptr);
                ptr = next;
            }
            while (next != null);
        }
    }

    /// <summary>
    /// The value sits 24 bytes into an element. The element's key string starts at offset 0.
    /// </summary>
    internal unsafe static void SetElementValue(nativeHelper.DeviceElement* element, swse.ModifiedValue* value)
    {
        cku((swse.ModifiedValue*)((nint)element + 24), value);
    }

    /// <summary>
    /// Compares the string at the start of the element with pszXPath.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ElementMatches(nativeHelper.DeviceElement* element, sbyte* pszXPath)
    {
        return StringEquals((std.eg*)element, pszXPath);
    }

    /// <summary>
    /// Updates the element with a matching path if one exists, and otherwise passes the path and
    /// value to bdk. It returns true on both paths.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool SetElementValueByPath(nativeHelper.DeviceUpdateInfo* info, sbyte* pszXPath, swse.ModifiedValue* value)
    {
        nativeHelper.DeviceElement* element = FindElement(info, pszXPath);
        if (element != null)
        {
            cku((swse.ModifiedValue*)((nint)element + 24), value);
        }
        else
        {
            bdk(info, pszXPath, value);
        }
        return true;
    }

    /// <summary>
    /// Starts from the node pointer at offset 8 of info, takes each node's next pointer from offset
    /// 0 and its element from offset 8, and returns the first non-null element whose path matches.
    /// It returns null if none matches or the list is empty.
    /// </summary>
    internal unsafe static nativeHelper.DeviceElement* FindElement(nativeHelper.DeviceUpdateInfo* info, sbyte* pszXPath)
    {
        nativeHelper.DeviceElement* result = null;
        __POSITION* position = (__POSITION*)(*(int*)((nint)info + 8));
        while (position != null)
        {
            __POSITION* current = position;
            // The position is advanced before the match test, which mirrors the advance-then-use
            // order of GetNext.
            position = (__POSITION*)(*(int*)position);
            nativeHelper.DeviceElement* element = (nativeHelper.DeviceElement*)(*(int*)((nint)current + 8));
            if (element != null && StringEquals((std.eg*)element, pszXPath))
            {
                result = element;
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Checks overflow without widening: if the room left above tLeft is less than tRight, the sum
    /// would wrap. For example, 0xFFFFFFF0 + 0x20 fails, and *ptResult is left unchanged.
    /// </summary>
    internal unsafe static int AddUInt32(uint* ptResult, uint tLeft, uint tRight)
    {
        int result;
        if (uint.MaxValue - tLeft < tRight)
        {
            result = -2147024362;
        }
        else
        {
            *(int*)ptResult = (int)(tLeft + tRight);
            result = 0;
        }
        return result;
    }

    internal unsafe static __POSITION* GetHeadPosition(ATL.lb* list)
    {
        return (__POSITION*)(*(int*)list);
    }

    /// <summary>
    /// A null position is passed to ako with an error code. Otherwise pos moves to the node's next
    /// pointer and the address of the element slot at offset 8 of the current node is returned.
    /// </summary>
    internal unsafe static nativeHelper.DeviceElement** GetNext(ATL.lb* list, __POSITION** pos)
    {
        uint node = (uint)(*(int*)pos);
        if (node == 0u)
        {
            ako(-2147467259);
        }
        ATL.lb.CNode* current = (ATL.lb.CNode*)node;
        *(int*)pos = *(int*)current;
        return (nativeHelper.DeviceElement**)((nint)current + 8);
    }

    /// <summary>
    /// Same steps and result as GetNext.
    /// </summary>
    internal unsafe static nativeHelper.DeviceElement** GetNextElement(ATL.lb* list, __POSITION** pos)
    {
        uint node = (uint)(*(int*)pos);
        if (node == 0u)
        {
            ako(-2147467259);
        }
        ATL.lb.CNode* current = (ATL.lb.CNode*)node;
        *(int*)pos = *(int*)current;
        return (nativeHelper.DeviceElement**)((nint)current + 8);
    }

    internal unsafe static void FreeElementList(ATL.lb* list)
    {
        bds(list);
    }

    /// <summary>
    /// Forwards to StringEquals.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool StringEqualsOperator(std.eg* _Left, sbyte* _Right)
    {
        bool result;
        result = StringEquals(_Left, _Right);
        return result;
    }

    /// <summary>
    /// Counts _Ptr up to its zero terminator, so _Ptr must be non-null and terminated. The stored
    /// size is read at offset 16. When the word at offset 20 is 16 or more, the characters are read
    /// through the pointer at offset 0, and otherwise from the object itself. Sizes are compared
    /// before any bytes, so stored "abc" against "abcd" returns false at once.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool StringEquals(std.eg* text, sbyte* _Ptr)
    {
        sbyte* end = _Ptr;
        while (*end != 0)
        {
            end++;
        }
        int length = (int)((nint)end - (nint)_Ptr);
        uint size = (uint)(*(int*)((nint)text + 16));
        sbyte* data = (sbyte*)text;
        if ((uint)(*(int*)((nint)text + 20)) >= 16u)
        {
            data = (sbyte*)(*(int*)text);
        }
        if ((int)size != length)
        {
            return false;
        }
        for (uint i = 0u; i < size; i++)
        {
            if ((byte)data[i] != (byte)_Ptr[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Compares as unsigned bytes and returns -1 or 1 at the first difference, or 0 if none is
    /// found. For example, 0x61 against 0xE9 gives -1 here, whereas a signed comparison of the
    /// sbyte values would put 0xE9 first. A count of 0 returns 0.
    /// </summary>
    internal unsafe static int CompareChars(sbyte* _First1, sbyte* _First2, uint _Count)
    {
        for (uint i = 0u; i < _Count; i++)
        {
            byte left = (byte)_First1[i];
            byte right = (byte)_First2[i];
            if (left < right)
            {
                return -1;
            }
            if (left > right)
            {
                return 1;
            }
        }
        return 0;
    }

    /// <summary>
    /// Pushes the node onto the free list at offset 16 and decrements the count at offset 8. When
    /// the count reaches 0, the list is handed to bds.
    /// </summary>
    internal unsafe static void FreeNode(ATL.lb* list, ATL.lb.CNode* pNode)
    {
        *(int*)pNode = *(int*)((nint)list + 16);
        *(int*)((nint)list + 16) = (int)pNode;
        *(int*)((nint)list + 8) = *(int*)((nint)list + 8) - 1;
        if (*(int*)((nint)list + 8) == 0)
        {
            bds(list);
        }
    }

    /// <summary>
    /// Unequal sizes return false without reading memory. Two zero-length inputs are equal.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool CompareEqual(sbyte* _Left, uint _Left_size, sbyte* _Right, uint _Right_size)
    {
        if (_Left_size != _Right_size)
        {
            return false;
        }
        for (uint i = 0u; i < _Left_size; i++)
        {
            if ((byte)_Left[i] != (byte)_Right[i])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Bit 0 of flags decides whether the 12-byte node is freed. The pointer is returned either
    /// way, so after a delete the caller gets back a freed address.
    /// </summary>
    internal unsafe static void* DeleteNode(ATL.lb.CNode* node, uint flags)
    {
        if ((flags & 1u) != 0u)
        {
            delete((void*)node, 12u);
        }
        return (void*)node;
    }

    internal unsafe static void DestroyNode(ATL.lb.CNode* node)
    {
    }

    /// <summary>
    /// Stores the element pointer in the node's data slot at offset 8. The link word at offset 0 is
    /// left as it was.
    /// </summary>
    internal unsafe static ATL.lb.CNode* ConstructNode(ATL.lb.CNode* node, nativeHelper.DeviceElement** element)
    {
        *(int*)((nint)node + 8) = *(int*)element;
        return node;
    }

    /// <summary>
    /// Acts only when the free list at offset 16 is empty. It then allocates a block of (word at
    /// offset 20) nodes of 12 bytes each, chained at offset 12, and passes a null block to ako with
    /// an error code.
    /// </summary>
    internal unsafe static void EnsureFreeNodes(ATL.lb* list)
    {
        if (*(int*)((nint)list + 16) == 0)
        {
            ATL.CAtlPlex* plex = CreatePlex((ATL.CAtlPlex**)((nint)list + 12), (uint)(*(int*)((nint)list + 20)), 12u);
            if (plex == null)
            {
                ako(-2147024882);
            }
            uint blockSize = (uint)(*(int*)((nint)list + 20));
            // The last node starts at plex + 8 + (n − 1) × 12, which equals plex + n × 12 − 4.
            // With n = 10, the nodes run from plex+8 to plex+116.
            ATL.lb.CNode* node = (ATL.lb.CNode*)((nint)plex + (int)(blockSize * 12u) - 4);
            // Nodes are pushed from the last to the first, so afterwards the free list begins at
            // the lowest address and runs upward.
            for (int i = (int)blockSize - 1; i >= 0; i--)
            {
                *(int*)node = *(int*)((nint)list + 16);
                *(int*)((nint)list + 16) = (int)node;
                node = (ATL.lb.CNode*)((nint)node - 12);
            }
        }
    }

    /// <summary>
    /// Placement form: hands back _Where unchanged.
    /// </summary>
    internal unsafe static void* @new(uint size, void* _Where, r.__clr_placement_new_t placement)
    {
        return _Where;
    }

    /// <summary>
    /// Registers bfr through _atexit_m for process shutdown.
    /// </summary>
    internal unsafe static void RegisterFileOperatorAtExitHandler()
    {
        _atexit_m((delegate*<void>)(&bfr));
    }

    /// <summary>
    /// Stores only the engine pointer, at offset 0.
    /// </summary>
    internal unsafe static CDWL3FileOperator* ConstructFileOperator(CDWL3FileOperator* fileOperator, CWirelessStudioEngine* pEngine)
    {
        *(int*)fileOperator = (int)pEngine;
        return fileOperator;
    }

    /// <summary>
    /// Sets the custom count, then copies the byte vector between its begin pointer at offset 0 and
    /// its end pointer at offset 4 into a new managed array. An empty vector skips SetCustomData,
    /// so any data already held by miscData stays. Every path returns false.
    /// </summary>
    [return: MarshalAs(UnmanagedType.U1)]
    internal unsafe static bool ReadMiscData(CDWL3FileOperator* fileOperator, CDWL3File* file, global::GalsaVo.DWL2MiscData miscData)
    {
        miscData.SetCustomCount(cmb((CDWLFile*)file));
        std.hk* customData = cmc((CDWLFile*)file);
        bool result = false;
        int begin = *(int*)customData;
        uint num = (uint)(*(int*)((nint)customData + 4) - begin);
        if (num > 0u)
        {
            byte[] array = new byte[(int)num];
            IntPtr intPtr = (IntPtr)begin;
            Marshal.Copy(intPtr, array, 0, (int)num);
            miscData.SetCustomData(array);
        }
        return result;
    }
}
