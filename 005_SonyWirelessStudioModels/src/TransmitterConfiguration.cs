/*
 * Pairs a transmitter type name with its loaded transmitter information. Both are fixed at
 * construction, and a null for either throws ArgumentNullException.
 */
using System;

namespace Sony.WirelessStudio.Models
{
    internal class TransmitterConfiguration : ITransmitterConfiguration
    {
        public TransmitterConfiguration(string typeName, ITransmitterInformation transmitterInfo)
        {
            if (typeName == null) { throw new ArgumentNullException(nameof(typeName)); }
            if (transmitterInfo == null) { throw new ArgumentNullException(nameof(transmitterInfo)); }

            TypeName = typeName;
            TransmitterInformation = transmitterInfo;
        }

        public string TypeName { get; }

        public ITransmitterInformation TransmitterInformation { get; }
    }
}
