using Sony.WirelessStudio.ModelInterfaces;
using System;
using Model = Sony.WirelessStudio.Models;

namespace Sony.WirelessStudio.Models.Internal
{
    /// <summary>
    /// Channel status data used in simple spectrum device device.
    /// </summary>
    internal interface IReceiverChannelStatus : ModelInterfaces.IReceiverChannelStatus
    {
        /// <summary>
        /// Gets or sets transmitter information cache for master channel frequency.
        /// </summary>
        Model.ITransmitterInformation TransmitterInformationCache { get; set; }

        /// <summary>
        /// Gets or sets transmitter information for file.
        /// </summary>
        Model.ITransmitterInformation TransmitterInformationForFile { get; set; }

        /// <summary>
        /// This event is occurred when TransmitterInformationForFile is changed.
        /// </summary>
        event EventHandler TransmitterInformationForFileChanged;
    }
}
