using System;
using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// This interface provides scan parameter for spectrum analyzer.
    /// </summary>
    public interface ISpectrumScanParameterForAnalyzer : ISpectrumScanParameter
    {
        /// <summary>
        /// This event is notified receivers to scan status are changed.
        /// </summary>
        event EventHandler ReceiversAliveStatusChanged;

        /// <summary>
        /// This event is notified receivers to scan are changed.
        /// </summary>
        event EventHandler ReceiverToScanChanged;

        /// <summary>
        /// Indicates whether peak hold is enabled or not.
        /// </summary>
        bool IsPeakHoldOn { get; set; }

        /// <summary>
        /// Changes CPA target band's check state.
        /// </summary>
        /// <param name="checkedTargetBandCode">Checked band codes.</param>
        void ReflectCPATargetBandCheckState(List<BandCode> checkedTargetBandCode);

        /// <summary>
        /// Removes all ScanReceiverAndBandPairs.
        /// </summary>
        void RemoveAllScanReceiverAndBandPairs();
    }
}
