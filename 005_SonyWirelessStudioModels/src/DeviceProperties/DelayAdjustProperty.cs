/*
 * Exposes the receiver's delay-adjust on/off setting as a bool device property that reads from the
 * shared receiver status and writes through receiver commands. ChangeValue checks for a running
 * task, a disabled property and an unchanged value, then builds a task for the current running
 * mode and starts it through the task container. SetValue wraps ChangeValue and blocks until the
 * task is done. Load sends the command directly without a task and works only in online mode.
 * Status-change hooks keep IsEnabled and the Value notification in step with the running mode,
 * liveness and the receiver's DelayAdjust flag.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Reflection;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    class DelayAdjustProperty :
        ReceiverPropertyBase,
        IDeviceProperty<bool>,
        IDevicePropertyEditor<bool>,
        IDevicePropertyAsyncEditor<bool>,
        IDevicePropertySettingLoader<bool>
    {
        /// <summary>
        /// Logger for the declaring type; in this class it records only ChangeValue's busy and
        /// disabled rejections.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public DelayAdjustProperty(
            IConfiguration configuration,
            IReceiverCommand receiverCommand,
            IReceiverStatus receiverStatus)
            : base(configuration, receiverCommand, receiverStatus)
        {
        }

        /// <summary>
        /// Reads straight from the receiver's common status, so it shows whatever the offline task
        /// or the receiver last stored there; OnReceiverCommonStatusPropertyChanged raises its
        /// change notification.
        /// </summary>
        public bool Value
        {
            get
            {
                return ReceiverStatus.CommonStatus.DelayAdjust;
            }
        }

        public void SetValue(
            bool value)
        {
            // Blocks until the task finishes but discards the result, so SetValue gives its caller
            // no indication of failure.
            ChangeValue(value, null)?.WaitUntilDone();
        }

        public ITask<ITaskResult> ChangeValue(
            bool value,
            object additionalInfo)
        {
            // The lock makes the busy check and the task start a single step for this object, so a
            // concurrent ChangeValue or Load cannot slip in between seeing no running task and
            // starting one.
            lock (this)
            {
                if (TaskContainer.RunningTask != null)
                {
                    Log.Error("Busy");
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (IsEnabled == false)
                {
                    Log.Error("Disabled");
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }

                // Requesting the value already held returns a completed task without sending any
                // command.
                if (value == ReceiverStatus.CommonStatus.DelayAdjust)
                {
                    return PseudoTaskConstants.CompleteTask;
                }

                var task = CreateChangeTask(value);
                if (task == null)
                {
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }

                // ExecuteAsync is started inside the delegate handed to the container; if the
                // container returns false, the caller gets an error task instead of the created
                // one.
                if (TaskContainer.ExecuteTask(() =>
                    {
                        (task as IAsyncExecutableTask).ExecuteAsync();
                        return task;
                    })
                    == false)
                {
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }

                return task;
            }
        }

        /// <summary>
        /// Applies a stored setting by sending the command synchronously. Unlike ChangeValue, it
        /// rejects calls outside online mode, does not skip an unchanged value and does not write
        /// the status itself. A failed send maps to a connection error.
        /// </summary>
        public ITask<ITaskResult> Load(
            bool value,
            object additionalInfo)
        {
            lock (this)
            {
                if (DeviceStatus.OnlineMode == false)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (TaskContainer.RunningTask != null)
                {
                    return PseudoTaskConstants.BusyErrorTask;
                }

                if (IsEnabled == false)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (ReceiverCommand.DELAY_ADJUST(value) == false)
                {
                    return PseudoTaskConstants.ConnectionErrorTask;
                }

                return PseudoTaskConstants.CompleteTask;
            }
        }

        /// <summary>
        /// Offline editing is always allowed; online it follows the receiver's Alive flag; any
        /// other mode disables the property.
        /// </summary>
        protected override bool CheckEnabled()
        {
            switch (DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return true;

                case RunningMode.Online:
                    return ReceiverStatus.Alive;

                default:
                    return false;
            }
        }

        protected override bool ShouldHandleDeviceStatusPropertyChanged(
            string propertyName)
        {
            switch (propertyName)
            {
                case nameof(IDeviceStatus.RunningMode):
                case nameof(IDeviceStatus.Alive):
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Both changes feed CheckEnabled, so each one only marks IsEnabled dirty.
        /// </summary>
        protected override void OnDeviceStatusPropertyChanged(
            string propertyName)
        {
            switch (propertyName)
            {
                case nameof(IDeviceStatus.RunningMode):
                    MakeIsEnabledDirty();
                    break;

                case nameof(IDeviceStatus.Alive):
                    MakeIsEnabledDirty();
                    break;
            }
        }

        protected override bool ShouldHandleReceiverCommonStatusPropertyChanged(
            string propertyName)
        {
            switch (propertyName)
            {
                case nameof(IReceiverCommonStatus.DelayAdjust):
                    return true;
            }
            return false;
        }

        protected override void OnReceiverCommonStatusPropertyChanged(
            string propertyName)
        {
            switch (propertyName)
            {
                case nameof(IReceiverCommonStatus.DelayAdjust):
                    RaisePropertyChanged(nameof(Value));
                    break;
            }
        }

        /// <summary>
        /// Any mode other than Offline or Online throws. CheckEnabled returns false for those
        /// modes, so the IsEnabled test in ChangeValue is what normally keeps them from reaching
        /// here.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTask(
            bool value)
        {
            switch (DeviceStatus.RunningMode)
            {
                case RunningMode.Offline:
                    return CreateChangeTaskForOffline(value);

                case RunningMode.Online:
                    return CreateChangeTaskForOnline(value);
            }
            throw new InvalidOperationException("Invalid running mode");
        }

        /// <summary>
        /// Copying the properties into locals makes the delegate use the command and status objects
        /// read when the task is created. A successful command is followed by writing the value
        /// into the status locally; a failed command returns false and leaves the status untouched.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTaskForOffline(
            bool value)
        {
            var receiverCommand = ReceiverCommand;
            var receiverStatus = ReceiverStatus;
            return
                new Tasks.SimpleOfflineChangeDevicePropertyTask(
                    RXPropertyIDs.DelayAdjust,
                    () =>
                    {
                        if (receiverCommand.DELAY_ADJUST(value) == false)
                        {
                            return false;
                        }
                        receiverStatus.CommonStatus.DelayAdjust = value;
                        return true;
                    });
        }

        /// <summary>
        /// This task never writes the status itself: the first delegate only sends the command, and
        /// the second only compares the receiver status with the requested value. Errors go to this
        /// property's error bag.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTaskForOnline(
            bool value)
        {
            var receiverCommand = ReceiverCommand;
            var receiverStatus = ReceiverStatus;
            return
                new Tasks.SimpleOnlineChangeDevicePropertyTask(
                    RXPropertyIDs.DelayAdjust,
                    () =>
                    {
                        return receiverCommand.DELAY_ADJUST(value);
                    },
                    () =>
                    {
                        return receiverStatus.CommonStatus.DelayAdjust == value;
                    },
                    GetErrorBag() as IErrorBagEditor);
        }
    }
}
