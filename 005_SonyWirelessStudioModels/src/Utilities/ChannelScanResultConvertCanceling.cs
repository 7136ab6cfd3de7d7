/*
 * Holds a settable flag that the scan result converter checks before each item, so a caller can
 * stop a long conversion.
 */
namespace Sony.WirelessStudio.Models.Utilities
{
    internal class ChannelScanResultConvertCanceling
    {
#region Public Properties

        public bool Canceling { get; set; }

        #endregion
    }
}
