using System;
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// A PortabaleBaseUnit property class for QLSensitivity
    /// </summary>
    internal class PBQLSensitivityProperty : SelectablePortableBaseUnitPropertyBase<QLSensitivity>, IDevicePropertyEditor<QLSensitivity>, IDevicePropertySettingLoader<QLSensitivity>, IDevicePropertyAsyncEditor<QLSensitivity>
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="configuration">IConfiguration</param>
        /// <param name="pbCommand">IPortableBaseUnitCommand</param>
        /// <param name="pbStatus">IPortableBaseUnitStatus</param>
        public PBQLSensitivityProperty(IConfiguration configuration, IPortableBaseUnitCommand pbCommand, IPortableBaseUnitStatus pbStatus)
                                : base(configuration, pbCommand, pbStatus)
        {
        }

        /// <summary>
        /// Initializes the value source
        /// </summary>
        protected override void InitializeValueSource()
        {
            // If value is InvalidValue, fix the initial value with Low (setLocalValue only)
            if (PortableBaseUnitStatus.CommonStatus.QLSensitivity == (QLSensitivity)(QLSensitivity.NoFunction))
            {
                // Only the local copy is set to Low here and nothing is sent to the unit. A
                // NoFunction status value therefore shows as Low until the unit reports its own
                // value.
                PortableBaseUnitStatus.CommonStatus.QLSensitivity = QLSensitivity.Low;
            }
        }
        #region IDevicePropertyEditor<QLSensitivity> members

        /// <summary>
        /// Changes and send the value to remote
        /// </summary>
        /// <param name="value">new value</param>
        public void SetValue(QLSensitivity value)
        {
            // ChangeValue always returns one of the pseudo tasks or the created task, so this null
            // check only guards against a null return.
            var task = ChangeValue(value, null);
            if (null == task)
            {
                return;
            }
            // This blocks the calling thread until the change finishes. Calling it from the UI
            // thread holds that thread for the whole send and confirm cycle.
            task.WaitUntilDone();
        }

        /// <summary>
        /// Changes and send the value to remote
        /// </summary>
        /// <param name="value">New value</param>
        /// <param name="additionalInfo">The additional data necessary to change the property value</param>
        /// <returns>ITask</returns>
        public ITask<ITaskResult> ChangeValue(QLSensitivity value, object additionalInfo)
        {
            lock (this)
            {
                // Only one change may run at a time. A second call during a running task gets the
                // busy pseudo task and sends nothing to the unit.
                if (null != TaskContainer.RunningTask)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!IsEnabled)
                {
                    return PseudoTaskConstants.ErrorTask;
                }

                if (!ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.ErrorTask;
                }

                // A value equal to the current status sends nothing and returns an already
                // completed task.
                if (ValueIsCurrentValue(value))
                {
                    return PseudoTaskConstants.CompleteTask;
                }

                // The command and status objects are copied into locals so the lambdas use these
                // references when the task later runs.
                var pbCommand = PortableBaseUnitCommand;
                var pbStatus = PortableBaseUnitStatus;
                var task = SimpleChangeDevicePropertyTaskCreator.Create(
                                PBPropertyIDs.QLSensitivity,
                                DeviceStatus.RunningMode,
                                () =>
                                {
                                    if (!pbCommand.QL_SENSITIVITY(value))
                                    {
                                        return false;
                                    }

                                    // After a successful send, the status is requested again so
                                    // that the confirm step can compare the unit's reported value
                                    // with the one sent.
                                    pbCommand.ExecuteStatusRequest();
                                    return true;
                                }
                                ,
                                () =>
                                {
                                    // The confirm step passes only once the status reply has
                                    // written the new value into CommonStatus, which the
                                    // ExecuteStatusRequest call above asks for.
                                    return pbStatus.CommonStatus.QLSensitivity == value;
                                }
                                ,
                                () =>
                                {
                                    // Unlike the step above, this path writes the value straight
                                    // into the local status copy and requests no status, so
                                    // nothing here waits on a reply from the unit.
                                    if (!pbCommand.QL_SENSITIVITY(value))
                                    {
                                        return false;
                                    }

                                    pbStatus.CommonStatus.QLSensitivity = value;
                                    return true;
                                }
                                ,
                                GetErrorBag() as IErrorBagEditor);

                if (null == task)
                {
                    return PseudoTaskConstants.ErrorTask;
                }

                // Starting the task goes through TaskContainer so that RunningTask is set for the
                // busy check above. If the container refuses it, the caller gets an error task
                // rather than a task that never started.
                if (false == TaskContainer.ExecuteTask(() => { task.ExecuteAsync(); return task; }))
                {
                    return PseudoTaskConstants.ErrorTask;
                }

                return task;
            }
        }

        #endregion

        #region IDevicePropertySettingLoader<QLSensitivity> members

        /// <summary>
        /// Loads the setting from the remote
        /// </summary>
        /// <param name="value">Loaded value</param>
        /// <param name="additionalInfo">The additional data necessary to load the property value</param>
        /// <returns>ITask</returns>
        public ITask<ITaskResult> Load(QLSensitivity value, object additionalInfo)
        {
            // The lock on this instance is the same one ChangeValue takes, so a load and a change
            // never overlap.
            lock (this)
            {
                // With compareWithCurrentValue false, the load sends the value even when it equals
                // the current one.
                return SettingLoader_Load(value, additionalInfo, compareWithCurrentValue: false);
            }
        }

        #endregion

        #region SelectablePropertyBase members

        /// <summary>
        /// Checks whether the property can be edited
        /// </summary>
        /// <returns>true if the property can be edited</returns>
        protected override bool CheckEnabled()
        {
            if (IsNoFunction)
            {
                return false;
            }
            switch (DeviceStatus.RunningMode)
            {
                case RunningMode.Online:
                    {
                        return true;
                    }
                case RunningMode.Offline:
                    {
                        return DeviceStatus.Alive;
                    }
                default:
                    {
                        return false;
                    }
            }
        }

        /// <summary>
        /// Check if property is exist.
        /// </summary>
        /// <returns>true if the property is not exist</returns>
        protected override bool CheckNoFunction()
        {
            var model = DeviceStatus.DeviceModel;
            if (false == model.IsForPB())
            {
                return true;
            }
            // The default case sits above Offline but only catches modes other than Online and
            // Offline, so its place in the switch does not change the result.
            switch (DeviceStatus.RunningMode)
            {
                case RunningMode.Online:
                    {
                        return false;
                    }
                default:
                    {
                        return true;
                    }
                case RunningMode.Offline:
                    {
                        // A unit that is offline and not alive still counts as having the
                        // function, so the setting stays visible. CheckEnabled then disables it
                        // because Alive is false.
                        if (false == DeviceStatus.Alive)
                        {
                            return false;
                        }
                        switch (model)
                        {
                            case DeviceModel.PB_01:
                            {
                                // since PB V1.07
                                return SystemVersionUtility.LessThan(DeviceStatus.SystemVersion, 1.07f); 
                            }
                            default:
                            {
                                // Any other base unit model that is offline and alive reaches this
                                // throw, so a new model must get its own case here before it can
                                // be used offline.
                                throw new InvalidOperationException("Invalid DeviceModel");
                            }
                        }
                    }
            }
        }

        /// <summary>
        /// Creates the list of available values.
        /// </summary>
        /// <returns>List of available values</returns>
        protected override List<QLSensitivity> CreateAvailableValues()
        {
            var list = new List<QLSensitivity>();
            // When the function is absent, the list is empty, so no value passes the availability
            // check.
            if (IsNoFunction)
            {
                return list;
            }
            // Low is deliberately last in the list. AdjustCurrentValue searches for it by value
            // rather than by position, so this order only affects display.
            list.Add(QLSensitivity.High);
            list.Add(QLSensitivity.Mid);
            list.Add(QLSensitivity.Low);
            return list;
        }

        /// <summary>
        /// Adjusts the current value with the specified available values
        /// </summary>
        /// <param name="availableValues">Available values</param>
        /// <returns>index of the new current value</returns>
        protected override int AdjustCurrentValue(IReadOnlyList<QLSensitivity> availableValues)
        {
            // If "Low" is valid, use it
            if (false == IsNoFunction)
            {
                // For the list of High, Mid and Low, this gives index 2.
                int newCurrentIndex = -1;
                for (int index = 0; index < availableValues.Count; ++index)
                {
                    if (QLSensitivity.Low == availableValues[index])
                    {
                        newCurrentIndex = index;
                        break;
                    }
                }
                if (-1 != newCurrentIndex)
                {
                    return newCurrentIndex;
                }
            }

            // This fallback is reached when the function is absent or Auto is not in the list.
            return base.AdjustCurrentValue(availableValues);
        }

        /// <summary>
        /// Returns the value that means the invalid value
        /// </summary>
        /// <returns>Invalid value</returns>
        protected override QLSensitivity InvalidValue()
        {
            return QLSensitivity.NoFunction;
        }


        /// <summary>
        /// Checks whether the value is the same as the value of the remote unit or not
        /// </summary>
        /// <param name="value">target value</param>
        /// <returns>true if the value is the same as the value of the remote unit</returns>
        protected override bool ValueIsCurrentValue(QLSensitivity value)
        {
            return value == PortableBaseUnitStatus.CommonStatus.QLSensitivity;
        }

        #endregion

        #region SelectableDevicePropertyBase members

        /// <summary>
        /// Sets the value to the copy of the remote value
        /// </summary>
        /// <param name="value">new value</param>
        /// <returns>CommonResult</returns>
        protected override CommonResult SetLocalValue(QLSensitivity value)
        {
            // This only changes the local status copy. The change of QLSensitivity then marks the
            // value dirty through the observer below.
            PortableBaseUnitStatus.CommonStatus.QLSensitivity = value;
            return CommonResult.Succeeded;
        }

        /// <summary>
        /// Sends the specified value to the remote.
        /// </summary>
        /// <param name="value">value to be send</param>
        /// <returns>CommonResult</returns>
        protected override CommonResult SendValueToRemove(QLSensitivity value)
        {
            // The command's boolean result is mapped straight to the CommonResult.
            return CommonResult.FromBool(PortableBaseUnitCommand.QL_SENSITIVITY(value));
        }

        #endregion

        #region DeviceStatusPropertyObserver members

        /// <summary>
        /// Checks whether the specified DeviceStatus property affects the value source or not
        /// </summary>
        /// <param name="propertyName">DeviceStatus property name</param>
        /// <returns>true if the DeviceStatus property affects the value source</returns>
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            // These four status properties feed CheckNoFunction and CheckEnabled. Any other
            // property that those checks read must be added here and in
            // OnDeviceStatusPropertyChanged below.
            if (propertyName == "RunningMode" ||
                propertyName == "DeviceModel" ||
                propertyName == "Alive" ||
                propertyName == "SystemVersion")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called when the specified DeviceStatus property changed
        /// </summary>
        /// <param name="propertyName">DeviceStatus property name</param>
        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "RunningMode" ||
                propertyName == "DeviceModel" ||
                propertyName == "Alive" ||
                propertyName == "SystemVersion")
            {
                // Marking IsNoFunction dirty makes it re-evaluate on its next read, so the
                // available values and the enabled state follow mode, model, alive and version changes.
                MakeIsNoFunctionDirty();
            }
        }

        #endregion

        #region PortableBaseUnitStatusPropertyObserver members

        /// <summary>
        /// Checks whether the specified PortableBaseUnitStatus property affects the value source or not
        /// </summary>
        /// <param name="propertyName">PortableBaseUnitStatus property name</param>
        /// <returns>true if the DeviceStatus property affects the value source</returns>
        protected override bool ShouldHandlePortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "QLSensitivity")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Called when the specified PortableBaseUnitStatus property changed
        /// </summary>
        /// <param name="propertyName">PortableBaseUnitStatus property name</param>
        protected override void OnPortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "QLSensitivity")
            {
                // Status replies and local writes both end up here, which keeps the displayed
                // value in step with CommonStatus.
                MakeValueDirty();
            }
        }

        #endregion
    }
}
