/*
 * Exposes the known receiver channels as a read-only collection and raises ReceiverChannelsChanged
 * so listeners know to read it again.
 */
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IReceiverChannelCatalog
    {
        IReadOnlyCollection<IReceiverChannel> ReceiverChannels { get; }
        event EventHandler ReceiverChannelsChanged;
    }
}
