/*
 * Manages the receiver's sub-output selection as an editable property whose selectable values are
 * AesEbu and Analog. ChangeValue checks, under a lock, that no task is running, that the property
 * is enabled and that the value is available. It then builds a change task for the current running
 * mode and starts it through the task container; SetValue waits for that task. Status
 * notifications from the device and the receiver mark the enabled, no-function, available-values
 * and value caches dirty so the base class can recompute them.
 */
namespace Sony.WirelessStudio.Models.DeviceProperties {
  using System;
  using System.Collections.Generic;
  using Sony.WirelessStudio.ModelInterfaces;
  using Sony.WirelessStudio.Models.Constants;
  using Sony.WirelessStudio.Models.Utilities;

  internal class SuboutSelectProperty : SelectableReceiverPropertyBase<SuboutSelect>, IDevicePropertyEditor<SuboutSelect>, IDevicePropertyAsyncEditor<SuboutSelect>, IDevicePropertyAsyncEditor, IDevicePropertySettingLoader<SuboutSelect> {

    public SuboutSelectProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus)
      : base(configuration, receiverCommand, receiverStatus) {
    }

    /// <summary>
    /// Synchronous wrapper that waits on whichever task ChangeValue returns, including its error
    /// pseudo-tasks, and discards the result.
    /// </summary>
    public void SetValue(SuboutSelect value) {
      TaskExtension.WaitUntilDone(this.ChangeValue(value, null));
    }

    public ITask<ITaskResult> ChangeValue(SuboutSelect value, object param) {
      // Locking on the instance keeps the checks and the task start together, so two callers
      // cannot both pass the RunningTask check.
      lock (this) {
        // Only one change runs at a time: a second request gets the busy error at once instead of
        // being queued.
        if (this.TaskContainer.RunningTask != null) {
          return PseudoTaskConstants.BusyErrorTask;
        }

        if (!this.IsEnabled) {
          return PseudoTaskConstants.UndefinedErrorTask;
        }

        // On any model other than DWR_R03D the available list is empty, so every value fails here.
        if (!this.ValueIsAvailable(value)) {
          return PseudoTaskConstants.UndefinedErrorTask;
        }

        var task = this.CreateChangeTask(value);
        // ExecuteAsync is called inside the container's callback so that the container records the
        // task as running; if the container rejects it, the caller gets the undefined error.
        if (!this.TaskContainer.ExecuteTask(() => {
          (task as IAsyncExecutableTask).ExecuteAsync();
          return task;
        })) {
          return PseudoTaskConstants.UndefinedErrorTask;
        }

        return task;
      }
    }

    public ITask<ITaskResult> Load(SuboutSelect value, object additionalInfo) {
      lock (this) {
        // Uses the same lock as ChangeValue, so a load and a change are never checked at the same
        // time.
        return this.SettingLoader_Load(value, additionalInfo, false);
      }
    }

    private ITask<ITaskResult> CreateChangeTask(SuboutSelect value) {
      // Copied into locals so the lambdas below use the objects present when the task was created.
      var receiverStatus = this.ReceiverStatus;
      var receiverCommand = this.ReceiverCommand;

      switch (this.DeviceStatus.RunningMode) {
        case RunningMode.Offline:
          // Offline, the local status is updated only after the command succeeds; a failed command
          // leaves it unchanged.
          return new Tasks.SimpleOfflineChangeDevicePropertyTask(RXPropertyIDs.SuboutSelect, () => {
            if (!receiverCommand.SUBOUT_SELECT(value)) {
              return false;
            }

            receiverStatus.CommonStatus.SuboutSelect = value;

            return true;
          });
        case RunningMode.Online:
          // Online, the second delegate confirms the change by comparing the receiver's reported
          // status with the requested value, and errors go to the error bag.
          return new Tasks.SimpleOnlineChangeDevicePropertyTask(RXPropertyIDs.SuboutSelect, () => {
            return receiverCommand.SUBOUT_SELECT(value);
          }, () => {
            return receiverStatus.CommonStatus.SuboutSelect == value;
          }, this.GetErrorBag() as IErrorBagEditor);
        default:
          throw new InvalidOperationException("Invalid running mode");
      }
    }

    /// <summary>
    /// Offline is always editable, online only while the device is alive, and any other mode is
    /// disabled.
    /// </summary>
    protected override bool CheckEnabled() {
      switch (this.DeviceStatus.RunningMode) {
        case RunningMode.Offline:
          return true;
        case RunningMode.Online:
          return this.DeviceStatus.Alive;
        default:
          return false;
      }
    }

    /// <summary>
    /// Returns true (no function) for every model except DWR_R03D.
    /// </summary>
    protected override bool CheckNoFunction() {
      return this.DeviceStatus.DeviceModel != DeviceModel.DWR_R03D;
    }

    protected override void MakeIsNoFunctionDirtyWithoutLock() {
      base.MakeIsNoFunctionDirtyWithoutLock();
      // The available values depend on IsNoFunction, so they must be recomputed whenever it
      // changes.
      MakeAvailableValuesDirtyWithoutLock();
    }

    protected override List<SuboutSelect> CreateAvailableValues() {
      var result = new List<SuboutSelect>();
      
      if (this.IsNoFunction) {
        return result;
      }

      // Order fixes the indexes: AesEbu is 0 and Analog is 1.
      result.Add(SuboutSelect.AesEbu);
      result.Add(SuboutSelect.Analog);

      return result;
    }

    protected override SuboutSelect InvalidValue() {
      return SuboutSelect.NoFunction;
    }

    protected override bool ValueIsCurrentValue(SuboutSelect value) {
      return value == this.DeviceStatus.CommonStatus.SuboutSelect;
    }

    protected override bool ValuesEqual(SuboutSelect value1, SuboutSelect value2) {
      return value1 == value2;
    }

    protected override int AdjustCurrentValue(IReadOnlyList<SuboutSelect> availableValues) {
      // Falls back to AesEbu. When the list is empty, -1 is returned and the status is not touched.
      var index = availableValues.FindIndex(value => value == SuboutSelect.AesEbu);
      if (index == -1) {
        return -1;
      }

      this.DeviceStatus.CommonStatus.SuboutSelect = availableValues[index];

      return index;
    }

    protected override CommonResult SetLocalValue(SuboutSelect value) {
      this.ReceiverStatus.CommonStatus.SuboutSelect = value;

      return CommonResult.Succeeded;
    }

    protected override CommonResult SendValueToRemove(SuboutSelect value) {
      return CommonResult.FromBool(this.ReceiverCommand.SUBOUT_SELECT(value));
    }

    protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName) {
      if (
        propertyName == "RunningMode" ||
        propertyName == "DeviceModel" ||
        propertyName == "Alive") {
        return true;
      }

      return false;
    }

    /// <summary>
    /// RunningMode and Alive both feed CheckEnabled; DeviceModel feeds CheckNoFunction.
    /// </summary>
    protected override void OnDeviceStatusPropertyChanged(string propertyName) {
      switch(propertyName) {
        case "RunningMode":
          MakeIsEnabledDirty();
          break;
        case "DeviceModel":
          MakeIsNoFunctionDirty();
          break;
        case "Alive":
          MakeIsEnabledDirty();
          break;
      }
    }

    protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName) {
      if (propertyName == "SuboutSelect") {
        return true;
      }

      return false;
    }

    /// <summary>
    /// A new SuboutSelect from the receiver invalidates the cached current value.
    /// </summary>
    protected override void OnReceiverCommonStatusPropertyChanged(string propertyName) {
      if (propertyName == "SuboutSelect") {
        MakeValueDirty();
      }
    }
  }
}
