/*
 * Calls MVVM Light's Cleanup on objects that implement ICleanup and ignores anything else, null
 * included; the IEnumerable overload does the same for each element.
 */
using System.Collections;
using GalaSoft.MvvmLight;

namespace Sony.WirelessStudio.Views.Utilities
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

        /// <summary>
        /// Cleans each element in turn.
        /// </summary>
        public static void Cleanup(IEnumerable e)
        {
            foreach (object obj in e)
            {
                Cleanup(obj);
            }
        }
    }
}
