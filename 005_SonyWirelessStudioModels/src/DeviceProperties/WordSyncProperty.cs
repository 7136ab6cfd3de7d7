/*
 * Exposes the receiver's word-sync source as a selectable property with a fixed list of choices,
 * supported only on a few receiver models. ChangeValue first rejects values that are not
 * available. It then applies the same busy, enabled and unchanged-value checks as
 * DelayAdjustProperty before starting an offline or online change task. Load sends the command
 * directly for online settings. The device model decides IsNoFunction, which empties the available
 * list and disables the property, so a model change marks both flags dirty. A change to the
 * receiver's WordSync status marks the value dirty.
 */
using log4net;
using Sony.WirelessStudio.ModelInterfaces;
using Sony.WirelessStudio.Models.Constants;
using Sony.WirelessStudio.Models.Utilities;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Sony.WirelessStudio.Models.DeviceProperties
{
    class WordSyncProperty :
        SelectableReceiverPropertyBase<WordSync>,
        IDevicePropertyEditor<WordSync>,
        IDevicePropertyAsyncEditor<WordSync>,
        IDevicePropertyAsyncEditor,
        IDevicePropertySettingLoader<WordSync>
    {
        /// <summary>
        /// Logger for the declaring type, used for ChangeValue's rejection messages.
        /// </summary>
        private static readonly ILog Log = LogUtility.GetLogger(MethodInfo.GetCurrentMethod().DeclaringType);

        public WordSyncProperty(
            IConfiguration configuration,
            IReceiverCommand receiverCommand,
            IReceiverStatus receiverStatus)
            : base(configuration, receiverCommand, receiverStatus)
        {
        }

        public void SetValue(
            WordSync value)
        {
            // Blocks until the task finishes and discards its result, so failures are not reported
            // to the caller.
            ChangeValue(value, null)?.WaitUntilDone();
        }

        public ITask<ITaskResult> ChangeValue(
            WordSync value,
            object additionalInfo)
        {
            // Holding the lock keeps the availability, busy and enabled checks and the task start
            // together, so concurrent ChangeValue or Load calls on this object cannot both start
            // work.
            lock (this)
            {
                // Running this base-class test first means an unavailable value is logged as such,
                // even when the property is also busy or disabled.
                if (ValueIsAvailable(value) == false)
                {
                    Log.ErrorFormat("Not available : [{0}]", value);
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }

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

                // ValueIsCurrentValue compares against the receiver status directly, so
                // re-selecting the current source completes at once without a command.
                if (ValueIsCurrentValue(value))
                {
                    return PseudoTaskConstants.CompleteTask;
                }

                var task = CreateChangeTask(value);
                if (task == null)
                {
                    return PseudoTaskConstants.UnspecifiedErrorTask;
                }

                // ExecuteAsync runs inside the container's delegate; if the container returns
                // false, an error task replaces the created task.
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
        /// Checks run in this order: online mode, busy, available, enabled. There is no
        /// unchanged-value shortcut and the status is not written here. A failed WORD_SYNC_SOURCE
        /// send maps to a connection error rather than the undefined error used for the other
        /// rejections.
        /// </summary>
        public ITask<ITaskResult> Load(
            WordSync value,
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

                if (ValueIsAvailable(value) == false)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (IsEnabled == false)
                {
                    return PseudoTaskConstants.UndefinedErrorTask;
                }

                if (ReceiverCommand.WORD_SYNC_SOURCE(value) == false)
                {
                    return PseudoTaskConstants.ConnectionErrorTask;
                }

                return PseudoTaskConstants.CompleteTask;
            }
        }

        /// <summary>
        /// Modes other than Offline and Online throw; CheckEnabled returns false for them, so
        /// ChangeValue's enabled check normally stops them first.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTask(
            WordSync value)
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
        /// The delegate captures locals, so it uses the command and status objects read at
        /// creation. Offline, a successful command is followed by storing the value in the status
        /// here; a failed command leaves the status unchanged.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTaskForOffline(
            WordSync value)
        {
            var receiverCommand = ReceiverCommand;
            var receiverStatus = ReceiverStatus;
            return
                new Tasks.SimpleOfflineChangeDevicePropertyTask(
                    RXPropertyIDs.WordSync,
                    () =>
                    {
                        if (receiverCommand.WORD_SYNC_SOURCE(value) == false)
                        {
                            return false;
                        }
                        receiverStatus.CommonStatus.WordSync = value;
                        return true;
                    });
        }

        /// <summary>
        /// Online, the first delegate only sends the command and the second compares the receiver
        /// status with the requested value; this task never writes the status. Errors go to the
        /// property's error bag.
        /// </summary>
        private ITask<ITaskResult> CreateChangeTaskForOnline(
            WordSync value)
        {
            var receiverCommand = ReceiverCommand;
            var receiverStatus = ReceiverStatus;
            return
                new Tasks.SimpleOnlineChangeDevicePropertyTask(
                    RXPropertyIDs.WordSync,
                    () =>
                    {
                        return receiverCommand.WORD_SYNC_SOURCE(value);
                    },
                    () =>
                    {
                        return receiverStatus.CommonStatus.WordSync == value;
                    },
                    GetErrorBag() as IErrorBagEditor);
        }

        /// <summary>
        /// IsNoFunction is tested before the mode, so an unsupported model is disabled even
        /// offline. Online, this property follows DeviceStatus.Alive.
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

        /// <summary>
        /// Word sync is supported only by the four listed models; every other model value reports
        /// no function.
        /// </summary>
        protected override bool CheckNoFunction()
        {
            switch (ReceiverStatus.DeviceModel)
            {
                case DeviceModel.DWR_R01D:
                case DeviceModel.DWR_R02D:
                case DeviceModel.DWR_R02DN:
                case DeviceModel.DWR_R03D:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Unknown is the value this property gives the base class as its invalid value;
        /// CreateAvailableValues never lists it.
        /// </summary>
        protected override WordSync InvalidValue()
        {
            return WordSync.Unknown;
        }

        /// <summary>
        /// Both this and ValuesEqual use plain enum equality on WordSync.
        /// </summary>
        protected override bool ValueIsCurrentValue(
            WordSync value)
        {
            return value == ReceiverStatus.CommonStatus.WordSync;
        }

        protected override bool ValuesEqual(
            WordSync value1,
            WordSync value2)
        {
            return value1 == value2;
        }

        /// <summary>
        /// Falls back to Internal. With the full list [Internal, External, Auto], it finds index 0,
        /// writes Internal into the receiver status and returns 0. If Internal is absent, as with
        /// the empty list of an unsupported model, it returns -1 and leaves the status unchanged.
        /// </summary>
        protected override int AdjustCurrentValue(
            IReadOnlyList<WordSync> availableValues)
        {
            var index = availableValues.FindIndex(x => x == WordSync.Internal);
            if (index == -1)
            {
                return -1;
            }

            ReceiverStatus.CommonStatus.WordSync = WordSync.Internal;
            return index;
        }

        /// <summary>
        /// The order here sets the indices: Internal 0, External 1, Auto 2.
        /// </summary>
        protected override List<WordSync> CreateAvailableValues()
        {
            // An unsupported model gets an empty list, so nothing is selectable and
            // AdjustCurrentValue returns -1.
            var availableValues = new List<WordSync>();
            if (IsNoFunction)
            {
                return availableValues;
            }
            availableValues.Add(WordSync.Internal);
            availableValues.Add(WordSync.External);
            availableValues.Add(WordSync.Auto);
            return availableValues;
        }

        protected override bool ShouldHandleDeviceStatusPropertyChanged(
            string propertyName)
        {
            switch (propertyName)
            {
                case nameof(IDeviceStatus.RunningMode):
                case nameof(IDeviceStatus.DeviceModel):
                case nameof(IDeviceStatus.Alive):
                    return true;
            }
            return false;
        }

        protected override void OnDeviceStatusPropertyChanged(
            string propertyName)
        {
            switch (propertyName)
            {
                case nameof(IDeviceStatus.RunningMode):
                    MakeIsEnabledDirty();
                    break;

                // DeviceModel decides CheckNoFunction, and CheckEnabled reads IsNoFunction, so
                // both flags must be marked dirty.
                case nameof(IDeviceStatus.DeviceModel):
                    MakeIsEnabledDirty();
                    MakeIsNoFunctionDirty();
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
                case nameof(IReceiverCommonStatus.WordSync):
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only the value is marked dirty here; unlike DelayAdjustProperty, no change notification
        /// is raised directly.
        /// </summary>
        protected override void OnReceiverCommonStatusPropertyChanged(
            string propertyName)
        {
            switch (propertyName)
            {
                case nameof(IReceiverCommonStatus.WordSync):
                    MakeValueDirty();
                    break;
            }
        }
    }
}
