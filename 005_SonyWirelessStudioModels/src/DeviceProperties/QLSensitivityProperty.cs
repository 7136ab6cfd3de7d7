/*
 * Exposes a receiver's QL sensitivity as a selectable property and applies changes to it. Support
 * is decided from the device model, running mode, liveness and system version, and editability
 * from the running mode and liveness. Both feed the offered values, which are High, Low and Mid,
 * with Mid as the default. A change runs as a single task that sends the command to the receiver
 * and writes the new level into the shared receiver status. Notifications from device status and
 * receiver common status mark the support flag or the current value dirty so it is worked out
 * again.
 */
using System;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using System.Collections.Generic;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class QLSensitivityProperty : SelectableReceiverPropertyBase<QLSensitivity>
        , IDevicePropertyEditor<QLSensitivity>
        , IDevicePropertyAsyncEditor<QLSensitivity>
        , IDevicePropertyAsyncEditor
        , IDevicePropertySettingLoader<QLSensitivity>
    {
        public QLSensitivityProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus)
            : base(configuration, receiverCommand, receiverStatus)
        {
        }

        protected override void InitializeValueSource()
        {
            // 255 is the same value InvalidValue returns, so an unset stored level is replaced by
            // Mid before anything reads it.
            if ((int)(ReceiverStatus.CommonStatus.QLSensitivity) == 255)
            {
                ReceiverStatus.CommonStatus.QLSensitivity = QLSensitivity.Mid;
            }
        }

        #region IDevicePropertyEditor<QLSensitivity> implementations

        /// <summary>
        /// Blocks until the change finishes. The task's result is not examined, so a busy or error
        /// pseudo task returns here just like a success.
        /// </summary>
        public void SetValue(QLSensitivity value)
        {
            var task = ChangeValue(value, null);
            if (null == task)
            {
                return;
            }
            task.WaitUntilDone();
        }

        /// <summary>
        /// Checks run in order: busy, then enabled, then the value being offered. Each failure
        /// returns a ready-made pseudo task instead of sending anything. The lock serialises this
        /// with Load on the same instance.
        /// </summary>
        public ITask<ITaskResult> ChangeValue(QLSensitivity value, object additionalInfo)
        {
            lock (this)
            {
                // Only one change may run at a time. A second call while a task is running gets
                // BusyErrorTask rather than waiting in a queue.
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
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // The command and status objects are copied into locals so the delegates below
                // keep the objects in place at this call.
                var receiverCommand = ReceiverCommand;
                var receiverStatus = ReceiverStatus;
                // The three delegates are, in order: send the command only; test whether the
                // stored level already equals the requested one; and send the command, then store
                // the level on success.
                var task = SimpleChangeDevicePropertyTaskCreator.Create(
                    RXPropertyIDs.QLSensitivity
                    , DeviceStatus.RunningMode
                    , () => receiverCommand.QL_SENSITIVITY(value)
                    , () => receiverStatus.CommonStatus.QLSensitivity == value
                    , () =>
                    {
                        if (!receiverCommand.QL_SENSITIVITY(value))
                        {
                            return false;
                        }
                        // The stored level is written only after the receiver accepts the command,
                        // so a failed send leaves the status unchanged.
                        receiverStatus.CommonStatus.QLSensitivity = value;
                        return true;
                    }
                    , GetErrorBag() as IErrorBagEditor);

                if (null == task)
                {
                    return PseudoTaskConstants.ErrorTask;
                }
                // The task is started inside ExecuteTask so the container records it as the
                // running task. If the container refuses it, the caller gets ErrorTask and the
                // started task is not returned.
                if (!TaskContainer.ExecuteTask(() =>
                {
                    task.ExecuteAsync();
                    return task;
                }))
                {
                    return PseudoTaskConstants.ErrorTask;
                }
                return task;
            }
        }

        #endregion

        #region IDevicePropertySettingLoader<QLSensitivity> implementations

        /// <summary>
        /// Loads a saved level through the base loader, passing false as its flag. It holds the
        /// same lock as ChangeValue.
        /// </summary>
        public ITask<ITaskResult> Load(QLSensitivity value, object additionalInfo)
        {
            lock (this)
            {
                return SettingLoader_Load(value, additionalInfo, false);
            }
        }

        #endregion

        #region commnon implementations

        /// <summary>
        /// An unsupported property is never enabled. Offline it is always editable, while online it
        /// also needs a live device. Any other running mode disables it.
        /// </summary>
        protected override bool CheckEnabled()
        {
            if (IsNoFunction)
            {
                return false;
            }
            switch (DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return true;
                case RunningMode.Online:
                    return DeviceStatus.Alive;
            }
            return false;
        }

        /// <summary>
        /// Any model outside the DWR family has no function, and DWR_P01DN has none either. The
        /// four listed receivers go through the mode and version check. A DWR model not listed here
        /// throws.
        /// </summary>
        protected override bool CheckNoFunction()
        {
            var deviceModel = DeviceStatus.DeviceModel;
            if (!deviceModel.IsForDWR())
            {
                return true;
            }
            switch (deviceModel)
            {
                case DeviceModel.DWR_R01D:
                case DeviceModel.DWR_R02D:
                case DeviceModel.DWR_R02DN:
                case DeviceModel.DWR_R03D:
                    return CheckNoFunction_Standard();

                case DeviceModel.DWR_P01DN:
                    return true;
            }
            throw new InvalidOperationException("Invalid DeviceModel");
        }

        /// <summary>
        /// Returns true when the property has no function. Offline, and online while the device is
        /// not alive, both count as supported. Any running mode other than Offline or Online ends
        /// in the final return, meaning no function.
        /// </summary>
        private bool CheckNoFunction_Standard()
        {
            switch (DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return false;
                case RunningMode.Online:
                    if (!DeviceStatus.Alive)
                    {
                        return false;
                    }
                    switch (DeviceStatus.DeviceModel)
                    {
                        case DeviceModel.DWR_R01D:
                            // Each model needs a minimum system version, for example a DWR_R01D
                            // below 1.29 has no function, while 1.29 or later does.
                            return SystemVersionUtility.LessThan(DeviceStatus.SystemVersion, 1.29f);
                        case DeviceModel.DWR_R02D:
                            // For example, a DWR_R02D on 1.08 has no function, while 1.09 or later
                            // has it.
                            return SystemVersionUtility.LessThan(DeviceStatus.SystemVersion, 1.09f);
                        case DeviceModel.DWR_R02DN:
                            return SystemVersionUtility.LessThan(DeviceStatus.SystemVersion, 1.14f);
                        case DeviceModel.DWR_P01DN:
                            return true;
                        case DeviceModel.DWR_R03D:
                            // DWR_R03D supports the setting on every system version.
                            return false;
                    }
                    throw new InvalidOperationException("Invalid DeviceModel");
            }
            return true;
        }

        protected override List<QLSensitivity> CreateAvailableValues()
        {
            var result = new List<QLSensitivity>();
            // An unsupported property offers an empty list, so no value can pass ValueIsAvailable
            // in ChangeValue.
            if (IsNoFunction)
            {
                return result;
            }
            // The order here is the order shown to the user; Mid is last but is still chosen as
            // the default below.
            result.Add(QLSensitivity.High);
            result.Add(QLSensitivity.Low);
            result.Add(QLSensitivity.Mid);
            return result;
        }

        /// <summary>
        /// Returns the index of Mid when it is offered, so with the list built here the default
        /// is index 2, otherwise the base choice applies.
        /// </summary>
        protected override int AdjustCurrentValue(IReadOnlyList<QLSensitivity> availableValues)
        {
            // When there is no function, or Mid is absent, the base class picks the index.
            if (!IsNoFunction)
            {
                var indexOfNormal = -1;
                for (var index = 0; index < availableValues.Count; index++)
                {
                    if (availableValues[index] == QLSensitivity.Mid)
                    {
                        indexOfNormal = index;
                        break;
                    }
                }
                if (-1 != indexOfNormal)
                {
                    return indexOfNormal;
                }
            }
            return base.AdjustCurrentValue(availableValues);
        }

        /// <summary>
        /// NoFunction stands for the value shown when the property is unsupported.
        /// </summary>
        protected override QLSensitivity InvalidValue()
        {
            return QLSensitivity.NoFunction;
        }

        protected override bool ValueIsCurrentValue(QLSensitivity value)
        {
            return value == ReceiverStatus.CommonStatus.QLSensitivity;
        }

        /// <summary>
        /// Writes only the stored status without contacting the receiver, and always reports
        /// success.
        /// </summary>
        protected override CommonResult SetLocalValue(QLSensitivity value)
        {
            ReceiverStatus.CommonStatus.QLSensitivity = value;
            return CommonResult.Succeeded;
        }

        /// <summary>
        /// Sends the command to the receiver and turns its boolean result into a CommonResult.
        /// </summary>
        protected override CommonResult SendValueToRemove(QLSensitivity value)
        {
            return CommonResult.FromBool(ReceiverCommand.QL_SENSITIVITY(value));
        }

        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            // Notifications for any other device status property are ignored.
            if (propertyName == "RunningMode"
                || propertyName == "DeviceModel"
                || propertyName == "Alive"
                || propertyName == "SystemVersion")
            {
                return true;
            }
            return false;
        }

        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            // These four values all feed CheckNoFunction, so a change in any of them forces
            // support to be worked out again.
            if (propertyName == "RunningMode"
                || propertyName == "DeviceModel"
                || propertyName == "Alive"
                || propertyName == "SystemVersion")
            {
                MakeIsNoFunctionDirty();
            }
        }

        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            // Only the stored sensitivity is of interest here. Any write to it, including the one
            // made after a successful command in ChangeValue, marks the current value dirty.
            if (propertyName == "QLSensitivity")
            {
                return true;
            }
            return false;
        }

        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "QLSensitivity")
            {
                MakeValueDirty();
            }
        }

        #endregion
    }
}
