using System.Collections.Generic;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// This interface indicates a scan list for SPA.
    /// </summary>
    public interface ISPAScanList
    {
        /// <summary>
        /// The number of items in list.
        /// </summary>
        int ItemCount { get; }

        /// <summary>
        /// Items to be added.
        /// </summary>
        IEnumerable<ISPAScanItem> Items { get; }

        /// <summary>
        /// Adds an item.
        /// </summary>
        /// <param name="name">Name to be added.</param>
        /// <param name="results">Scan results to be added.</param>
        /// <returns>New item.</returns>
        ISPAScanItem AddItem(string name, IEnumerable<ScanResult> results);

        /// <summary>
        /// Removes an item.
        /// </summary>
        /// <param name="item">Item to be removed.</param>
        /// <returns><c>true</c> if the removal succeedted. <c>false</c> otherwise.</returns>
        bool RemoveItem(ISPAScanItem item);
    }
}
