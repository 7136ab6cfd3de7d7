using System;

namespace Sony.WirelessStudio.ModelInterfaces
{
    /// <summary>
    /// Switches the application between offline and online running modes through tasks.
    /// </summary>
    public interface IRunningModeChanger
    {
        /// <summary>
        /// Running mode state by the last event.
        /// </summary>
        ITask<ITaskResult> RunningTask { get; }

        /// <summary>
        /// Execute connect devices task or search devices task or return offiline task.
        /// </summary>
        /// <param name="runningMode">Running mode to change to</param>
        /// <returns>Task status</returns>
        ITask<ITaskResult> Execute(RunningMode runningMode);

        /// <summary>
        /// Execute off line task without news.
        /// </summary>
        ITask<ITaskResult> ExecuteOfflineTaskWithoutNews();

        /// <summary>
        /// Notifies that a connect devices task has started.
        /// </summary>
        event EventHandler<GenericEventArgs<ITask<ITaskResult>>> ConnectDevicesTaskStarted;

        /// <summary>
        /// Notifies that a search devices task has started.
        /// </summary>
        event EventHandler<GenericEventArgs<ITask<ITaskResult>>> SearchDevicesTaskStarted;

        /// <summary>
        /// Running mode is Changed to online.
        /// </summary>
        event EventHandler<GenericEventArgs<ITask<ITaskResult>>> ChangeRunningModeToOnlineTaskFinished;
    }

    /// <summary>
    /// Enumerates the states of running mode.
    /// </summary>
    public enum RunningModeState
    {
        /// <summary>
        /// Offline
        /// </summary>
        Offline,

        /// <summary>
        /// Online
        /// </summary>
        Online,

        /// <summary>
        /// Changing offline to online
        /// </summary>
        ChangingOfflineToOnline,

        /// <summary>
        /// Changing online to offline
        /// </summary>
        ChangingOnlineToOffline,
    }

    /// <summary>
    /// Enumerates running mode.
    /// </summary>
    public enum RunningMode
    {
        /// <summary>
        /// Offline
        /// </summary>
        Offline,

        /// <summary>
        /// Online
        /// </summary>
        Online,

        /// <summary>
        /// Internal
        /// </summary>
        InternalOnline,

        /// <summary>
        /// Force offline
        /// </summary>
        ForceOffline,
    }
}
