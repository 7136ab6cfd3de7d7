namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// Defines the current alert state.
    /// </summary>
    public enum CurrentState : byte
    {
        /// <summary>
        /// Offline.
        /// </summary>
        Offline = 0,

        /// <summary>
        /// No alert exists.
        /// </summary>
        NoAlert = 1,

        /// <summary>
        /// An alert exists.
        /// </summary>
        AlertExists = 2,

        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown = 255
    }
}
