namespace Sony.WirelessStudio.ViewModels.Constants
{
    #region Namespace Directives

    #endregion

    /// <summary>
    /// Provides static UI Strings to use Localize.
    /// </summary>
    internal static class UIStrings
    {
        /// <summary>
        /// Error message when device xxx are connecting with another client.
        /// </summary>
        public const string error_connecting_device_wait_retry = "This device is under connect with Wireless Studio.\nPlease wait for a while, and then retry.";

        /// <summary>
        /// Error message when Dante services are not available.
        /// </summary>
        public const string error_dante_services_not_available = "Wireless Studio detects the Dante services are not available.\nIf you would like to control Dante virtual sound card,\nplease start Dante services and start Wireless Studio again.";

        /// <summary>
        /// Error message when Dante network interfaces are in the same subnet.
        /// </summary>
        public const string error_dante_netif_same_subnet = "Dante interfaces have ip addresses in same subnet.";

        /// <summary>
        /// Error message appendix be added when Dante network interfaces are in the same subnet.
        /// </summary>
        public const string error_dante_netif_same_subnet_appendix = "Please confirm Primary interface or Secondary interface in for Dante tab in Network interface settings.";
    }
}
