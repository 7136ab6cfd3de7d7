/*
 * Runs pairing on the receiver's current channel. InitializePairing switches RF remote on.
 * FinalizePairing switches it off, waits for the pairing task, cleans it up and drops it, then
 * stops the list scan. Both methods hold the instance lock, and the real scan and pairing tasks
 * get the channel status and receiver command.
 */
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.DeviceOperations
{
    internal class PairingOperation : PairingOperationBase
    {
        public PairingOperation(
            IConfiguration configuration,
            IReceiverStatus receiverStatus,
            IReceiverCommand receiverCommand,
            IReceiverChannelStatus receiverChannelStatus)
            : base(configuration, receiverStatus, receiverCommand, receiverChannelStatus)
        {
        }

        public override Result<IError> InitializePairing()
        {
            lock (this)
            {
                // PairingInitialized is set only after RF_REMOTE succeeds, so a failed command
                // leaves the flag unchanged and returns ConnectionError.
                if (!ReceiverCommand.RF_REMOTE(ReceiverChannelStatus.ChannelIndex, RMSetting.On))
                {
                    return new Result<IError>(ErrorConstants.ConnectionError);
                }

                PairingInitialized = true;
                return ResultConstants.NonError;
            }
        }

        public override Result<IError> FinalizePairing()
        {
            lock (this)
            {
                // The flag is cleared first, so the operation is no longer marked initialized even
                // when the off command fails.
                PairingInitialized = false;
                Result<IError> result = ResultConstants.NonError;

                if (ShouldSendRFRemoteOffWhenFinilizing(PairingTask)
                    && !ReceiverCommand.RF_REMOTE(ReceiverChannelStatus.ChannelIndex, RMSetting.Off))
                {
                    result = new Result<IError>(ErrorConstants.ConnectionError);
                }

                // The task is waited on before cleanup so it is not cleaned up while still
                // running. Any off-command error is still returned after this teardown.
                PairingTask?.WaitUntilDone();

                CleanupUtility.Cleanup(PairingTask);
                PairingTask = null;
                StopPairingListScan();
                return result;
            }
        }

        protected override IPairingListScanTaskInternal CreatePairingListScanTask()
        {
            return new PairingListScanTask(ReceiverChannelStatus, ReceiverCommand);
        }

        protected override IPairingTaskInternal CreatePairingTask(int pairingListIndex, string transmitterName)
        {
            return new PairingTask(pairingListIndex, transmitterName, ReceiverChannelStatus, ReceiverCommand);
        }

        private static bool ShouldSendRFRemoteOffWhenFinilizing(IPairingTask pairingTask)
        {
            if (pairingTask == null)
            {
                return true;
            }

            IPairingResult pairingResult = pairingTask.Result;
            if (pairingResult == null)
            {
                return true;
            }

            // Only a task whose result is NotFinished skips the off command. A missing task, a
            // missing result or any other code sends it.
            if (pairingResult.Code == PairingResultCode.NotFinished)
            {
                return false;
            }

            return true;
        }
    }
}
