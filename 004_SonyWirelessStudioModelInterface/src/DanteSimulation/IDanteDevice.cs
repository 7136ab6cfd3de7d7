namespace Sony.WirelessStudio.ModelInterfaces.DanteSimulation
{
    /// <summary>
    /// Dante device.
    /// </summary>
    public interface IDanteDevice
    {
        /// <summary>
        /// This dance device can be used.
        /// </summary>
        bool Available { get; }

        /// <summary>
        /// Dante name.
        /// </summary>
        string DanteName { get; }

        /// <summary>
        /// IP address.
        /// </summary>
        string IPAddress { get; }

        /// <summary>
        /// Sub IP address.
        /// </summary>
        string SubIPAddress { get; }

        /// <summary>
        /// Monitored channel index
        /// </summary>
        int[] MonitoredChannelIndexes { get; }
    }
}
