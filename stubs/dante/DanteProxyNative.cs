// Stand-in for the native Dante API behind MelsaZo (WirelessStudioDanteCLR).
using System;
using MelsaZo;

internal struct CWirelessStudioDanteProxy
{
}

internal static unsafe class DanteProxyNative
{
    internal static void* New(uint size) => (void*)System.Runtime.InteropServices.Marshal.AllocHGlobal((int)Math.Max(size, (uint)IntPtr.Size));
    internal static void Delete(void* block, uint size) { if (block != null) System.Runtime.InteropServices.Marshal.FreeHGlobal((IntPtr)block); }
    internal static CWirelessStudioDanteProxy* Construct(CWirelessStudioDanteProxy* self) => self;
    internal static void Destruct(CWirelessStudioDanteProxy* self) { }
    internal static bool Initialize(CWirelessStudioDanteProxy* self, DanteControlConfig config) => false;
    internal static bool StartLogger(string logFilePath, int logLevel) => false;
    internal static void EndLogger() { }
    internal static bool HostDetect(CWirelessStudioDanteProxy* self) => false;
    internal static bool DeviceDetectBegin(CWirelessStudioDanteProxy* self) => false;
    internal static bool DeviceDetectEnd(CWirelessStudioDanteProxy* self) => false;
    internal static bool ChannelSetBegin(CWirelessStudioDanteProxy* self) => false;
    internal static bool ChannelSet(CWirelessStudioDanteProxy* self, string danteName, TypeOfChannel channel) => false;
    internal static bool ChannelSetEnd(CWirelessStudioDanteProxy* self) => false;
    internal static bool DeviceNameCheck(CWirelessStudioDanteProxy* self, string danteName) => false;
    internal static bool OnlineModeSet(CWirelessStudioDanteProxy* self, bool mode) => false;
    internal static string[] GetChannelState(CWirelessStudioDanteProxy* self) => null;
    internal static int BeginGetAddress(CWirelessStudioDanteProxy* self, string danteName) => -1;
    internal static string EndGetAddress(CWirelessStudioDanteProxy* self, int id) => null;
    internal static int GetMaxNumberOfNetworkInterfaces(CWirelessStudioDanteProxy* self) => 0;
    internal static bool SetNetworkInterfaces(CWirelessStudioDanteProxy* self, string[] netifs) => false;
    internal static string[] GetAvailableSharedNetworkInterfaces(CWirelessStudioDanteProxy* self) => new string[0];
    internal static string[] GetSharedNetworkInterfaces(CWirelessStudioDanteProxy* self) => new string[0];
    internal static bool SetSharedNetworkInterfaces(CWirelessStudioDanteProxy* self, string[] netifs) => false;
}
