/*
 * Forwards requests to Module1 routines, using the engine handle held in the first four bytes of a
 * CWirelessStudioEngineProxy. Each method that takes a proxy first reads that int. If it is zero,
 * the method returns false without calling anything; otherwise it passes the handle and the
 * remaining arguments on and returns the routine's result unchanged. Methods that take GalsaVo
 * enum values first map them to the matching swse types through CParamConverter. Two methods also
 * write the byte at offset 8 of the proxy, one tears down a swse.CLogSRMark, and two others need
 * no proxy at all.
 */
using System;
using System.Runtime.InteropServices;

#nullable disable
internal partial class Module1
{
  /// <summary>
  /// This is the pattern for the handle-only wrappers. The handle is copied once into engineHandle,
  /// so the callee gets the same value that passed the check, and false comes back without any call
  /// when the proxy holds no handle.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsi(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle)
  {
    bool flag = false;
    uint engineHandle;
    // Casting to uint makes the > 0U test the same as a nonzero test. A stored -1 becomes
    // 4294967295 and still passes, so only an exact zero is refused.
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cur(engineHandle, unDeviceHandle);
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsl(CWirelessStudioEngineProxy* proxy, uint unHandle)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cum(engineHandle, unHandle);
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsm(CWirelessStudioEngineProxy* proxy, uint unHandle)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cul(engineHandle, unHandle);
    return flag;
  }

  /// <summary>
  /// pszIpAddress is forwarded as a raw pointer. This wrapper neither reads nor checks the string,
  /// so its format is left to cuk.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsn(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, sbyte* pszIpAddress)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cuk(engineHandle, unDeviceHandle, pszIpAddress);
    return flag;
  }

  /// <summary>
  /// This form tests the stored int for nonzero and reads it again for the call, passing it as an
  /// int rather than a uint. The model enum is converted only after the test, so no conversion runs
  /// for a proxy without a handle.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bso(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfModel eModelType)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Model model = CParamConverter.ConvertModel(eModelType);
      flag = Module1.cuj(*(int*) proxy, unDeviceHandle, model);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsp(CWirelessStudioEngineProxy* proxy, uint dwDeviceHandle)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cui(engineHandle, dwDeviceHandle);
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsq(CWirelessStudioEngineProxy* proxy, uint dwDeviceHandle)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cuh(engineHandle, dwDeviceHandle);
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsr(CWirelessStudioEngineProxy* proxy, uint dwDeviceHandle)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cug(engineHandle, dwDeviceHandle);
    return flag;
  }

  /// <summary>
  /// nIndexOfReceiver is forwarded unchecked, so any range rule, including one for negative values,
  /// belongs to cud.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bst(CWirelessStudioEngineProxy* proxy, uint unHandleOfPB, int nIndexOfReceiver)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cud(engineHandle, unHandleOfPB, nIndexOfReceiver);
    return flag;
  }

  /// <summary>
  /// dFrequencyAsMHz is passed through without scaling or range checks. Only the channel enum is
  /// translated before the call.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsu(
    CWirelessStudioEngineProxy* proxy,
    uint unHandleOfDWR,
    GalsaVo.TypeOfChannel eChannel,
    double dFrequencyAsMHz)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      flag = Module1.cuc(*(int*) proxy, unHandleOfDWR, channel, dFrequencyAsMHz);
    }
    return flag;
  }

  /// <summary>
  /// The local address string goes to cub as a bare pointer. Nothing here measures, copies or
  /// validates it.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsv(CWirelessStudioEngineProxy* proxy, sbyte* pszLocalIPAddress)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cub(engineHandle, pszLocalIPAddress);
    return flag;
  }

  /// <summary>
  /// This is the first of four bsw overloads, which differ only in the output parameter type (int,
  /// std.eg, std.wg, std.vb). The pointer type selects the matching cua overload. When the proxy
  /// has no handle nothing is written through rnValue, so the caller's value stays as it was.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsw(CWirelessStudioEngineProxy* proxy, sbyte* pszConfigFileName, sbyte* pszTagName, int* rnValue)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cua(engineHandle, pszConfigFileName, pszTagName, rnValue);
    return flag;
  }

  /// <summary>
  /// This has the same check-and-forward as the int form. A false result caused by a missing handle
  /// leaves rStrValue holding whatever it held before.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsw(
    CWirelessStudioEngineProxy* proxy,
    sbyte* pszConfigFileName,
    sbyte* pszTagName,
    std.eg* rStrValue)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cua(engineHandle, pszConfigFileName, pszTagName, rStrValue);
    return flag;
  }

  /// <summary>
  /// This has the same pattern, with the result written through an std.wg pointer. The std.vb
  /// overload below differs only in that pointer type.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsw(
    CWirelessStudioEngineProxy* proxy,
    sbyte* pszConfigFileName,
    sbyte* pszTagName,
    std.wg* rArrayValue)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cua(engineHandle, pszConfigFileName, pszTagName, rArrayValue);
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsw(
    CWirelessStudioEngineProxy* proxy,
    sbyte* pszConfigFileName,
    sbyte* pszTagName,
    std.vb* rArrayValue)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cua(engineHandle, pszConfigFileName, pszTagName, rArrayValue);
    return flag;
  }

  /// <summary>
  /// This needs no proxy and does no handle check. The path and level go straight to ctz, so it can
  /// run before any engine handle exists.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bsx(sbyte* pszLogFilePath, int nLogLevel) => Module1.ctz(pszLogFilePath, nLogLevel);

  /// <summary>
  /// This is also proxy-free. It takes no arguments and returns nothing, so nothing from cty is
  /// reported to the caller.
  /// </summary>
  internal static void bsy() => Module1.cty();

  /// <summary>
  /// The folder and title pointers are forwarded side by side to csp. This wrapper does not join,
  /// copy or validate them.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bts(CWirelessStudioEngineProxy* proxy, sbyte* pszLogFolder, sbyte* pszLogTitle)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.csp(engineHandle, pszLogFolder, pszLogTitle);
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool btt(CWirelessStudioEngineProxy* proxy, sbyte* pszNewFolder)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cso(engineHandle, pszNewFolder);
    return flag;
  }

  /// <summary>
  /// Clears the byte at offset 8 of the proxy before calling csm, so that byte is 0 even when csm
  /// then returns false. With a zero handle the byte is left untouched.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool btv(CWirelessStudioEngineProxy* proxy)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
    {
      *((sbyte*) proxy + 8) = (sbyte) 0;
      // Because the write above comes first, the byte already reads 0 while csm runs.
      flag = Module1.csm(engineHandle);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool btw(CWirelessStudioEngineProxy* proxy)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.csl(engineHandle);
    return flag;
  }

  /// <summary>
  /// Works in the reverse order to btv: csj runs first, and the byte at offset 8 is then set to 1
  /// whatever csj returned. For example, a false from csj still leaves the byte at 1. A zero handle
  /// skips both steps.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bty(CWirelessStudioEngineProxy* proxy)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
    {
      flag = Module1.csj(engineHandle);
      *((sbyte*) proxy + 8) = (sbyte) 1;
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool btz(CWirelessStudioEngineProxy* proxy)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.csi(engineHandle);
    return flag;
  }

  /// <summary>
  /// This overload of btz adds a device handle and calls the two-argument csi. The form above
  /// passes the engine handle alone.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool btz(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.csi(engineHandle, unDeviceHandle);
    return flag;
  }

  /// <summary>
  /// index and count are forwarded as signed ints with no range or overflow check. For example,
  /// index 10 with count -1 reaches csg exactly as given.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bub(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    int index,
    int count)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      flag = Module1.csg(*(int*) proxy, unDeviceHandle, channel, index, count);
    }
    return flag;
  }

  /// <summary>
  /// Tears down a swse.CLogSRMark. cow runs on it first, and bit 0 of flags then decides whether
  /// its storage is freed as well. The pointer it was given is returned in both cases.
  /// </summary>
  internal static unsafe void* bue(swse.CLogSRMark* logMark, uint flags)
  {
    // cow runs before any free, so it still works on live memory.
    Module1.cow(logMark);
    // Only bit 0 is tested: flags 1 or 3 free the 36 bytes, while flags 0 or 2 leave the storage
    // to the caller.
    if (((int) flags & 1) != 0)
      Module1.delete((void*) logMark, 36U);
    // After a free, the returned pointer no longer refers to live memory and must not be
    // dereferenced.
    return (void*) logMark;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool buf(CWirelessStudioEngineProxy* proxy, sbyte* pszFolderPath)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.csd(engineHandle, pszFolderPath);
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool buh(CWirelessStudioEngineProxy* proxy)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.csa(engineHandle);
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bui(CWirelessStudioEngineProxy* proxy)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.crz(engineHandle);
    return flag;
  }

  /// <summary>
  /// The destination enum is converted only once the stored int is known to be nonzero, and cru
  /// receives that int read directly from the proxy.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bul(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfDestination eTypeOfDestination)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Destination destination = CParamConverter.ConvertDestination(eTypeOfDestination);
      flag = Module1.cru(*(int*) proxy, unDeviceHandle, destination);
    }
    return flag;
  }

  /// <summary>
  /// Yields two results: the bool from crt, and the acknowledgement written through pAck, which may
  /// be null.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bum(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    GalsaVo.TypeOfBandCode eTypeOfBandCode,
    bool* pAck)
  {
    bool flag = false;
    // pAck is reset before the handle check. A caller that passed a pointer therefore sees false
    // there even when the proxy has no handle and crt is never called. A null pAck is skipped here
    // and forwarded as null.
    if ((IntPtr) pAck != IntPtr.Zero)
      *pAck = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      swse.BandCode bandCode = CParamConverter.ConvertBandCode(eTypeOfBandCode);
      flag = Module1.crt(*(int*) proxy, unDeviceHandle, channel, bandCode, pAck);
    }
    return flag;
  }

  /// <summary>
  /// Both attenuation values go through the same converter and keep their order, so eFirstAntAtt
  /// becomes the first attenuation argument to crs.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bun(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfAntAtt eFirstAntAtt,
    GalsaVo.TypeOfAntAtt eSecondAntAtt)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.AntAtt firstAntAtt = CParamConverter.ConvertAntAtt(eFirstAntAtt);
      swse.AntAtt secondAntAtt = CParamConverter.ConvertAntAtt(eSecondAntAtt);
      flag = Module1.crs(*(int*) proxy, unDeviceHandle, firstAntAtt, secondAntAtt);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool buo(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfAntDcOut eTypeOfAntDcOut)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.AntDcOut antDcOut = CParamConverter.ConvertAntDcOut(eTypeOfAntDcOut);
      flag = Module1.crr(*(int*) proxy, unDeviceHandle, antDcOut);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bup(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfWordSyncSource eTypeOfWordSyncSource)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.WordSyncSource wordSyncSource = CParamConverter.ConvertWordSyncSource(eTypeOfWordSyncSource);
      flag = Module1.crq(*(int*) proxy, unDeviceHandle, wordSyncSource);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool buq(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, sbyte* pszName)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.crp(engineHandle, unDeviceHandle, pszName);
    return flag;
  }

  /// <summary>
  /// bON is marshalled as a single byte and forwarded unchanged with the handle copied into
  /// engineHandle.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bur(CWirelessStudioEngineProxy* proxy, uint unDeviceHandle, [MarshalAs(UnmanagedType.U1)] bool bON)
  {
    bool flag = false;
    uint engineHandle;
    if ((engineHandle = (uint) *(int*) proxy) > 0U)
      flag = Module1.cro(engineHandle, unDeviceHandle, bON);
    return flag;
  }

  /// <summary>
  /// Has the same acknowledgement rule as bum: *pAck starts at false, and in this method only crm
  /// can change it.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool but(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfBandBlockCode eTypeOfBandBlockCode,
    bool* pAck)
  {
    bool flag = false;
    if ((IntPtr) pAck != IntPtr.Zero)
      *pAck = false;
    if (*(int*) proxy != 0)
    {
      swse.BandBlockCode bandBlockCode = CParamConverter.ConvertBandBlockCode(eTypeOfBandBlockCode);
      flag = Module1.crm(*(int*) proxy, unDeviceHandle, bandBlockCode, pAck);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool buu(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfQL_Sensitivity eTypeOfQL_Sensitivity)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.QL_Sensitivity sensitivity = CParamConverter.ConvertQL_Sensitivity(eTypeOfQL_Sensitivity);
      flag = Module1.crl(*(int*) proxy, unDeviceHandle, sensitivity);
    }
    return flag;
  }

  /// <summary>
  /// Follows the acknowledgement rule of bum and adds btGP and wCH. These two go to crk
  /// unconverted, after the channel and band code are translated.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool buv(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    GalsaVo.TypeOfBandCode eTypeOfBandCode,
    byte btGP,
    ushort wCH,
    bool* pAck)
  {
    bool flag = false;
    if ((IntPtr) pAck != IntPtr.Zero)
      *pAck = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      swse.BandCode bandCode = CParamConverter.ConvertBandCode(eTypeOfBandCode);
      flag = Module1.crk(*(int*) proxy, unDeviceHandle, channel, bandCode, btGP, wCH, pAck);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool buw(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    GalsaVo.TypeOfEncryptionMode eTypeOfEncryptionMode)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      swse.EncryptionMode encryptionMode = CParamConverter.ConvertEncryptionMode(eTypeOfEncryptionMode);
      flag = Module1.crj(*(int*) proxy, unDeviceHandle, channel, encryptionMode);
    }
    return flag;
  }

  /// <summary>
  /// pszPassword is passed through as a pointer. This wrapper does not copy, measure or clear the
  /// text it points to.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bux(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    sbyte* pszPassword)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      flag = Module1.cri(*(int*) proxy, unDeviceHandle, channel, pszPassword);
    }
    return flag;
  }

  /// <summary>
  /// btSECURE_KEY is forwarded as a bare byte pointer with no length, so how many bytes are read is
  /// decided by crh, not by anything checked here.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool buy(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    byte* btSECURE_KEY)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      flag = Module1.crh(*(int*) proxy, unDeviceHandle, channel, btSECURE_KEY);
    }
    return flag;
  }

  /// <summary>
  /// Both flags are marshalled as one-byte bools and reach crg in the same order, bAES256 before
  /// bCancel.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool buz(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    [MarshalAs(UnmanagedType.U1)] bool bAES256,
    [MarshalAs(UnmanagedType.U1)] bool bCancel)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      flag = Module1.crg(*(int*) proxy, unDeviceHandle, channel, bAES256, bCancel);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bva(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    GalsaVo.TypeOfAnalogOutputLevel eTypeOfAnalogOutputLevel)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      swse.AnalogOutputLevel analogOutputLevel = CParamConverter.ConvertAnalogOutputLevel(eTypeOfAnalogOutputLevel);
      flag = Module1.crf(*(int*) proxy, unDeviceHandle, channel, analogOutputLevel);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvb(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    byte btRepeatCount,
    byte btBand,
    byte btGP)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      flag = Module1.cre(*(int*) proxy, unDeviceHandle, channel, btRepeatCount, btBand, btGP);
    }
    return flag;
  }

  /// <summary>
  /// Takes exactly the same arguments as bvb but calls crc instead of cre. The two wrappers differ
  /// only in that target.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvd(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    byte btRepeatCount,
    byte btBand,
    byte btGP)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      flag = Module1.crc(*(int*) proxy, unDeviceHandle, channel, btRepeatCount, btBand, btGP);
    }
    return flag;
  }

  /// <summary>
  /// wStartCH and wEndCH go to cra as given. Nothing here checks that the start does not exceed the
  /// end.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvf(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    byte btRepeatCount,
    byte btBand,
    byte btGP,
    ushort wStartCH,
    ushort wEndCH)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      flag = Module1.cra(*(int*) proxy, unDeviceHandle, channel, btRepeatCount, btBand, btGP, wStartCH, wEndCH);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvh(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    byte btBand,
    byte btGP)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      flag = Module1.cqy(*(int*) proxy, unDeviceHandle, channel, btBand, btGP);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvi(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    GalsaVo.TypeOfUnbalOutAtt eTypeUnbalOutAtt)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      swse.UnbalOutAtt unbalOutAtt = CParamConverter.ConvertUnbalOutAtt(eTypeUnbalOutAtt);
      flag = Module1.cqx(*(int*) proxy, unDeviceHandle, channel, unbalOutAtt);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvj(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    GalsaVo.TypeOfGroundLift eTypeGroundLift)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      swse.GroundLift groundLift = CParamConverter.ConvertGroundLift(eTypeGroundLift);
      flag = Module1.cqw(*(int*) proxy, unDeviceHandle, channel, groundLift);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvk(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    GalsaVo.TypeOfCodecMode eTypeCodecMode)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      swse.CodecMode codecMode = CParamConverter.ConvertCodecMode(eTypeCodecMode);
      flag = Module1.cqv(*(int*) proxy, unDeviceHandle, channel, codecMode);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvl(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    byte btDigitalOutAndAnalogOut)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      flag = Module1.cqu(*(int*) proxy, unDeviceHandle, channel, btDigitalOutAndAnalogOut);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvm(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    GalsaVo.TypeOfRmSetting eTypeOfRmSetting)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      swse.RmSetting rmSetting = CParamConverter.ConvertRmSetting(eTypeOfRmSetting);
      flag = Module1.cqt(*(int*) proxy, unDeviceHandle, channel, rmSetting);
    }
    return flag;
  }

  /// <summary>
  /// btParingListIndex is a byte, so only 0 to 255 can arrive. Any tighter limit is applied by cqr.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvo(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    byte btParingListIndex,
    sbyte* pszTxName)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      flag = Module1.cqr(*(int*) proxy, unDeviceHandle, channel, btParingListIndex, pszTxName);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvp(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      flag = Module1.cqq(*(int*) proxy, unDeviceHandle, channel);
    }
    return flag;
  }

  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvq(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    GalsaVo.TypeOfPowerSave eTypeOfPowerSave)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      swse.PowerSave powerSave = CParamConverter.ConvertPowerSave(eTypeOfPowerSave);
      flag = Module1.cqp(*(int*) proxy, unDeviceHandle, channel, powerSave);
    }
    return flag;
  }

  /// <summary>
  /// wPowerAsMW is passed beside the converted power enum. This wrapper does not reconcile the two
  /// values.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvr(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    GalsaVo.TypeOfRfPower eTypeOfRfPower,
    ushort wPowerAsMW)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      swse.RfPower rfPower = CParamConverter.ConvertRfPower(eTypeOfRfPower);
      flag = Module1.cqo(*(int*) proxy, unDeviceHandle, channel, rfPower, wPowerAsMW);
    }
    return flag;
  }

  /// <summary>
  /// chATT is a signed byte, so values from -128 to 127 reach cqn unchanged, along with the
  /// converted status and the peak flag.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvs(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    GalsaVo.TypeOfInputLevelStatus eTypeOfInputLevelStatus,
    [MarshalAs(UnmanagedType.U1)] bool bAudioPeak,
    sbyte chATT)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      swse.InputLevelStatus inputLevelStatus = CParamConverter.ConvertInputLevelStatus(eTypeOfInputLevelStatus);
      flag = Module1.cqn(*(int*) proxy, unDeviceHandle, channel, inputLevelStatus, bAudioPeak, chATT);
    }
    return flag;
  }

  /// <summary>
  /// wActualLCF is forwarded without scaling after only the channel is converted.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvt(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    ushort wActualLCF)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      flag = Module1.cqm(*(int*) proxy, unDeviceHandle, channel, wActualLCF);
    }
    return flag;
  }

  /// <summary>
  /// Converts the channel and the phantom status, then returns the result of cql. As in every proxy
  /// method here, it returns false without converting anything when the handle is zero.
  /// </summary>
  [return: MarshalAs(UnmanagedType.U1)]
  internal static unsafe bool bvu(
    CWirelessStudioEngineProxy* proxy,
    uint unDeviceHandle,
    GalsaVo.TypeOfChannel eChannel,
    GalsaVo.TypeOfPhantomStatus eTypeOfPhantomStatus)
  {
    bool flag = false;
    if (*(int*) proxy != 0)
    {
      swse.Channel channel = CParamConverter.ConvertChannel(eChannel);
      swse.PhantomStatus phantomStatus = CParamConverter.ConvertPhantomStatus(eTypeOfPhantomStatus);
      flag = Module1.cql(*(int*) proxy, unDeviceHandle, channel, phantomStatus);
    }
    return flag;
  }
}
