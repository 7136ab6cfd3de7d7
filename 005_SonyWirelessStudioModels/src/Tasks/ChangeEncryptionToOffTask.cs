/*
 * Switches one receiver channel's encryption mode to Off. In online mode it sends the ENCRYPTION
 * command and then waits for the channel's reported receive status to show Off. That wait ends in
 * one of three results: Complete, an Error result if the task was aborted, or a Timeout error that
 * is also added to the error bag. In offline mode it sends the same command and, if the command
 * succeeds, writes Off into the local status itself without waiting.
 */
using System;
using System.Reflection;
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks.Utilities;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.Tasks
{
	internal class ChangeEncryptionToOffTask : AbortableTaskBase<ITaskResult>
	{
		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public ChangeEncryptionToOffTask(IReceiverChannelContext receiverChannelContext, bool online, IErrorBagEditor errorBagEditor)
		{
			if (receiverChannelContext == null)
			{
				throw new ArgumentNullException(nameof(receiverChannelContext));
			}
			if (errorBagEditor == null)
			{
				throw new ArgumentNullException(nameof(errorBagEditor));
			}
			Context = receiverChannelContext;
			Online = online;
			ErrorBagEditor = errorBagEditor;
		}

		private IReceiverChannelContext Context { get; }

		private bool Online { get; }

		private IErrorBagEditor ErrorBagEditor { get; }

		private int ReceiverChannelIndex => Context.ChannelIndex;

		private IReceiverCommand ReceiverCommand => Context.Command;

		private IReceiverChannelStatus ReceiverChannelStatus => Context.Status;

		protected override ITaskResult Process(bool async)
		{
			if (Online)
			{
				return ProcessOnline(async);
			}
			return ProcessOffline(async);
		}

		private ITaskResult ProcessOnline(bool async)
		{
			// A failed send is only logged; the outcome is decided by the wait below, so a channel
			// whose status already reads Off still completes.
			if (!ReceiverCommand.ENCRYPTION(ReceiverChannelIndex, EncryptionMode.Off))
			{
				Log.Warn("ENCRYPTION (OFF) command error");
			}
			if (WaitUntilEncryptionModeOff())
			{
				return TaskResultUtility.Create(TaskResultCode.Complete);
			}
			// The wait returns false for both abort and timeout, so abort is checked first and
			// only the other case is reported as Timeout.
			if (IsAborted)
			{
				return TaskResultUtility.Create(TaskResultCode.Error);
			}
			IError error = ErrorUtility.CreateCommonError(CommonError.Code.Timeout);
			ErrorBagEditor?.Add(error);
			return TaskResultUtility.Create(error);
		}

		private ITaskResult ProcessOffline(bool async)
		{
			if (!ReceiverCommand.ENCRYPTION(ReceiverChannelIndex, EncryptionMode.Off))
			{
				return TaskResultConstants.UndefinedError;
			}
			// Offline, the status is updated here right after the command succeeds rather than
			// waited for.
			ReceiverChannelStatus.RxStatus.EncryptionMode = EncryptionMode.Off;
			return TaskResultConstants.Complete;
		}

		private bool WaitUntilEncryptionModeOff()
		{
			IReceiverChannelRxStatus rxStatus = ReceiverChannelStatus.RxStatus;
			// Done maps to true; Timeout and Aborted both map to false and are told apart by the
			// caller through IsAborted.
			switch (TaskUtility.WaitUntilDone(() => rxStatus.EncryptionMode == EncryptionMode.Off, () => IsAborted, DeviceStatusWait.TimeoutInMilliSec, DeviceStatusWait.IntervalInMilliSec))
			{
				case WaitResult.Done:
					return true;
				case WaitResult.Timeout:
				case WaitResult.Aborted:
					break;
			}
			return false;
		}
	}
}
