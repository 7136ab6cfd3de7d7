using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// This interface indicates a SPA list item.
    /// </summary>
    public interface ISPAScanItem
    {
        /// <summary>
        /// Name of this item.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Scan results for drawing result graph of this item.
        /// </summary>
        IEnumerable<ScanResult> Results { get; }
    }
}
