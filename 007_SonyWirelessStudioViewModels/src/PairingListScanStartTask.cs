using System;
using System.ComponentModel;
using System.Linq;
using GalaSoft.MvvmLight;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Toolkit;

namespace Sony.WirelessStudio.ViewModels
{
    /// <summary>
    /// The start of a pairing list scan as a task for the progress window: it runs until the scan lists a first
    /// transmitter, the scan ends, or the user aborts the wait (the scan itself goes on; the wizard stops it).
    /// </summary>
    public class PairingListScanStartTask : ITask, IAbortable, ICleanup
    {
        private readonly object syncRoot = new object();

        private bool isRunning = true;

        public PairingListScanStartTask(IPairingListScanTask scanTask)
        {
            this.ScanTask = scanTask ?? throw new ArgumentNullException(nameof(scanTask));
            PropertyChangedEventHelper.Observe(this.ScanTask, this.ScanTask_PropertyChanged);
            this.ScanTask.Finished += this.ScanTask_Finished;

            // The scan may already have listed a transmitter or ended before this task was made.
            this.FinishIf(!this.ScanTask.IsRunning || this.ScanTask.PairableTransmitterNames.Any());
        }

        public event EventHandler Finished;

        public bool IsRunning
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.isRunning;
                }
            }
        }

        public bool IsAborted { get; private set; }

        private IPairingListScanTask ScanTask { get; }

        public void Abort()
        {
            this.IsAborted = true;
            this.FinishIf(true);
        }

        public void Cleanup()
        {
            PropertyChangedEventHelper.Unobserve(this.ScanTask, this.ScanTask_PropertyChanged);
            this.ScanTask.Finished -= this.ScanTask_Finished;
        }

        private void ScanTask_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "PairableTransmitterNames")
            {
                this.FinishIf(this.ScanTask.PairableTransmitterNames.Any());
            }
        }

        private void ScanTask_Finished(object sender, EventArgs e)
        {
            this.FinishIf(true);
        }

        /// <summary>
        /// Ends the task once, when the condition holds.
        /// </summary>
        private void FinishIf(bool condition)
        {
            lock (this.syncRoot)
            {
                if (!condition || !this.isRunning)
                {
                    return;
                }

                this.isRunning = false;
            }

            this.Finished?.Invoke(this, EventArgs.Empty);
        }
    }
}
