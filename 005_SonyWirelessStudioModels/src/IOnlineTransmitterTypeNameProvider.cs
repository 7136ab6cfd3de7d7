/*
 * Maps a TransmitterType value to a transmitter name string.
 */
namespace Sony.WirelessStudio.Models
{
    using ModelInterfaces;

    internal interface IOnlineTransmitterTypeNameProvider
    {
        string GetTransmitterName(TransmitterType transmitterType);
    }
}
