/*
 * Makes the receiver's diversity setting editable and loadable, but only on the one device model
 * that CheckEnabled accepts. ChangeValue passes a set of guards and then hands the task creator
 * three delegates: one sends the command, one checks the status, and one sends the command and
 * then writes the status. The task runs through TaskContainer. Load skips the task and sends the
 * command at once, and only while online. Status change notifications mark enablement, the
 * no-function state, the available values or the value dirty, so that the overrides below are
 * evaluated again.
 */
using System.Collections.Generic;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using Sony.WirelessStudio.ModelInterfaces;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class DiversitySettingProperty : SelectableReceiverPropertyBase<DiversitySetting>, IDevicePropertyEditor<DiversitySetting>,IDevicePropertyAsyncEditor<DiversitySetting>,IDevicePropertySettingLoader<DiversitySetting>
    { 
        public DiversitySettingProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus) : base(configuration, receiverCommand, receiverStatus)
        {}

        public void SetValue(DiversitySetting value)
        {
            // ChangeValue returns a pseudo task on early exits and may return null, which the
            // null-conditional covers; the task result is discarded here.
            ITask<ITaskResult> task = ChangeValue(value, null);
            task?.WaitUntilDone();
        }

        public ITask<ITaskResult> ChangeValue(DiversitySetting value, object param)
        {
            // Locking serializes ChangeValue and Load, so the running-task check and the start of
            // a new task cannot interleave between two callers.
            lock(this)
            {
                // The guards run in this order, so a request equal to the current value still
                // returns BusyErrorTask or ErrorTask when the property is busy or disabled,
                // instead of CompleteTask.
                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }
                if (!IsEnabled)
                {
                    return PseudoTaskConstants.ErrorTask;
                }
                if (ValueIsCurrentValue(value))
                {
                    return PseudoTaskConstants.CompleteTask; // SET済みなので何もする必要がない
                }
                if (!ValueIsAvailable(value))
                {
                    return PseudoTaskConstants.UndefinedErrorTask; // 未定義のエラー
                }
                // The lambdas capture these locals and value, so they use the instances current at
                // creation time, not whatever the properties return when the task later runs.
                IReceiverCommand receiverCommand = ReceiverCommand;
                IReceiverStatus receiverStatus = ReceiverStatus;
                // The running mode is taken now, at creation. The cast yields null if the error
                // bag does not implement IErrorBagEditor. The third delegate writes the status
                // only after the command succeeds.
                IChangeDevicePropertyTask task = SimpleChangeDevicePropertyTaskCreator.Create(
                    RXPropertyIDs.DiversitySetting,
                    DeviceStatus.RunningMode,
                    () => receiverCommand.DIVERSITY_SETTING(value).IsSuccess(),
                    () => receiverStatus.CommonStatus.DiversitySetting == value,
                    () =>
                    {
                        if (receiverCommand.DIVERSITY_SETTING(value).IsFailure()) return false;
                        receiverStatus.CommonStatus.DiversitySetting = value;
                        return true;
                    },
                    GetErrorBag() as IErrorBagEditor
                );
                // ExecuteTask takes a factory that starts the task. If it returns false, the task
                // that was built is dropped and ErrorTask is returned.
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

        public ITask<ITaskResult> Load(DiversitySetting value, object additionalInfo)
        {
            lock(this)
            {
                // Unlike ChangeValue, Load does not check IsEnabled or the current value. It sends
                // the command synchronously, so it always returns an already finished pseudo task.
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
                Result<IError> result = ReceiverCommand.DIVERSITY_SETTING(value);
                if (result.IsFailure())
                {
                    // The command's error content becomes the task result, so the caller sees the
                    // specific failure rather than a generic error.
                    return new PseudoTask<ITaskResult>(TaskResultUtility.Create(result.Content));
                }
                return PseudoTaskConstants.CompleteTask;
            }
        }

        #region Protected メソッド

        protected override bool CheckEnabled()
        {
            // CheckNoFunction makes the inverse model check, so on every other model the property
            // is both disabled and no-function.
            if( ReceiverStatus.DeviceModel != DeviceModel.DWR_R03D) return false;
            if (!CheckEnabled_DWR_R03D()) return false;
            return true;
        }

        private bool CheckEnabled_DWR_R03D()
        {
            // When offline, the model check alone decides, because the checks below read live
            // receiver state.
            if (!DeviceStatus.OnlineMode) return true;

            if (ReceiverStatus.Alive == false) return false;
            // Editing is blocked while a channel scan is in progress, and also with output swap at
            // Swap or with Client/Host auto frequency change.
            if ((ReceiverStatus as Internal.IReceiverStatus).ChannelScanState != ChannelScanState.Stopped) return false;
            if (ReceiverStatus.CommonStatus.OutputSwap == OutputSwap.Swap) return false;

            // Every other AutoFreqChangeSetting value falls through to the enabled result.
            switch (ReceiverStatus.CommonStatus.AutoFreqChangeSetting)
            {
                case AutoFreqChangeSetting.Client:
                case AutoFreqChangeSetting.Host:
                    return false;
            }
            return true;
        }

        protected override bool CheckNoFunction()
        {
            if (ReceiverStatus.DeviceModel == DeviceModel.DWR_R03D) return false;
            return true;
        }

        /// <summary>
        /// CreateAvailableValues depends on IsNoFunction, so whenever IsNoFunction is recomputed
        /// the available values must be recomputed too.
        /// </summary>
        protected override void MakeIsNoFunctionDirtyWithoutLock()
        {
            base.MakeIsNoFunctionDirtyWithoutLock();
            MakeAvailableValuesDirtyWithoutLock();
        }

        protected override List<DiversitySetting> CreateAvailableValues()
        {
            List<DiversitySetting> values = new List<DiversitySetting>();
            // The empty list then makes AdjustCurrentValue return -1.
            if (IsNoFunction) return values;
            values.Add(DiversitySetting._2Ch2Diver);
            values.Add(DiversitySetting._1Ch4Diver);
            return values;
        }

        protected override DiversitySetting InvalidValue()
        {
            // NoFunction, outside the two diversity settings, marks an invalid value.
            return DiversitySetting.NoFunction;
        }

        protected override bool ValueIsCurrentValue(DiversitySetting value)
        {
            return value == ReceiverStatus.CommonStatus.DiversitySetting;
        }

        protected override bool ValuesEqual(DiversitySetting value1, DiversitySetting value2)
        {
            return value1 == value2;
        }

        /// <summary>
        /// When the current value is not available, falls back to _2Ch2Diver and writes it to
        /// status; returns -1 if _2Ch2Diver is absent, as in the empty no-function list.
        /// </summary>
        protected override int AdjustCurrentValue(IReadOnlyList<DiversitySetting> availableValues)
        {
            // For example, with the list [_2Ch2Diver, _1Ch4Diver] the index is 0, and the status
            // is overwritten before 0 is returned.
            int index = EnumerableExtension.FindIndex(availableValues, (x) => { return x == DiversitySetting._2Ch2Diver; });
            if (index == -1)
            {
                return -1;
            }
            ReceiverStatus.CommonStatus.DiversitySetting = DiversitySetting._2Ch2Diver;
            return index;
        }

        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case nameof(ModelInterfaces.IDeviceStatus.RunningMode):
                case nameof(ModelInterfaces.IDeviceStatus.DeviceModel):
                case nameof(ModelInterfaces.IDeviceStatus.Alive):
                // ChannelScanState belongs to the internal status interface; it is listed so that
                // starting or stopping a scan makes CheckEnabled run again.
                case nameof(Internal.IReceiverStatus.ChannelScanState):
                    return true;
                default:
                    return false;
            }
        }

        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            switch(propertyName)
            {
                case nameof(ModelInterfaces.IDeviceStatus.RunningMode):
                    MakeIsEnabledDirty();
                    return;
                // The device model feeds both CheckEnabled and CheckNoFunction, so both are marked
                // dirty; the other cases affect only enablement.
                case nameof(ModelInterfaces.IDeviceStatus.DeviceModel):
                    MakeIsEnabledDirty();
                    MakeIsNoFunctionDirty();
                    return;
                case nameof(ModelInterfaces.IDeviceStatus.Alive):
                    MakeIsEnabledDirty();
                    return;
                case nameof(Internal.IReceiverStatus.ChannelScanState):
                    MakeIsEnabledDirty();
                    // This break has the same effect as the returns above.
                    break;
            }
        }

        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            switch(propertyName)
            {
                case nameof(ModelInterfaces.IReceiverCommonStatus.DiversitySetting):
                case nameof(ModelInterfaces.IReceiverCommonStatus.OutputSwap):
                case nameof(ModelInterfaces.IReceiverCommonStatus.AutoFreqChangeSetting):
                    return true;
                default:
                    return false;
            }
        }

        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            switch(propertyName)
            {
                // Only a DiversitySetting change touches the value; OutputSwap and
                // AutoFreqChangeSetting are read only by CheckEnabled_DWR_R03D.
                case nameof(ModelInterfaces.IReceiverCommonStatus.DiversitySetting):
                    MakeValueDirty();
                    break;
                case nameof(ModelInterfaces.IReceiverCommonStatus.OutputSwap):
                    MakeIsEnabledDirty();
                    break;
                case nameof(ModelInterfaces.IReceiverCommonStatus.AutoFreqChangeSetting):
                    MakeIsEnabledDirty();
                    break;
            }
        }

        #endregion

    }
}
