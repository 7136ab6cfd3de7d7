/*
 * Changes the codec mode of one receiver channel on a connected receiver and, if the constructor
 * flag asks for it, passes the new mode on to the transmitter. Process sends the command, then
 * waits until the polled channel status shows the new mode. Only after that does it start the
 * transmitter transfer and poll its status until it is idle. Abort is checked between steps, and
 * each failure maps to its own result: undefined error, timeout or RMDisconnect.
 */
using System.Threading;
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class ChangeCodecModeOnlineTask : ChangeReceiverChannelPropertyTaskBase<ITaskResult>
    {
        private static readonly log4net.ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

        #region Constructors
        public ChangeCodecModeOnlineTask(IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus, CodecMode value, bool shouldSendDataToTX)
            : base(receiverCommand, receiverStatus, receiverChannelStatus, true)
        {
            this.Value = value;
            this.ShouldSendDataToTX = shouldSendDataToTX;
        }
        #endregion

        #region Properties
        private CodecMode Value { get; }

        private bool ShouldSendDataToTX { get; }
        #endregion

        #region Methods
        protected override ITaskResult Process(bool async)
        {
            // A failed send is only logged; the outcome is decided by whether the channel status
            // later reflects the value.
            if (!this.ReceiverCommand.CODEC_MODE(this.ReceiverChannelIndex, this.Value))
            {
                Log.WarnFormat("CODEC_MODE error: Channel={0}, Value={1}", this.ReceiverChannelIndex, this.Value);
            }

            if (this.IsAborted)
            {
                return TaskResultUtility.Create(TaskResultCode.Aborted);
            }

            if (!CheckCodecModeIsReflected())
            {
                return TaskResultUtility.CreateWithUndefinedError();
            }

            return this.ShouldSendDataToTX ? ProcessSendDataToTX() : TaskResultUtility.Create(TaskResultCode.Complete);
        }

        private ITaskResult ProcessSendDataToTX()
        {
            Log.InfoFormat("Enter: Channel={0}", this.ReceiverChannelIndex);

            // A failure when sending the transfer command is reported as RMDisconnect, the same
            // code used when the status reports a disconnect.
            if (!this.ReceiverCommand.SEND_CODEC_MODE_TO_TX(this.ReceiverChannelIndex))
            {
                Log.ErrorFormat("RMDisconnect (SEND_CODEC_MODE_TO_TX failed)");
                return TaskResultUtility.Create(TXCommonError.Code.RMDisconnect);
            }

            CodecModeToTXStatusInfo? info = null;

            // Polls up to six times with a one-second pause after each busy status, so about six
            // seconds at most. A missing status is logged and retried at once, without the pause.
            for (int i = 0; i < 6; i++)
            {
                if (this.IsAborted)
                {
                    return TaskResultUtility.Create(TaskResultCode.Aborted);
                }

                info = this.ReceiverCommand.get_CODEC_MODE_TO_TX_STATUS(this.ReceiverChannelStatus.ChannelIndex);
                if (!info.HasValue)
                {
                    Log.WarnFormat("CODEC_MODE_TO_TX_STATUS error: Channel={0}", this.ReceiverChannelIndex);
                    continue;
                }

                if (info.Value.Status == TXStatus.Idle)
                {
                    break;
                }

                Thread.Sleep(1000);
            }

            // Leaving the loop without an idle status is reported as a timeout, whether the status
            // stayed busy or was never returned.
            if (!info.HasValue || info.Value.Status != TXStatus.Idle)
            {
                Log.ErrorFormat("Timeout");
                return TaskResultUtility.Create(CommonError.Code.Timeout);
            }

            // Idle alone does not mean success: the status result is checked for the disconnect
            // case, and any other result counts as complete.
            if (info.Value.Result == CodecModeToTXResult.RMDissconnect)
            {
                Log.ErrorFormat("RMDissconnect");
                return TaskResultUtility.Create(TXCommonError.Code.RMDisconnect);
            }

            return TaskResultUtility.Create(TaskResultCode.Complete);
        }

        private bool CheckCodecModeIsReflected()
        {
            // Compares the receiver's reported codec mode with the requested value, using the
            // shared device-status timeout and interval; an abort ends the wait early.
            var result = TaskUtility.WaitUntilDone(() => this.ReceiverChannelStatus.RxStatus.CodecMode == this.Value, () => this.IsAborted, DeviceStatusWait.TimeoutInMilliSec, DeviceStatusWait.IntervalInMilliSec);
            switch (result)
            {
                case WaitResult.Done:
                    return true;

                // Timeout and abort both return false, so an abort during this wait reaches
                // Process as an undefined error rather than Aborted.
                case WaitResult.Timeout:
                case WaitResult.Aborted:
                default:
                    return false;
            }
        }
        #endregion
    }
}
