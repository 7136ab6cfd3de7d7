/*
 * Asks a receiver to send its group and channel settings to the transmitter, then polls until the
 * transfer settles and maps the outcome to a task result. The send command is retried up to five
 * times, 300 ms apart, until the receiver accepts it. The status is then read up to six times, one
 * second apart, until it reports Idle. A failed command or status read is a connection error, and
 * an abort is honoured between attempts.
 */
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using System;
using System.Reflection;
using System.Threading;
namespace Sony.WirelessStudio.Models.Tasks
{
    class SendGroupAndChannelToTransmitterTask : AbortableTaskBase<ITaskResult> {
		static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Both collaborators are required; the channel index is read from the status object each
		/// time it is used.
		/// </summary>
		public SendGroupAndChannelToTransmitterTask(IReceiverCommand receiverCommand, IReceiverChannelStatus receiverChannelStatus)
		{
			if (receiverCommand == null)
			{
				throw new ArgumentNullException("receiverCommand");
			}
			if (receiverChannelStatus == null)
			{
				throw new ArgumentNullException("receiverChannelStatus");
			}
			ReceiverCommand = receiverCommand;
			ReceiverChannelStatus = receiverChannelStatus;
		}

		private IReceiverCommand ReceiverCommand { get; set; }
		private IReceiverChannelStatus ReceiverChannelStatus { get; set; }
		private int ReceiverChannelIndex
		{
			get
			{
				return ReceiverChannelStatus.ChannelIndex;
			}
		}

		protected override ITaskResult Process(bool async)
		{
			Log.InfoFormat("Enter: Channel={0}", ReceiverChannelIndex);

			var switchChannelResult = false;
			// A false call result ends the task at once with ConnectionError, while a false res
			// only means not yet accepted and is retried. Five refusals take about 1.5 s of
			// sleeping, since a sleep also follows the last attempt.
			for (int i = 0; i < 5; ++i) // maximum number of retries
            {
				var res = false;
				var result = ReceiverCommand.SEND_GP_CH_TO_TX(ReceiverChannelIndex, ref res);
				if (!result)
				{
                    Log.ErrorFormat("SEND_GP_CH_TO_TX failed");
					return TaskResultConstants.ConnectionError;
				}

                if (res)
                {
					switchChannelResult = true;
                    break;
                }

                if (IsAborted)
                {
                    return TaskResultConstants.Aborted;
                }
				Thread.Sleep(300);
			}
            // Reaching this point means five refusals, which are reported as an RMDisconnect
            // error.
            if (!switchChannelResult)
            {
				Log.ErrorFormat("RMDissconnect");
				return TaskResultUtility.Create(TXCommonError.Code.RMDisconnect);
			}
			if (IsAborted)
            {
                return TaskResultConstants.Aborted;
            }

			GpChToTXStatusInfo? statusInfo = null;
			// Six reads with a one-second sleep after each non-Idle one give about six seconds
			// before the timeout below.
			for (var i = 0; i < 6; i++)
			{
				var statusInfo2 = ReceiverCommand.get_GP_CH_TO_TX_STATUS(ReceiverChannelStatus.ChannelIndex);
				if (statusInfo2 == null)
				{
					Log.ErrorFormat("GP_CH_TO_TX_STATUS failed");
					return TaskResultConstants.ConnectionError;
				}
				statusInfo = statusInfo2;
                if (statusInfo.Value.Status == TXStatus.Idle) break;

                Thread.Sleep(1000);	// wait 1 sec

                if (IsAborted)
                {
                    return TaskResultConstants.Aborted;
                }
			}

            // Only Idle counts as finished; any other last status is reported as
            // a timeout.
            if (statusInfo == null || statusInfo.Value.Status != TXStatus.Idle)
            {
				Log.ErrorFormat("Timeout");
				return TaskResultUtility.Create(CommonError.Code.Timeout);
            }
			return CreateTaskResultForSendingDataToTX(statusInfo.Value);
		}

		/// <summary>
		/// The Result field is read only after the status reached Idle; unknown
		/// values become an undefined error.
		/// </summary>
		private static ITaskResult CreateTaskResultForSendingDataToTX(GpChToTXStatusInfo gpchToTXStatusInfo)
		{
			switch(gpchToTXStatusInfo.Result)
			{
			case GpChToTXResult.RMDissconnect:
				return TaskResultUtility.Create(TXCommonError.Code.RMDisconnect);
			case GpChToTXResult.Complete:
				return TaskResultConstants.Complete;
			case GpChToTXResult.BandUnmatch:
				return TaskResultUtility.Create(CreateLocalError(GpChError.Code.BandUnmatch));
			case GpChToTXResult.GpUnmatch:
				return TaskResultUtility.Create(CreateLocalError(GpChError.Code.GroupUnmatch));
			case GpChToTXResult.ChUnmatch:
				return TaskResultUtility.Create(CreateLocalError(GpChError.Code.ChannelUnmatch));
			// Any Result value not listed above becomes an undefined error.
			default:
				Log.Debug("Invalid GP/CH result");
				return TaskResultUtility.CreateWithUndefinedError();
			}
		}

		/// <summary>
		/// Wraps a group/channel code in the GpChError domain with no additional info.
		/// </summary>
		private static IError CreateLocalError(GpChError.Code errorCode)
		{
			return ErrorUtility.CreateError(GpChError.Domain, (int)errorCode);
		}
	}
}
