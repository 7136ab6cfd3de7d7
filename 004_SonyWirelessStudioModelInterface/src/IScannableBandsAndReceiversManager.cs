/*
 * Returns band-to-receivers scan sets, tells whether any receiver can start a scan, and raises an
 * event when those sets change.
 */
using System.Collections.Generic;
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IScannableBandsAndReceiversManager
    {
        List<IScanTargetBandAndScannableReceiversSet> GetScannableBandsAndReceivers();
        bool ExistsScanStartableReceiver { get; }
        event EventHandler ScannableBandsAndReceiversChanged;
    }
}
