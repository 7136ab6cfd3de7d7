using System;
using System.Threading;
using log4net;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceProperties;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceOperations
{
	/// <summary>
	/// Executes a reset uptime command on a receiver channel.
	/// </summary>
	class ResetUptimeOperation : ReceiverChannelFeatureBase, ICommonDeviceOperation
	{
		static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private IErrorBagEditor errorBagEditor;

		/// <summary>
		/// Initializes a new instance of the ResetUptimeOperation class
		/// </summary>
		/// <param name="configuration">A configuration object.</param>
		/// <param name="receiverStatus">A receiver status object.</param>
		/// <param name="receiverCommand"> A receiver command object.</param>
		/// <param name="receiverChannelStatus">A receiver chhannel status object.</param>
		/// <param name="uptimeProperty">A device property of type UptimeInfo.</param>
		/// <exception cref="System.ArgumentNullException">
		/// <para> configuration </para>
		/// <para> receiverStatus </para>
		/// <para> receiverCommand </para>
		/// <para> receiverChannelStatus </para>
		/// <para> uptimeProperty are null.</para>
		/// </exception>
		public ResetUptimeOperation(
			IConfiguration configuration,
			IReceiverStatus receiverStatus,
			IReceiverCommand receiverCommand,
			IReceiverChannelStatus receiverChannelStatus,
			UptimeProperty uptimeProperty) :
			base(configuration, receiverStatus, receiverCommand, receiverChannelStatus)
		{
			if (uptimeProperty == null)
			{
				throw new ArgumentNullException("uptimeProperty");
			}
			UptimeProperty = uptimeProperty;
		}

		/// <summary>
		/// Gets the uptime property.
		/// </summary>
		UptimeProperty UptimeProperty { get; }

		/// <summary>
		/// Gets or sets a task object.
		/// </summary>
		ITask<ITaskResult> InternalRunningTask { get; set; }

		/// <summary>
		/// Builds the background work but does not start it. The command, channel status, index and
		/// error bag are copied into locals first, so the worker thread uses the values captured
		/// when Execute ran.
		/// </summary>
		ConvenientTask<ITaskResult> CreateTask()
		{
			//Local variables
			IReceiverCommand receiverCommand = ReceiverCommand;
			IReceiverChannelStatus receiverChannelStatus = ReceiverChannelStatus;
			int channelIndex = ReceiverChannelStatus.ChannelIndex;
			IErrorBagEditor errorBagEditor = ErrorBagEditor;

			ConvenientTask<ITaskResult>
				task = new ConvenientTask<ITaskResult>((async, taskStatus) =>
			{
				TaskResult result = new TaskResult();
				// Each attempt sends the reset and then polls for up to about 1.5 s (5 × 300 ms),
				// then pauses 1.5 s more. Five failed attempts take roughly 15 s before the
				// timeout error is reported.
				for (int i = 0; i < 5; i++)// 5 retries
				{
					// Execute a reset uptime command
					if (!receiverCommand.TX_BATTERY_TIME_RESET(channelIndex))
					{
						Log.Warn("");
					}
					// Wait until the new value is come to the receiver channel status.
					if (WaitUntilStatusReflected(receiverChannelStatus.Metadata, taskStatus) == WaitResult.Done)
					{
						result.ResultCode = TaskResultCode.Complete;
						return result;
					}
					// The abort is checked both before and after the pause, so a user abort is
					// noticed within one poll or one sleep and not only at the next attempt.
					if (taskStatus.Aborted)
					{
						result.ResultCode = TaskResultCode.Aborted; // Abotion
						return result;
					}
					Thread.Sleep(1500);
					if (taskStatus.Aborted)
					{
						result.ResultCode = TaskResultCode.Aborted; // Abortion
						return result;
					}
				}
				// The timeout is reported as a connection error, both in the task result and in
				// the shared error bag when one is set.
				Log.Error("Timeout");
				//Timeout
				IError error = ErrorUtility.CreateCommonError(CommonError.Code.ConnectionError);
				result.ResultCode = TaskResultCode.Error;
				result.AddError(error);
				errorBagEditor?.Add(error);
				return result;
			});
			return task;
		}

		/// <summary>
		/// Waits until the value relative to running time in the receiver channel status is updated.
		/// </summary>
		/// <param name="receiverChannelMetadata">The receiver channel status that obtaines a value relative to running time.</param>
		/// <param name="taskStatus">An object that represents the current task status.</param>
		/// <returns>A WaitResult object that represents the result.</returns>
		WaitResult WaitUntilStatusReflected(IReceiverChannelMetadata receiverChannelMetadata, ConvenientTaskStatus taskStatus)
		{
			for (int i = 0; i < 5; i++)
			{
				if (taskStatus.Aborted)
				{
					return WaitResult.Aborted;
				}
				if (receiverChannelMetadata.TimeHour == 0 && receiverChannelMetadata.TimeMinutes == 0)
				{
					return WaitResult.Done;
				}
				Thread.Sleep(300);
			}
			return WaitResult.Timeout;
		}

		/// <summary>
		/// Checks whether this instance is enabled.
		/// </summary>
		/// <returns>A boolean value that represents True/False</returns>
		protected override bool CheckEnabled()
		{
			if (ReceiverStatus.RunningMode != RunningMode.Online)
			{
				return false;
			}

			if (!ReceiverStatus.Alive)
			{
				return false;
			}

			if (!ReceiverChannelStatus.Metadata.MetaSync)
			{
				return false;
			}

			if (!ReceiverChannelStatus.RmStatus.IsLink)
			{
				return false;
			}

			byte version = ReceiverChannelStatus.RmStatus.Version;
			if (RMVersionUtility.SupportsWSVer5(version))
			{
				var otherRemoteSetting = ReceiverChannelStatus.Metadata.OtherRemoteSetting;
				// On version 5 transmitters, a settings flag version below Support2 disables the reset.
				if (otherRemoteSetting.FlgVersion < OtherRemoteSetting.FlgVersionType.Support2)
				{
					return false;
				}
				// Available in Auto Setup or MX PRO-SHOT only.
				BatteryDisplayMode batteryDisplayMode = ReceiverChannelStatus.Metadata.BatteryDisplayMode;
				// Any display mode not listed below, including values added later, falls to false.
				switch (batteryDisplayMode)
				{
				case BatteryDisplayMode.RemainTime:
				case BatteryDisplayMode.Percent:
					return true;
				case BatteryDisplayMode.Icon:
				case BatteryDisplayMode.None:
					return false;
				default:
					return false;
				}
			}
			else if (RMVersionUtility.SupportsWSVer3(version))
			{
				var otherRemoteSetting
					= ReceiverChannelStatus.Metadata.OtherRemoteSetting;
				// On version 3 transmitters an older settings flag version allows the reset
				// without checking the display mode, which is the opposite of the version 5
				// branch.
				if (otherRemoteSetting.FlgVersion < OtherRemoteSetting.FlgVersionType.Support2)
				{
					return true;
				}
				BatteryDisplayMode batteryDisplayMode
				= ReceiverChannelStatus.Metadata.BatteryDisplayMode;
				switch (batteryDisplayMode)
				{
				case BatteryDisplayMode.RemainTime:
				case BatteryDisplayMode.Percent:
					return true;
				case BatteryDisplayMode.Icon:
				case BatteryDisplayMode.None:
					return false;
				default:
					return false;
				}
			}
			else
			{
				return false;
			}
		}

		/// <summary>
		/// Gets a task associated with this instance.
		/// </summary>
		public ITask<ITaskResult> RunningTask
		{
			get
			{
				lock (this)
				{
					return InternalRunningTask;
				}
			}
		}

		/// <summary>
		/// Execute a command
		/// </summary>
		/// <returns>A task object</returns>
		public ITask<ITaskResult> Execute()
		{
			lock (this)
			{
				// Only one reset may run per channel at a time. A second request gets a pseudo
				// error task and adds no entry to the error bag.
				if (InternalRunningTask != null) // A task already exists.
				{
					return PseudoTaskConstants.UndefinedErrorTask;
				}

				if (IsNoFunction || !IsEnabled)
				{
					ErrorBagEditor?.Add(ErrorUtility.CreateUndefinedError());
					return PseudoTaskConstants.UndefinedErrorTask;
				}
				// The displayed uptime is cleared locally before the device confirms it, so the UI
				// shows zero straight away even if the task later fails.
				UptimeProperty.ChangeLocalValue(UptimeInfo.Zero);

				ConvenientTask<ITaskResult> readTask = CreateTask();
				readTask.ExecuteAsync();
				// The task is kept only if it is still running after the start. A task that
				// finished at once is returned but never stored, so no Finished handler is left
				// attached.
				if (readTask.IsRunning) // The task is running now.
				{
					InternalRunningTask = readTask;
					InternalRunningTask.Finished += RunningTask_Finished;
				}
				return readTask;
			}
		}

		/// <summary>
		/// Gets or sets an instance of IErrorBagEditor.
		/// </summary>
		public IErrorBagEditor ErrorBagEditor
		{
			get
			{
				lock (this)
				{
					return errorBagEditor;
				}
			}
			set
			{
				lock (this)
				{
					if (errorBagEditor != value)
					{
						errorBagEditor = value;
					}
				}
			}
		}

		/// <summary>
		/// Invoked when a running task is finished.
		/// </summary>
		/// <param name="sender">The sender object. In this case, it may be the task object.</param>
		/// <param name="e">the EventArgs object that is set to empty value.</param>
		void RunningTask_Finished(object sender, EventArgs e)
		{
			lock (this)
			{
				// The handler is detached before cleanup, and the field is cleared, so Execute
				// accepts a new run.
				InternalRunningTask.Finished -= RunningTask_Finished;
				CleanupUtility.Cleanup(InternalRunningTask);
				InternalRunningTask = null;
			}
		}

		/// <summary>
		/// These handlers use the WithoutLock variant, unlike the scan operations. They must stay
		/// in step with the properties read in CheckEnabled.
		/// </summary>
		protected override void OnReceiverStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
			case nameof(IReceiverStatus.RunningMode):
				MakeIsEnabledDirtyWithoutLock();
				break;
			case nameof(IReceiverStatus.Alive):
				MakeIsEnabledDirtyWithoutLock();
				break;
			}

		}

		/// <summary>
		/// Message handler when a receiver channel rm status property is changed.
		/// </summary>
		/// <param name="propertyName">A changed status property name.</param>
		protected override void OnReceiverChannelRmStatusPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
			case nameof(IReceiverChannelRmStatus.IsLink):
			case nameof(IReceiverChannelRmStatus.Version):
				MakeIsEnabledDirtyWithoutLock();
				break;
			}
		}

		/// <summary>
		/// MetaSync, OtherRemoteSetting and BatteryDisplayMode all feed CheckEnabled, so a change
		/// to any of them must invalidate the cached IsEnabled.
		/// </summary>
		protected override void OnReceiverChannelMetadataPropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
			case nameof(IReceiverChannelMetadata.MetaSync):
			case nameof(IReceiverChannelMetadata.OtherRemoteSetting):
			case nameof(IReceiverChannelMetadata.BatteryDisplayMode):
				MakeIsEnabledDirtyWithoutLock();
				break;
			}
		}
	}
}
