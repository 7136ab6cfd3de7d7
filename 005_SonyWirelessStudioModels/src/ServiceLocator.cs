/*
 * A static access point to one shared service locator. Both lookups forward to Instance, which
 * must be assigned before the first call.
 */
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models
{
    internal abstract class ServiceLocator
    {
        public static IServiceLocator Instance { get; set; }

        public static T GetInstance<T>()
            where T : class
        {
            return Instance.GetInstance<T>();
        }

        public static T GetInstance<T>(string key)
            where T : class
        {
            return Instance.GetInstance<T>(key);
        }
    }
}
