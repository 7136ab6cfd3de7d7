namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// Provides read-only PB slot-info
    /// </summary>
    public class PBSlotInfo
    {
        #region Initializer
        /// <summary>
        /// Initializes a new instance of the PBSlotInfo class.
        /// </summary>
        public PBSlotInfo(bool enabled, string ipAddress)
        {
            // The address is kept as given text and is not parsed or checked.
            this.Enabled = enabled;
            this.IPAddress = ipAddress;
        }
        #endregion

        #region Public Properties
        public bool Enabled
        {
            get;
        }

        public string IPAddress
        {
            get;
        }
        #endregion
    }
}
