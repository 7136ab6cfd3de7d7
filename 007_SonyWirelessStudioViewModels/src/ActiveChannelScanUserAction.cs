namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The action of the user to the active channel scan result.
    /// </summary>
    public enum ActiveChannelScanUserAction
    {
        /// <summary>
        /// Apply the detected channel.
        /// </summary>
        OK = 0,

        /// <summary>
        /// Continue scanning.
        /// </summary>
        Continue,

        /// <summary>
        /// Cancel and restore the previous channel.
        /// </summary>
        Cancel
    }
}
