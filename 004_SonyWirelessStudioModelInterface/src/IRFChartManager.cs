using System;
using System.Collections.Generic;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// A manager of a RF Chart.
    /// </summary>
    public interface IRFChartManager
    {
        /// <summary>
        /// It returns all monitors including the main monitor and the sub monitors. The first monitor is the main monitor.
        /// </summary>
        IEnumerable<IRFChartMonitor> Monitors { get; }

        /// <summary>
        /// It returns the main monitor.
        /// </summary>
        IRFChartMonitor MainMonitor { get; }

        /// <summary>
        /// Whether a new monitor can be added or not.
        /// </summary>
        bool CanAddMonitor { get; }

        /// <summary>
        /// The sub monitor is added.
        /// </summary>
        void AddMonitor();

        /// <summary>
        /// The sub monitor is added.
        /// </summary>
        event EventHandler<RFChartMonitorCollectionChangedEventArgs> MonitorAdded;

        /// <summary>
        /// Whether the specified monitor can be removed or not.
        /// </summary>
        bool CanRemoveMonitor(IRFChartMonitor monitor);

        /// <summary>
        /// Removes the specified monitor. If it is the main monitor, the oldest sub monitor become main monitor and it is removed.
        /// </summary>
        /// <param name="monitor"></param>
        void RemoveMonitor(IRFChartMonitor monitor);

        /// <summary>
        /// The sub monitor is removed.
        /// </summary>
        event EventHandler<RFChartMonitorCollectionChangedEventArgs> MonitorRemoved;

        /// <summary>
        /// Whether the specified monitors can be exchanged or not. The leftmost monitor has the index 0.
        /// </summary>
        bool CanExchangeMonitors(int index1, int index2);

        /// <summary>
        /// Exchanges the specified monitors. The leftmost monitor has the index 0. If <paramref name="index1"/> or <paramref name="index2"/> does not exist, nothing happens.
        /// </summary>
        /// <param name="index1"></param>
        /// <param name="index2"></param>
        void ExchangeMonitors(int index1, int index2);

        /// <summary>
        /// The monitors are exchanged.
        /// </summary>
        event EventHandler<RFChartMonitorExchangedEventArgs> MonitorExchanged;

        /// <summary>
        /// All materials.
        /// </summary>
        IEnumerable<IRFChartMaterial> Materials { get; }

        /// <summary>
        /// Whether all contents can be saved or not.
        /// </summary>
        bool CanSaveAllContents { get; }

        /// <summary>
        /// Saves all contents in the specified folder. The file names of the contents must be unique. If the content type is a RFChartAnalyzerMaterial and some recorded material has not been saved yet.  If <paramref name="dirtyContentOnly"/> is true, only the dirty contents are saved.
        /// </summary>
        /// <param name="folderPath">The folder to save.</param>
        /// <param name="dirtyContentOnly">Only the dirty contents are saved.</param>
        /// <returns>Save task.</returns>
        ITask<ITaskResult> SaveAllContents(string folderPath, bool dirtyContentOnly);

        /// <summary>
        /// A flag indicating whether the dirty content exists or not.
        /// </summary>
        bool DirtyContentExists { get; }

        /// <summary>
        /// Whether a mark can be added to the specified content or not.
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        bool CanAddMark(IRFChartContent content);

        /// <summary>
        /// Adds a mark at the specified time stamp to the specified content with the specified description. If the specified description is <c>null</c>, the default description is used. If it fails, error message is displayed.
        /// </summary>
        /// <param name="content"></param>
        /// <param name="description"></param>
        void AddMark(IRFChartContent content, string description);

        /// <summary>
        /// Adds a mark at the specified time to the specified content with the specified description. If the specified description is <c>null</c>, the default description is used. If it fails, error message is displayed.
        /// </summary>
        void AddMark(IRFChartContent content, string description, DateTime dateTime);

        /// <summary>
        /// Whether marks can be added to at least some contents or not.
        /// </summary>
        /// <returns></returns>
        bool CanAddMarkToSomeContents();

        /// <summary>
        /// Whether marks can be added to at all contents or not.
        /// </summary>
        /// <returns></returns>
        bool CanAddMarkToAllContents(DateTime dateTime);

        /// <summary>
        /// Adds marks to all contents with the specified description.
        /// </summary>
        /// <param name="description"></param>
        void AddMarkToAllContents(string description);

        /// <summary>
        /// Adds marks to all contents with the specified description.
        /// </summary>
        void AddMarkToAllContents(string description, DateTime dateTime);

        /// <summary>
        /// Gets the marker of the specified content.
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        IRFChartMarker FindMarker(IRFChartContent content);

        /// <summary>
        /// Gets the marker of the specified mark.
        /// </summary>
        /// <param name="mark"></param>
        /// <returns></returns>
        IRFChartMarker FindMarkerFor(IRFChartMark mark);

        /// <summary>
        /// Gets the marker to add marks to all contents.
        /// </summary>
        /// <returns></returns>
        IRFChartMarker GetMarkAllMarker();

        /// <summary>
        /// Whether the count of marks of the specified content is up to upper bound.
        /// </summary>
        bool MarkCountIsUpToLimit(IRFChartContent content);

        /// <summary>
        /// Whether the count of marks of all contents are up to upper bound.
        /// </summary>
        bool MarkAllCountIsUpToLimit();

        /// <summary>
        /// Gets the maximum number of marks for the specified mark type.
        /// </summary>
        /// <returns>Maximum count of specified type mark.</returns>
        int GetMaximumNumberOfMarks(RFChartMarkType markType);

        /// <summary>
        /// Returns the default output directory for saving files.
        /// </summary>
        /// <returns></returns>
        string GetDefaultOutputDirectory();
    }
}
