/*
 * Pairs one target band item with the list of receivers able to scan it.
 */
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    public interface IScanTargetBandAndScannableReceiversSet
    {
        ITargetBandItem TargetBandItem { get; }
        List<IReceiver> ScannableReceivers { get; }
    }
}
