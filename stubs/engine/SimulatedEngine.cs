// Stand-in for the native device engine: the state of one engine and the simulated devices.
using System;
internal partial class SimulatedEngine
{
    internal void Shutdown() { }
}
internal static class EngineLog
{
    internal static bool Start(string path, int level) => true;
    internal static void Stop() { }
}
