/*
 * Chooses the network interface: lists available System.Net.NetworkInformation interfaces, reports
 * the preferred one and its IP addresses, holds the current selection, and saves it; CanEdit tells
 * whether it may change.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.NetworkInformation;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface INetworkInterfaceSetting
    {
        NetworkInterfaceInfo CurrentNetworkInterfaceInfo { get; set; }
        Boolean CanEdit { get; }
        NetworkInterface[] GetAvailableNetworkInterfaces();
        NetworkInterface GetPreferredNetworkInterface();
        IEnumerable<IPAddress> GetPreferredNetworkInterfaceIPAddresses();
        void Save();
    }
}
