/*
 * Adds model-internal members to a receiver channel: two transmitter information views, one of
 * them for file use, and a settable displayable flag.
 */
namespace Sony.WirelessStudio.Models
{
    using System;

    using ModelInterfaces;

    /// <summary>
    /// チャンネルモデルの内部インターフェース
    /// </summary>
    internal interface IReceiverChannelInternal : ModelInterfaces.IReceiverChannel, ModelInterfaces.IDevicePropertyBag
    {
        ITransmitterInformation TransmitterInformation
        {
            get;
        }

        ITransmitterInformation TransmitterInformationForFile
        {
            get;
        }

        Boolean IsDisplayable
        {
            set;
            get;
        }
    }
}
