/*
 * Exposes a portable base unit's antenna DC output as a selectable setting with the choices Off,
 * Plus9V and Plus12V, supported only on the PB_01 model. ChangeValue follows the same checked,
 * locked path as the receiver version and starts an offline or online change task through the task
 * container. The online task sends the command, then requests fresh status, and completes once the
 * unit's reported value matches. Load hands its work to the base class SettingLoader_Load.
 * SetLocalValue and SendValueToRemove are the overrides that write a value to the cached status
 * and to the device.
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
	/// Represents a setting item that selects one antenna DC output setting of the PB device.<para/>
	/// This is a concrete class.
	/// </summary>
	internal class PBAntDCOutProperty
		: SelectablePortableBaseUnitPropertyBase<AntDCOut>,
		  IDevicePropertyEditor<AntDCOut>,
		  IDevicePropertyAsyncEditor<AntDCOut>,
		  IDevicePropertyAsyncEditor,
		  IDevicePropertySettingLoader<AntDCOut> {
		
		/// <summary>
		/// Initializes a new instance of the <see cref="PBAntDCOutProperty"/> class.
		/// </summary>
		/// <param name="configuration">An object having configuration information.</param>
		/// <param name="pbCommand">An object that will be used to command to change this setting.</param>
		/// <param name="pbStatus">An object that will be used to notify of update of this setting.</param>
		public PBAntDCOutProperty(IConfiguration configuration, IPortableBaseUnitCommand pbCommand, IPortableBaseUnitStatus pbStatus)
			: base(configuration, pbCommand, pbStatus) {
		}

		/// <inheritdoc/>
		public void SetValue(AntDCOut value) {
			// SetValue blocks on whatever task ChangeValue returns, error and complete tasks
			// included.
			ITask<ITaskResult> task = this.ChangeValue(value, null);
			if (task == null)
				return;
			task.WaitUntilDone();
		}

		/// <inheritdoc/>
		public ITask<ITaskResult> ChangeValue(AntDCOut value, object additionalInfo) {
			// The lock keeps the checks and the task start together, so no second change can start
			// between the busy check and ExecuteTask.
			lock (this) {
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
				
				// A value equal to the unit's reported value completes immediately without sending
				// anything.
				if (this.ValueIsCurrentValue(value))
					return PseudoTaskConstants.CompleteTask;
				
				ITask<ITaskResult> task = this.CreateChangeTask(value);
				if (task == null)
					return PseudoTaskConstants.UnspecifiedErrorTask;
				
				// If the container does not accept the task factory, the caller receives an
				// unspecified error task rather than the started task.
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
			lock (this) {
				// Loading runs under the same lock as ChangeValue, so it cannot interleave with
				// starting a change task.
				return this.SettingLoader_Load(value, additionalInfo, false);
			}
		}
		
		private ITask<ITaskResult> CreateChangeTask(AntDCOut value) {
			// Running modes other than offline and online throw instead of returning an error
			// task.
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
			IPortableBaseUnitCommand pbCommand = this.PortableBaseUnitCommand;
			IPortableBaseUnitStatus  pbStatus  = this.PortableBaseUnitStatus;
			
			// Offline, the cached status is updated only when the command succeeds.
			return new SimpleOfflineChangeDevicePropertyTask(PBPropertyIDs.AntDCOut, () => {
				if (!pbCommand.ANT_DC_OUTPUT(value))
					return false;
				pbStatus.CommonStatus.AntDCOut = value;
				return true;
			});
		}
		
		private ITask<ITaskResult> CreateChangeTaskForOnline(AntDCOut value) {
			IPortableBaseUnitCommand pbCommand = this.PortableBaseUnitCommand;
			IPortableBaseUnitStatus  pbStatus  = this.PortableBaseUnitStatus;
			
			// Online, the send delegate also requests status after a successful command, and the
			// second delegate completes the task once the reported AntDCOut equals the requested
			// value.
			return new SimpleOnlineChangeDevicePropertyTask(PBPropertyIDs.AntDCOut, () => {
				if (!pbCommand.ANT_DC_OUTPUT(value))
					return false;
				pbCommand.ExecuteStatusRequest();
				return true;
			}, () => {
				return pbStatus.CommonStatus.AntDCOut == value;
			}, this.GetErrorBag() as IErrorBagEditor);
		}

		#region implements SelectablePortableBaseUnitPropertyBase
		
		/// <inheritdoc/>
		protected override bool CheckEnabled() {
			// Only the PB_01 model supports this setting; every other model is disabled and, through
			// CheckNoFunction, offers no values.
			if (this.DeviceStatus.DeviceModel != DeviceModel.PB_01)
				return false;
			
			// On PB_01 the rule matches the receiver version: always enabled offline, and enabled
			// online only while the device is alive.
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
			// Any model other than PB_01 counts as having no function, which empties the value
			// list.
			return this.DeviceStatus.DeviceModel != DeviceModel.PB_01;
		}

		/// <inheritdoc/>
		protected override void MakeIsNoFunctionDirtyWithoutLock() {
			// The value list is derived from IsNoFunction, so it must be invalidated together with
			// it.
			base.MakeIsNoFunctionDirtyWithoutLock();
			
			this.MakeAvailableValuesDirtyWithoutLock();
		}

		/// <inheritdoc/>
		protected override List<AntDCOut> CreateAvailableValues() {
			List<AntDCOut> availableValues = new List<AntDCOut>();
			// A no-function model gets an empty list rather than the three choices.
			if (this.IsNoFunction)
				return availableValues;
			
			availableValues.Add(AntDCOut.Off);
			availableValues.Add(AntDCOut.Plus9V);
			availableValues.Add(AntDCOut.Plus12V);
			
			return availableValues;
		}

		/// <inheritdoc/>
		protected override AntDCOut InvalidValue() {
			return AntDCOut.Unknown;
		}

		/// <inheritdoc/>
		protected override bool ValueIsCurrentValue(AntDCOut value) {
			return value == this.PortableBaseUnitStatus.CommonStatus.AntDCOut;
		}

		/// <inheritdoc/>
		protected override bool ValuesEqual(AntDCOut value1, AntDCOut value2) {
			return value1 == value2;
		}

		/// <inheritdoc/>
		protected override int AdjustCurrentValue(IReadOnlyList<AntDCOut> availableValues) {
			// When the current value is not available, Plus9V is the fallback; with the
			// standard list it is at index 1.
			int targetIndex = availableValues.FindIndex(x => x == AntDCOut.Plus9V);
			// When Plus9V is missing from the list, -1 is returned and the cached status is left
			// as it is.
			if (targetIndex == -1)
				return -1;
			
			// The chosen fallback is written into the cached status, not only returned as an
			// index.
			this.PortableBaseUnitStatus.CommonStatus.AntDCOut = availableValues[targetIndex];
			return targetIndex;
		}
		
		/// <inheritdoc/>
		protected override CommonResult SetLocalValue(AntDCOut value) {
			// Only the cached status is written, and the result is always success.
			this.PortableBaseUnitStatus.CommonStatus.AntDCOut = value;
			return CommonResult.Succeeded;
		}
		
		/// <inheritdoc/>
		protected override CommonResult SendValueToRemove(AntDCOut value) {
			// The device command's boolean result is converted to a CommonResult by FromBool.
			bool result = this.PortableBaseUnitCommand.ANT_DC_OUTPUT(value);
			return CommonResult.FromBool(result);
		}

		/// <inheritdoc/>
		protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName) {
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
			// A model change invalidates enablement and the no-function state; running mode and
			// Alive changes affect only enablement.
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
		protected override bool ShouldHandlePortableBaseUnitCommonStatusPropertyChanged(string propertyName) {
			switch (propertyName) {
				case "AntDCOut":
					return true;
				default:
					return false;
			}
		}

		/// <inheritdoc/>
		protected override void OnPortableBaseUnitCommonStatusPropertyChanged(string propertyName) {
			// A reported AntDCOut change marks the value dirty; the online change task waits for
			// this same status property.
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
