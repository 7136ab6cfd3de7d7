/*
 * Looks up the title string source for a device property ID through the provider registered in the
 * view model locator.
 */
using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ViewModels.DataSources;

namespace Sony.WirelessStudio.ViewModels.Utilities
{
    internal static class DevicePropertyTitleSources
    {
        public static IStringSource Get(string propertyId)
        {
            return Context.Instance.ViewModelLocator.GetInstance<IDevicePropertyTitleSourceProvider>().GetInstance(propertyId);
        }
    }
}
