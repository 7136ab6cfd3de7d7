/*
 * Reads and writes the InternalSG setting of one receiver channel directly in that channel's
 * metadata, and reports None as the invalid value.
 */
using Sony.WirelessStudio.ModelInterfaces;
using System;

namespace Sony.WirelessStudio.Models.DeviceProperties.Ex
{
    /// <summary>
    /// Value access interface.
    /// </summary>
    internal class InternalSGPropertyValueSource : IDevicePropertyValueSource<InternalSG>
    {
        /// <summary>
        /// Throws when receiverChannelStatus is null, so the accessors below can dereference it
        /// without further checks.
        /// </summary>
        internal InternalSGPropertyValueSource(IReceiverChannelStatus receiverChannelStatus)
        {
            if (receiverChannelStatus == null)
            {
                throw new ArgumentNullException("receiverChannelStatus");
            }

            ReceiverChannelStatus = receiverChannelStatus;
        }

        private IReceiverChannelStatus ReceiverChannelStatus { get; }

        /// <inheritdoc cref="IDevicePropertyValueSource{T}.GetValue" />
        public InternalSG GetValue()
        {
            return ReceiverChannelStatus.Metadata.InternalSG;
        }

        /// <inheritdoc cref="IDevicePropertyValueSource{T}.GetInvalidValue" />
        public InternalSG GetInvalidValue()
        {
            // The cast is on None itself and does not change the value.
            return (InternalSG)InternalSG.None;
        }

        /// <inheritdoc cref="IDevicePropertyValueSource{T}.SetValue" />
        public void SetValue(InternalSG value)
        {
            // Writes into the same metadata property that GetValue reads, so a later GetValue
            // returns this value until something else changes it.
            ReceiverChannelStatus.Metadata.InternalSG = value;
        }
    }
}
