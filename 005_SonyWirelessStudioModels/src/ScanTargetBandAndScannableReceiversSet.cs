using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models
{
    /// <summary>
    /// A band that can be scanned, with the receivers able to scan it; the list is empty until receivers
    /// are set.
    /// </summary>
    internal class ScanTargetBandAndScannableReceiversSet : IScanTargetBandAndScannableReceiversSet
    {
        public ITargetBandItem TargetBandItem { get; set; }

        public List<IReceiver> ScannableReceivers { get; set; } = new List<IReceiver>();
    }
}
