/*
 * Selects one transmitter from a receiver channel's pairing list and waits for the pairing to
 * settle, running as background work. The run sends a select command, waits for the channel's RM
 * setting to turn on, then reads the group/channel-to-transmitter status and maps it to a result
 * code and an extra code. All waits share one 30-second limit measured from the start. Dead and
 * aborted checks, made under the task lock, can end the run early with Error or Aborted.
 */
namespace Sony.WirelessStudio.Models.Tasks
{
    using log4net;

    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Models.Utilities;
    using System;
    using System.Reflection;
    using System.Threading;

    internal class PairingTask : PairingTaskBase
    {
        public PairingTask(int pairingListIndex, string transmitterName, IReceiverChannelStatus receiverChannelStatus, IReceiverCommand receiverCommand)
            : base(pairingListIndex, transmitterName)
        {
            if (receiverChannelStatus == null)
            {
                throw new ArgumentNullException("receiverChannelStatus");
            }

            if (receiverCommand == null)
            {
                throw new ArgumentNullException("receiverCommand");
            }

            this.ReceiverChannelStatus = receiverChannelStatus;
            this.ReceiverCommand = receiverCommand;
        }

        private IReceiverChannelStatus ReceiverChannelStatus
        {
            get;
        }

        private IReceiverCommand ReceiverCommand
        {
            get;
        }

        private TimeSpan TimeoutSpan
        {
            get; set;
        }

        protected override void ProcessInBackground()
        {
            // The start time is taken here, so the 30-second limit covers the select command, the
            // RM wait and the status read.
            this.ProcessInBackground(this.PairingListIndex, this.TransmitterName, new TimeSpan(0, 0, 30), DateTime.Now);
        }

        private void ProcessInBackground(int pairingListIndex, string transmitterName, TimeSpan timeoutSpan, DateTime startTime)
        {
            lock (this)
            {
                if (this.CheckDeadAndAborted())
                {
                    return;
                }

                this.UpdateStatus(PairingStatus.Pairing);
            }

            // The command takes a one-based position, so list index 0 is sent as 1 and index 2 as
            // 3. In the default unchecked context, index 255 wraps to 0.
            var convertedIndex = (byte)(pairingListIndex + 1);
            if (!this.ReceiverCommand.PAIRING_SELECT(this.ReceiverChannelStatus.ChannelIndex, convertedIndex, transmitterName))
            {
                this.Result.Code = PairingResultCode.Error;
                return;
            }

            // The select command alone can use up the limit, so the time is checked before waiting
            // for RM.
            if (IsTimedOut(timeoutSpan, startTime))
            {
                this.Result.Code = PairingResultCode.Error;
                return;
            }

            lock (this)
            {
                this.UpdateStatus(PairingStatus.Pairing);
            }

            // When this returns false, WaitForRMSettingOn has already set Result.Code: Error for a
            // timeout or a dead task, and Aborted for an abort.
            if (!this.WaitForRMSettingOn(timeoutSpan, startTime))
            {
                return;
            }

            lock (this)
            {
                if (this.CheckDeadAndAborted())
                {
                    return;
                }
            }

            var gpChToTXStatusInfo = this.ReceiverCommand.get_GP_CH_TO_TX_STATUS(this.ReceiverChannelStatus.ChannelIndex);

            // A missing status reading sets Error and leaves ExtraCode as it was after the reset
            // in OnStarting.
            if (!gpChToTXStatusInfo.HasValue)
            {
                this.Result.Code = PairingResultCode.Error;
                return;
            }

            // For example, Idle with BandUnmatch gives ExtraCode BandUnmatch and Code Complete.
            // Idle with an unlisted result gives GpChStatusStrange and Code Error.
            this.Result.ExtraCode = DecideExtraCode(gpChToTXStatusInfo.Value);
            this.Result.Code = DecideFinalResultCode(this.Result.ExtraCode);
        }

        /// <summary>
        /// Polls the RM setting once a second. The setting is read before the abort and time
        /// checks, so a setting that is already On counts as success even if an abort or the limit
        /// has just been reached.
        /// </summary>
        private bool WaitForRMSettingOn(TimeSpan timeoutSpan, DateTime startTime)
        {
            while (true)
            {
                if (this.ReceiverChannelStatus.RmStatus.Setting == RMSetting.On)
                {
                    return true;
                }

                lock (this)
                {
                    if (this.CheckDeadAndAborted())
                    {
                        return false;
                    }
                }

                if (IsTimedOut(timeoutSpan, startTime))
                {
                    this.Result.Code = PairingResultCode.Error;
                    return false;
                }

                Thread.Sleep(1000);
            }
        }

        /// <summary>
        /// A dead task takes priority over an abort: if both flags are set, the code is Error, not
        /// Aborted. Every call in this class is made while holding the task lock.
        /// </summary>
        private bool CheckDeadAndAborted()
        {
            if (this.IsDead)
            {
                this.Result.Code = PairingResultCode.Error;
                return true;
            }

            if (this.IsAborted)
            {
                this.Result.Code = PairingResultCode.Aborted;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only an Idle transmitter reports a match result. Running counts as no problem, and any
        /// other status or unlisted result becomes GpChStatusStrange.
        /// </summary>
        private static PairingResultExtraCode DecideExtraCode(GpChToTXStatusInfo gpchToTXStatusInfo)
        {
            switch (gpchToTXStatusInfo.Status)
            {
                case TXStatus.Idle:
                    switch (gpchToTXStatusInfo.Result)
                    {
                        case GpChToTXResult.Complete:
                            return PairingResultExtraCode.None;
                        case GpChToTXResult.BandUnmatch:
                            return PairingResultExtraCode.BandUnmatch;
                        case GpChToTXResult.GpUnmatch:
                            return PairingResultExtraCode.GroupUnmatch;
                        case GpChToTXResult.ChUnmatch:
                            return PairingResultExtraCode.ChannelUnmatch;
                        default:
                            return PairingResultExtraCode.GpChStatusStrange;
                    }
                case TXStatus.Running:
                    return PairingResultExtraCode.None;
                default:
                    return PairingResultExtraCode.GpChStatusStrange;
            }
        }

        /// <summary>
        /// Only GpChStatusStrange fails; None, the mismatch codes and any unlisted value succeed.
        /// </summary>
        private static PairingResultCode DecideFinalResultCode(PairingResultExtraCode extraCode)
        {
            switch (extraCode)
            {
                case PairingResultExtraCode.GpChStatusStrange:
                    return PairingResultCode.Error;
                case PairingResultExtraCode.None:
                case PairingResultExtraCode.BandUnmatch:
                case PairingResultExtraCode.GroupUnmatch:
                case PairingResultExtraCode.ChannelUnmatch:
                default:
                    return PairingResultCode.Complete;
            }
        }

        /// <summary>
        /// The comparison is strict, so an elapsed time of exactly the span does not yet count as
        /// timed out.
        /// </summary>
        private static bool IsTimedOut(TimeSpan timeoutSpan, DateTime startTime)
        {
            return (DateTime.Now - startTime) > timeoutSpan;
        }

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
