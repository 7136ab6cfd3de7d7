/*
 * Runs a subclass's ProcessInBackground on a task queued with Task.Factory.StartNew, and shares
 * its run state through flags guarded by a lock on the instance itself. Start sets IsRunning and
 * ShouldContinue, calls OnStarting on the caller's thread, then queues the work. After the work
 * ends, the background task clears IsRunning, calls OnFinishedInBackground and posts the Finished
 * event to the dispatcher. Stop and Cleanup only clear ShouldContinue, so the work has to read
 * that flag to end early, and Stop then waits for IsRunning to drop.
 */
using System;
using System.Threading.Tasks;

using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Threading;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.Models.Tasks
{
    /// <summary>
    /// BackgroundTaskBase
    /// </summary>
    internal abstract class BackgroundTaskBase : ObservableObject, ITask, ICleanup
    {
        private static readonly log4net.ILog Log = Models.Utilities.LogUtility.GetLogger(typeof(BackgroundTaskBase));

        #region Initialization

        public BackgroundTaskBase()
        {
            this.IsDead = false;
            this.IsRunning = false;
        }

        #endregion
        #region Properties

        protected bool IsRunning { get; set; }

        /// <summary>
        /// This is the only stop signal the running work gets. Nothing here interrupts
        /// ProcessInBackground.
        /// </summary>
        protected bool ShouldContinue { get; set; }

        protected bool IsDead { get; set; }

        #endregion
        #region ICleanup

        /// <summary>
        /// Cleanup
        /// </summary>
        public void Cleanup()
        {
            // OnDead runs while this lock is held, so an override must not wait on another thread
            // that needs the same lock.
            lock (this)
            {
                this.IsDead = true;
                this.ShouldContinue = false;

                OnDead();
            }
        }

        #endregion
        #region ITask

        bool ITask.IsRunning
        {
            get
            {
                lock (this)
                {
                    return this.IsRunning;
                }
            }
        }

        /// <summary>
        ///  event
        /// </summary>
        public event EventHandler Finished;

        /// <summary>
        /// Start
        /// </summary>
        public void Start()
        {

            // Testing and setting IsRunning under one lock means two overlapping Start calls
            // launch only one run. A call made while a run is active does nothing.
            lock (this)
            {
                if (this.IsRunning)
                {
                    return;
                }
                this.IsRunning = true;
                this.ShouldContinue = true;
            }

            // Runs on the calling thread after IsRunning is set and before the work is queued.
            OnStarting();

            var action = new Action(() =>
            {
                // IsRunning is cleared before OnFinishedInBackground and the Finished event, so
                // Stop may return before those have run. An exception from the work is logged and
                // the task still finishes.
                try
                {
                    ProcessInBackground();
                }
                catch (Exception ex)
                {
                    Log.Fatal(ex);
                }
                lock (this)
                {
                    this.IsRunning = false;
                }

                OnFinishedInBackground();
                // DispatcherHelper.RunAsync queues Finished on the UI dispatcher, so handlers run
                // later than OnFinishedInBackground and on a different thread.
                InvokeActionInForeground(new Action(() =>
                {
                    RaiseFinished();
                }));
            });
            // Start returns right after queuing the work and does not wait for it.
            Task.Factory.StartNew(action);
        }

        /// <summary>
        /// Stop
        /// </summary>
        public void Stop()
        {
            lock (this)
            {
                this.ShouldContinue = false;
            }

            // Blocks the calling thread until the background work returns. If nothing is running,
            // it returns at once.
            while (this.IsRunning)
            {
                //NOP
            }
        }

        #endregion
        #region Events

        protected void RaiseFinished()
        {
            if (this.Finished != null)
            {
                this.Finished(this, EventArgs.Empty);
            }
        }

        #endregion
        #region Utilities

        protected void InvokeActionInForeground(Action action)
        {
            DispatcherHelper.RunAsync(() =>
            {
                action.Invoke();
            });
        }
        /// <summary>
        /// Queues PropertyChanged on the dispatcher, so bound views are notified on the UI thread.
        /// </summary>
        protected void RaisePropertyChangedInForeground(string propertyName)
        {
            this.InvokeActionInForeground(new Action(() =>
            {
                RaisePropertyChanged(propertyName);
            }));
        }
        #endregion
        #region Virtuals

        protected abstract void ProcessInBackground();
        protected virtual void OnStarting()
        {
        }
        protected virtual void OnFinishedInBackground()
        {
        }
        protected virtual void OnDead()
        {
        }

        #endregion
    }
}
