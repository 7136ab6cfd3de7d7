/*
 * Ties one loaded transmitter configuration to its transmitter type and a MaximumRFPower number,
 * which is used to choose among several entries of the same type. The content must not be null.
 */
using System;

namespace Sony.WirelessStudio.Models
{
    internal class TransmitterConfigurationInfo : ITransmitterConfigurationInfo
    {
        public TransmitterConfigurationInfo(TransmitterType transmitterType, int maximumRFPower, ITransmitterConfiguration content)
        {
            // Unknown is rejected because Request matches entries by type.
            if (transmitterType == TransmitterType.Unknown) { throw new ArgumentException("Invalid transmitter type"); }
            if (content == null) { throw new ArgumentNullException(nameof(content)); }

            TransmitterType = transmitterType;
            // Filled from the number in the file name by the manager's Load; the constructor
            // applies no range check.
            MaximumRFPower = maximumRFPower;
            Content = content;
        }

        public TransmitterType TransmitterType { get; }

        public int MaximumRFPower { get; }

        public ITransmitterConfiguration Content { get; }
    }
}
