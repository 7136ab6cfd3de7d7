/*
 * Exposes a portable base unit's alert function setting as a device property that can be read,
 * changed and loaded. ChangeValue checks the request, then builds an offline or online change task
 * for the current running mode and starts it through TaskContainer; SetValue waits on whatever
 * ChangeValue returns. Load sends the value to the device directly, without a task. Changes to
 * RunningMode, DeviceModel, Alive and the common AlertFunctionSetting mark the enabled,
 * no-function or value state dirty.
 */
using System;
using Sony.WirelessStudio.Fundamental.Constants;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.DeviceProperties.Utilities;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    /// <summary>
    /// The property only has a function on PB_01 devices (see CheckNoFunction); on other models
    /// IsEnabled is false.
    /// </summary>
    class PBAlertFunctionSettingProperty : StandardPortableBaseUnitPropertyBase<AlertFunctionSetting>,
                                                   IDevicePropertyEditor<AlertFunctionSetting>,
                                                   IDevicePropertyAsyncEditor<AlertFunctionSetting>,
                                                   IDevicePropertyAsyncEditor,
                                                   IDevicePropertySettingLoader<AlertFunctionSetting>
    {
        public PBAlertFunctionSettingProperty(IConfiguration configuration,
                                                       IPortableBaseUnitCommand pbCommand,
                                                       IPortableBaseUnitStatus pbStatus)
            :
                base(configuration, pbCommand, pbStatus)
        {
        }

        /// <summary>
        /// Synchronous wrapper: it blocks until the returned task or pseudo task is done and
        /// discards the result, so callers get no failure signal.
        /// </summary>
        public void SetValue(AlertFunctionSetting value)
        {
            ITask<ITaskResult> task = ChangeValue(value, null);
            task?.WaitUntilDone();
        }

        public ITask<ITaskResult> ChangeValue(AlertFunctionSetting value, object additionalInfo)
        {
            // Holding the lock across the checks and the task start stops two callers from both
            // seeing no running task and starting two changes.
            lock (this)
            {
                if (!value.IsValid())
                {
                    return PseudoTaskConstants.ErrorTask;
                }

                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!IsEnabled)
                {
                    return PseudoTaskConstants.ErrorTask;
                }

                // A value equal to the current status completes at once and sends no command.
                if (value == DeviceStatus.CommonStatus.AlertFunctionSetting)
                {
                    return PseudoTaskConstants.CompleteTask;
                }

                // CreateChangeTask throws for running modes other than Offline and Online;
                // CheckEnabled returns false for those modes, so the IsEnabled check above turns
                // them into an error task first.
                ITask<ITaskResult> task = CreateChangeTask(value);

                if (task == null)
                {
                    return PseudoTaskConstants.ErrorTask;
                }


                // The container is given a factory that starts the task asynchronously and returns
                // it; if the container refuses it, an error task is returned and the created task
                // is dropped.
                if (!TaskContainer.ExecuteTask(() =>
                {
                    (task as IAsyncExecutableTask).ExecuteAsync();
                    return task;
                }
                ))
                {
                    return PseudoTaskConstants.ErrorTask;
                }

                return task;
            }
        }

        /// <summary>
        /// Unlike ChangeValue, this sends the value only in online mode, does not compare it with
        /// the current value and does not update any status; a failed command is reported as a
        /// connection error.
        /// </summary>
        public ITask<ITaskResult> Load(AlertFunctionSetting value, object additionalInfo)
        {
            lock (this)
            {
                if (!DeviceStatus.OnlineMode)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }


                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }


                if (!IsEnabled)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (!PortableBaseUnitCommand.ALERT_FUNCTION_SETTING(value))
                {
                    return PseudoTaskConstants.ConnectionErrorTask;
                }
                return PseudoTaskConstants.CompleteTask;
            }
        }

        /// <summary>
        /// An AllUnknown setting is replaced with the default, so the property starts from a
        /// defined value.
        /// </summary>
        protected override void InitializeValueSource()
        {
            if (DeviceStatus.CommonStatus.AlertFunctionSetting == AlertFunctionSetting.AllUnknown)
            {
                DeviceStatus.CommonStatus.AlertFunctionSetting = Defaults.AlertFunctionSetting;
            }
        }

        /// <summary>
        /// Offline mode is always enabled, online mode only while the device is alive, and any
        /// other mode is disabled.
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

                default:
                    return false;
            }
        }

        protected override bool CheckNoFunction()
        {
            return DeviceStatus.DeviceModel != DeviceModel.PB_01;
        }

        protected override AlertFunctionSetting GetValue()
        {
            return PortableBaseUnitStatus.CommonStatus.AlertFunctionSetting;
        }

        /// <summary>
        /// These are the only three names that OnDeviceStatusPropertyChanged acts on.
        /// </summary>
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "RunningMode" ||
                propertyName == "DeviceModel" ||
                propertyName == "Alive"

                )
            {
                return true;
            }

            return false;
        }

        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "RunningMode":
                    MakeIsEnabledDirty();
                    break;

                // A model change can alter both the no-function state and, through it, the enabled
                // state.
                case "DeviceModel":
                    MakeIsEnabledDirty();
                    MakeIsNoFunctionDirty();
                    break;

                case "Alive":
                    MakeIsEnabledDirty();
                    break;
            }
        }

        protected override bool ShouldHandlePortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "AlertFunctionSetting")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The value is only marked dirty here; it is reread later through GetValue.
        /// </summary>
        protected override void OnPortableBaseUnitCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "AlertFunctionSetting")
            {
                MakeValueDirty();
            }
        }

        private ITask<ITaskResult> CreateChangeTask(AlertFunctionSetting value)
        {
            switch (DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return CreateChangeTaskForOffline(value);

                case RunningMode.Online:
                    return CreateChangeTaskForOnline(value);

                default:
                    throw new InvalidOperationException("Invalid running mode");
            }
        }

        private ITask<ITaskResult> CreateChangeTaskForOffline(AlertFunctionSetting value)
        {
            // The command and status objects are copied to locals so the lambda uses these
            // instances when the task runs.
            IPortableBaseUnitCommand pbCommand = PortableBaseUnitCommand;
            IPortableBaseUnitStatus pbStatus = PortableBaseUnitStatus;

            // The offline task sends the command and, only if it succeeds, writes the value into
            // the common status itself.
            return new SimpleOfflineChangeDevicePropertyTask(PBPropertyIDs.AlertFunctionSetting, () =>
            {
                if (!pbCommand.ALERT_FUNCTION_SETTING(value))
                {
                    return false;
                }

                pbStatus.CommonStatus.AlertFunctionSetting = value;
                return true;
            });

        }

        /// <summary>
        /// The online task sends the command and then requests status; the second delegate reports
        /// whether the status now holds the requested value, and errors go to this property's error
        /// bag.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTaskForOnline(AlertFunctionSetting value)
        {
            IPortableBaseUnitCommand pbCommand = PortableBaseUnitCommand;
            IPortableBaseUnitStatus pbStatus = PortableBaseUnitStatus;

            return new SimpleOnlineChangeDevicePropertyTask(
                PBPropertyIDs.AlertFunctionSetting,
                () =>
                {
                    if (!pbCommand.ALERT_FUNCTION_SETTING(value))
                    {
                        return false;
                    }

                    pbCommand.ExecuteStatusRequest();

                    return true;
                },
                () =>
                {
                    return pbStatus.CommonStatus.AlertFunctionSetting == value;
                },
                this.GetErrorBag() as IErrorBagEditor
                );
        }
    }
}
