using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// This interface provides spectrum analyzer related data manager.
    /// </summary>
    public interface ISpectrumAnalyzerManager
    {
        /// <summary>
        /// Layer of selecting scan results.
        /// </summary>
        int LayerCount { get; }

        /// <summary>
        /// Indicates uppermost index.
        /// </summary>
        int TopLayerIndex { get; set; }

        /// <summary>
        /// Gets selected scan list item for indicating layer.
        /// </summary>
        int GetSelectedScanItemIndexForLayerAt(int layerIndex);

        /// <summary>
        /// Sets selected scan list item for indicating layer.
        /// </summary>
        void SetSelectedScanItemIndexForLayerAt(int layerIndex, int scanItemIndex);

        /// <summary>
        /// Type chooses between the live scan list and the list loaded from a file.
        /// </summary>
        ISPAScanList GetScanList(SPAScanListType type);

        /// <summary>
        /// Passed on as the sleep flag when a spectrum channel scan is executed.
        /// </summary>
        bool ShouldSleepTransmitterWhileScanning { get; set; }

        /// <summary>
        /// Raised when the scan data is cleared or loaded.
        /// </summary>
        event EventHandler DataCleared;

        event EventHandler DataLoaded;

        /// <summary>
        /// Graph data; GraphDataChanged reports when it changes.
        /// </summary>
        ICPAGraphData GetGraphData();

        event EventHandler GraphDataChanged;
    }

    /// <summary>
    /// This Enumeration is list type of SPA.
    /// </summary>
    public enum SPAScanListType
    {
        /// <summary>
        /// Current Scaning List
        /// </summary>
        Scan,

        /// <summary>
        /// List of loading file.
        /// </summary>
        File,
    }
}
