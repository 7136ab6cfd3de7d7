using Sony.WirelessStudio.Toolkit;
using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// A manager of a RF Chart-Grapher. It is derived from <seealso cref="IRFChartManager"/>.
    /// </summary>
    public interface IRFChartGrapherManager : IRFChartManager
    {
        /// <summary>
        /// Whether the capturing can be started or not.
        /// </summary>
        bool CanStartCapture { get; }

        /// <summary>
        /// Starts capturing.
        /// </summary>
        void StartCapture();

        /// <summary>
        /// Whether the capturing can be stopped or not.
        /// </summary>
        bool CanStopCapture { get; }

        /// <summary>
        /// Stops capturing.
        /// </summary>
        void StopCapture();

        /// <summary>
        /// Whether the capturing is started or not.
        /// </summary>
        bool IsCapturing { get; }

        /// <summary>
        /// Terminates capturing.
        /// </summary>
        void TerminateCapture();

        /// <summary>
        /// Whether all contents can be cleared or not.
        /// </summary>
        bool CanClearAllContents { get; }

        /// <summary>
        /// Clears all contents and starts recording again.
        /// </summary>
        void ClearAllContents();

        /// <summary>
        /// Adds the specified receiver channel to the main monitor.
        /// </summary>
        /// <param name="receiverChannel"></param>
        void AddMonitor(IReceiverChannel receiverChannel);

        /// <summary>
        /// Raised when auto saving task starts for automatically saving RF Chart.
        /// </summary>
        event EventHandler<GenericEventArgs<ITask<ITaskResult>>> AutoSaveTaskStarted;

        /// <summary>
        /// Execute automatically save.
        /// </summary>
        void ExecuteAutoSave();

        /// <summary>
        /// Suspend automatically save.
        /// </summary>
        void SuspendAutoSave();

        /// <summary>
        /// Resume automatically save.
        /// </summary>
        void ResumeAutoSave();
    }
}
