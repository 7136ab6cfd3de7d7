using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// Device property implementation of "WORD SYNC" to edit, load value.
    /// </summary>
    class PBWordSyncProperty : SelectablePortableBaseUnitPropertyBase<WordSync>,
        IDevicePropertyEditor<WordSync>,
        IDevicePropertyAsyncEditor<WordSync>,
        IDevicePropertyAsyncEditor,
        IDevicePropertySettingLoader<WordSync>
    {
        /// <summary />
        public PBWordSyncProperty(IConfiguration configuration,
            IPortableBaseUnitCommand pbCommand, IPortableBaseUnitStatus pbStatus)
            : base(configuration, pbCommand, pbStatus)
        {
        }

        #region IDevicePropertyEditor members
        /// <summary>
        /// Set Word sync value.
        /// </summary>
        /// <param name="value">Word sync value to set</param>
        /// <remarks>
        /// If the property is not enabled or error has occurred, do nothing.
        /// If busy running another request, do nothing.
        /// </remarks>
        public void SetValue(WordSync value)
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
        /// Change Word sync value.
        /// </summary>
        /// <param name="value">Word sync value to set</param>
        /// <param name="additionalInfo">additional information to be used to set Word sync value. It is not used.</param>
        /// <returns>task</returns>
        /// <remarks>
        /// If the property is not enabled or error has occurred, do nothing and returns error task.
        /// If running another request asynchronously, do nothing and returns BUSY error task.
        /// If specified Word sync value is current value, does nothing and returns task that ends immediately.
        /// If offline, make local setting change.
        /// If online, use <see cref="IDeviceCommand.ExecuteStatusRequest"/> method to get current value.
        /// </remarks>
        public ITask<ITaskResult> ChangeValue(WordSync value, object additionalInfo)
        {
            // The whole check-then-start sequence runs under one lock so two callers cannot both
            // see no running task and both start a change.
            lock (this)
            {
                // Availability is checked before the busy state, so a source outside the list
                // gives a plain error even while another task runs.
                if (!ValueIsAvailable(value))
                    return PseudoTaskConstants.ErrorTask;
                // Only one change runs at a time; a second request gets the busy error task
                // instead of queuing behind the first.
                if (TaskContainer.RunningTask != null)
                    return PseudoTaskConstants.BusyErrorTask;
                if (!this.IsEnabled)
                    return PseudoTaskConstants.ErrorTask;
                // A request for the source already held completes at once and sends nothing to the
                // unit.
                if (ValueIsCurrentValue(value))
                    return PseudoTaskConstants.CompleteTask;
                var task = CreateChangeTask(value);    
                if (task == null)
                    return PseudoTaskConstants.ErrorTask;
                
                // The task is started inside TaskContainer so it becomes the running task; if the
                // container refuses, the caller gets the error task.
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
        /// Load setting value of Word sync value.
        /// Use <see cref="IDevicePropertySettingLoader{2}.CurrentLoaderTask"/> property to get current loader task.
        /// </summary>
        /// <param name="value">Word sync value to set</param>
        /// <param name="additionalInfo">Additional information. Not to be uses.</param>
        /// <returns>Loader task</returns>
        public ITask<ITaskResult> Load(WordSync value, object additionalInfo)
        {
            lock (this)
            {
                return SettingLoader_Load(value, additionalInfo, false);
            }
        }
        #endregion

        #region private
        // Word sync value change task
        private ITask<ITaskResult> CreateChangeTask(WordSync value)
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
        /// directly.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTaskForOffline(WordSync value)
        {
            var pbCommand = this.PortableBaseUnitCommand;
            var pbStatus = this.PortableBaseUnitStatus;
            return new SimpleOfflineChangeDevicePropertyTask(PBPropertyIDs.WordSync,
                () => {
                    // If the command fails the status is left unchanged.
                    if (!pbCommand.WORD_SYNC_SOURCE(value))    // local setting change.
                        return false;
                    pbStatus.CommonStatus.WordSync = value;
                    return true;
                });
        }

        // Word sync value change for online.
        private ITask<ITaskResult> CreateChangeTaskForOnline(WordSync value)
        {
            var pbCommand = this.PortableBaseUnitCommand;
            var pbStatus = this.PortableBaseUnitStatus;
            return new SimpleOnlineChangeDevicePropertyTask(PBPropertyIDs.WordSync,
                () => {
                    if (!pbCommand.WORD_SYNC_SOURCE(value))    // local setting change.
                        return false;
                    // Online, the status field is not written here; the task is confirmed only
                    // when the polled status equals the requested source.
                    pbCommand.ExecuteStatusRequest();
                    return true;
                },
                () => pbStatus.CommonStatus.WordSync == value,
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
            // Only the PB_01 model supports word sync; every other model is treated as having no
            // function.
            return !(DeviceStatus.DeviceModel == DeviceModel.PB_01);
        }

        // Create available Word sync list.
        protected override List<WordSync> CreateAvailableValues()
        {
            var values = new List<WordSync>();
            // With no function the list is empty, so ValueIsAvailable rejects every source.
            if (IsNoFunction)
                return values;
            values.Add(WordSync.Internal);
            values.Add(WordSync.External);
            values.Add(WordSync.Auto);
            return values;
        }

        // Change Word sync value to the default if current value is not available.
        protected override int AdjustCurrentValue(IReadOnlyList<WordSync> availableValues)
        {
            // Internal is the fallback source; if Internal is not in the list, -1 is returned and
            // the status is left as it is.
            var index = availableValues.FindIndex(x => x == WordSync.Internal);
            if (index == -1)
                return -1;
            // The status is written before returning, so the property change notification marks
            // the value dirty.
            this.PortableBaseUnitStatus.CommonStatus.WordSync = WordSync.Internal;
            return index;
        }

        // Returns Invalid value.
        protected override WordSync InvalidValue()
        {
            return WordSync.Unknown;
        }
        
        // Check whether specified value is current value.
        protected override bool ValueIsCurrentValue(WordSync value)
        {
            return value == this.PortableBaseUnitStatus.CommonStatus.WordSync;
        }

        // Check values are equal or not.
        protected override bool ValuesEqual(WordSync value1, WordSync value2)
        {
            return value1 == value2;
        }

        // Set local value.
        protected override CommonResult SetLocalValue(WordSync value)
        {
            this.PortableBaseUnitStatus.CommonStatus.WordSync = value;
            return CommonResult.Succeeded;
        }

        // Send local value to portable base unit.
        protected override CommonResult SendValueToRemove(WordSync value)
        {
            return CommonResult.FromBool(this.PortableBaseUnitCommand.WORD_SYNC_SOURCE(value));
        }

        // Handle device status change and update availability.
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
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
            return propertyName == "WordSync";
        }
        protected override void OnPortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
            // Any change of the status field, from a local write or a poll, makes the shown value
            // be re-read.
            if (propertyName == "WordSync")
            {
                MakeValueDirty();
            }
        }
        #endregion
    }
}
