namespace Sony.WirelessStudio.Models
{
    using System;
    using Sony.WirelessStudio.Models.Tasks;
    using Sony.WirelessStudio.Models.Utilities;
    using Sony.WirelessStudio.ModelInterfaces;

    /// <summary>
    /// SpectrumChannelScanManager class
    /// </summary>
    internal class SpectrumChannelScanManager : ObservableObject, ISpectrumChannelScanManager
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the SpectrumChannelScanManager class
        /// </summary>
        public SpectrumChannelScanManager()
        {
            // The container holds at most one running scan task at a time.
            this.TaskContainer = new TaskContainer<ITask<ITaskResult>>();
        }
        #endregion

        #region Private Properties

        /// <summary>
        /// Gets TaskContainer
        /// </summary>
        private TaskContainer<ModelInterfaces.ITask<ModelInterfaces.ITaskResult>> TaskContainer { get; }

        #endregion

        #region ISpectrumScanManager Members

        /// <summary>
        /// Gets the currently running SpectrumChannelScan task
        /// </summary>
        public ITask<ITaskResult> RunningTask
        {
            get
            {
                lock (this)
                {
                    return this.TaskContainer.RunningTask;
                }
            }
        }

        /// <summary>
        /// Gets a value whether the SpectrumChannelScan is executing or not
        /// </summary>
        public bool IsExecuting
        {
            get
            {
                lock (this)
                {
                    if (this.TaskContainer.RunningTask == null)
                    {
                        return false;
                    }

                    return this.TaskContainer.RunningTask.IsRunning;
                }
            }
        }

        /// <summary>
        /// Starts spectrum scan of analyzer
        /// </summary>
        /// <param name="scanParameter">SpectrumScanParameter</param>
        /// <param name="shouldSleepTransmitterWhileScanning">Whether transmitter should sleep while scanning or not</param>
        /// <returns>A task which returns result when spectrum scan completed</returns>
        public IAbortableTask<ITaskResult> Execute(ISpectrumScanParameter scanParameter, bool shouldSleepTransmitterWhileScanning)
        {
            if (scanParameter == null)
            {
                throw new ArgumentNullException("scanParameter");
            }

            // Wait until currently running task (if any) is done
            this.TaskContainer.WaitUntilRunningTaskDone();

            MultipleSpectrumChannelScanTask task = null;

            lock (this)
            {
                // Another caller may have started a task between the wait and taking the lock;
                // that case is reported as an error rather than waiting again.
                if (this.TaskContainer.RunningTask != null)
                {
                    // Error : Another task exists.
                    throw new InvalidOperationException("RunningTask exists");
                }

                var newTask = new MultipleSpectrumChannelScanTask(scanParameter, shouldSleepTransmitterWhileScanning);
                this.TaskContainer.ExecuteTask(() =>
                {
                    // The scan is started without waiting; the task object is returned at once so
                    // the caller can watch or abort it.
                    newTask.ExecuteAsync();
                    return newTask;
                });

                // Subscribed once per started task and removed in the handler, so each released
                // task produces exactly one status notice.
                this.TaskContainer.RunningTaskReleased += this.TaskContainer_RunningTaskReleased;

                task = newTask;
            }

            // Notify CPAScan status when task started succeeded.
            if (task != null)
            {
                RaisePropertyChanged("RunningTask");
            }

            return task;
        }

        /// <summary>
        /// Request to abort SpectrumChannelScanTask execution
        /// </summary>
        public void Abort()
        {
            lock (this)
            {
                if (this.TaskContainer.RunningTask != null)
                {
                    var iscanTask = this.TaskContainer.RunningTask as MultipleSpectrumChannelScanTask;
                    if (iscanTask != null && iscanTask.IsRunning)
                    {
                        iscanTask.Abort();
                        // This wait runs while holding the lock, so any other code needing the
                        // same lock blocks until the task is released.
                        this.TaskContainer.WaitUntilRunningTaskDone();
                    }
                }
            }
        }
        #endregion

        private void TaskContainer_RunningTaskReleased(object sender, EventArgs e)
        {
            lock (this)
            {
                // Only the unsubscribe needs the lock; the notice below is raised outside it so
                // listeners that read RunningTask do not contend with it.
                this.TaskContainer.RunningTaskReleased -= this.TaskContainer_RunningTaskReleased;
            }

            // Notify CPAScan status when task is completed.
            RaisePropertyChanged("RunningTask");
        }
    }
}
