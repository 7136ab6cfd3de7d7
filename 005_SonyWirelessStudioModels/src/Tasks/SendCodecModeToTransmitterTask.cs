/*
 * Asks a receiver to push its codec mode to the transmitter on one channel, then polls until the
 * transfer is idle and maps the outcome to a task result. The command is sent up to five times
 * until acknowledged, and the status is then read up to six times until it reports Idle. A failed
 * command or status read gives ConnectionError, no acknowledgement gives RMDisconnect, a status
 * that never reaches Idle gives Timeout, and aborts are checked between steps.
 */
using System;
using System.Reflection;
using System.Threading;
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Tasks
{
    internal class SendCodecModeToTransmitterTask : AbortableTaskBase<ITaskResult>
    {
        public SendCodecModeToTransmitterTask(IReceiverCommand receiverCommand, int receiverChannelIndex)
        {
            if (receiverCommand == null)
            {
                throw new ArgumentNullException(nameof(receiverCommand));
            }

            ReceiverCommand = receiverCommand;
            ReceiverChannelIndex = receiverChannelIndex;
        }

        private IReceiverCommand ReceiverCommand { get; }
        private int ReceiverChannelIndex { get; }

        protected override ITaskResult Process(bool async)
        {
            Log.InfoFormat($"Enter: Channel={ReceiverChannelIndex}");

            var ack = false;
            // Each unacknowledged try sleeps 300 ms, including the fifth, so about 1.5 s passes
            // before RMDisconnect is returned.
            for (var i = 0; i < 5; i++)
            {
                var response = false;
                if (!ReceiverCommand.SEND_CODEC_MODE_TO_TX(ReceiverChannelIndex, ref response))
                {
                    Log.ErrorFormat("SEND_GP_CH_TO_TX failed");
                    return TaskResultConstants.ConnectionError;
                }
                if (response)
                {
                    ack = true;
                    break;
                }
                if (IsAborted)
                {
                    return TaskResultConstants.Aborted;
                }
                Thread.Sleep(300);
            }
            if (!ack)
            {
                Log.ErrorFormat($"RMDissconnect");
                return TaskResultUtility.Create(TXCommonError.Code.RMDisconnect);
            }
            if (IsAborted)
            {
                return TaskResultConstants.Aborted;
            }

            CodecModeToTXStatusInfo? state = null;
            // Each non-idle read is followed by a one-second sleep and then an abort check, so six
            // non-idle reads take about six seconds before Timeout.
            for (var i = 0; i < 6; i++)
            {
                state = ReceiverCommand.get_CODEC_MODE_TO_TX_STATUS(ReceiverChannelIndex);
                if (!state.HasValue)
                {
                    Log.ErrorFormat("CODEC_MODE_TO_TX_STATUS failed");
                    return TaskResultConstants.ConnectionError;
                }
                if (state.Value.Status == TXStatus.Idle)
                {
                    break;
                }
                Thread.Sleep(1000);
                if (IsAborted)
                {
                    return TaskResultConstants.Aborted;
                }
            }
            if ((!state.HasValue) || (state.Value.Status != TXStatus.Idle))
            {
                Log.ErrorFormat("Timeout");
                return TaskResultUtility.Create(CommonError.Code.Timeout);
            }
            // A completed transfer with an RMDissconnect result is reported as link lost, not as timeout.
            if (state.Value.Result == CodecModeToTXResult.RMDissconnect)
            {
                Log.ErrorFormat($"RMDissconnect");
                return TaskResultUtility.Create(TXCommonError.Code.RMDisconnect);
            }
            return TaskResultUtility.Create(TaskResultCode.Complete);
        }

        private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }
}
