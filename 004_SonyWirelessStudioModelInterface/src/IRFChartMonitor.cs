using System.Collections.Generic;
using System.Collections.Specialized;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// A monitor of RF Chart Manager. There are multiple materials in the monitor. 
    /// </summary>
    public interface IRFChartMonitor
    {
        /// <summary>
        /// Indicates whether or not the monitor is main monitor.
        /// </summary>
        bool IsMainMonitor { get; }

        /// <summary>
        /// The materials enumerated by time.
        /// </summary>
        IEnumerable<IRFChartMaterial> Materials { get; }

        /// <summary>
        /// Gets or sets the index of the selected material. If <c>SelectedMaterialIndex</c> is <c>-1</c> then the active material is selected.
        /// </summary>
        int SelectedMaterialIndex { get; set; }

        /// <summary>
        /// Gets the selected material. If it is <c>null</c>, the active material is selected.
        /// </summary>
        IRFChartMaterial SelectedMaterial { get; }

        /// <summary>
        /// Raised when a RF chart material is appended, removed or replaced in a monitor.
        /// </summary>
        event NotifyCollectionChangedEventHandler MaterialsChanged;

        /// <summary>
        /// This property manages occurrence selection.
        /// </summary>
        IRFChartOccurrenceSelection OccurrenceSelection { get; }
    }
}
