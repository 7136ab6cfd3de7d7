/*
 * Exposes a receiver's antenna DC output as a selectable setting with three choices, Off, Plus9V
 * and Plus12V, which are offered only to DWR models other than DWR_P01DN and can be edited only on
 * four listed models. ChangeValue runs its checks under the instance lock and then starts an
 * asynchronous change task through the task container. That task is built for the current running
 * mode: offline, it sends the command and writes the cached status at once; online, it sends the
 * command and completes once the receiver's reported status equals the requested value. Load sends
 * the value synchronously, with no task, and only in online mode. Notifications about device and
 * receiver status changes mark enablement, the no-function state, the value list and the value
 * dirty so the base class recomputes them.
 */
using System;
using log4net;
using System.Collections.Generic;
using System.Reflection;

using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;

using Sony.WirelessStudio.ModelInterfaces;


namespace Sony.WirelessStudio.Models.DeviceProperties {
	
	/// <summary>
	/// Represents a setting item that selects one antenna DC output setting of the receiver.<para/>
	/// This is a concrete class.
	/// </summary>
	internal class AntDCOutProperty
		: SelectableReceiverPropertyBase<AntDCOut>,
		  IDevicePropertyEditor<AntDCOut>,
		  IDevicePropertyAsyncEditor<AntDCOut>,
		  IDevicePropertyAsyncEditor,
		  IDevicePropertySettingLoader<AntDCOut> {
		
		/// <summary>
		/// Initializes a new instance of the <see cref="AntDCOutProperty"/> class.
		/// </summary>
		/// <param name="configuration">An object having configuration information.</param>
		/// <param name="receiverCommand">An object that will be used to command to change this setting.</param>
		/// <param name="receiverStatus">An object that will be used to notify of update of this setting.</param>
		public AntDCOutProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus)
			: base(configuration, receiverCommand, receiverStatus) {
		}

		/// <inheritdoc/>
		public void SetValue(AntDCOut value) {
			// SetValue is the blocking form of ChangeValue: it waits on whichever task comes back,
			// including the ready-made error or complete tasks, so a rejected value returns
			// without any change.
			ITask<ITaskResult> task = this.ChangeValue(value, null);
			if (task == null)
				return;
			task.WaitUntilDone();
		}

		/// <inheritdoc/>
		public ITask<ITaskResult> ChangeValue(AntDCOut value, object additionalInfo) {
			// Holding the instance lock makes the checks and the task start one step, so two
			// callers cannot both find no running task and start overlapping changes.
			lock (this) {
				// The order of the checks decides which error a caller sees: an unavailable value
				// wins over busy, and busy wins over disabled.
				if (!this.ValueIsAvailable(value)) {
					Log.ErrorFormat("Not available : [{0}]", value);
					return PseudoTaskConstants.UnspecifiedErrorTask;
				}
				
				if (this.TaskContainer.RunningTask != null) {
					Log.Error("Busy");
					return PseudoTaskConstants.BusyErrorTask;
				}
				
				if (!this.IsEnabled) {
					Log.Error("Disabled");
					return PseudoTaskConstants.UnspecifiedErrorTask;
				}
				
				// Requesting the value the receiver already reports completes at once without
				// sending a command.
				if (this.ValueIsCurrentValue(value))
					return PseudoTaskConstants.CompleteTask;
				
				ITask<ITaskResult> task = this.CreateChangeTask(value);
				if (task == null)
					return PseudoTaskConstants.UnspecifiedErrorTask;
				
				// ExecuteTask receives a factory that starts the task and hands it back; if the
				// container refuses it, the caller gets an unspecified error task instead.
				if (!this.TaskContainer.ExecuteTask(() => {
					(task as IAsyncExecutableTask).ExecuteAsync();
					return task;
				}))
					return PseudoTaskConstants.UnspecifiedErrorTask;
				
				return task;
			}
		}
		
		/// <inheritdoc/>
		public ITask<ITaskResult> Load(AntDCOut value, object additionalInfo) {
			// Unlike ChangeValue, Load requires online mode, sends the command on the calling
			// thread and does not write the cached status; a failed send is reported as a
			// connection error.
			lock (this) {
				if (!this.DeviceStatus.OnlineMode)
					return PseudoTaskConstants.UndefinedErrorTask;
				if (this.TaskContainer.RunningTask != null)
					return PseudoTaskConstants.BusyErrorTask;
				if (!this.ValueIsAvailable(value))
					return PseudoTaskConstants.UndefinedErrorTask;
				if (!this.IsEnabled)
					return PseudoTaskConstants.UndefinedErrorTask;
				if (!this.ReceiverCommand.ANT_DC_OUTPUT(value))
					return PseudoTaskConstants.ConnectionErrorTask;
				return PseudoTaskConstants.CompleteTask;
			}
		}
		
		private ITask<ITaskResult> CreateChangeTask(AntDCOut value) {
			// A running mode other than offline or online throws, so the exception propagates out
			// of ChangeValue instead of becoming an error task.
			switch (this.DeviceStatus.RunningMode) {
				case RunningMode.Offline:
					return this.CreateChangeTaskForOffline(value);
				case RunningMode.Online:
					return this.CreateChangeTaskForOnline(value);
				default:
					throw new InvalidOperationException("Invalid running mode");
			}
		}
		
		private ITask<ITaskResult> CreateChangeTaskForOffline(AntDCOut value) {
			// The command and status objects are read into locals so the task's delegate captures
			// those references rather than this instance.
			IReceiverCommand rxCommand = this.ReceiverCommand;
			IReceiverStatus  rxStatus  = this.ReceiverStatus;
			
			// Offline, the cached status is written only after the command returns true, so a
			// failed send leaves the cached value unchanged.
			return new SimpleOfflineChangeDevicePropertyTask(RXPropertyIDs.AntDCOut, () => {
				if (!rxCommand.ANT_DC_OUTPUT(value))
					return false;
				rxStatus.CommonStatus.AntDCOut = value;
				return true;
			});
		}
		
		private ITask<ITaskResult> CreateChangeTaskForOnline(AntDCOut value) {
			IReceiverCommand rxCommand = this.ReceiverCommand;
			IReceiverStatus  rxStatus  = this.ReceiverStatus;
			
			// Online, the first delegate only sends the command; the second is the completion
			// check, true once the receiver status reports the requested value, and failures go to
			// this property's error bag.
			return new SimpleOnlineChangeDevicePropertyTask(RXPropertyIDs.AntDCOut, () => {
				return rxCommand.ANT_DC_OUTPUT(value);
			}, () => {
				return rxStatus.CommonStatus.AntDCOut == value;
			}, this.GetErrorBag() as IErrorBagEditor);
		}

		#region implements SelectableReceiverPropertyBase
		
		/// <inheritdoc/>
		protected override bool CheckEnabled() {
			// Only these four models can be enabled; any other model is disabled, even a DWR model
			// that CheckNoFunction accepts.
			switch (this.ReceiverStatus.DeviceModel) {
				case DeviceModel.DWR_R01D:
				case DeviceModel.DWR_R02D:
				case DeviceModel.DWR_R02DN:
				case DeviceModel.DWR_R03D:
					return this.CheckEnabledForStandardModel();
				default:
					return false;
			}
		}
		
		private bool CheckEnabledForStandardModel() {
			// Online, the setting follows the Alive flag and turns disabled when the device is not
			// alive; offline it is always editable.
			switch (this.DeviceStatus.RunningMode) {
				case RunningMode.Offline:
					return true;
				case RunningMode.Online:
					return this.DeviceStatus.Alive;
				default:
					return false;
			}
		}
		
		/// <inheritdoc/>
		protected override bool CheckNoFunction() {
			DeviceModel deviceModel = this.ReceiverStatus.DeviceModel;
			
			// The function exists only for DWR models, and DWR_P01DN is excluded even though it is
			// one of them.
			if (!deviceModel.IsForDWR())
				return true;
			
			if (deviceModel == DeviceModel.DWR_P01DN)
				return true;
			
			return false;
		}

		/// <inheritdoc/>
		protected override void MakeIsNoFunctionDirtyWithoutLock() {
			// The value list depends on IsNoFunction, so it is invalidated at the same time;
			// otherwise a model change would keep the old list.
			base.MakeIsNoFunctionDirtyWithoutLock();
			
			this.MakeAvailableValuesDirtyWithoutLock();
		}

		/// <inheritdoc/>
		protected override bool ValueIsCurrentValue(AntDCOut value) {
			return value == this.ReceiverStatus.CommonStatus.AntDCOut;
		}

		/// <inheritdoc/>
		protected override AntDCOut InvalidValue() {
			return AntDCOut.Unknown;
		}

		/// <inheritdoc/>
		protected override bool ValuesEqual(AntDCOut value1, AntDCOut value2) {
			return value1 == value2;
		}

		/// <inheritdoc/>
		protected override int AdjustCurrentValue(IReadOnlyList<AntDCOut> availableValues) {
			// A linear search for Plus9V; if it is not found, the index ends equal to Count
			// and -1 is returned. With the standard list the result is 1.
			int targetIndex = 0;
			foreach (AntDCOut candidate in availableValues) {
				if (candidate == AntDCOut.Plus9V)
					break;
				
				targetIndex++;
			}
			
			if (targetIndex >= availableValues.Count)
				return -1;
			
			// The fallback is written into the receiver status as well as returned, so the cached
			// value itself becomes Plus9V.
			this.ReceiverStatus.CommonStatus.AntDCOut = availableValues[targetIndex];
			return targetIndex;
		}

		/// <inheritdoc/>
		protected override List<AntDCOut> CreateAvailableValues() {
			List<AntDCOut> availableValues = new List<AntDCOut>();
			// A model without the function gets an empty list instead of the three choices.
			if (this.IsNoFunction)
				return availableValues;
			
			availableValues.Add(AntDCOut.Off);
			availableValues.Add(AntDCOut.Plus9V);
			availableValues.Add(AntDCOut.Plus12V);
			
			return availableValues;
		}

		/// <inheritdoc/>
		protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName) {
			// Only these three device status properties affect enablement or the no-function
			// state; all others are ignored.
			switch (propertyName) {
				case "RunningMode":
				case "DeviceModel":
				case "Alive":
					return true;
				default:
					return false;
			}
		}

		/// <inheritdoc/>
		protected override void OnDeviceStatusPropertyChanged(string propertyName) {
			// A model change invalidates both enablement and the no-function state, and the
			// no-function state in turn invalidates the value list.
			switch (propertyName) {
				case "RunningMode":
					this.MakeIsEnabledDirty();
					break;
				case "DeviceModel":
					this.MakeIsEnabledDirty();
					this.MakeIsNoFunctionDirty();
					break;
				case "Alive":
					this.MakeIsEnabledDirty();
					break;
			}
		}

		/// <inheritdoc/>
		protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName) {
			switch (propertyName) {
				case "AntDCOut":
					return true;
				default:
					return false;
			}
		}

		/// <inheritdoc/>
		protected override void OnReceiverCommonStatusPropertyChanged(string propertyName) {
			// Any reported change of AntDCOut, including the one an online change task waits for,
			// marks the value dirty.
			switch (propertyName) {
				case "AntDCOut":
					this.MakeValueDirty();
					break;
			}
		}
		
		#endregion
		
		
		#region static members
		
		/// <summary>
		/// One logger per class, named after the declaring type.
		/// </summary>
		private static readonly ILog Log = LogUtility.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		
		#endregion
	}
}
