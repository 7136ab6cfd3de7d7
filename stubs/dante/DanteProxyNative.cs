// Stand-in for the native Dante API behind MelsaZo (WirelessStudioDanteCLR): the proxy block that
// WirelessStudioDante holds and the entry points it calls, each carried out by a simulated Dante
// network (SimulatedDanteNetwork.cs). Notifications reach the callback DanteBridge registers at the
// native export WSELIB_SetDanteCallbackProc (callback.c).
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using MelsaZo;

/// <summary>Opaque proxy block; the stand-in keys one simulated Dante network on its address.</summary>
internal struct CWirelessStudioDanteProxy
{
}

internal static unsafe class DanteProxyNative
{
    private static readonly Dictionary<IntPtr, SimulatedDanteNetwork> s_networks = new Dictionary<IntPtr, SimulatedDanteNetwork>();

    private static SimulatedDanteNetwork Net(CWirelessStudioDanteProxy* self)
    {
        lock (s_networks)
            return s_networks[(IntPtr)self];
    }

    internal static void* New(uint size) => (void*)Marshal.AllocHGlobal((int)Math.Max(size, (uint)IntPtr.Size));

    internal static void Delete(void* block, uint size)
    {
        if (block != null)
            Marshal.FreeHGlobal((IntPtr)block);
    }

    internal static CWirelessStudioDanteProxy* Construct(CWirelessStudioDanteProxy* self)
    {
        lock (s_networks)
            s_networks[(IntPtr)self] = new SimulatedDanteNetwork();
        return self;
    }

    internal static void Destruct(CWirelessStudioDanteProxy* self)
    {
        SimulatedDanteNetwork network;
        lock (s_networks)
        {
            if (!s_networks.TryGetValue((IntPtr)self, out network))
                return;
            s_networks.Remove((IntPtr)self);
        }
        network.Shutdown();
    }

    internal static bool Initialize(CWirelessStudioDanteProxy* self, DanteControlConfig config) => Net(self).Initialize(config);

    internal static bool StartLogger(string logFilePath, int logLevel) => StandInLog.Start(logFilePath, logLevel);

    internal static void EndLogger() => StandInLog.Stop();

    internal static bool HostDetect(CWirelessStudioDanteProxy* self) => Net(self).HostDetect();
    internal static bool DeviceDetectBegin(CWirelessStudioDanteProxy* self) => Net(self).DeviceDetect(true);
    internal static bool DeviceDetectEnd(CWirelessStudioDanteProxy* self) => Net(self).DeviceDetect(false);
    internal static bool ChannelSetBegin(CWirelessStudioDanteProxy* self) => Net(self).ChannelSetBegin();
    internal static bool ChannelSet(CWirelessStudioDanteProxy* self, string danteName, TypeOfChannel channel) => Net(self).ChannelSet(danteName, channel);
    internal static bool ChannelSetEnd(CWirelessStudioDanteProxy* self) => Net(self).ChannelSetEnd();
    internal static bool DeviceNameCheck(CWirelessStudioDanteProxy* self, string danteName) => Net(self).DeviceNameCheck(danteName);
    internal static bool OnlineModeSet(CWirelessStudioDanteProxy* self, bool mode) => Net(self).OnlineModeSet(mode);
    internal static string[] GetChannelState(CWirelessStudioDanteProxy* self) => Net(self).GetChannelState();
    internal static int BeginGetAddress(CWirelessStudioDanteProxy* self, string danteName) => Net(self).BeginGetAddress(danteName);
    internal static string EndGetAddress(CWirelessStudioDanteProxy* self, int id) => Net(self).EndGetAddress(id);
    internal static int GetMaxNumberOfNetworkInterfaces(CWirelessStudioDanteProxy* self) => SimulatedDanteNetwork.MaxNetworkInterfaces;
    internal static bool SetNetworkInterfaces(CWirelessStudioDanteProxy* self, string[] netifs) => Net(self).SetNetworkInterfaces(netifs, false);
    internal static string[] GetAvailableSharedNetworkInterfaces(CWirelessStudioDanteProxy* self) => SimulatedDanteNetwork.AvailableNetworkInterfaces();
    internal static string[] GetSharedNetworkInterfaces(CWirelessStudioDanteProxy* self) => Net(self).GetSharedNetworkInterfaces();
    internal static bool SetSharedNetworkInterfaces(CWirelessStudioDanteProxy* self, string[] netifs) => Net(self).SetNetworkInterfaces(netifs, true);
}
