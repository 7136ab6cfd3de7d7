using System.Collections.Specialized;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// The set of occurrences selected in a monitor. It raises CollectionChanged when the set
    /// changes.
    /// </summary>
    public interface IRFChartOccurrenceSelection
    {
        /// <summary>
        /// Indicates whether or not the occurrence is selected.
        /// </summary>
        /// <param name="occurrence">The occurrence to check.</param>
        /// <returns>true if the occurrence is selected; otherwise, false.</returns>
        bool Contains(IRFChartOccurrence occurrence);

        /// <summary>
        /// Append an occurrence into collection.
        /// </summary>
        /// <param name="occurrence">The occurrence to append.</param>
        void Add(IRFChartOccurrence occurrence);

        /// <summary>
        /// Remove an occurrence from collection.
        /// </summary>
        /// <param name="occurrence">The occurrence to remove.</param>
        /// <returns>true if the occurrence was successfully removed; otherwise, false.</returns>
        bool Remove(IRFChartOccurrence occurrence);

        /// <summary>
        /// Remove all occurrences from collection.
        /// </summary>
        void Clear();

        /// <summary>
        /// Occurs when the collection changes.
        /// </summary>
        event NotifyCollectionChangedEventHandler CollectionChanged;
    }
}
