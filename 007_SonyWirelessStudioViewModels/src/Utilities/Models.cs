/*
 * Shorthand that resolves a model of the given type from the model locator.
 */
namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal static class Models
    {
        public static T Get<T>()
            where T : class
        {
            return Context.Instance.ModelLocator.GetInstance<T>();
        }
    }
}
