/*
 * Bridges native engine and file data to managed GalsaVo objects. bgf and bgg copy the common
 * settings block between a DWL2MiscData and a native CDWL3File, one direction each, and bgp turns
 * a native array of 8-byte IP ranges into managed range objects. Most other methods read or write
 * raw 32-bit layouts through byte offsets: vector begin/last/end triples, 24-byte strings, linked
 * lists with a pooled free-node chain, and critical-section locks. The callback methods forward
 * native events to ajm as a Notification plus two ints. The proxy methods reach the native engine
 * only when its pointer is set, and every pointer is read as a 4-byte int.
 */
using System;
using System.Runtime.InteropServices;

internal partial class Module1
{
  /// <summary>
  /// Writes the settings from miscData.COMMON into the file. The order is the load shortcut, the
  /// display setting, then the channel-plan, spectrum-analyzer and IP-range settings. It returns
  /// true whatever the helpers do, so callers get no failure signal from here.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bgf(CDWL3FileOperator* self, GalsaVo.DWL2MiscData miscData, CDWL3File* f)
  {
    GalsaVo.DWL2CommonIPAddressRangeSetting ipAddressRangeSetting;
    GalsaVo.DWL2CommonSPASetting spaSetting;
    GalsaVo.DWL2CommonCPASetting cpaSetting;
    GalsaVo.DWL2CommonLoadSettingShortcut loadSettingShortcut;
    loadSettingShortcut = miscData.COMMON.LoadSettingShortcut;
    Module1.bgh(self, loadSettingShortcut, f);
    Module1.cnf((CDWLFile*) f, miscData.COMMON.GPCHDisplaySetting);
    cpaSetting = miscData.COMMON.ChannelPlanAdviserSetting;
    Module1.bgj(self, cpaSetting, f);
    spaSetting = miscData.COMMON.SpectrumAnalyzerSetting;
    Module1.bgl(self, spaSetting, f);
    ipAddressRangeSetting = miscData.COMMON.IPAddressRangeSetting;
    Module1.bgn(self, ipAddressRangeSetting, f);
    return true;
  }

  /// <summary>
  /// Mirror of bgf that reads the file into miscData. The loaded item count, the display setting
  /// and the channel-plan settings come from the file's common-data block returned by cma. The
  /// shortcut, spectrum and IP-range readers take the file pointer itself. Like bgf, it always
  /// returns true.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bgg(CDWL3FileOperator* self, CDWL3File* f, GalsaVo.DWL2MiscData miscData)
  {
    swse.DWL2FileCommon* dwL2FileCommon = Module1.cma((CDWLFile*) f);
    GalsaVo.DWL2Common commonForCount = miscData.COMMON;
    GalsaVo.DWL2CommonIPAddressRangeSetting ipAddressRangeSetting;
    GalsaVo.DWL2CommonSPASetting spaSetting;
    GalsaVo.DWL2CommonCPASetting cpaSetting;
    int displaySetting;
    GalsaVo.DWL2CommonLoadSettingShortcut loadSettingShortcut;
    // The loaded count is read from the file and stored on the object returned by miscData.COMMON,
    // before any other setting is read.
    int loadedItemCount = Module1.clr(dwL2FileCommon);
    commonForCount.LoadedItemCount = loadedItemCount;
    loadSettingShortcut = miscData.COMMON.LoadSettingShortcut;
    Module1.bgi(self, f, loadSettingShortcut);
    GalsaVo.DWL2Common commonForDisplay = miscData.COMMON;
    // clt reads the raw display value and ckz converts it before it is stored as
    // GPCHDisplaySetting.
    displaySetting = Module1.ckz(Module1.clt(dwL2FileCommon));
    commonForDisplay.GPCHDisplaySetting = displaySetting;
    cpaSetting = miscData.COMMON.ChannelPlanAdviserSetting;
    Module1.bgk(self, dwL2FileCommon, cpaSetting);
    spaSetting = miscData.COMMON.SpectrumAnalyzerSetting;
    Module1.bgm(self, f, spaSetting);
    ipAddressRangeSetting = miscData.COMMON.IPAddressRangeSetting;
    Module1.bgo(self, f, ipAddressRangeSetting);
    return true;
  }

  /// <summary>
  /// Adds one DeviceIPAddressRange to IPRangeSetting for each 8-byte record between the vector's
  /// begin and last pointers, all tagged with deviceType. An empty vector, where begin equals last,
  /// adds nothing.
  /// </summary>
  internal static unsafe void bgp(
    y.__l2.ul* self,
    GalsaVo.TypeOfDevice deviceType,
    std.um* ranges,
    GalsaVo.DWL2CommonIPAddressRangeSetting IPRangeSetting)
  {
    // The first two ints of the vector are its begin and last pointers; the do-while below only
    // runs when they differ.
    swse.tagDWL2IPAddressRange* current = (swse.tagDWL2IPAddressRange*) *(int*) ranges;
    swse.tagDWL2IPAddressRange* end = (swse.tagDWL2IPAddressRange*) *(int*) ((IntPtr) ranges + 4);
    if (current != end)
    {
      do
      {
        GalsaVo.DeviceIPAddressRange range = new GalsaVo.DeviceIPAddressRange();
        range.DeviceType = deviceType;
        object[] minimumParts = new object[4]
        {
          (object) *(byte*) current,
          (object) *(byte*) ((IntPtr) current + 1),
          (object) *(byte*) ((IntPtr) current + 2),
          (object) *(byte*) ((IntPtr) current + 3)
        };
        range.MinimumIPAddress = string.Format("{0}.{1}.{2}.{3}", minimumParts);
        // Bytes 4 to 7 of the same record hold the maximum address.
        object[] maximumParts = new object[4]
        {
          (object) *(byte*) ((IntPtr) current + 4),
          (object) *(byte*) ((IntPtr) current + 5),
          (object) *(byte*) ((IntPtr) current + 6),
          (object) *(byte*) ((IntPtr) current + 7)
        };
        range.MaximumIPAddress = string.Format("{0}.{1}.{2}.{3}", maximumParts);
        IPRangeSetting.AddIPAddressRange(range);
        // Steps one 8-byte record. The loop relies on last being a whole number of records past
        // begin, or it would never equal end.
        current = (swse.tagDWL2IPAddressRange*) ((IntPtr) current + 8);
      }
      while (current != end);
    }
  }

  /// <summary>
  /// Maps a byte to a channel by parity, so every value lands on CH_1 or CH_2. For example, 4 gives
  /// CH_1 and 7 gives CH_2.
  /// </summary>
  internal static GalsaVo.TypeOfChannel bgq(byte btFrom)
  {
    GalsaVo.TypeOfChannel typeOfChannel = GalsaVo.TypeOfChannel.CH_Unspecified;
    switch ((byte) ((uint) btFrom % 2U))
    {
      case 0:
        typeOfChannel = GalsaVo.TypeOfChannel.CH_1;
        break;
      case 1:
        typeOfChannel = GalsaVo.TypeOfChannel.CH_2;
        break;
    }
    return typeOfChannel;
  }

  /// <summary>
  /// Returns the address of the label pointer at _Pos: the begin pointer plus _Pos times 4. _Pos
  /// must be below bgs, since nothing checks it here.
  /// </summary>
  internal static unsafe swse.tagDWL2LABEL** bgr(std.uk* self, uint _Pos) => 
    (swse.tagDWL2LABEL**) ((int) (_Pos * 4U) + *(int*) self);

  /// <summary>
  /// Element count is (last minus begin) shifted right by 2, because each element is a 4-byte
  /// pointer. For example, a 40-byte span gives 10.
  /// </summary>
  internal static unsafe uint bgs(std.uk* self) => 
    (uint) (*(int*) ((IntPtr) self + 4) - *(int*) self >> 2);

  internal static unsafe swse.tagDWL2OMIT** bgt(std.uj* self, uint _Pos) => 
    (swse.tagDWL2OMIT**) ((int) (_Pos * 4U) + *(int*) self);

  internal static unsafe uint bgu(std.uj* self) => 
    (uint) (*(int*) ((IntPtr) self + 4) - *(int*) self >> 2);

  internal static unsafe swse.tagDWL2PAGE** bgv(std.ui* self, uint _Pos) => 
    (swse.tagDWL2PAGE**) ((int) (_Pos * 4U) + *(int*) self);

  internal static unsafe uint bgw(std.ui* self) => 
    (uint) (*(int*) ((IntPtr) self + 4) - *(int*) self >> 2);

  /// <summary>
  /// Returns the vector's last pointer, one past the final IP range. bgy below returns the begin
  /// pointer.
  /// </summary>
  internal static unsafe swse.tagDWL2IPAddressRange* bgx(std.um* self) => 
    (swse.tagDWL2IPAddressRange*) *(int*) ((IntPtr) self + 4);

  internal static unsafe swse.tagDWL2IPAddressRange* bgy(std.um* self) => 
    (swse.tagDWL2IPAddressRange*) *(int*) self;

  /// <summary>
  /// Elements here are 16 bytes, so both the index stride and the shift in bha use 16. For example,
  /// a 64-byte span holds 4.
  /// </summary>
  internal static unsafe swse.tagDWL2SPABandAndReceiver* bgz(std.uh* self, uint _Pos) => 
    (swse.tagDWL2SPABandAndReceiver*) ((int) (_Pos * 16U) + *(int*) self);

  internal static unsafe uint bha(std.uh* self) => 
    (uint) (*(int*) ((IntPtr) self + 4) - *(int*) self >> 4);

  internal static unsafe swse.DWL2FileCommonSPAScanData** bhb(std.ug* self, uint _Pos) => 
    (swse.DWL2FileCommonSPAScanData**) ((int) (_Pos * 4U) + *(int*) self);

  internal static unsafe uint bhc(std.ug* self) => 
    (uint) (*(int*) ((IntPtr) self + 4) - *(int*) self >> 2);

  /// <summary>
  /// Uses a 4-byte stride, like the pointer vectors, even though it returns a data pointer rather
  /// than a pointer to pointer.
  /// </summary>
  internal static unsafe swse.tagDWL2COMMONItem1Data* bhd(std.uf* self, uint _Pos) => 
    (swse.tagDWL2COMMONItem1Data*) ((int) (_Pos * 4U) + *(int*) self);

  internal static unsafe uint bhe(std.uf* self) => 
    (uint) (*(int*) ((IntPtr) self + 4) - *(int*) self >> 2);

  /// <summary>
  /// Returns the address of the byte at offset _Pos in the buffer whose pointer is the first field.
  /// </summary>
  internal static unsafe byte* cvq(std.hk* self, uint _Pos) => 
    (byte*) (*(int*) self + (int) _Pos);

  /// <summary>
  /// Placement form: returns _Where unchanged and ignores size, so the caller constructs into
  /// storage it already owns.
  /// </summary>
  internal static unsafe void* @new(uint size, void* _Where, l.__clr_placement_new_t tag)
  {
    return _Where;
  }

  /// <summary>
  /// Registers biq to run at process exit through _atexit_m.
  /// </summary>
  internal static unsafe void bip()
  {
    _atexit_m((delegate*<void>) &biq);
  }

  internal static unsafe void bit(std.vb* self, std.eg* _Val) => Module1.biu(self, _Val);

  /// <summary>
  /// Appends value. When last differs from the end of capacity, room remains and biv handles it.
  /// Otherwise bjk receives the current last pointer, cast to int, along with the value.
  /// </summary>
  internal static unsafe std.eg* biu(std.vb* self, std.eg* value)
  {
    uint last;
    int index;
    last = (uint) *(int*) ((IntPtr) self + 4);
    if ((int) last != *(int*) ((IntPtr) self + 8))
      return Module1.biv(self, value);
    index = (int) last;
    return Module1.bjk(self, index, value);
  }

  /// <summary>
  /// A string is empty when its length field at offset 16 is zero.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool biw(std.eg* self) => *(int*) ((IntPtr) self + 16) == 0;

  internal static unsafe void bix(std.eg* self) => Module1.bjc(self, 0U);

  /// <summary>
  /// Appends one char through bje and returns the same string, so calls can be chained.
  /// </summary>
  internal static unsafe std.eg* biy(std.eg* self, sbyte _Ch)
  {
    Module1.bje(self, _Ch);
    return self;
  }

  internal static unsafe std.vd* biz(std.vb* self) => (std.vd*) self;

  internal static unsafe void bja(std.vb* self, std.eg* first, std.eg* last)
  {
  }

  /// <summary>
  /// Sets the length and writes the terminating zero. Text lives in the 16-byte inline buffer while
  /// the capacity at offset 20 is below 16. Otherwise offset 0 holds a heap pointer. For example,
  /// capacity 15 writes inline, and capacity 31 writes through the pointer.
  /// </summary>
  internal static unsafe void bjc(std.eg* self, uint _Newsize)
  {
    sbyte* buffer = (sbyte*) self;
    if (16U <= (uint) *(int*) ((IntPtr) self + 20))
      buffer = (sbyte*) *(int*) self;
    *(int*) ((IntPtr) self + 16) = (int) _Newsize;
    *(sbyte*) ((IntPtr) buffer + (int) _Newsize) = (sbyte) 0;
  }

  internal static unsafe uint bjd(std.eg* self) => (uint) *(int*) ((IntPtr) self + 16);

  internal static unsafe std.vd* bjg(std.ve* self) => (std.vd*) self;

  internal static unsafe std.eg* bjh(std.eg* _Arg) => _Arg;

  internal static unsafe std.eg* bji(std.eg* _Ptr) => _Ptr;

  internal static unsafe std.eg* bjl(std.eg* _Arg) => _Arg;

  /// <summary>
  /// Computes the next capacity for a vector of 24-byte strings: the current capacity plus half of
  /// it, but never less than _Newsize. If adding the half would pass the 178956970-element limit,
  /// the limit is returned. For example, capacity 10 gives 15; a request of 12 gets 15, and a
  /// request of 20 gets 20.
  /// </summary>
  internal static unsafe uint bjq(std.vb* self, uint _Newsize)
  {
    uint capacity = (uint) ((*(int*) ((IntPtr) self + 8) - *(int*) self) / 24);
    uint growth = capacity >> 1;
    if (capacity > 178956970U - growth)
      return 178956970;
    uint newCapacity = growth + capacity;
    uint result;
    if (newCapacity >= _Newsize)
      result = newCapacity;
    else
      result = _Newsize;
    return result;
  }

  internal static unsafe void bjr(
    std.vb* self,
    std.eg* _First,
    std.eg* _Last,
    std.eg* _Dest)
  {
    Module1.bkb(_First, _Last, _Dest, (std.vd*) self);
  }

  internal static unsafe std.eg* bjs(
    std.vb* self,
    std.eg* _First,
    std.eg* _Last,
    std.eg* _Dest)
  {
    return Module1.bkb(_First, _Last, _Dest, (std.vd*) self);
  }

  /// <summary>
  /// 178956970 is the largest count whose size in 24-byte elements fits in a uint: 178956970 times
  /// 24 is 4294967280.
  /// </summary>
  internal static unsafe uint bjt(std.vb* self) => 178956970;

  internal static unsafe std.eg* bju(std.vd* self, uint _Count)
  {
    if (_Count > 178956970U)
      Module1.aka();
    uint byteCount = _Count * 24U;
    void* memory;
    if (byteCount >= 4096U)
      memory = Module1.atz(byteCount);
    else if (byteCount != 0U)
      memory = Module1.@new(byteCount);
    else
      memory = (void*) null;
    return (std.eg*) memory;
  }

  internal static unsafe std.vd* cvw(std.vb* self) => (std.vd*) self;

  internal static unsafe void bjw(
    std.vb* self,
    std.eg* _First,
    std.eg* _Last,
    std.eg* _Dest,
    std.dl tag)
  {
    Module1.bkb(_First, _Last, _Dest, (std.vd*) self);
  }

  /// <summary>
  /// Capacity, not size: it measures up to the end-of-storage pointer at offset 8, in 24-byte
  /// units.
  /// </summary>
  internal static unsafe uint bjx(std.vb* self) => (uint) ((*(int*) ((IntPtr) self + 8) - *(int*) self) / 24);

  internal static unsafe uint bjy(std.vd* allocator) => 178956970U;

  internal static unsafe std.vd* cvx(std.ve* self) => (std.vd*) self;

  internal static unsafe void* bjz(std.eg* _It) => (void*) _It;

  internal static unsafe std.eg* bkc(std.eg** _It) => (std.eg*) *(int*) _It;

  /// <summary>
  /// Returns the byte size for _Count strings, sending counts over the limit to aka before
  /// multiplying so the product cannot overflow.
  /// </summary>
  internal static uint bkd(uint _Count)
  {
    if (_Count > 178956970U)
      Module1.aka();
    return _Count * 24U;
  }

  /// <summary>
  /// Copies the second field into the first and returns it.
  /// </summary>
  internal static unsafe std.eg* bkf(std.vg* self)
  {
    int last = *(int*) ((IntPtr) self + 4);
    *(int*) self = last;
    return (std.eg*) last;
  }

  /// <summary>
  /// Starts both pointer fields at _Dest and keeps the allocator at offset 8.
  /// </summary>
  internal static unsafe std.vg* bkh(std.vg* self, std.eg* _Dest, std.vd* _Al_)
  {
    *(int*) self = (int) _Dest;
    *(int*) ((IntPtr) self + 4) = (int) _Dest;
    *(int*) ((IntPtr) self + 8) = (int) _Al_;
    return self;
  }

  internal static unsafe std.eg* bkj(std.eg* _Arg) => _Arg;

  internal static unsafe void* @new(uint size, void* _Where, u.__clr_placement_new_t tag)
  {
    return _Where;
  }

  internal static unsafe void* @new(uint size, void* _Where, p.__clr_placement_new_t tag) => _Where;

  internal static unsafe void blv()
  {
    _atexit_m((delegate*<void>) &blw);
  }

  /// <summary>
  /// Initializes the Win32 critical section in place. It must run before blz uses the section, and
  /// bly must run after the last unlock.
  /// </summary>
  internal static unsafe nativeHelper.CritSection* blx(nativeHelper.CritSection* self)
  {
    InitializeCriticalSection((_RTL_CRITICAL_SECTION*) self);
    return self;
  }

  internal static unsafe void bly(nativeHelper.CritSection* self) => DeleteCriticalSection((_RTL_CRITICAL_SECTION*) self);

  /// <summary>
  /// Stores the section and enters it only when it is non-null, so a lock built on null holds
  /// nothing.
  /// </summary>
  internal static unsafe nativeHelper.CritLock* blz(
    nativeHelper.CritLock* self,
    nativeHelper.CritSection* cs)
  {
    *(int*) self = (int) cs;
    if (cs != null)
      EnterCriticalSection((_RTL_CRITICAL_SECTION*) cs);
    return self;
  }

  /// <summary>
  /// Leaves the stored section and then clears the field. A second call, or a call on a lock built
  /// with null, returns without leaving.
  /// </summary>
  internal static unsafe void bma(nativeHelper.CritLock* self)
  {
    uint section = (uint) *(int*) self;
    if (section == 0U)
      return;
    LeaveCriticalSection((_RTL_CRITICAL_SECTION*) section);
    *(int*) self = 0;
  }

  /// <summary>
  /// Sets up a 32-byte record: device type at offset 0, handle at offset 4, and an embedded list at
  /// offset 8. The list's five pointer and count fields start at zero, and its node block size
  /// starts at 10.
  /// </summary>
  internal static unsafe nativeHelper.DeviceUpdateInfo* bmb(
    nativeHelper.DeviceUpdateInfo* self,
    swse.DeviceType eDeviceType,
    uint dwHandle)
  {
    *(int*) self = (int) eDeviceType;
    *(int*) ((IntPtr) self + 4) = (int) dwHandle;
    nativeHelper.DeviceUpdateInfo* list = (nativeHelper.DeviceUpdateInfo*) ((IntPtr) self + 8);
    *(int*) list = 0;
    *(int*) ((IntPtr) list + 4) = 0;
    *(int*) ((IntPtr) list + 8) = 0;
    *(int*) ((IntPtr) list + 12) = 0;
    *(int*) ((IntPtr) list + 16) = 0;
    *(int*) ((IntPtr) list + 20) = 10;
    return self;
  }

  /// <summary>
  /// Matches a record by the handle stored at offset 4 only; the device type is ignored.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bmc(nativeHelper.DeviceUpdateInfo* self, uint dwDeviceHandle) => (int) dwDeviceHandle == *(int*) ((IntPtr) self + 4);

  /// <summary>
  /// Runs bdj on the record. Bit 0 of flags decides whether the 32 bytes are also freed.
  /// </summary>
  internal static unsafe void* bmi(nativeHelper.DeviceUpdateInfo* self, uint flags)
  {
    Module1.bdj(self);
    if (((int) flags & 1) != 0)
      Module1.delete((void*) self, 32U);
    return (void*) self;
  }

  internal static unsafe void bmj(CWirelessStudioEngineCallbackImpl* self) => Module1.ajm(GalsaVo.Notification.DetectDeviceBegin, 0, 0);

  internal static unsafe void bmk(
    CWirelessStudioEngineCallbackImpl* self,
    int nNumerator,
    int nDenominator)
  {
    Module1.ajm(GalsaVo.Notification.DetectDeviceProgress, nNumerator, nDenominator);
  }

  internal static unsafe void bml(CWirelessStudioEngineCallbackImpl* self) => Module1.ajm(GalsaVo.Notification.DetectDeviceEnd, 0, 0);

  internal static unsafe void bmm(CWirelessStudioEngineCallbackImpl* self) => Module1.ajm(GalsaVo.Notification.LoadedDeviceBegin, 0, 0);

  internal static unsafe void bmn(CWirelessStudioEngineCallbackImpl* self) => Module1.ajm(GalsaVo.Notification.LoadedDeviceEnd, 0, 0);

  /// <summary>
  /// DeviceDetected, Registered and Unregistered all pass the converted device type first and the
  /// handle second.
  /// </summary>
  internal static unsafe void bmo(
    CWirelessStudioEngineCallbackImpl* self,
    swse.DeviceType eDeviceType,
    uint dwHandle)
  {
    Module1.ajm(GalsaVo.Notification.DeviceDetected, (int) CParamConverter.ConvertDeviceType(eDeviceType), (int) dwHandle);
  }

  internal static unsafe void bmp(
    CWirelessStudioEngineCallbackImpl* self,
    swse.DeviceType eDeviceType,
    uint dwHandle)
  {
    Module1.ajm(GalsaVo.Notification.DeviceRegistered, (int) CParamConverter.ConvertDeviceType(eDeviceType), (int) dwHandle);
  }

  internal static unsafe void bmq(
    CWirelessStudioEngineCallbackImpl* self,
    swse.DeviceType eDeviceType,
    uint dwHandle)
  {
    Module1.ajm(GalsaVo.Notification.DeviceUnregistered, (int) CParamConverter.ConvertDeviceType(eDeviceType), (int) dwHandle);
  }

  internal static unsafe void bmr(CWirelessStudioEngineCallbackImpl* self) => Module1.ajm(GalsaVo.Notification.DeviceUnregisteredAll, 0, 0);

  internal static unsafe void bmu(CWirelessStudioEngineCallbackImpl* self, uint dwHandle) => Module1.ajm(GalsaVo.Notification.DeviceFirstPolling, (int) dwHandle, 0);

  /// <summary>
  /// Unlike the events above, this one passes the handle first and the alive flag second, as 1 or
  /// 0.
  /// </summary>
  internal static unsafe void bmv(
    CWirelessStudioEngineCallbackImpl* self,
    [MarshalAs(UnmanagedType.U1)] bool bDeviceIsAlive,
    swse.DeviceType eDeviceType,
    uint dwHandle)
  {
    int alive = !bDeviceIsAlive ? 0 : 1;
    Module1.ajm(GalsaVo.Notification.DeviceDeadOrAlive, (int) dwHandle, alive);
  }

  internal static unsafe void bmw(CWirelessStudioEngineCallbackImpl* self) => Module1.ajm(GalsaVo.Notification.SaveSRDFileBegin, 0, 0);

  internal static unsafe void bmx(
    CWirelessStudioEngineCallbackImpl* self,
    int nNumerator,
    int nDenominator)
  {
    Module1.ajm(GalsaVo.Notification.SaveSRDFileProgress, nNumerator, nDenominator);
  }

  internal static unsafe void bmy(CWirelessStudioEngineCallbackImpl* self) => Module1.ajm(GalsaVo.Notification.SaveSRDFileEnd, 0, 0);

  /// <summary>
  /// Finds the first update record whose handle matches. It destroys and frees that record, removes
  /// its node through bni, and stops. The next position is read before removal, so the walk never
  /// reads a freed node. If no record matches, nothing changes.
  /// </summary>
  internal static unsafe void bna(
    CWirelessStudioEngineCallbackImpl* self,
    swse.DeviceType eDeviceType,
    uint dwDeviceHandle)
  {
    // The update list starts at offset 4. Each node holds its next pointer at offset 0 and the
    // record pointer at offset 8.
    CWirelessStudioEngineCallbackImpl* pList = (CWirelessStudioEngineCallbackImpl*) ((IntPtr) self + 4);
    __POSITION* rNext = (__POSITION*) *(int*) pList;
    while (rNext != null)
    {
      __POSITION* rPos = rNext;
      rNext = (__POSITION*) *(int*) rNext;
      nativeHelper.DeviceUpdateInfo* ptr = (nativeHelper.DeviceUpdateInfo*) *(int*) ((IntPtr) rPos + 8);
      if (ptr != null && (int) dwDeviceHandle == *(int*) ((IntPtr) ptr + 4))
      {
        Module1.bdj(ptr);
        Module1.delete((void*) ptr, 32U);
        Module1.bni((ATL.vq*) pList, rPos);
        break;
      }
    }
  }

  /// <summary>
  /// Same walk as bna but read-only. It returns the first record with a matching handle, or null.
  /// </summary>
  internal static unsafe nativeHelper.DeviceUpdateInfo* bnb(
    CWirelessStudioEngineCallbackImpl* self,
    uint dwDeviceHandle)
  {
    __POSITION* rNext = (__POSITION*) *(int*) ((IntPtr) self + 4);
    nativeHelper.DeviceUpdateInfo* ptr = (nativeHelper.DeviceUpdateInfo*) null;
    while (rNext != null)
    {
      __POSITION* rPos = rNext;
      rNext = (__POSITION*) *(int*) rNext;
      nativeHelper.DeviceUpdateInfo* deviceUpdateInfo = (nativeHelper.DeviceUpdateInfo*) *(int*) ((IntPtr) rPos + 8);
      if (deviceUpdateInfo != null && (int) dwDeviceHandle == *(int*) ((IntPtr) deviceUpdateInfo + 4))
      {
        ptr = deviceUpdateInfo;
        break;
      }
    }
    return ptr;
  }

  /// <summary>
  /// Starts an empty list: head, tail, count, block chain and free chain are all zero, and the
  /// block size is kept at offset 20 for later node allocation.
  /// </summary>
  internal static unsafe ATL.lb* bnc(ATL.lb* self, uint nBlockSize)
  {
    *(int*) self = 0;
    *(int*) ((IntPtr) self + 4) = 0;
    *(int*) ((IntPtr) self + 8) = 0;
    *(int*) ((IntPtr) self + 12) = 0;
    *(int*) ((IntPtr) self + 16) = 0;
    *(int*) ((IntPtr) self + 20) = (int) nBlockSize;
    return self;
  }

  internal static unsafe ATL.vq* bnd(ATL.vq* self, uint nBlockSize)
  {
    *(int*) self = 0;
    *(int*) ((IntPtr) self + 4) = 0;
    *(int*) ((IntPtr) self + 8) = 0;
    *(int*) ((IntPtr) self + 12) = 0;
    *(int*) ((IntPtr) self + 16) = 0;
    *(int*) ((IntPtr) self + 20) = (int) nBlockSize;
    return self;
  }

  internal static unsafe __POSITION* bng(ATL.vq* self) => (__POSITION*) *(int*) self;

  /// <summary>
  /// Returns the element slot at offset 8 of the node at *pos and moves *pos to that node's next
  /// pointer. A null position goes to ako with an error code.
  /// </summary>
  internal static unsafe nativeHelper.DeviceUpdateInfo** bnh(ATL.vq* self, __POSITION** pos)
  {
    ATL.vq.CNode* cnode = (ATL.vq.CNode*) *(int*) pos;
    if (cnode == null)
      Module1.ako(-2147467259);
    *(int*) pos = *(int*) cnode;
    return (nativeHelper.DeviceUpdateInfo**) ((IntPtr) cnode + 8);
  }

  internal static unsafe nativeHelper.DeviceUpdateInfo** cvy(ATL.vq* self, __POSITION** pos)
  {
    ATL.vq.CNode* cnode = (ATL.vq.CNode*) *(int*) pos;
    if (cnode == null)
      Module1.ako(-2147467259);
    *(int*) pos = *(int*) cnode;
    return (nativeHelper.DeviceUpdateInfo**) ((IntPtr) cnode + 8);
  }

  internal static unsafe void bnj(ATL.vq* self) => Module1.bnf(self);

  /// <summary>
  /// Returns a node to the list by pushing it onto the free chain at offset 16 and decrementing the
  /// count at offset 8. Only when the count reaches zero is bnf called.
  /// </summary>
  internal static unsafe void bnl(ATL.vq* self, ATL.vq.CNode* pNode)
  {
    *(int*) pNode = *(int*) ((IntPtr) self + 16);
    *(int*) ((IntPtr) self + 16) = (int) pNode;
    *(int*) ((IntPtr) self + 8) = *(int*) ((IntPtr) self + 8) - 1;
    if (*(int*) ((IntPtr) self + 8) != 0)
      return;
    Module1.bnf(self);
  }

  /// <summary>
  /// Bit 0 of flags decides whether the 12-byte node is freed; nothing else is torn down.
  /// </summary>
  internal static unsafe void* bnm(ATL.vq.CNode* self, uint flags)
  {
    if (((int) flags & 1) != 0)
      Module1.delete((void*) self, 12U);
    return (void*) self;
  }

  internal static unsafe void bnn(ATL.vq.CNode* self)
  {
  }

  /// <summary>
  /// Stores the element pointer in the node's data slot at offset 8.
  /// </summary>
  internal static unsafe ATL.vq.CNode* bno(ATL.vq.CNode* self, nativeHelper.DeviceUpdateInfo** element)
  {
    *(int*) ((IntPtr) self + 8) = *(int*) element;
    return self;
  }

  /// <summary>
  /// Refills the free chain only when it is empty. bde is asked for a block of block-size nodes of
  /// 12 bytes each, and ako handles a null result. Nodes are pushed from the highest address down,
  /// so the chain head ends at the lowest. With block size 10, nodes at offsets 116, 104 and so on
  /// down to 8 are pushed, and 8 becomes the head.
  /// </summary>
  internal static unsafe void bnp(ATL.vq* self)
  {
    if ((uint) *(int*) ((IntPtr) self + 16) == 0U)
    {
      ATL.CAtlPlex* pvHint = Module1.bde((ATL.CAtlPlex**) ((IntPtr) self + 12), (uint) *(int*) ((IntPtr) self + 20), 12U);
      if (pvHint == null)
        Module1.ako(-2147024882);
      uint blockSize = (uint) *(int*) ((IntPtr) self + 20);
      ATL.vq.CNode* cnode = (ATL.vq.CNode*) ((IntPtr) pvHint + (int) (blockSize * 12U) - 4);
      for (int index = (int) blockSize - 1; index >= 0; --index)
      {
        *(int*) cnode = *(int*) ((IntPtr) self + 16);
        *(int*) ((IntPtr) self + 16) = (int) cnode;
        cnode = (ATL.vq.CNode*) ((IntPtr) cnode - 12);
      }
    }
  }

  internal static unsafe void* @new(
    uint size,
    void* _Where,
    k.__clr_placement_new_t tag)
  {
    return _Where;
  }

  /// <summary>
  /// Registers bpb to run at process exit.
  /// </summary>
  internal static unsafe void bpa()
  {
    _atexit_m((delegate*<void>) &bpb);
  }

  /// <summary>
  /// Runs bsa on the proxy. Bit 0 of flags decides whether its 12 bytes are also freed.
  /// </summary>
  internal static unsafe void* bpc(CWirelessStudioEngineProxy* self, uint flags)
  {
    Module1.bsa(self);
    if (((int) flags & 1) != 0)
      Module1.delete((void*) self, 12U);
    return (void*) self;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bpd(std.wf* self, std.wf* _Right) => *(int*) self != *(int*) _Right;

  /// <summary>
  /// Advances the iterator by one 4-byte pointer.
  /// </summary>
  internal static unsafe std.wf* bpe(std.wf* self)
  {
    *(int*) self += 4;
    return self;
  }

  internal static unsafe swse.tagDIOPropDWR2** bpf(std.wf* self) => (swse.tagDIOPropDWR2**) *(int*) self;

  /// <summary>
  /// Uses the 24-byte stride of the string vector; bph divides the span by 24 to match.
  /// </summary>
  internal static unsafe std.eg* bpg(std.vb* self, uint _Pos) => (std.eg*) ((int) (_Pos * 24U) + *(int*) self);

  internal static unsafe uint bph(std.vb* self) => (uint) ((*(int*) ((IntPtr) self + 4) - *(int*) self) / 24);

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bpi(std.vb* self) => *(int*) self == *(int*) ((IntPtr) self + 4);

  internal static unsafe void bpj(std.vb* self) => Module1.bpu(self);

  internal static unsafe std.vb* bpk(std.vb* self)
  {
    *(int*) self = 0;
    *(int*) ((IntPtr) self + 4) = 0;
    *(int*) ((IntPtr) self + 8) = 0;
    return self;
  }

  internal static unsafe int* bpl(std.wg* self, uint _Pos) => (int*) ((int) (_Pos * 4U) + *(int*) self);

  internal static unsafe uint bpm(std.wg* self) => (uint) (*(int*) ((IntPtr) self + 4) - *(int*) self >> 2);

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bpn(std.wg* self) => *(int*) self == *(int*) ((IntPtr) self + 4);

  internal static unsafe void bpo(std.wg* self) => Module1.bpv(self);

  internal static unsafe std.wg* bpp(std.wg* self)
  {
    *(int*) self = 0;
    *(int*) ((IntPtr) self + 4) = 0;
    *(int*) ((IntPtr) self + 8) = 0;
    return self;
  }

  /// <summary>
  /// Writes the vector's last pointer into result as the end iterator. bpr writes the begin pointer
  /// instead.
  /// </summary>
  internal static unsafe std.wf* bpq(std.we* self, std.wf* result)
  {
    *(int*) result = *(int*) ((IntPtr) self + 4);
    return result;
  }

  internal static unsafe std.wf* bpr(std.we* self, std.wf* result)
  {
    *(int*) result = *(int*) self;
    return result;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bps(std.wf* self, std.wf* _Right) => *(int*) self == *(int*) _Right;

  /// <summary>
  /// Only the element pointer is stored; _Pvector is not kept.
  /// </summary>
  internal static unsafe std.wf* bpt(std.wf* self, swse.tagDIOPropDWR2** _Parg, std._Container_base0* _Pvector)
  {
    *(int*) self = (int) _Parg;
    return self;
  }

  internal static unsafe void bpw(std.wf* self, std.wf* _Right)
  {
  }

  internal static unsafe std.wh* bpx(std.wg* self) => (std.wh*) self;

  internal static unsafe void bpy(std.wg* self, int* _First, int* _Last)
  {
  }

  internal static unsafe std.wh* bqa(std.wi* self) => (std.wh*) self;

  internal static unsafe std.ve* bqb(std.ve* self, std._Zero_then_variadic_args_t tag)
  {
    *(int*) self = 0;
    *(int*) ((IntPtr) self + 4) = 0;
    *(int*) ((IntPtr) self + 8) = 0;
    return self;
  }

  internal static unsafe std.wi* bqc(std.wi* self, std._Zero_then_variadic_args_t tag)
  {
    *(int*) self = 0;
    *(int*) ((IntPtr) self + 4) = 0;
    *(int*) ((IntPtr) self + 8) = 0;
    return self;
  }

  internal static unsafe std.wj* bqd(std.wj* _Val) => _Val;

  internal static unsafe void bqe(int* _First, int* _Last, std.wh* _Al)
  {
  }

  internal static unsafe std.vh* bqf(std.vh* self)
  {
    *(int*) self = 0;
    *(int*) ((IntPtr) self + 4) = 0;
    *(int*) ((IntPtr) self + 8) = 0;
    return self;
  }

  internal static unsafe std.vd* bqg(std.vd* self) => self;

  internal static unsafe std.wk* bqh(std.wk* self)
  {
    *(int*) self = 0;
    *(int*) ((IntPtr) self + 4) = 0;
    *(int*) ((IntPtr) self + 8) = 0;
    return self;
  }

  internal static unsafe std.wh* bqi(std.wh* self) => self;

  internal static unsafe void* @new(
    uint size,
    void* _Where,
    s.__clr_placement_new_t tag)
  {
    return _Where;
  }

  internal static unsafe void brt()
  {
    _atexit_m((delegate*<void>) &bru);
  }

  /// <summary>
  /// A DeviceElement starts with a 24-byte string, so the element pointer is also the string
  /// pointer. The ModifiedValue from brw follows at offset 24.
  /// </summary>
  internal static unsafe std.eg* brv(nativeHelper.DeviceElement* self) => (std.eg*) self;

  internal static unsafe swse.ModifiedValue* brw(nativeHelper.DeviceElement* self) => (swse.ModifiedValue*) ((IntPtr) self + 24);

  /// <summary>
  /// The embedded list begins at offset 8, and its first field is the head position used to start
  /// iteration.
  /// </summary>
  internal static unsafe __POSITION* brx(nativeHelper.DeviceUpdateInfo* self) => (__POSITION*) *(int*) ((IntPtr) self + 8);

  /// <summary>
  /// Steps through the record's element list the same way bnh does, but returns the DeviceElement
  /// pointer stored in the node rather than its slot address.
  /// </summary>
  internal static unsafe nativeHelper.DeviceElement* bry(
    nativeHelper.DeviceUpdateInfo* self,
    __POSITION** rPos)
  {
    ATL.lb.CNode* rNext = (ATL.lb.CNode*) *(int*) rPos;
    if (rNext == null)
      Module1.ako(-2147467259);
    *(int*) rPos = *(int*) rNext;
    return (nativeHelper.DeviceElement*) *(int*) ((IntPtr) rNext + 8);
  }

  /// <summary>
  /// A new proxy holds no engine pointer at offset 0, no callback value at offset 4, and a zero
  /// byte at offset 8.
  /// </summary>
  internal static unsafe CWirelessStudioEngineProxy* brz(CWirelessStudioEngineProxy* self)
  {
    *(int*) self = 0;
    *(int*) ((IntPtr) self + 4) = 0;
    *(sbyte*) ((IntPtr) self + 8) = (sbyte) 0;
    return self;
  }

  internal static unsafe void bsa(CWirelessStudioEngineProxy* self) => Module1.bsc(self);

  /// <summary>
  /// Runs cuw on the engine. Bit 0 of flags decides whether its 4 bytes are also freed.
  /// </summary>
  internal static unsafe void* bsd(CWirelessStudioEngine* self, uint flags)
  {
    Module1.cuw(self);
    if (((int) flags & 1) != 0)
      Module1.delete((void*) self, 4U);
    return (void*) self;
  }

  /// <summary>
  /// Returns false without any call when the proxy has no engine. Otherwise it returns cuv's
  /// result.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bse(
    CWirelessStudioEngineProxy* self,
    [MarshalAs(UnmanagedType.U1)] bool bStartMonitoring)
  {
    bool flag = false;
    CWirelessStudioEngine* nativeEngine = (CWirelessStudioEngine*) *(int*) self;
    if (nativeEngine != null)
      flag = Module1.cuv(nativeEngine, bStartMonitoring);
    return flag;
  }

  /// <summary>
  /// With no engine, returns false and does nothing. Otherwise it calls cuu, then passes the stored
  /// callback value to bmh if it is non-zero. The result is cuu's, whatever bmh does.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsf(CWirelessStudioEngineProxy* self)
  {
    uint callback;
    bool flag = false;
    CWirelessStudioEngine* nativeEngine = (CWirelessStudioEngine*) *(int*) self;
    if (nativeEngine != null)
    {
      flag = Module1.cuu(nativeEngine);
      callback = (uint) *(int*) ((IntPtr) self + 4);
      if (callback != 0U)
        Module1.bmh(callback);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsh(CWirelessStudioEngineProxy* self, uint unDeviceHandle)
  {
    CWirelessStudioEngine* nativeEngine = (CWirelessStudioEngine*) *(int*) self;
    return nativeEngine != null && Module1.cus(nativeEngine, unDeviceHandle);
  }

  /// <summary>
  /// Converts the managed device type and model to native values before calling cus. pszIpAddress
  /// is passed through unchanged, and the result is false when no engine is set.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsh(
    CWirelessStudioEngineProxy* self,
    GalsaVo.TypeOfDevice eDeviceType,
    GalsaVo.TypeOfModel eModelType,
    sbyte* pszIpAddress)
  {
    bool success = false;
    if (*(int*) self != 0)
    {
      swse.DeviceType nativeDeviceType = CParamConverter.ConvertDeviceType(eDeviceType);
      swse.Model nativeModel = CParamConverter.ConvertModel(eModelType);
      success = Module1.cus((CWirelessStudioEngine*) *(int*) self, nativeDeviceType, nativeModel, pszIpAddress);
    }
    return success;
  }
}
