using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// This interface indicates scan parameters for spectrum analyzer.
    /// </summary>
    public interface ISpectrumScanParameter
    {
        /// <summary>
        /// It is true, if scan is repeat infinitely, false, it scans only RepeatCount time.
        /// </summary>
        bool IsContinuous { get; set; }

        /// <summary>
        /// Repeat count.
        /// </summary>
        byte RepeatCount { get; set; }

        /// <summary>
        /// Frequency interval.
        /// </summary>
        byte FrequencyInterval { get; set; }

        /// <summary>
        /// Scan Priority.
        /// </summary>
        ScanPriorityType ScanPriority { get; set; }

        /// <summary>
        /// Item1: Scan receiver.
        /// Item2: Scan band.
        /// </summary>
        List<System.Tuple<IReceiver, BandCode>> ScanReceiverAndBandPairs { get; set; }
    }
}
