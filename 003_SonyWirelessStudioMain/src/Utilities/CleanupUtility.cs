/*
 * Calls Cleanup on an object only if it implements MvvmLight's ICleanup; anything else, including
 * null, is ignored.
 */
using GalaSoft.MvvmLight;

namespace Sony.WirelessStudio.Main.Utilities
{
    internal static class CleanupUtility
    {
        public static void Cleanup(object obj)
        {
            if (obj is ICleanup cleanup)
            {
                cleanup.Cleanup();
            }
        }
    }
}
