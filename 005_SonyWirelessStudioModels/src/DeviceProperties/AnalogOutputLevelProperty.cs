/*
 * Exposes one receiver channel's analog output level, Mic or Line, as an editable device property
 * that only three DWR receiver models support. ChangeValue takes a lock and checks, in order, for
 * a running task, the enabled state, an unchanged value and an unavailable value. It then builds
 * an offline or online change task according to the running mode and hands it to TaskContainer.
 * SetValue wraps ChangeValue and blocks until the task is done. Load instead sends the command
 * directly. The base class's cached enabled, no-function and value states are marked dirty when
 * the relevant device-status or channel-status property names change.
 */
using System;
using System.Collections.Generic;
using Sony.WirelessStudio.Fundamental;
using Sony.WirelessStudio.Models;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class AnalogOutputLevelProperty : SelectableReceiverChannelPropertyBase<AnalogOutputLevel>, IDevicePropertyEditor<AnalogOutputLevel>, IDevicePropertyAsyncEditor<AnalogOutputLevel>, IDevicePropertyAsyncEditor, IDevicePropertySettingLoader<AnalogOutputLevel>
    {
        public AnalogOutputLevelProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
            : base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
        }

        /// <summary>
        /// Waits for the change task but discards its result, so a busy, error or connection
        /// outcome is not reported to the caller.
        /// </summary>
        public void SetValue(AnalogOutputLevel value)
        {
            var task = ChangeValue(value, null);
            if (task != null)
            {
                TaskExtension.WaitUntilDone(task);
            }
        }

        public ITask<ITaskResult> ChangeValue(AnalogOutputLevel value, object additionalInfo)
        {
            lock (this)
            {
                // Only one change may run through the container at a time; this check comes first,
                // so a busy property reports Busy even when it is also disabled.
                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }
                if (!IsEnabled)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                // An unchanged value completes at once without sending a command, but because it
                // follows the enabled check, a disabled property reports an error even for its
                // current value.
                if (ValueIsCurrentValue(value))
                {
                    return PseudoTaskConstants.CompleteTask;
                }
                if (!ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                var task = CreateChangeTask(value);
                if (task == null)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                // ExecuteTask receives a factory that starts the task asynchronously and returns
                // it; a false result from the container becomes an undefined error.
                if (!TaskContainer.ExecuteTask(() =>
                {
                    (task as IAsyncExecutableTask).ExecuteAsync();
                    return task;
                }))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                return task;
            }
        }

        /// <summary>
        /// Loads a value without the current-value check or the task container, and checks
        /// availability before the enabled state, unlike ChangeValue.
        /// </summary>
        public ITask<ITaskResult> Load(AnalogOutputLevel value, object additionalInfo)
        {
            lock (this)
            {
                // Load works only in online mode; in any other mode it reports an undefined error.
                if (!DeviceStatus.OnlineMode)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }
                if (!ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                if (!IsEnabled)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }
                // The command is sent synchronously, and a failed send maps to a connection error
                // instead of an undefined one.
                if (!ReceiverCommand.ANALOG_OUTPUT_LEVEL(ReceiverChannelIndex, value))
                {
                    return PseudoTaskConstants.ConnectionErrorTask;
                }
                return PseudoTaskConstants.CompleteTask;
            }
        }

        private ITask<ITaskResult> CreateChangeTask(AnalogOutputLevel value)
        {
            switch (DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return CreateChangeTaskForOffline(value);
                case RunningMode.Online:
                    return CreateChangeTaskForOnline(value);
                default:
                    // Any running mode other than Offline or Online throws, and ChangeValue does
                    // not catch the exception.
                    throw new InvalidOperationException("Invalid running mode");
            }
        }

        private ITask<ITaskResult> CreateChangeTaskForOffline(AnalogOutputLevel value)
        {
            // Copying the properties into locals means the lambdas use the command and status
            // objects present when the task is created.
            var receiverCommand = ReceiverCommand;
            var receiverChannelStatus = ReceiverChannelStatus;
            return new SimpleOfflineChangeDevicePropertyTask(RXPropertyIDs.AnalogOutputLevel, () =>
            {
                if (!receiverCommand.ANALOG_OUTPUT_LEVEL(receiverChannelStatus.ChannelIndex, value))
                {
                    return false;
                }
                // Offline, a successful send also writes the value into the channel status, so the
                // cached status matches the edit.
                receiverChannelStatus.RxStatus.AnalogOutputLevel = value;
                return true;
            });
        }

        private ITask<ITaskResult> CreateChangeTaskForOnline(AnalogOutputLevel value)
        {
            var receiverCommand = ReceiverCommand;
            var receiverChannelStatus = ReceiverChannelStatus;
            // Online, the task gets a send delegate and a check delegate; the status is not
            // written here, so the check holds only after RxStatus is updated elsewhere to the
            // requested value.
            return new SimpleOnlineChangeDevicePropertyTask(RXPropertyIDs.AnalogOutputLevel, () =>
            {
                return receiverCommand.ANALOG_OUTPUT_LEVEL(receiverChannelStatus.ChannelIndex, value);
            }, () =>
            {
                return receiverChannelStatus.RxStatus.AnalogOutputLevel == value;
            }, GetErrorBag() as IErrorBagEditor);
        }

        protected override bool CheckEnabled()
        {
            var dm = ReceiverStatus.DeviceModel;
            // Enabled needs one of the three supported models, then a mode check: offline is
            // always enabled, and online is enabled only while the device is Alive.
            return (dm == DeviceModel.DWR_R02DN || dm == DeviceModel.DWR_R01D || dm == DeviceModel.DWR_R02D) && CheckEnabledForAvailableDeviceModels();
        }

        private bool CheckEnabledForAvailableDeviceModels()
        {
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
            var dm = ReceiverStatus.DeviceModel;
            // No-function is true for every non-DWR model and for DWR models outside the three
            // that CheckEnabled accepts, so the two checks agree on which models are supported.
            if (!dm.IsForDWR())
            {
                return true;
            }
            if (dm == DeviceModel.DWR_R02DN || dm == DeviceModel.DWR_R01D || dm == DeviceModel.DWR_R02D)
            {
                return false;
            }
            return true;
        }

        protected override AnalogOutputLevel InvalidValue()
        {
            // Casts byte.MaxValue, which is 255, to the enum as the value this property returns
            // for InvalidValue.
            return (AnalogOutputLevel)byte.MaxValue;
        }

        protected override bool ValueIsCurrentValue(AnalogOutputLevel value)
        {
            return value == ReceiverChannelStatus.RxStatus.AnalogOutputLevel;
        }

        protected override bool ValuesEqual(AnalogOutputLevel value1, AnalogOutputLevel value2)
        {
            return value1 == value2;
        }

        /// <summary>
        /// Used when the current value is not available: falls back to Mic, writes it into the
        /// channel status, and returns its index, or -1 when Mic is absent, as with an empty
        /// list.
        /// </summary>
        protected override int AdjustCurrentValue(IReadOnlyList<AnalogOutputLevel> availableValues)
        {
            // Example: with the list [Mic, Line] this yields index 0.
            int num = EnumerableExtension.FindIndex(availableValues, (AnalogOutputLevel x) => x == AnalogOutputLevel.Mic);
            if (num == -1)
            {
                return -1;
            }
            ReceiverChannelStatus.RxStatus.AnalogOutputLevel = AnalogOutputLevel.Mic;
            return num;
        }

        protected override List<AnalogOutputLevel> CreateAvailableValues()
        {
            List<AnalogOutputLevel> list = new List<AnalogOutputLevel>();
            // When there is no function, the list is empty and AdjustCurrentValue returns -1.
            if (IsNoFunction)
            {
                return list;
            }
            // Mic is added before Line, so Mic sits at index 0, which is the index
            // AdjustCurrentValue returns.
            list.Add(AnalogOutputLevel.Mic);
            list.Add(AnalogOutputLevel.Line);
            return list;
        }

        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            // Property names are matched as literal strings, so renaming a status property
            // silently stops these updates.
            if (propertyName == "RunningMode" || propertyName == "DeviceModel" || propertyName == "Alive")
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
                case "Alive":
                    MakeIsEnabledDirty();
                    break;
                // A model change can alter both the enabled and the no-function state, while
                // RunningMode and Alive affect only the enabled state.
                case "DeviceModel":
                    MakeIsEnabledDirty();
                    MakeIsNoFunctionDirty();
                    break;
            }
        }

        protected override bool ShouldHandleReceiverChannelRxStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "AnalogOutputLevel")
            {
                return true;
            }
            return false;
        }

        protected override void OnReceiverChannelRxStatusPropertyChanged(string propertyName)
        {
            // Only the value is marked dirty; the available values depend on the model, not on
            // this status, and are left as they are.
            if (propertyName == "AnalogOutputLevel")
            {
                MakeValueDirty();
            }
        }
    }
}
