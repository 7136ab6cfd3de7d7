/*
 * Sends a simple error box asking for at least one IP range. When the call does not come from the
 * network configuration window, it adds a hint about the Option menu, e.g. false ends "...devices,
 * please confirm network interface settings in Option menu."
 */
namespace Sony.WirelessStudio.ViewModels.Utilities
{
    using Sony.WirelessStudio.ViewModels.Extensions;
    using Sony.WirelessStudio.ViewModels.Messaging;

    internal static class IPAddressRangeUtility
    {
        public static void ShowErrorMessageAboutIPAddressRangeEmpty(bool fromNetworkConfigWindow)
        {
            var text = "Please input at least one IP range for your devices";
            if (!fromNetworkConfigWindow)
            {
                text += ", please confirm network interface settings in Option menu";
            }

            text += ".";

            new OpenMessageBoxMessage()
                .MakeSimpleError()
                .MessageText(text)
                .Send();
        }
    }
}
