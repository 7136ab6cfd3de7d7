using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// Device property implementation of "HP MONITOR MODE" to edit, load value.
    /// </summary>
    class HPMonitorModeProperty : SelectablePortableBaseUnitPropertyBase<HPMonitorMode>,
        IDevicePropertyEditor<HPMonitorMode>,
        IDevicePropertyAsyncEditor<HPMonitorMode>,
        IDevicePropertyAsyncEditor,
        IDevicePropertySettingLoader<HPMonitorMode>
    {
        /// <summary />
        public HPMonitorModeProperty(IConfiguration configuration,
            IPortableBaseUnitCommand pbCommand, IPortableBaseUnitStatus pbStatus)
            : base(configuration, pbCommand, pbStatus)
        {
        }

        #region IDevicePropertyEditor members
        /// <summary>
        /// Set HP Monitor Mode value.
        /// </summary>
        /// <param name="value">HP Monitor Mode value to set</param>
        /// <remarks>
        /// If the property is not enabled or error has occurred, do nothing.
        /// If busy running another request, do nothing.
        /// </remarks>
        public void SetValue(HPMonitorMode value)
        {
            // ChangeValue never returns null, so this check only guards against a null from an
            // override; SetValue blocks the caller until the task finishes, including the online
            // status poll.
            var task = ChangeValue(value, null);
            if (task == null)
                return;
            task.WaitUntilDone();
        }
        #endregion

        #region IDevicePropertyAsyncEditor members
        /// <summary>
        /// Change HP Monitor Mode value.
        /// </summary>
        /// <param name="value">HP Monitor Mode value to set</param>
        /// <param name="additionalInfo">additional information to be used to set HP Monitor Mode value. It is not used.</param>
        /// <returns>task</returns>
        /// <remarks>
        /// If the property is not enabled or error has occurred, do nothing and returns error task.
        /// If running another request asynchronously, do nothing and returns BUSY error task.
        /// If specified HP Monitor Mode value is current value, does nothing and returns task that ends immediately.
        /// If offline, make local setting change.
        /// If online, use <see cref="IDeviceCommand.ExecuteStatusRequest"/> method to get current value.
        /// </remarks>
        public ITask<ITaskResult> ChangeValue(HPMonitorMode value, object additionalInfo)
        {
            // The whole check-then-start sequence runs under one lock so two callers cannot both
            // see no running task and both start a change.
            lock (this)
            {
                // Availability is checked before the busy state, so a value outside the list gives
                // a plain error even while another task runs.
                if (!ValueIsAvailable(value))
                    return PseudoTaskConstants.ErrorTask;
                // Only one change runs at a time; a second request gets the busy error task
                // instead of queuing behind the first.
                if (TaskContainer.RunningTask != null)
                    return PseudoTaskConstants.BusyErrorTask;
                if (!this.IsEnabled)
                    return PseudoTaskConstants.ErrorTask;
                // A request for the value already held completes at once and sends nothing to the
                // unit.
                if (ValueIsCurrentValue(value))
                    return PseudoTaskConstants.CompleteTask;
                var task = CreateChangeTask(value);    
                if (task == null)
                    return PseudoTaskConstants.ErrorTask;
                
                // The task is started inside TaskContainer so it becomes the running task; if the
                // container refuses, the caller gets the error task and the created task is never
                // returned.
                if (!TaskContainer.ExecuteTask(() => {
                    (task as IAsyncExecutableTask).ExecuteAsync();
                    return task;
                }))
                {
                    return PseudoTaskConstants.ErrorTask;
                }
                
                return task;
            }
        }
        #endregion
        #region IDevicePropertySettingLoader members
        /// <summary>
        /// Load setting value of HP Monitor Mode value.
        /// Use <see cref="IDevicePropertySettingLoader{2}.CurrentLoaderTask"/> property to get current loader task.
        /// </summary>
        /// <param name="value">HP Monitor Mode value to set</param>
        /// <param name="additionalInfo">Additional information. Not to be uses.</param>
        /// <returns>Loader task</returns>
        public ITask<ITaskResult> Load(HPMonitorMode value, object additionalInfo)
        {
            lock (this)
            {
                return SettingLoader_Load(value, additionalInfo, false);
            }
        }
        #endregion

        #region private
        // HP Monitor Mode value change task
        private ITask<ITaskResult> CreateChangeTask(HPMonitorMode value)
        {
            // Only Offline and Online are handled; any other running mode throws, so callers must
            // have passed the IsEnabled check, which is false for other modes.
            switch (this.DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return CreateChangeTaskForOffline(value);
                case RunningMode.Online:
                    return CreateChangeTaskForOnline(value);
                default:
                    throw new System.InvalidOperationException("Invalid running mode");
            }
        }

        /// <summary>
        /// Offline, the command result alone decides success and the status field is written
        /// directly, since no unit will report the value back.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTaskForOffline(HPMonitorMode value)
        {
            var pbCommand = this.PortableBaseUnitCommand;
            var pbStatus = this.PortableBaseUnitStatus;
            return new SimpleOfflineChangeDevicePropertyTask(PBPropertyIDs.HPMonitorMode,
                () => {
                    // If the command fails the status is left unchanged, so the displayed value
                    // stays the old one.
                    if (!pbCommand.HP_MONITOR_MODE(value))    // local setting change.
                        return false;
                    pbStatus.CommonStatus.HPMonitorMode = value;
                    return true;
                });
        }

        // HP Monitor value change for online.
        private ITask<ITaskResult> CreateChangeTaskForOnline(HPMonitorMode value)
        {
            var pbCommand = this.PortableBaseUnitCommand;
            var pbStatus = this.PortableBaseUnitStatus;
            return new SimpleOnlineChangeDevicePropertyTask(PBPropertyIDs.HPMonitorMode,
                () => {
                    if (!pbCommand.HP_MONITOR_MODE(value))    // local setting change.
                        return false;
                    // Online, the status field is not written here; the task is confirmed only
                    // when the polled status equals the requested value.
                    pbCommand.ExecuteStatusRequest();
                    return true;
                },
                () => pbStatus.CommonStatus.HPMonitorMode == value,
                GetErrorBag() as IErrorBagEditor);
        }
        #endregion

        #region private utility methods
        // Check whether this property can be changed its value.
        protected override bool CheckEnabled()
        {
            // A model without this function is never enabled, whatever the running mode.
            if (IsNoFunction)
                return false;
            switch (DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return true;
                case RunningMode.Online:
                    // Online, changes are allowed only while the unit reports Alive.
                    return DeviceStatus.Alive;
                default:
                    return false;
            }
        }

        // Check whether this property has no corresponding functionality in software.
        protected override bool CheckNoFunction()
        {
            // Only the PB_01 model supports this property; every other model is treated as having no
            // function.
            return !(DeviceStatus.DeviceModel == DeviceModel.PB_01);
        }

        // Create available HP Monitor Mode list.
        protected override List<HPMonitorMode> CreateAvailableValues()
        {
            var values = new List<HPMonitorMode>();
            // With no function the list is empty, so ValueIsAvailable rejects every value.
            if (IsNoFunction)
                return values;
            values.Add(HPMonitorMode.MIX);
            values.Add(HPMonitorMode.SOLO);
            return values;
        }

        // Change HP Monitor Mode value to the default if current value is not available.
        protected override int AdjustCurrentValue(IReadOnlyList<HPMonitorMode> availableValues)
        {
            // MIX is the fallback value; if MIX is not in the list, -1 is returned and the status
            // is left as it is.
            var index = availableValues.FindIndex(x => x == HPMonitorMode.MIX);
            if (index == -1)
                return -1;
            // The status is written before returning, so the property change notification marks
            // the value dirty.
            this.PortableBaseUnitStatus.CommonStatus.HPMonitorMode = HPMonitorMode.MIX;
            return index;
        }

        // Returns Invalid value.
        protected override HPMonitorMode InvalidValue()
        {
            return HPMonitorMode.Unknown;
        }
        
        // Check whether specified value is current value.
        protected override bool ValueIsCurrentValue(HPMonitorMode value)
        {
            return value == this.PortableBaseUnitStatus.CommonStatus.HPMonitorMode;
        }

        // Check values are equal or not.
        protected override bool ValuesEqual(HPMonitorMode value1, HPMonitorMode value2)
        {
            return value1 == value2;
        }

        // Set local value.
        protected override CommonResult SetLocalValue(HPMonitorMode value)
        {
            this.PortableBaseUnitStatus.CommonStatus.HPMonitorMode = value;
            return CommonResult.Succeeded;
        }

        // Send local value to portable base unit.
        protected override CommonResult SendValueToRemove(HPMonitorMode value)
        {
            return CommonResult.FromBool(this.PortableBaseUnitCommand.HP_MONITOR_MODE(value));
        }

        // Handle device status change and update availability.
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            // Alive matters only online, but any change to it can flip IsEnabled, so it is always
            // handled.
            return (propertyName == "RunningMode" || propertyName == "DeviceModel" || propertyName == "Alive");
        }
        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "RunningMode":
                    MakeIsEnabledDirty();
                    break;
                // A model change can alter both the function and the enabled state, so both are
                // recomputed.
                case "DeviceModel":
                    MakeIsEnabledDirty();
                    MakeIsNoFunctionDirty();
                    break;
                case "Alive":
                    MakeIsEnabledDirty();
                    break;
            }
        }

        // Handle portable base unit common status property changed.
        protected override bool ShouldHandlePortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
            return propertyName == "HPMonitorMode";
        }
        protected override void OnPortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
            // Any change of the status field, from a local write or a poll, makes the shown value
            // be re-read.
            if (propertyName == "HPMonitorMode")
            {
                MakeValueDirty();
            }
        }
        #endregion
    }
}
