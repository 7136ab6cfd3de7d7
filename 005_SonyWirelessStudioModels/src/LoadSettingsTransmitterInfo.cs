/*
 * Holds transmitter settings behind a read-only property.
 */
namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;
    internal class LoadSettingsTransmitterInfo
    {
        public ITransmitterSettings Settings { get; }
    }
}
