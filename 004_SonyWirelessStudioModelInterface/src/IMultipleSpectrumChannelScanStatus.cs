/*
 * Status of a repeated spectrum channel scan: ScanTimes gives the count, SingleScanResults the
 * collected results, and events announce each added or updated result.
 */
using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IMultipleSpectrumChannelScanStatus
    {
        Int32 ScanTimes { get; }
        IEnumerable<ISpectrumChannelScanResult> SingleScanResults { get; }

        event EventHandler<GenericEventArgs<ISpectrumChannelScanResult>> SingleScanResultAdded;
        event EventHandler<GenericEventArgs<ISpectrumChannelScanResult>> SingleScanResultUpdated;
    }
}
