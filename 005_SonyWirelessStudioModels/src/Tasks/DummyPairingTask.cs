/*
 * Runs a timed pairing sequence in the background: it sets the status to GettingInformation, waits
 * three seconds, sets Pairing, waits three more seconds, then sets the result to Complete. Before
 * each status change and after the last wait, it checks the dead and aborted flags under a lock on
 * this object and stops early with Error or Aborted.
 */
using System;
using System.Threading;

using Sony.WirelessStudio.Toolkit;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Tasks
{
    /// <summary>
    /// Dummy pairing.
    /// </summary>
    internal class DummyPairingTask : PairingTaskBase
    {
        #region Constructor & dispose

        /// <summary>
        /// Initializes a new instance of the <see cref="DummyPairingTask"/> class.
        /// </summary>
        /// <param name="pairingListIndex">Index into EngineManager() PairingList.</param>
        /// <param name="transmitterName">Transmitter Name.</param>
        public DummyPairingTask(int pairingListIndex, string transmitterName)
            : base(pairingListIndex, transmitterName)
        {
        }

        #endregion

        /// <summary>
        /// Process pairing in background.
        /// </summary>
        protected override void ProcessInBackground()
        {
            this.ProcessInBackground(this.PairingListIndex, this.TransmitterName);
        }

        private void ProcessInBackground(int index, string transmitterName)
        {
            lock (this)
            {
                // Dead is checked before Aborted, so a task that is both reports Error.
                if (this.IsDead == true)
                {
                    this.Result.Code = PairingResultCode.Error;
                    return;
                }
                if (this.IsAborted == true)
                {
                    this.Result.Code = PairingResultCode.Aborted;
                    return;
                }

                this.UpdateStatus(PairingStatus.GettingInformation);
            }

            // prepare pairing
            Thread.Sleep(3000);

            // The lock is released during each three-second sleep, so other code that locks this
            // object is not held up. The flags are read again here because they may have changed
            // while sleeping.
            lock (this)
            {
                if (this.IsDead == true)
                {
                    this.Result.Code = PairingResultCode.Error;
                    return;
                }
                if (this.IsAborted == true)
                {
                    this.Result.Code = PairingResultCode.Aborted;
                    return;
                }

                this.UpdateStatus(PairingStatus.Pairing);
            }

            // pairing
            Thread.Sleep(3000);

            // This last check means an abort during the final wait still ends with Aborted instead
            // of Complete.
            lock (this)
            {
                if (this.IsDead == true)
                {
                    this.Result.Code = PairingResultCode.Error;
                    return;
                }
                if (this.IsAborted == true)
                {
                    this.Result.Code = PairingResultCode.Aborted;
                    return;
                }
            }

            // This line is reached only when both flags were clear at the last check.
            this.Result.Code = PairingResultCode.Complete;
        }
    }
}
