/*
 * Exposes a receiver channel's encryption mode as a selectable property whose available modes
 * depend on the receiver model. ChangeValue picks one change task per mode and starts it
 * asynchronously through the shared TaskContainer, and SetValue blocks on that task.
 * ChangePassword and Load instead send receiver commands synchronously and return completed or
 * error pseudo tasks rather than real ones. ChangeValue and Load return BusyErrorTask while
 * TaskContainer reports a running task. Change handlers mark IsEnabled or the value dirty when the
 * running mode, model, liveness, channel power switches or this channel's EncryptionMode change.
 */
using System;
using System.Collections.Generic;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Tasks;
using System.Diagnostics;
using Sony.WirelessStudio.Models.Utilities;
using log4net;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    internal class EncryptionProperty : SelectableReceiverChannelPropertyBase<EncryptionMode>, IEncryptionProperty, IEncryptionSettingLoader, IDevicePropertyAsyncEditor<EncryptionMode>
    {
        /// <summary>
        /// The null-conditional accesses keep the base arguments from dereferencing a null context;
        /// the body then rejects a null context with ArgumentNullException.
        /// </summary>
        public EncryptionProperty(IReceiverChannelContext context, IConfiguration configuration) :
            base(configuration, context?.Command, context?.RootStatus, context?.Status)
        {
            if (context == null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            Context = context;
        }

        /// <summary>
        /// Kept whole because the Off change task takes the full context, while the other mode
        /// tasks take only the command and status objects.
        /// </summary>
        private IReceiverChannelContext Context { get; }

        /// <summary>
        /// A null password in the cached channel status reads as an empty string.
        /// </summary>
        public string Password => (ReceiverChannelStatus.RxStatus.Password ?? string.Empty);

        /// <summary>
        /// Returns true only when the task's result code is Complete. ArgumentException from
        /// ChangeValue, for an invalid mode or a non-string password, propagates to the caller.
        /// </summary>
        public bool SetValue(EncryptionMode encryptionMode, object additionalInfo)
        {
            ITask<ITaskResult> task;

            // The monitor is re-entrant, so ChangeValue can take the same lock again inside this
            // block.
            lock (this)
            {
                task = ChangeValue(encryptionMode, additionalInfo);
            }

            if (task == null)
            {
                Log.Debug("@WARN task is null");
                return false;
            }

            // Blocks the calling thread until the change task finishes.
            task.WaitUntilDone();
            return (task.Result.ResultCode == TaskResultCode.Complete);
        }


#region IEncryptionChangeableDeviceProperty
        /// <summary>
        /// Read under the same lock that ChangeValue and Load use for their busy checks.
        /// </summary>
        public ITask<ITaskResult> RunningTask
        {
            get
            {
                lock (this)
                {
                    return TaskContainer.RunningTask;
                }
            }
        }

        /// <summary>
        /// Returns BusyErrorTask if a task is already running, or UndefinedErrorTask if
        /// TaskContainer refuses to execute. Otherwise it returns the started mode-specific task.
        /// Only the busy check runs under the lock; creating and starting the task happen after it
        /// is released.
        /// </summary>
        public ITask<ITaskResult> ChangeValue(EncryptionMode encryptionMode, object additionalInfo)
        {
            lock (this)
            {
                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }
            }

            ITask<ITaskResult> task = null;

            var context = Context;
            var errorBagEditor = GetErrorBag() as IErrorBagEditor;
            switch (encryptionMode)
            {
                case EncryptionMode.Off:
                    // The online flag is computed once here from RunningMode and fixed for the
                    // task's lifetime; only the Off task also gets the error bag.
                    task = new ChangeEncryptionToOffTask(context, DeviceStatus.RunningMode == RunningMode.Online, errorBagEditor);
                    break;

                case EncryptionMode.Password:
                    {
                        // Password mode requires additionalInfo to be the new password string;
                        // anything else, including null, throws.
                        string password = additionalInfo as string;
                        if (password == null)
                        {
                            throw new ArgumentException("additionalInfo is not string", nameof(additionalInfo));
                        }

                        task = new ChangeEncryptionToPasswordTask(ReceiverCommand, ReceiverChannelStatus, DeviceStatus.RunningMode == RunningMode.Online, password);
                    }
                    break;

                case EncryptionMode.SecureKey:
                    task = new ChangeEncryptionToSecureKeyTask(ReceiverCommand, ReceiverChannelStatus, DeviceStatus.RunningMode == RunningMode.Online);
                    break;

                case EncryptionMode.Aes256:
                    // The option is converted with as, so an absent or mistyped additionalInfo
                    // reaches the Aes256 task as null instead of throwing.
                    task = new ChangeEncryptionToAes256Task(ReceiverCommand, ReceiverChannelStatus, DeviceStatus.RunningMode == RunningMode.Online, additionalInfo as ChangeEncryptionToAes256Option);
                    break;

                // NoFunction is this property's invalid value, so it is rejected along with any
                // undefined enum value.
                case EncryptionMode.NoFunction:
                default:
                    throw new ArgumentException("Invalid encryption mode", nameof(encryptionMode));
            }

            // ExecuteTask receives a factory that starts the task and returns it; the cast assumes
            // every task type created above implements IAsyncExecutableTask.
            bool executed = TaskContainer.ExecuteTask(() =>
            {
                (task as IAsyncExecutableTask).ExecuteAsync();
                return task;
            });

            if (!executed)
            {
                return PseudoTaskConstants.UndefinedErrorTask;
            }

            return task;
        }

        /// <summary>
        /// Sends PASSWORD synchronously and caches the password only if the receiver accepted it.
        /// It checks neither TaskContainer nor online mode, and success is reported as an already
        /// completed pseudo task.
        /// </summary>
        public ITask<ITaskResult> ChangePassword(string password)
        {
            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

            lock (this)
            {
                if (!ReceiverCommand.PASSWORD(ReceiverChannelIndex, password))
                {
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }
            }

            // Written after the lock is released.
            ReceiverChannelStatus.RxStatus.Password = password;
            return PseudoTaskConstants.CompleteTask;
        }

        /// <summary>
        /// Pushes a stored mode and password to the receiver. Checks run in this order: offline
        /// returns UndefinedErrorTask, busy returns BusyErrorTask, power switch off returns
        /// CompleteTask without sending, and a failed command returns ConnectionErrorTask.
        /// </summary>
        public ITask<ITaskResult> Load(EncryptionMode encryptionMode, string password)
        {
            if (encryptionMode == EncryptionMode.NoFunction)
            {
                throw new ArgumentException("Invalid EncryptionMode", nameof(encryptionMode));
            }

            if (password == null)
            {
                throw new ArgumentNullException(nameof(password));
            }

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

                if (!IsPowerSwOn)
                {
                    // A powered-off channel counts as loaded even though nothing was sent.
                    return PseudoTaskConstants.CompleteTask;
                }

                if (!ReceiverCommand.ENCRYPTION(ReceiverChannelIndex, encryptionMode))
                {
                    return PseudoTaskConstants.ConnectionErrorTask;
                }

                // Waits 10 ms between ENCRYPTION and PASSWORD while still holding the lock, so
                // other callers of this lock wait too.
                System.Threading.Thread.Sleep(10);

                // If PASSWORD fails after ENCRYPTION succeeded, the new mode stays on the
                // receiver; nothing here reverts it.
                if (!ReceiverCommand.PASSWORD(ReceiverChannelIndex, password))
                {
                    return PseudoTaskConstants.ConnectionErrorTask;
                }

                return PseudoTaskConstants.CompleteTask;
            }
        }
#endregion


#region SelectableDevicePropertyBase
        /// <summary>
        /// Offline editing is always allowed; online, the receiver must be alive, and on DWR_P01DN
        /// the channel power switch must also be on.
        /// </summary>
        protected override bool CheckEnabled()
        {
            if (!DeviceStatus.OnlineMode)
            {
                return true;
            }

            if (!ReceiverStatus.Alive)
            {
                return false;
            }

            if (ReceiverStatus.DeviceModel == DeviceModel.DWR_P01DN)
            {
                return ReceiverStatus.CommonStatus.IsPowerSwOn(ReceiverChannelIndex);
            }

            return true;
        }

        /// <summary>
        /// NoFunction marks the absence of a valid selection.
        /// </summary>
        protected override EncryptionMode InvalidValue()
        {
            return EncryptionMode.NoFunction;
        }

        protected override bool ValueIsCurrentValue(EncryptionMode value)
        {
            return (value == ReceiverChannelStatus.RxStatus.EncryptionMode);
        }

        protected override bool ValuesEqual(EncryptionMode value1, EncryptionMode value2)
        {
            return (value1 == value2);
        }

        /// <summary>
        /// Aes256 is offered only on DWR_R03D; every model gets Off, Password and SecureKey.
        /// </summary>
        protected override List<EncryptionMode> CreateAvailableValues()
        {
            var list = new List<EncryptionMode>();
            list.Add(EncryptionMode.Off);
            list.Add(EncryptionMode.Password);
            list.Add(EncryptionMode.SecureKey);

            if (ReceiverStatus.DeviceModel == DeviceModel.DWR_R03D)
            {
                list.Add(EncryptionMode.Aes256);
            }

            return list;
        }

        /// <summary>
        /// Writes the first available mode into the cached status and reports index 0. With the
        /// list built above, that mode is Off.
        /// </summary>
        protected override int AdjustCurrentValue(System.Collections.Generic.IReadOnlyList<EncryptionMode> availableValues)
        {
            ReceiverChannelStatus.RxStatus.EncryptionMode = availableValues[0];
            return 0;
        }

        protected override void OnDeviceStatusPropertyChanged(string propertyName)
        {
            // These names match the ShouldHandleDeviceStatusPropertyChanged filter below, and each
            // one feeds a check in CheckEnabled.
            if ((propertyName == "RunningMode") || (propertyName == "DeviceModel") || (propertyName == "Alive"))
            {
                MakeIsEnabledDirty();
            }
        }


        protected override void OnReceiverCommonStatusPropertyChanged(string propertyName)
        {
            // A switch change on either channel dirties IsEnabled, because CheckEnabled reads this
            // channel's switch on DWR_P01DN.
            if ((propertyName == "IsPowerSwCH1") || (propertyName == "IsPowerSwCH2"))
            {
                MakeIsEnabledDirty();
            }
        }

        protected override void OnReceiverChannelRxStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "EncryptionMode")
            {
                // Only the channel's EncryptionMode invalidates the cached value; a password
                // change does not.
                MakeValueDirty();
            }
        }
#endregion


#region OverrideDevicePropertyBase
        protected override bool ShouldHandleDeviceStatusPropertyChanged(string propertyName)
        {
            // Keep these names in step with those OnDeviceStatusPropertyChanged reacts to.
            if (propertyName == "RunningMode" || propertyName == "DeviceModel" || propertyName == "Alive")
            {
                return true;
            }

            return false;
        }

        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "IsPowerSwCH1" || propertyName == "IsPowerSwCH2")
            {
                return true;
            }

            return false;
        }

        protected override bool ShouldHandleReceiverChannelRxStatusPropertyChanged(string propertyName)
        {
            if (propertyName == "EncryptionMode")
            {
                return true;
            }

            return false;
        }
#endregion

        /// <summary>
        /// Logger for this class, used by SetValue when no task is returned.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
    }
}
