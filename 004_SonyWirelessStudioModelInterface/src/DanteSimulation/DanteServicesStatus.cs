namespace Sony.WirelessStudio.ModelInterfaces.DanteSimulation
{
    /// <summary>
    /// Enumerates the stautseo of Dante platforms.
    /// </summary>
    public enum DanteServiceStatus
    {
        /// <summary>
        /// Not installed.
        /// </summary>
        NotInstalled,

        /// <summary>
        /// Installed.
        /// </summary>
        Installed,

        /// <summary>
        /// Running.
        /// </summary>
        Running,
    }

    /// <summary>
    /// Enumerates the platforms of Dante.
    /// </summary>
    public enum DanteServiceKind
    {
        /// <summary>
        /// The three Dante services, each with its own status in the simulator settings.
        /// </summary>
        ControlAndMonitoring,
        Discovery,
        VirtualSoundcard,
    }
}
