/*
 * Exposes only a read-only text description of a network interface.
 */
using Sony.WirelessStudio.Toolkit;
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface INetworkInterface
    {
        String Description { get; }
    }
}
