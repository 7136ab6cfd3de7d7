/*
 * Exposes a receiver channel's ground/lift setting as a selectable property that becomes
 * no-function when ReceiverTrait reports the model lacks ground-lift support. In that state the
 * property is disabled and has no available values. ChangeValue validates and starts an
 * asynchronous change task inside a single lock, and SetValue waits for it. Load delegates to the
 * base SettingLoader_Load, which uses the SetLocalValue and SendValueToRemove hooks defined here.
 * Changes to running mode, liveness, model or this channel's GroundLift mark the cached state
 * dirty.
 */
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using System.Collections.Generic;
using Sony.WirelessStudio.Models.Utilities;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class GroundLiftProperty : SelectableReceiverChannelPropertyBase<GroundLift>
        , IDevicePropertyEditor<GroundLift>, IDevicePropertyAsyncEditor<GroundLift>, IDevicePropertySettingLoader<GroundLift>
    {
        public GroundLiftProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus, IReceiverChannelStatus receiverChannelStatus)
            : base(configuration, receiverCommand, receiverStatus, receiverChannelStatus)
        {
        }

        /// <summary>
        /// Waits for the change to finish but discards its result, so callers cannot see failures.
        /// </summary>
        public void SetValue(GroundLift value)
        {
            var task = ChangeValue(value, null);
            if (task == null)
            {
                return;
            }

            task.WaitUntilDone();
        }

        public ITask<ITaskResult> ChangeValue(GroundLift value, object additionalInfo)
        {
            IReceiverCommand receiverCommand;
            IReceiverChannelStatus receiverChannelStatus;
            IChangeDevicePropertyTask task;

            // Validation, task creation and start all happen under one lock, so the busy check and
            // ExecuteTask form one step. Checks run in order: busy, disabled, already current
            // (CompleteTask with nothing sent), then not available.
            lock (this)
            {
                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!IsEnabled)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (ValueIsCurrentValue(value))
                {
                    return PseudoTaskConstants.CompleteTask;
                }

                if (!ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // Copied into locals so the delegates below use these captured references when
                // they run later.
                receiverCommand = ReceiverCommand;
                receiverChannelStatus = ReceiverChannelStatus;

                // The delegates, in order, send GROUND_LIFT, test whether the cached status
                // already shows the value, and send and then cache the value only on success. The
                // creator receives RunningMode alongside them.
                task = SimpleChangeDevicePropertyTaskCreator.Create(
                    RXPropertyIDs.GroundLift,
                    DeviceStatus.RunningMode,
                    () => { return receiverCommand.GROUND_LIFT(receiverChannelStatus.ChannelIndex, value); },
                    () => { return receiverChannelStatus.RxStatus.GroundLift == value; },
                    () =>
                    {
                        if (!receiverCommand.GROUND_LIFT(receiverChannelStatus.ChannelIndex, value))
                        {
                            return false;
                        }

                        receiverChannelStatus.RxStatus.GroundLift = value;
                        return true;
                    },
                    GetErrorBag() as IErrorBagEditor);

                // A null from the creator is reported as UndefinedErrorTask.
                if (task == null)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                bool executed = TaskContainer.ExecuteTask(() =>
                {
                    ((IAsyncExecutableTask)task).ExecuteAsync();
                    return task;
                });

                if (!executed)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                return task;
            }
        }


        public ITask<ITaskResult> Load(GroundLift value, object additionalInfo)
        {
            lock (this)
            {
                // Runs the base loader under this object's lock.
                return SettingLoader_Load(value, additionalInfo, false);
            }
        }

#region SelectableDevicePropertyBase
        protected override bool CheckEnabled()
        {
            // No-function is checked first, so an unsupported model stays disabled even offline.
            if (IsNoFunction)
            {
                return false;
            }

            if (!DeviceStatus.OnlineMode)
            {
                return true;
            }

            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            return true;
        }

        protected override bool CheckNoFunction()
        {
            return (!ReceiverTrait.SupportsGroundLift());
        }

        protected override void MakeIsNoFunctionDirtyWithoutLock()
        {
            base.MakeIsNoFunctionDirtyWithoutLock();
            // IsEnabled and the available values both read IsNoFunction, so they are invalidated
            // together with it.
            MakeIsEnabledDirtyWithoutLock();
            MakeAvailableValuesDirtyWithoutLock();
        }

        protected override GroundLift InvalidValue()
        {
            return GroundLift.NoFunction;
        }

        protected override bool ValueIsCurrentValue(GroundLift value)
        {
            return (value == ReceiverChannelStatus.RxStatus.GroundLift);
        }

        protected override bool ValuesEqual(GroundLift value1, GroundLift value2)
        {
            return (value1 == value2);
        }

        protected override int AdjustCurrentValue(IReadOnlyList<GroundLift> availableValues)
        {
            // With the list built below, index 0 is Ground.
            ReceiverChannelStatus.RxStatus.GroundLift = availableValues[0];
            return 0;
        }

        protected override List<GroundLift> CreateAvailableValues()
        {
            var list = new List<GroundLift>();

            if (IsNoFunction)
            {
                // An unsupported model gets an empty list.
                return list;
            }

            list.Add(GroundLift.Ground);
            list.Add(GroundLift.Lift);
            return list;
        }

        protected override CommonResult SetLocalValue(GroundLift value)
        {
            // Changes only the cached channel status; nothing is sent to the receiver.
            ReceiverChannelStatus.RxStatus.GroundLift = value;
            return CommonResult.Succeeded;
        }

        protected override CommonResult SendValueToRemove(GroundLift value)
        {
            // Sends GROUND_LIFT and maps the boolean reply to CommonResult.
            return CommonResult.FromBool(ReceiverCommand.GROUND_LIFT(ReceiverChannelIndex, value));
        }
#endregion

#region OverrideDevicePropertyBase
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "RunningMode" || propertyName == "DeviceModel" || propertyName == "Alive")
            {
                return true;
            }

            return false;
        }

        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "RunningMode")
            {
                MakeIsEnabledDirty();
            }
            else if (propertyName == "DeviceModel")
            {
                MakeIsEnabledDirty();
                // Only a model change re-evaluates no-function support; through the override
                // above, this also dirties the available values.
                MakeIsNoFunctionDirty();
            }
            else if (propertyName == "Alive")
            {
                MakeIsEnabledDirty();
            }
        }

        protected override bool ShouldHandleReceiverChannelRxStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "GroundLift")
            {
                return true;
            }

            return false;
        }

        protected override void OnReceiverChannelRxStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "GroundLift")
            {
                // A GroundLift change in the channel status invalidates the cached value.
                MakeValueDirty();
            }
        }
#endregion
    }
}
