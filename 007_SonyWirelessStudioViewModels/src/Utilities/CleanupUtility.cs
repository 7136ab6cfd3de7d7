/*
 * Calls the MVVM Light ICleanup.Cleanup on one object, or on each element of a sequence, skipping
 * anything, null included, that does not implement ICleanup.
 */
namespace Sony.WirelessStudio.ViewModels.Utilities
{
    using System.Collections;
    using System.Collections.Generic;

    internal static class CleanupUtility
    {
        public static void Cleanup(object obj)
        {
            var cleanup = obj as GalaSoft.MvvmLight.ICleanup;
            if (cleanup != null)
            {
                cleanup.Cleanup();
            }
        }

        public static void Cleanup(IEnumerable e)
        {
            // Each element is typed as object here, so the single-object overload runs and nested
            // collections are not walked.
            foreach (object obj in e)
            {
                Cleanup(obj);
            }
        }
    }
}
