/*
 * Changes a receiver channel's band, group and channel, and can then push the new setting to a
 * paired transmitter. Process sends GP_CH and waits until the channel's status reports the
 * requested group and channel, checking for abort between steps. SendDataToTXIfNecessary returns
 * null when there is no transmitter result to report. In that case the RF frequency is sent and
 * Complete is returned; otherwise the transmitter result is final. The push to the transmitter
 * sends SEND_GP_CH_TO_TX and then polls its status until it is Idle, after which the status's
 * result code is mapped to a task result.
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
	internal class ChangeGroupAndChannelTask : AbortableTaskBase<ITaskResult>
	{
		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		/// <summary>
		/// Starts at DeviceStatusWait.TimeoutInMilliSec and can be replaced through
		/// WaitStatusTimeout, which reads and writes it under a lock on this;
		/// WaitUntilDeviceStatusChanged reads it through that property.
		/// </summary>
		private int waitStatusTimeout = DeviceStatusWait.TimeoutInMilliSec;

		private IReceiverCommand ReceiverCommand { get; }

		private IReceiverChannelStatus ReceiverChannelStatus { get; }

		private BandCode BandValue { get; }

		private byte GroupValue { get; }

		private ushort ChannelValue { get; }

		private bool ShouldSendDataToTX { get; }

		/// <summary>
		/// Consulted only when ShouldSendDataToTX is false and the channel is paired; a null
		/// callback means no push in that case.
		/// </summary>
		private Func<bool> ConfirmSendDataToTXWhenPaired { get; }

		private int ReceiverChannelIndex => ReceiverChannelStatus.ChannelIndex;

		public int WaitStatusTimeout
		{
			get
			{
				lock (this)
				{
					return waitStatusTimeout;
				}
			}
			set
			{
				lock (this)
				{
					if (waitStatusTimeout != value)
					{
						waitStatusTimeout = value;
					}
				}
			}
		}

		/// <summary>
		/// Same as the full constructor with no confirmation callback, so a paired channel gets a
		/// push only when shouldSendDataToTX is true.
		/// </summary>
		public ChangeGroupAndChannelTask(IReceiverCommand receiverCommand, IReceiverChannelStatus receiverChannelStatus, BandCode band, byte group, ushort channel, bool shouldSendDataToTX)
			: this(receiverCommand, receiverChannelStatus, band, group, channel, shouldSendDataToTX, null)
		{
		}

		public ChangeGroupAndChannelTask(IReceiverCommand receiverCommand, IReceiverChannelStatus receiverChannelStatus, BandCode band, byte group, ushort channel, bool shouldSendDataToTX, Func<bool> confirmSendDataToTXWhenPaired)
		{
			if (receiverCommand == null)
			{
				throw new ArgumentNullException(nameof(receiverCommand));
			}
			if (receiverChannelStatus == null)
			{
				throw new ArgumentNullException(nameof(receiverChannelStatus));
			}
			ReceiverCommand = receiverCommand;
			ReceiverChannelStatus = receiverChannelStatus;
			BandValue = band;
			GroupValue = group;
			ChannelValue = channel;
			ShouldSendDataToTX = shouldSendDataToTX;
			ConfirmSendDataToTXWhenPaired = confirmSendDataToTXWhenPaired;
		}


		protected override ITaskResult Process(bool async)
		{
			if (ReceiverCommand.GP_CH(ReceiverChannelStatus.ChannelIndex, BandValue, GroupValue, ChannelValue).IsFailure())
			{
				return PseudoTaskConstants.ConnectionErrorTask.Result;
			}
			if (IsAborted)
			{
				return TaskResultUtility.Create(TaskResultCode.Error);
			}
			// Only GP and CH are compared with the requested values; the band is not part of the
			// check.
			if (!WaitUntilGpChRefrected())
			{
				return TaskResultUtility.CreateWithUndefinedError();
			}
			if (IsAborted)
			{
				return TaskResultUtility.Create(TaskResultCode.Error);
			}
			// A push that completes returns its own Complete result, so SEND_RF_FREQ_TO_RM_CPU
			// runs only when no transmitter result came back.
			ITaskResult taskResult = SendDataToTXIfNecessary();
			if (taskResult == null)
			{
				SendRFFreqToRMCPU();
				taskResult = TaskResultUtility.Create(TaskResultCode.Complete);
			}
			return taskResult;
		}

		/// <summary>
		/// Cases: must send and unpaired gives an UnpairedWithTransmitter error; must send and
		/// paired pushes; not required and unpaired gives null; not required and paired pushes only
		/// if the callback exists and returns true, else null.
		/// </summary>
		private ITaskResult SendDataToTXIfNecessary()
		{
			if (ShouldSendDataToTX)
			{
				if (!ReceiverChannelStatus.IsPairedWithTransmitter())
				{
					return TaskResultUtility.Create(CreateLocalError(GpChError.Code.UnpairedWithTransmitter));
				}
				return ProcessSendDataToTX();
			}
			if (!ReceiverChannelStatus.IsPairedWithTransmitter())
			{
				return null;
			}
			if (ConfirmSendDataToTXWhenPaired != null && ConfirmSendDataToTXWhenPaired())
			{
				return ProcessSendDataToTX();
			}
			return null;
		}

		private ITaskResult ProcessSendDataToTX()
		{
			Log.InfoFormat("Enter: Channel={0}", ReceiverChannelIndex);
			bool flag = false;
			// The flag is filled by the command; a successful send that leaves it false is
			// reported as RMDisconnect.
			if (!ReceiverCommand.SEND_GP_CH_TO_TX(ReceiverChannelIndex, ref flag))
			{
				Log.ErrorFormat("SEND_GP_CH_TO_TX failed");
				return TaskResultUtility.Create(CommonError.Code.UndefinedError);
			}
			if (!flag)
			{
				return TaskResultUtility.Create(TXCommonError.Code.RMDisconnect);
			}
			GpChToTXStatusInfo? gpChToTXStatusInfo = null;
			// At most 6 polls, with a 1000 ms sleep after each non-Idle read, so the wait is about
			// 6 seconds at most; abort is checked before every poll.
			for (int i = 0; i < 6; i++)
			{
				if (IsAborted)
				{
					Log.InfoFormat("Aborted");
					return TaskResultUtility.Create(TaskResultCode.Error);
				}
				gpChToTXStatusInfo = ReceiverCommand.get_GP_CH_TO_TX_STATUS(ReceiverChannelStatus.ChannelIndex);
				if (!gpChToTXStatusInfo.HasValue)
				{
					Log.ErrorFormat("GP_CH_TO_TX_STATUS failed");
					return TaskResultUtility.Create(CommonError.Code.UndefinedError);
				}
				if (gpChToTXStatusInfo.Value.Status == TXStatus.Idle)
				{
					break;
				}
				Thread.Sleep(1000);
			}
			// Reached with a non-Idle status only when all 6 polls are used up, which is reported
			// as Timeout.
			if (!gpChToTXStatusInfo.HasValue || gpChToTXStatusInfo.Value.Status != TXStatus.Idle)
			{
				Log.ErrorFormat("Timeout");
				return TaskResultUtility.Create(CommonError.Code.Timeout);
			}
			return CreateTaskResultForSendingDataToTX(gpChToTXStatusInfo.Value);
		}

		private void SendRFFreqToRMCPU()
		{
			// ShouldSendRFFreqToRMCPU returns true, so the command is attempted each time; a
			// failure is only logged and Complete is still returned.
			if (ShouldSendRFFreqToRMCPU() && !ReceiverCommand.SEND_RF_FREQ_TO_RM_CPU(ReceiverChannelStatus.ChannelIndex))
			{
				Log.Warn("SEND_RF_FREQ_TO_RM_CPU command error");
			}
		}

		private bool ShouldSendRFFreqToRMCPU()
		{
			return true;
		}

		private bool WaitUntilGpChRefrected()
		{
			IReceiverChannelRxStatus rxStatus = ReceiverChannelStatus.RxStatus;
			return WaitUntilDeviceStatusChanged(() => rxStatus.GP == GroupValue && rxStatus.CH == ChannelValue);
		}

		private static ITaskResult CreateTaskResultForSendingDataToTX(GpChToTXStatusInfo gpchToTXStatusInfo)
		{
			switch (gpchToTXStatusInfo.Result)
			{
			// RMDissconnect maps to the RMDisconnect error rather than a failure code.
			case GpChToTXResult.RMDissconnect:
				return TaskResultUtility.Create(TXCommonError.Code.RMDisconnect);
			case GpChToTXResult.Complete:
				return TaskResultUtility.Create(TaskResultCode.Complete);
			case GpChToTXResult.BandUnmatch:
				return TaskResultUtility.Create(CreateLocalError(GpChError.Code.BandUnmatch));
			case GpChToTXResult.GpUnmatch:
				return TaskResultUtility.Create(CreateLocalError(GpChError.Code.GroupUnmatch));
			case GpChToTXResult.ChUnmatch:
				return TaskResultUtility.Create(CreateLocalError(GpChError.Code.ChannelUnmatch));
			// Any result code not listed above is logged and returned as an undefined error.
			default:
				Log.Debug("Invalid GP/CH result");
				return TaskResultUtility.CreateWithUndefinedError();
			}
		}

		private bool WaitUntilDeviceStatusChanged(Func<bool> checkDone)
		{
			switch (TaskUtility.WaitUntilDone(checkDone, () => IsAborted, WaitStatusTimeout, DeviceStatusWait.IntervalInMilliSec))
			{
			case WaitResult.Done:
				return true;
			case WaitResult.Timeout:
			case WaitResult.Aborted:
				break;
			}
			return false;
		}

		/// <summary>
		/// Wraps a GpChError code as an error in the GpChError domain.
		/// </summary>
		private static IError CreateLocalError(GpChError.Code errorCode)
		{
			return ErrorUtility.CreateError(GpChError.Domain, (int)errorCode);
		}
	}
}
