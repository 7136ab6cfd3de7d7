/*
 * Edits and loads a receiver's Dante ID. Value reads DanteID from the receiver's common status.
 * SetValue blocks on ChangeValue, which runs under a lock: it refuses when a task is already
 * running or the property is disabled, and otherwise builds a task for the current running mode
 * and starts it through TaskContainer. Load sends the DANTE_ID command directly and reports the
 * outcome as a pseudo task. The enabled and no-function states depend on the device model,
 * DanteIDMode, running mode and Alive, and are marked dirty whenever those status properties
 * change.
 */
namespace Sony.WirelessStudio.Models.DeviceProperties
{
    using System;

    using Sony.WirelessStudio.ModelInterfaces;
    using Sony.WirelessStudio.Models.Constants;
    using Sony.WirelessStudio.Models.Tasks;
    using Sony.WirelessStudio.Models.Utilities;

    internal class DanteIDProperty : ReceiverPropertyBase, IDeviceProperty<string>, IDevicePropertyEditor<string>, IDevicePropertySettingLoader<string>, IDevicePropertyAsyncEditor<string>
    {
        public DanteIDProperty(IConfiguration configuration, IReceiverCommand receiverCommand, IReceiverStatus receiverStatus)
            : base(configuration, receiverCommand, receiverStatus)
        {
        }

        public string Value
        {
            get { return this.ReceiverStatus.CommonStatus.DanteID ?? string.Empty; }
        }

        public void SetValue(string value)
        {
            // Passes null as the additional info and waits for whichever task comes back,
            // including the pseudo error tasks, to finish.
            this.ChangeValue(value, null).WaitUntilDone();
        }

        public ITask<ITaskResult> ChangeValue(string value, object additionalInfo)
        {
            // Locking on this instance serializes ChangeValue and Load, so no other call can start
            // a task between the running-task check and the start of the new task.
            lock (this)
            {
                // The busy check comes first, so a property that is both busy and disabled reports
                // busy.
                if (this.TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!this.IsEnabled)
                {
                    return PseudoTaskConstants.ErrorTask;
                }

                var task = this.CreateChangeTask(value);
                // ExecuteTask receives a factory that starts the task asynchronously and returns
                // it. If the container rejects it, an error task is returned instead of the
                // created task. The cast assumes both change task types implement
                // IAsyncExecutableTask.
                if (!this.TaskContainer.ExecuteTask(() => { (task as IAsyncExecutableTask).ExecuteAsync(); return task; }))
                {
                    return PseudoTaskConstants.ErrorTask;
                }

                return task;
            }
        }

        /// <summary>
        /// Checks run in this order: null value, online mode, busy, enabled. Unlike ChangeValue,
        /// Load bypasses TaskContainer and sends the command on the calling thread, returning a
        /// pseudo task that is already complete.
        /// </summary>
        public ITask<ITaskResult> Load(string value, object additionalInfo)
        {
            lock (this)
            {
                if (value == null)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (!this.DeviceStatus.OnlineMode)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (this.TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (!this.IsEnabled)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                // A false return from the command is reported as a connection error.
                if (!this.ReceiverCommand.DANTE_ID(value))
                {
                    return PseudoTaskConstants.ConnectionErrorTask;
                }

                return PseudoTaskConstants.CompleteTask;
            }
        }
        #region Private/Protected Methods
        private ITask<ITaskResult> CreateChangeTask(string value)
        {
            // The status and command are copied into locals, so the lambdas below use the objects
            // that are current when the task is created.
            var status = this.ReceiverStatus;
            var command = this.ReceiverCommand;

            switch (this.DeviceStatus.RunningMode)
            {
                // In offline mode, the value is written into the local status only after the
                // command succeeds; a failed command leaves DanteID unchanged.
                case RunningMode.Offline:
                    return new SimpleOfflineChangeDevicePropertyTask(
                        RXPropertyIDs.DanteID,
                        () =>
                        {
                            if (!command.DANTE_ID(value))
                            {
                                return false;
                            }

                            status.CommonStatus.DanteID = value;
                            return true;
                        });

                // In online mode, the first delegate sends the command and the second returns true
                // once the reported DanteID equals the requested value. Errors go to the
                // property's error bag editor.
                case RunningMode.Online:
                    return new SimpleOnlineChangeDevicePropertyTask(
                        RXPropertyIDs.DanteID,
                        () => { return command.DANTE_ID(value); },
                        () => { return status.CommonStatus.DanteID == value; },
                        this.GetErrorBag() as IErrorBagEditor);

                default:
                    // Any other running mode throws. ChangeValue calls this inside its lock, so
                    // the exception reaches the caller of ChangeValue or SetValue.
                    throw new InvalidOperationException("Invalid running mode");
            }
        }

        /// <summary>
        /// For example, a DWR_R03D whose DanteIDMode is not YamahaID is enabled in offline mode
        /// even when not Alive. The same receiver in online mode with Alive false is disabled.
        /// </summary>
        protected override bool CheckEnabled()
        {
            if (this.ReceiverStatus.DeviceModel != DeviceModel.DWR_R03D)
            {
                return false;
            }

            if (this.ReceiverStatus.CommonStatus.DanteIDMode == DanteIDMode.YamahaID)
            {
                return false;
            }

            if (this.DeviceStatus.RunningMode == RunningMode.Offline)
            {
                return true;
            }

            if (!this.ReceiverStatus.Alive)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true for every model other than DWR_R03D, so on those models the property is
        /// both disabled and marked as having no function.
        /// </summary>
        protected override bool CheckNoFunction()
        {
            if (this.ReceiverStatus.DeviceModel != DeviceModel.DWR_R03D)
            {
                return true;
            }

            return false;
        }

        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "RunningMode" || propertyName == "DeviceModel" || propertyName == "Alive")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A DeviceModel change affects both cached states, so both are marked dirty. RunningMode
        /// and Alive affect only the enabled state.
        /// </summary>
        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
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

        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "DanteID" || propertyName == "DanteIDMode")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A DanteID change alters only Value. A DanteIDMode change only invalidates the enabled
        /// state, because YamahaID mode disables editing.
        /// </summary>
        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            switch (propertyName)
            {
                case "DanteID":
                    this.RaisePropertyChanged("Value");
                    break;
                case "DanteIDMode":
                    this.MakeIsEnabledDirty();
                    break;
            }
        }
        #endregion
    }
}
