// Stand-in for the native half of the device engine (WirelessStudioEngineCLR): the proxy block that
// WirelessStudioEngine holds, its allocation, and the logger. Written from the callers in 010; the
// simulated engine behind each proxy is in SimulatedEngine*.cs.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using GalsaVo;

/// <summary>
/// Opaque proxy block. WirelessStudioEngine only holds its address; the stand-in keys one
/// SimulatedEngine on it.
/// </summary>
internal struct CWirelessStudioEngineProxy
{
}

internal partial class Module1
{
    private static readonly Dictionary<IntPtr, SimulatedEngine> s_engines = new Dictionary<IntPtr, SimulatedEngine>();

    internal static unsafe void* @new(uint size) => (void*)Marshal.AllocHGlobal((int)Math.Max(size, (uint)IntPtr.Size));

    internal static unsafe void delete(void* block, uint size)
    {
        if (block != null)
            Marshal.FreeHGlobal((IntPtr)block);
    }

    internal static unsafe CWirelessStudioEngineProxy* Proxy_Construct(CWirelessStudioEngineProxy* self)
    {
        lock (s_engines)
            s_engines[(IntPtr)self] = new SimulatedEngine();
        return self;
    }

    internal static unsafe void Proxy_Destruct(CWirelessStudioEngineProxy* self)
    {
        SimulatedEngine engine;
        lock (s_engines)
        {
            if (!s_engines.TryGetValue((IntPtr)self, out engine))
                return;
            s_engines.Remove((IntPtr)self);
        }
        engine.Shutdown();
    }

    /// <summary>The engine of a proxy; every Proxy_ function below goes through it.</summary>
    private static unsafe SimulatedEngine Sim(CWirelessStudioEngineProxy* self)
    {
        lock (s_engines)
            return s_engines[(IntPtr)self];
    }

    internal static bool Proxy_StartLogger(string logFilePath, int logLevel) => StandInLog.Start(logFilePath, logLevel);

    internal static void ShutdownLogger() => StandInLog.Stop();
}
