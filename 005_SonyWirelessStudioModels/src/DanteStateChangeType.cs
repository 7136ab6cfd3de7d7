namespace Sony.WirelessStudio.Models
{
    internal enum DanteStateChangeType
    {
        /// <summary>
        /// Numeric values are fixed so they match the codes the Dante layer reports. Keep them
        /// stable.
        /// </summary>
        NON                             = 0,
        DVS_NON                         = 1,
        DVS_EXIST                       = 2,
        DVS_AVAILABLE                   = 3,
        RECEIVE_CHANGE                  = 4,	// Receive changes
        CH_CHANGE                       = 5,	// Channel changes
        NETIF_CANDIDATES_CHANGE         = 6,	// Network interface candidates changes.
        NETIF_SETTINGS_CHANGE           = 7,	// Network interface settings changes.
    }
}
