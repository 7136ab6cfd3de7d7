/*
 * Base for pairing tasks: it keeps the list index, transmitter name, status and result, and
 * exposes status and result to other threads under a lock on the task object. OnStarting resets
 * status and result before a run, background code moves the status on through UpdateStatus, and
 * OnFinishedInBackground marks it Finished. Abort only sets a flag, which the background work must
 * poll.
 */
namespace Sony.WirelessStudio.Models.Tasks
{
    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Models.Tasks.Utilities;

    using System;

    internal abstract class PairingTaskBase : BackgroundTaskBase, IPairingTaskInternal
    {
        public PairingTaskBase(int pairingListIndex, string transmitterName)
        {
            if (transmitterName == null)
            {
                throw new ArgumentNullException("transmitterName");
            }

            this.PairingListIndex = pairingListIndex;
            this.TransmitterName = transmitterName;

            this.Status = PairingStatus.NotStarted;
            this.Result = new PairingResult();
            this.IsRunning = false;
            this.IsAborted = false;
            this.IsDead = false;
        }

        protected int PairingListIndex
        {
            get;
        }

        protected string TransmitterName
        {
            get;
        }

        protected PairingStatus Status { get; set; }

        protected PairingResult Result { get; }

        protected bool IsAborted
        {
            get;
            set;
        }

        PairingStatus IPairingTask.Status
        {
            get
            {
                lock (this)
                {
                    return this.Status;
                }
            }
        }

        IPairingResult IPairingTask.Result
        {
            get
            {
                lock (this)
                {
                    return this.Result;
                }
            }
        }

        public void Abort()
        {
            lock (this)
            {
                this.IsAborted = true;
            }
        }

        /// <summary>
        /// The Status notification is raised only when the value changes, so repeating the same
        /// status sends no second notification.
        /// </summary>
        protected void UpdateStatus(PairingStatus status)
        {
            var changed = this.Status != status;
            this.Status = status;

            if (changed)
            {
                this.RaisePropertyChangedInForeground("Status");
            }
        }

        /// <summary>
        /// Clears what a previous run left behind, so a restarted task reports NotStarted and a
        /// fresh result until the background work updates them.
        /// </summary>
        protected override void OnStarting()
        {
            base.OnStarting();

            lock (this)
            {
                this.Status = PairingStatus.NotStarted;
                this.Result.Reset();
            }
        }

        /// <summary>
        /// Finished is assigned directly rather than through UpdateStatus, so no Status change
        /// notification is raised for it.
        /// </summary>
        protected override void OnFinishedInBackground()
        {
            base.OnFinishedInBackground();

            lock (this)
            {
                this.Status = PairingStatus.Finished;
            }
        }
    }
}
