namespace Sony.WirelessStudio.Models.PBRegistration
{
    /// <summary>
    /// Manage Receiver registration information
    /// </summary>
    internal class ReceiverInfo
    {
        // Constructor
        public ReceiverInfo()
        {
            // A new instance starts unavailable, so CanRegister stays false until Available is
            // set.
            Available = false;
            IPAddressOmitted = false;
            IPAddressConflict = false;
            CountOver = false;
            ConfigurationChanged = false;
        }

        // variable for management
        /// <summary>
        /// It is Receiver usable.
        /// </summary>
        public bool Available { get; set; }
        /// <summary>
        /// The omission of IP address is exist.
        /// </summary>
        public bool IPAddressOmitted { get; set; }
        /// <summary>
        /// The duplication of IP address is exist.
        /// </summary>
        public bool IPAddressConflict { get; set; }
        /// <summary>
        /// It is exceeded max count of using IP address
        /// </summary>
        public bool CountOver { get; set; }

        /// <summary>
        /// The configuration is changed.
        /// </summary>
        public bool ConfigurationChanged { get; set; }


        // methods
        /// <summary>
        /// Execution method for registration process
        /// </summary>
        /// <returns>If it is true, possible to register.</returns>
        public bool CanRegister()
        {
            // ConfigurationChanged plays no part here. Only availability and the three IP address
            // problems decide registration.
            return Available &&
                   !IPAddressOmitted &&
                   !IPAddressConflict &&
                   !CountOver;
        }
    }
}
