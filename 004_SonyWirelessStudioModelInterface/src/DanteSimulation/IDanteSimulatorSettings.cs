namespace Sony.WirelessStudio.ModelInterfaces.DanteSimulation
{
    /// <summary>
    /// Simulator settings for Dante.
    /// </summary>
    public interface IDanteSimulatorSettings
    {
        /// <summary>
        /// Status of 'Dante Control and Monitoring'
        /// </summary>
        DanteServiceStatus DanteControlAndMonitoringStatus { get; set; }

        /// <summary>
        /// Status of 'Dante Discovery'
        /// </summary>
        DanteServiceStatus DanteDiscoveryStatus { get; set; }

        /// <summary>
        /// Status of 'Dante Virtual Soundcard'
        /// </summary>
        DanteServiceStatus DanteVirtualSoundcardStatus { get; set; }

        /// <summary>
        /// Dante virtual soundcard (DVS) is recognized as an available device or not.
        /// </summary>
        bool DVSAvailable { get; set; }

        /// <summary>
        /// If true then devices can be added or removed.
        /// </summary>
        bool CanEditDevices { get; }

        /// <summary>
        /// Registerd devices.
        /// </summary>
        IDanteDevice[] Devices { get; }

        /// <summary>
        /// Add a new device to last of this Devices collection.
        /// </summary>
        IDanteDevice AddDevice();

        /// <summary>
        /// Removes a device from this Devices collection.
        /// </summary>
        bool RemoveDevice(IDanteDevice device);

        /// <summary>
        /// Removes all devices from this Devices collection.
        /// </summary>
        void ClearDevices();

        /// <summary>
        /// Sets IP address of the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="value">IP address.</param>
        /// <returns>True if the setting has succeeded.</returns>
        bool SetIPAddress(IDanteDevice device, string value);

        /// <summary>
        /// Sets Dante name of the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="value">Dante name.</param>
        /// <returns>True if the setting has succeeded.</returns>
        bool SetDanteName(IDanteDevice device, string value);

        /// <summary>
        /// Sets sub IP name of the divice.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="value">Sub IP address.</param>
        /// <returns>True if the setting has succeeded.</returns>
        bool SetSubIPAddress(IDanteDevice device, string value);

        /// <summary>
        /// Sets monitored channel index of the device.
        /// </summary>
        /// <param name="device">Device.</param>
        /// <param name="rxChannelIndex">Target rx channel index(counts from 0).</param>
        /// <param name="value">Monitored channel index.</param>
        /// <returns>True if the setting has succeeded.</returns>
        bool SetMonitoredChannelIndex(IDanteDevice device, int rxChannelIndex, int value);

        /// <summary>
        /// Time to wait until getting IP addresses.
        /// </summary>
        int DelayUntilGettingIPAddressReturns { get; set; }

        /// <summary>
        /// Time to wait until IP address is reflected.
        /// </summary>
        int DelayUntilIPAddressReflected { get; set; }

        /// <summary>
        /// Changing monitored channels cannot be changed.
        /// </summary>
        bool ChangingMonitoredChannelFail { get; set; }

        /// <summary>
        /// Time to wait until monitored channels are changed.
        /// </summary>
        int ChangingMonitoredChannelDelay { get; set; }
    }
}
