/*
 * Turns a boolean into the shared On or Off display text from CommonConstants.
 */
namespace Sony.WirelessStudio.ViewModels.Utilities
{
    using Sony.WirelessStudio.ViewModels.Constants;

    internal static class CommonUtility
    {
        public static string OnOffString(bool value)
        {
            return value ? CommonConstants.On : CommonConstants.Off;
        }
    }
}
