/*
 * Thin wrappers that add any object to, or remove it from, the shared ObjectCatalog instance or
 * the default ObjectCounter, so callers can write obj.AddToObjectCatalog().
 */
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    static class ObjectExtension
    {
        public static void AddToObjectCatalog(this object obj)
        {
            ObjectCatalog.Instance.Add(obj);
        }

        public static void RemoveFromObjectCatalog(this object obj)
        {
            ObjectCatalog.Instance.Remove(obj);
        }

        public static void AddToObjectCounter(this object obj)
        {
            ObjectCounter.Default.Add(obj);
        }

        public static void RemoveFromObjectCounter(this object obj)
        {
            ObjectCounter.Default.Remove(obj);
        }
    }
}
